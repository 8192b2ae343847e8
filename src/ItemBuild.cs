/*
 * Drives one clickable entry in the build shop, for one of three item kinds, each backed by its
 * own Manager table indexed by id. Start writes the entry's localized name into its label, and a
 * click copies that item's prices, level and worker needs into the shared ShopBuild fields and
 * texts. The same click rebinds ShopBuild's coin and USD buttons to this entry's purchase handlers
 * and highlights its icon. Those handlers compare the stored ShopBuild values with PlayerPrefs,
 * place the item's prefab at the camera position, and close the shop. While the "huongdan" key
 * exists, only certain id and step pairs respond, so SelectItem must run before either purchase
 * handler is useful.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ItemBuild : MonoBehaviour,IPointerClickHandler {
	/// <summary>
	/// The kind chooses the Manager table that id indexes: ct for Congtrinh, vn for Chuong and cln
	/// for CayLauNam.
	/// </summary>
	[System.Serializable]
	public enum Loai
	{
		Congtrinh,
		Chuong,//con vật nuôi 
		CayLauNam
	}
	public Loai loai;
	/// <summary>
	/// Index into the data array of the table chosen by loai; it must lie inside that array, or
	/// every lookup in this class throws.
	/// </summary>
	public int id;
	/// <summary>
	/// Sprite that IconCHon puts on this entry's slot, while Unselect goes on all other slots.
	/// </summary>
	public Sprite select;
	public Sprite Unselect;
	/// <summary>
	/// This entry's slot in ShopBuild.mangSelect. IconCHon only walks slots 0 to 21, so a value
	/// outside that range highlights nothing and leaves every slot unselected.
	/// </summary>
	public int STT;
	/// <summary>
	/// Sets up the label, and lets the Congtrinh entry with id 0 select itself as soon as the shop
	/// builds its entries.
	/// </summary>
	void Start ()
	{
		// Comparing the enum's name string gives the same result as loai == Loai.Congtrinh.
		if(loai.ToString()=="Congtrinh"){
			if(id==0){
				// Start never calls IconCHon, so the icon sprites keep whatever state they had.
				// When the "huongdan" key exists, SelectItem fills nothing unless the saved step
				// is 3.
				SelectItem();
				// Clearing before adding leaves exactly one coin handler and one USD handler, both
				// belonging to the latest selected entry. Without the clear, each selection would
				// stack another listener, and one press would run purchases for several items.
				// RemoveAllListeners only drops listeners added at runtime, not ones set in the
				// inspector.
				ShopBuild.instance.btnCoin.onClick.RemoveAllListeners();
				ShopBuild.instance.btnUsd.onClick.RemoveAllListeners();
				ShopBuild.instance.btnCoin.onClick.AddListener(MuaBangCoin);
				ShopBuild.instance.btnUsd.onClick.AddListener(MuaBangUsd);
			}
		}
		// Child 0 of this entry must carry a Text component. The language choice is the system
		// language: Vietnamese uses ten, Indonesian uses tenindo, and any other language uses
		// name.
		switch(loai){
			case Loai.Congtrinh:{
				if(Application.systemLanguage==SystemLanguage.Vietnamese){
					transform.GetChild(0).GetComponent<Text>().text=Manager.instance.ct.data[id].ten;
				}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
					transform.GetChild(0).GetComponent<Text>().text=Manager.instance.ct.data[id].tenindo;
				}else{
					transform.GetChild(0).GetComponent<Text>().text=Manager.instance.ct.data[id].name;
				}				
				break;
			}
			case Loai.Chuong:{
				if(Application.systemLanguage==SystemLanguage.Vietnamese){
					transform.GetChild(0).GetComponent<Text>().text=Manager.instance.vn.data[id].ten;
				}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
					transform.GetChild(0).GetComponent<Text>().text=Manager.instance.vn.data[id].tenindo;
				}
				else{
					transform.GetChild(0).GetComponent<Text>().text=Manager.instance.vn.data[id].name;
				}		
				break;
			}
			case Loai.CayLauNam:{
				if(Application.systemLanguage==SystemLanguage.Vietnamese){
					transform.GetChild(0).GetComponent<Text>().text=Manager.instance.cln.data[id].ten;
				}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
					transform.GetChild(0).GetComponent<Text>().text=Manager.instance.cln.data[id].tenindo;
				}else{
					transform.GetChild(0).GetComponent<Text>().text=Manager.instance.cln.data[id].name;
				}				
				break;
			}
		}
	}
	/// <summary>
	/// Repaints every shop slot so that only this entry looks selected. For example, with STT 3,
	/// slot 3 gets select and the other 21 slots get Unselect. mangSelect needs at least 22
	/// entries.
	/// </summary>
	public void IconCHon(){
		for(int i=0;i<22;i++){
			if(i==STT){
				ShopBuild.instance.mangSelect[i].sprite=select;
			}else{
				ShopBuild.instance.mangSelect[i].sprite=Unselect;
			}
		}
	}
	#region IPointerClickHandler implementation
	/// <summary>
	/// Without the "huongdan" key, any entry selects itself. With the key, only four pairs react:
	/// Congtrinh id 0 at step 3, id 1 at step 17, id 2 at step 33, and Chuong id 0 at step 27. Any
	/// other click changes no selection.
	/// </summary>
	public void OnPointerClick (PointerEventData eventData)
	{
		if(!PlayerPrefs.HasKey("huongdan")){
			SelectItem();
			ShopBuild.instance.btnCoin.onClick.RemoveAllListeners();
			ShopBuild.instance.btnUsd.onClick.RemoveAllListeners();
			ShopBuild.instance.btnCoin.onClick.AddListener(MuaBangCoin);
			ShopBuild.instance.btnUsd.onClick.AddListener(MuaBangUsd);
			IconCHon();
		}else{
			if(loai==Loai.Congtrinh){
				if(id==0 && PlayerPrefs.GetInt("huongdan")==3){
					// Only this pair places a pointer on the buy button. GameObject.Find needs an
					// active object named btnBuyUsd here, or reading transform throws.
					Manager.instance.SinhBanTayCanvas(GameObject.Find("btnBuyUsd").transform);
					SelectItem();
					ShopBuild.instance.btnCoin.onClick.RemoveAllListeners();
					ShopBuild.instance.btnUsd.onClick.RemoveAllListeners();
					ShopBuild.instance.btnCoin.onClick.AddListener(MuaBangCoin);
					ShopBuild.instance.btnUsd.onClick.AddListener(MuaBangUsd);
					IconCHon();
				}
				if(id==1 && PlayerPrefs.GetInt("huongdan")==17){
					SelectItem();
					ShopBuild.instance.btnCoin.onClick.RemoveAllListeners();
					ShopBuild.instance.btnUsd.onClick.RemoveAllListeners();
					ShopBuild.instance.btnCoin.onClick.AddListener(MuaBangCoin);
					ShopBuild.instance.btnUsd.onClick.AddListener(MuaBangUsd);
					IconCHon();
				}
				if(id==2 && PlayerPrefs.GetInt("huongdan")==33){
					SelectItem();
					ShopBuild.instance.btnCoin.onClick.RemoveAllListeners();
					ShopBuild.instance.btnUsd.onClick.RemoveAllListeners();
					ShopBuild.instance.btnCoin.onClick.AddListener(MuaBangCoin);
					ShopBuild.instance.btnUsd.onClick.AddListener(MuaBangUsd);
					IconCHon();
				}
			}
			if(loai==Loai.Chuong ){
				if(id==0 && PlayerPrefs.GetInt("huongdan")==27){
					SelectItem();
					ShopBuild.instance.btnCoin.onClick.RemoveAllListeners();
					ShopBuild.instance.btnUsd.onClick.RemoveAllListeners();
					ShopBuild.instance.btnCoin.onClick.AddListener(MuaBangCoin);
					ShopBuild.instance.btnUsd.onClick.AddListener(MuaBangUsd);
					IconCHon();
				}
			}
		}
        // Runs after every click, whether or not anything was selected.
        btnSetting.instance.click();
	}
	#endregion
	/// <summary>
	/// Fills the shop panel for this item and stores giaMuacoin, giaMuaUsd, capdomo and slcongnhan
	/// on ShopBuild, which is where MuaBangCoin and MuaBangUsd read them. Any case that writes
	/// nothing leaves the previous item's values in place.
	/// </summary>
	public void SelectItem(){
		#region 
		// While the key exists, only the same four id and step pairs as in OnPointerClick fill
		// anything. CayLauNam has no case in this branch.
		if(PlayerPrefs.HasKey("huongdan")){
			switch(loai)
			{
			case Loai.Congtrinh:{
					#region Congtrinh
					// The first of three near-identical Congtrinh blocks. They differ only in the
					// step value and in whether the worker or energy widgets are shown.
					if(id==0 && PlayerPrefs.GetInt("huongdan")==3){
						if(Application.systemLanguage==SystemLanguage.Vietnamese){
							ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].ten;
							ShopBuild.instance.txtCapDo.text="Cấp độ: "+Manager.instance.ct.data[id].capmo;
						}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
							ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].tenindo;
							ShopBuild.instance.txtCapDo.text="Tingkat: "+Manager.instance.ct.data[id].capmo;
						}else{
							ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].name;
							ShopBuild.instance.txtCapDo.text="Level: "+Manager.instance.ct.data[id].capmo;
						}
						// The level tick appears when the saved level is at least capmo. For
						// example, level 2 against capmo 2 shows it, and level 1 hides it. A
						// missing "level" key reads as 0.
						if(PlayerPrefs.GetInt("level")>= Manager.instance.ct.data[id].capmo){
							ShopBuild.instance.tickLevel.SetActive(true);
						}else{
							ShopBuild.instance.tickLevel.SetActive(false);
						}
						ShopBuild.instance.txtBuyCoin.text=Manager.instance.ct.data[id].giamuacoin.ToString();
						ShopBuild.instance.txtBuyUsd.text=Manager.instance.ct.data[id].giamuausd.ToString();
						ShopBuild.instance.giaMuacoin=Manager.instance.ct.data[id].giamuacoin;
						ShopBuild.instance.giaMuaUsd=Manager.instance.ct.data[id].giamuausd;
						// For this item the worker requirement row is hidden and the energy and
						// PlusWorker widgets are shown, so tickCongNhan and txtTruWorker keep
						// their earlier contents.
						ShopBuild.instance.RequiredWorker.SetActive(false);
						ShopBuild.instance.PlusWorker.SetActive(true);
						ShopBuild.instance.obEnergy.SetActive(true);
						if(PlayerPrefs.GetInt("huongdan")==16){
							Manager.instance.MoveCam(GameObject.Find("OCayRung (17)").transform.position);
							Manager.instance.SinhBanTayCanvas(GameObject.Find("btnBuyUsd").transform);
						}
						// These two values gate both purchase handlers, so they are set even
						// though this item shows no worker row.
						ShopBuild.instance.capdomo=Manager.instance.ct.data[id].capmo;
						ShopBuild.instance.slcongnhan=Manager.instance.ct.data[id].congnhan;
					}
					// Same filling as the id 0 block, but tied to step 17. The camera moves to the
					// "OCayRung (17)" object, which must exist in the scene.
					if(id==1 && PlayerPrefs.GetInt("huongdan")==17){
						if(Application.systemLanguage==SystemLanguage.Vietnamese){
							ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].ten;
							ShopBuild.instance.txtCapDo.text="Cấp độ: "+Manager.instance.ct.data[id].capmo;
						}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
							ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].tenindo;
							ShopBuild.instance.txtCapDo.text="Tingkat: "+Manager.instance.ct.data[id].capmo;
						}else{
							ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].name;
							ShopBuild.instance.txtCapDo.text="Level: "+Manager.instance.ct.data[id].capmo;
						}
						if(PlayerPrefs.GetInt("level")>= Manager.instance.ct.data[id].capmo){
							ShopBuild.instance.tickLevel.SetActive(true);
						}else{
							ShopBuild.instance.tickLevel.SetActive(false);
						}
						ShopBuild.instance.txtBuyCoin.text=Manager.instance.ct.data[id].giamuacoin.ToString();
						ShopBuild.instance.txtBuyUsd.text=Manager.instance.ct.data[id].giamuausd.ToString();
						ShopBuild.instance.giaMuacoin=Manager.instance.ct.data[id].giamuacoin;
						ShopBuild.instance.giaMuaUsd=Manager.instance.ct.data[id].giamuausd;
						ShopBuild.instance.RequiredWorker.SetActive(false);
						ShopBuild.instance.PlusWorker.SetActive(true);
						ShopBuild.instance.obEnergy.SetActive(true);
						if(PlayerPrefs.GetInt("huongdan")==17){
							Manager.instance.MoveCam(GameObject.Find("OCayRung (17)").transform.position);
							Manager.instance.SinhBanTayCanvas(GameObject.Find("btnBuyUsd").transform);
						}
						ShopBuild.instance.capdomo=Manager.instance.ct.data[id].capmo;
						ShopBuild.instance.slcongnhan=Manager.instance.ct.data[id].congnhan;
					}
					// Unlike ids 0 and 1, this item shows the worker requirement row in place of
					// energy.
					if(id==2 && PlayerPrefs.GetInt("huongdan")==33){
						if(Application.systemLanguage==SystemLanguage.Vietnamese){
							ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].ten;
							ShopBuild.instance.txtCapDo.text="Cấp độ: "+Manager.instance.ct.data[id].capmo;
						}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
							ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].tenindo;
							ShopBuild.instance.txtCapDo.text="Tingkat: "+Manager.instance.ct.data[id].capmo;
						}else{
							ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].name;
							ShopBuild.instance.txtCapDo.text="Level: "+Manager.instance.ct.data[id].capmo;
						}
						if(PlayerPrefs.GetInt("level")>= Manager.instance.ct.data[id].capmo){
							ShopBuild.instance.tickLevel.SetActive(true);
						}else{
							ShopBuild.instance.tickLevel.SetActive(false);
						}
						ShopBuild.instance.txtBuyCoin.text=Manager.instance.ct.data[id].giamuacoin.ToString();
						ShopBuild.instance.txtBuyUsd.text=Manager.instance.ct.data[id].giamuausd.ToString();
						ShopBuild.instance.giaMuacoin=Manager.instance.ct.data[id].giamuacoin;
						ShopBuild.instance.giaMuaUsd=Manager.instance.ct.data[id].giamuausd;
						ShopBuild.instance.RequiredWorker.SetActive(true);
						ShopBuild.instance.obEnergy.SetActive(false);
						ShopBuild.instance.PlusWorker.SetActive(false);
						// The worker tick appears when the saved worker count covers the need. For
						// example, a need of 2 with 3 saved shows it, and a need of 4 hides it.
						if(Manager.instance.ct.data[id].congnhan<=PlayerPrefs.GetInt("congnhan")){
							ShopBuild.instance.tickCongNhan.SetActive(true);
						}else
						{
							ShopBuild.instance.tickCongNhan.SetActive(false);
						}
						// Shows the cost as a negative count, such as "-2" for congnhan 2.
						ShopBuild.instance.txtTruWorker.text="-"+Manager.instance.ct.data[id].congnhan;
						if(PlayerPrefs.GetInt("huongdan")==33){
							// Centers the camera on the "OCayRung (12)" object and places a
							// pointer on the USD buy button. Both objects must be findable.
							Manager.instance.MoveCam(GameObject.Find("OCayRung (12)").transform.position);
							Manager.instance.SinhBanTayCanvas(GameObject.Find("btnBuyUsd").transform);
						}
						ShopBuild.instance.capdomo=Manager.instance.ct.data[id].capmo;
						ShopBuild.instance.slcongnhan=Manager.instance.ct.data[id].congnhan;
					}
					#endregion
					break;
				}
			case Loai.Chuong:{
					#region Chuong
					// Only the Chuong with id 0 at step 27 responds. It uses the vn table and
					// always shows the worker row.
					if(id==0 && PlayerPrefs.GetInt("huongdan")==27){
						ShopBuild.instance.RequiredWorker.SetActive(true);
						ShopBuild.instance.obEnergy.SetActive(false);
						ShopBuild.instance.PlusWorker.SetActive(false);
						if(Application.systemLanguage==SystemLanguage.Vietnamese){
							ShopBuild.instance.txtName.text=Manager.instance.vn.data[id].ten;
							ShopBuild.instance.txtCapDo.text="Cấp độ: "+Manager.instance.vn.data[id].capmo;
						}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
							ShopBuild.instance.txtName.text=Manager.instance.vn.data[id].tenindo;
							ShopBuild.instance.txtCapDo.text="Tingkat: "+Manager.instance.vn.data[id].capmo;
						}else{
							ShopBuild.instance.txtName.text=Manager.instance.vn.data[id].name;
							ShopBuild.instance.txtCapDo.text="Level: "+Manager.instance.vn.data[id].capmo;
						}
						if(PlayerPrefs.GetInt("level")>= Manager.instance.vn.data[id].capmo){
							ShopBuild.instance.tickLevel.SetActive(true);
						}else{
							ShopBuild.instance.tickLevel.SetActive(false);
						}
						ShopBuild.instance.txtBuyCoin.text=Manager.instance.vn.data[id].giamuacoin.ToString();
						ShopBuild.instance.txtBuyUsd.text=Manager.instance.vn.data[id].giamuausd.ToString();
						ShopBuild.instance.giaMuacoin=Manager.instance.vn.data[id].giamuacoin;
						ShopBuild.instance.giaMuaUsd=Manager.instance.vn.data[id].giamuausd;
						if(Manager.instance.vn.data[id].congnhan<=PlayerPrefs.GetInt("congnhan")){
							ShopBuild.instance.tickCongNhan.SetActive(true);
						}else
						{
							ShopBuild.instance.tickCongNhan.SetActive(false);
						}
						ShopBuild.instance.txtTruWorker.text="-"+Manager.instance.vn.data[id].congnhan;
						ShopBuild.instance.slcongnhan=Manager.instance.vn.data[id].congnhan;
						ShopBuild.instance.capdomo=Manager.instance.vn.data[id].capmo;
						// Always true inside this block, so the camera moves to "OCayRung (10)"
						// and the pointer goes to btnBuyUsd.
						if(PlayerPrefs.GetInt("huongdan")==27){
							Manager.instance.MoveCam(GameObject.Find("OCayRung (10)").transform.position);
							Manager.instance.SinhBanTayCanvas(GameObject.Find("btnBuyUsd").transform);
						}
					}
					#endregion
					break;
				}
			}
		}else{
			// Without the key, every kind and id is filled, with no step conditions.
			switch(loai){
			case Loai.Congtrinh:{
					#region Congtrinh
					if(Application.systemLanguage==SystemLanguage.Vietnamese){
						ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].ten;
						ShopBuild.instance.txtCapDo.text="Cấp độ: "+Manager.instance.ct.data[id].capmo;
					}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
						ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].tenindo;
						ShopBuild.instance.txtCapDo.text="Tingkat: "+Manager.instance.ct.data[id].capmo;
					}else{
						ShopBuild.instance.txtName.text=Manager.instance.ct.data[id].name;
						ShopBuild.instance.txtCapDo.text="Level: "+Manager.instance.ct.data[id].capmo;
					}
					if(PlayerPrefs.GetInt("level")>= Manager.instance.ct.data[id].capmo){
						ShopBuild.instance.tickLevel.SetActive(true);
					}else{
						ShopBuild.instance.tickLevel.SetActive(false);
					}
					ShopBuild.instance.txtBuyCoin.text=Manager.instance.ct.data[id].giamuacoin.ToString();
					ShopBuild.instance.txtBuyUsd.text=Manager.instance.ct.data[id].giamuausd.ToString();
					ShopBuild.instance.giaMuacoin=Manager.instance.ct.data[id].giamuacoin;
					ShopBuild.instance.giaMuaUsd=Manager.instance.ct.data[id].giamuausd;
					// Congtrinh id 1 shows energy and PlusWorker instead of the worker row. Every
					// other Congtrinh id shows the row with its tick and "-n" text.
					if(id==1){
						ShopBuild.instance.RequiredWorker.SetActive(false);
						ShopBuild.instance.PlusWorker.SetActive(true);
						ShopBuild.instance.obEnergy.SetActive(true);
					}else{
						ShopBuild.instance.RequiredWorker.SetActive(true);
						ShopBuild.instance.obEnergy.SetActive(false);
						ShopBuild.instance.PlusWorker.SetActive(false);
						if(Manager.instance.ct.data[id].congnhan<=PlayerPrefs.GetInt("congnhan")){
							ShopBuild.instance.tickCongNhan.SetActive(true);
						}else
						{
							ShopBuild.instance.tickCongNhan.SetActive(false);
						}
						ShopBuild.instance.txtTruWorker.text="-"+Manager.instance.ct.data[id].congnhan;
					}
					// slcongnhan is stored even for id 1, so purchases of that item still check
					// the worker count.
					ShopBuild.instance.capdomo=Manager.instance.ct.data[id].capmo;
					ShopBuild.instance.slcongnhan=Manager.instance.ct.data[id].congnhan;
					#endregion
					break;
				}
			case Loai.Chuong:{//co vat nuoi
					#region Chuong
					
					
					// Chuong entries always show the worker row and hide the energy widgets.
					ShopBuild.instance.RequiredWorker.SetActive(true);
					ShopBuild.instance.obEnergy.SetActive(false);
					ShopBuild.instance.PlusWorker.SetActive(false);
					if(Application.systemLanguage==SystemLanguage.Vietnamese){
						ShopBuild.instance.txtName.text=Manager.instance.vn.data[id].ten;
						ShopBuild.instance.txtCapDo.text="Cấp độ: "+Manager.instance.vn.data[id].capmo;
					}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
						ShopBuild.instance.txtName.text=Manager.instance.vn.data[id].tenindo;
						ShopBuild.instance.txtCapDo.text="Tingkat: "+Manager.instance.vn.data[id].capmo;
					}else{
						ShopBuild.instance.txtName.text=Manager.instance.vn.data[id].name;
						ShopBuild.instance.txtCapDo.text="Level: "+Manager.instance.vn.data[id].capmo;
					}
					if(PlayerPrefs.GetInt("level")>= Manager.instance.vn.data[id].capmo){
						ShopBuild.instance.tickLevel.SetActive(true);
					}else{
						ShopBuild.instance.tickLevel.SetActive(false);
					}
					ShopBuild.instance.txtBuyCoin.text=Manager.instance.vn.data[id].giamuacoin.ToString();
					ShopBuild.instance.txtBuyUsd.text=Manager.instance.vn.data[id].giamuausd.ToString();
					ShopBuild.instance.giaMuacoin=Manager.instance.vn.data[id].giamuacoin;
					ShopBuild.instance.giaMuaUsd=Manager.instance.vn.data[id].giamuausd;
					if(Manager.instance.vn.data[id].congnhan<=PlayerPrefs.GetInt("congnhan")){
						ShopBuild.instance.tickCongNhan.SetActive(true);
					}else
					{
						ShopBuild.instance.tickCongNhan.SetActive(false);
					}
					ShopBuild.instance.txtTruWorker.text="-"+Manager.instance.vn.data[id].congnhan;
					ShopBuild.instance.slcongnhan=Manager.instance.vn.data[id].congnhan;
					ShopBuild.instance.capdomo=Manager.instance.vn.data[id].capmo;
					#endregion
					break;
				}
			// Perennial entries read their prices from giamuavuoncoin and giamuavuonusd rather
			// than the giamuacoin and giamuausd fields used by the other two kinds.
			case Loai.CayLauNam:{
					#region CayLauNam
					ShopBuild.instance.RequiredWorker.SetActive(true);
					ShopBuild.instance.obEnergy.SetActive(false);
					ShopBuild.instance.PlusWorker.SetActive(false);
					if(Application.systemLanguage==SystemLanguage.Vietnamese){
						ShopBuild.instance.txtName.text=Manager.instance.cln.data[id].ten;
						ShopBuild.instance.txtCapDo.text="Cấp độ: "+Manager.instance.cln.data[id].capmo;
					}else  if(Application.systemLanguage==SystemLanguage.Indonesian){
						ShopBuild.instance.txtName.text=Manager.instance.cln.data[id].tenindo;
						ShopBuild.instance.txtCapDo.text="Tingkat: "+Manager.instance.cln.data[id].capmo;
					}else{
						ShopBuild.instance.txtName.text=Manager.instance.cln.data[id].name;
						ShopBuild.instance.txtCapDo.text="Level: "+Manager.instance.cln.data[id].capmo;
					}
					if(PlayerPrefs.GetInt("level")>= Manager.instance.cln.data[id].capmo){
						ShopBuild.instance.tickLevel.SetActive(true);
					}else{
						ShopBuild.instance.tickLevel.SetActive(false);
					}
					ShopBuild.instance.txtBuyCoin.text=Manager.instance.cln.data[id].giamuavuoncoin.ToString();
					ShopBuild.instance.txtBuyUsd.text=Manager.instance.cln.data[id].giamuavuonusd.ToString();
					ShopBuild.instance.giaMuacoin=Manager.instance.cln.data[id].giamuavuoncoin;
					ShopBuild.instance.giaMuaUsd=Manager.instance.cln.data[id].giamuavuonusd;
					if(Manager.instance.cln.data[id].congnhan<=PlayerPrefs.GetInt("congnhan")){
						ShopBuild.instance.tickCongNhan.SetActive(true);
					}else
					{
						ShopBuild.instance.tickCongNhan.SetActive(false);
					}
					ShopBuild.instance.txtTruWorker.text="-"+Manager.instance.cln.data[id].congnhan;
					ShopBuild.instance.slcongnhan=Manager.instance.cln.data[id].congnhan;
					ShopBuild.instance.capdomo=Manager.instance.cln.data[id].capmo;
					#endregion
					break;
				}
			}
		}
		#endregion


	}
	/// <summary>
	/// Does nothing at all while the "huongdan" key exists. Otherwise the checks run in order
	/// (coins, then workers, then level), and only the first one that fails shows its message. For
	/// example, with price 100 and 80 coins saved, "Not enough coin" shows whatever the worker
	/// count is. No PlayerPrefs value is changed here.
	/// </summary>
	public void MuaBangCoin(){
		if(!PlayerPrefs.HasKey("huongdan")){
			if(ShopBuild.instance.giaMuacoin<=PlayerPrefs.GetInt("coin")){
				if(ShopBuild.instance.slcongnhan<=PlayerPrefs.GetInt("congnhan")){
					if(ShopBuild.instance.capdomo<=PlayerPrefs.GetInt("level")){
						// Needs an object named "Main Camera". New items appear at its x and y.
						Vector3 pos=GameObject.Find("Main Camera").transform.position;
						switch (loai) {
						case Loai.Congtrinh:
							if(id==1){
								// Congtrinh id 1 also needs at least 5 energy. If that check
								// fails, the message shows but the shop still closes below.
								if(PlayerPrefs.GetInt("energy")>=5)
								{
									// Coin purchases spawn at z -2, while USD purchases use z -4.
									GameObject congtrinh=Instantiate(Manager.instance.ct.data[id].congtrinh,new Vector3(pos.x,pos.y,-2),Quaternion.identity);
									// The name joins the id and the saved count for that id. For
									// example, id 0 with "slcongtrinh0" equal to 3 gives
									// "congtrinh03". A missing count key reads as 0.
									congtrinh.name="congtrinh"+id+PlayerPrefs.GetInt("slcongtrinh"+id);
									// The prefab needs components that receive these three
									// messages, sent in this order. SendMessage reports an error
									// by default when no receiver exists. checkUsd gets false on
									// this path and true on the USD path.
									congtrinh.SendMessage("BeginMove");
									congtrinh.SendMessage("checkTrung");
									congtrinh.SendMessage("checkUsd",false);
								}else{
									Manager.instance.ThongBaoCanvas("Không đủ năng lượng!","Not enough energy!","Tidak cukup energi!");
								}
							}else
							{
								GameObject congtrinh=Instantiate(Manager.instance.ct.data[id].congtrinh,new Vector3(pos.x,pos.y,-2),Quaternion.identity);
								congtrinh.name="congtrinh"+id+PlayerPrefs.GetInt("slcongtrinh"+id);
								congtrinh.SendMessage("BeginMove");
								congtrinh.SendMessage("checkTrung");
								congtrinh.SendMessage("checkUsd",false);
							}
							break;
						case Loai.Chuong:
							// Chuong entries spawn their chuong prefab from the vn table, using
							// the same message sequence.
							GameObject chuong=Instantiate(Manager.instance.vn.data[id].chuong,new Vector3(pos.x,pos.y,-2),Quaternion.identity);
							chuong.name="chuong"+id+PlayerPrefs.GetInt("slchuong"+id);
							chuong.SendMessage("BeginMove");
							chuong.SendMessage("checkTrung");
							chuong.SendMessage("checkUsd",false);
							break;
						case Loai.CayLauNam:
							// CayLauNam entries spawn their vuon prefab from the cln table.
							GameObject caylaunam=Instantiate(Manager.instance.cln.data[id].vuon,new Vector3(pos.x,pos.y,-2),Quaternion.identity);
							caylaunam.name="caylaunam"+id+PlayerPrefs.GetInt("slcaylaunam"+id);
							caylaunam.SendMessage("BeginMove");
							caylaunam.SendMessage("checkTrung");
							caylaunam.SendMessage("checkUsd",false);
							break;
						default:
							break;
						}
						// Closes the shop after any spawn attempt, including the failed energy
						// case.
						DialogShop.instance.Close();
					}else{
						Manager.instance.ThongBaoCanvas("Không đủ cấp độ!","Not enough level!","Levelnya tidak cukup!");
					}
				}else{
					Manager.instance.ThongBaoCanvas("Không đủ công nhân!","Not enough worker!","Tidak cukup pekerja!");
				}
			}else{
				Manager.instance.ThongBaoCanvas("Không đủ vàng!","Not enough coin!","Koin tidak cukup!");
			}
		}
	}
	/// <summary>
	/// Unlike MuaBangCoin, this handler also runs while the key exists. It checks USD, workers and
	/// level first, in that order, before branching on the key.
	/// </summary>
	public void MuaBangUsd(){
		if(ShopBuild.instance.giaMuaUsd<=PlayerPrefs.GetInt("usd")){
			if(ShopBuild.instance.slcongnhan<=PlayerPrefs.GetInt("congnhan")){
				if(ShopBuild.instance.capdomo<=PlayerPrefs.GetInt("level")){
					Vector3 pos=GameObject.Find("Main Camera").transform.position;
					// Without the key, the spawning matches MuaBangCoin except for z -4 and
					// checkUsd true.
					if(!PlayerPrefs.HasKey("huongdan")){
						switch (loai) {
						case Loai.Congtrinh:
							if(id==1){
								if(PlayerPrefs.GetInt("energy")>=5)
								{
									GameObject congtrinh=Instantiate(Manager.instance.ct.data[id].congtrinh,new Vector3(pos.x,pos.y,-4),Quaternion.identity);
									congtrinh.name="congtrinh"+id+PlayerPrefs.GetInt("slcongtrinh"+id);
									congtrinh.SendMessage("BeginMove");
									congtrinh.SendMessage("checkTrung");
									congtrinh.SendMessage("checkUsd",true);
								}else{
									Manager.instance.ThongBaoCanvas("Không đủ năng lượng!","Not enough energy!","Tidak cukup energi!");
								}
							}else
							{
								GameObject congtrinh=Instantiate(Manager.instance.ct.data[id].congtrinh,new Vector3(pos.x,pos.y,-4),Quaternion.identity);
								congtrinh.name="congtrinh"+id+PlayerPrefs.GetInt("slcongtrinh"+id);
								congtrinh.SendMessage("BeginMove");
								congtrinh.SendMessage("checkTrung");
								congtrinh.SendMessage("checkUsd",true);
							}
							break;
						case Loai.Chuong:
							GameObject chuong=Instantiate(Manager.instance.vn.data[id].chuong,new Vector3(pos.x,pos.y,-4),Quaternion.identity);
							chuong.name="chuong"+id+PlayerPrefs.GetInt("slchuong"+id);
							chuong.SendMessage("BeginMove");
							chuong.SendMessage("checkTrung");
							chuong.SendMessage("checkUsd",true);
							break;
						case Loai.CayLauNam:
							GameObject caylaunam=Instantiate(Manager.instance.cln.data[id].vuon,new Vector3(pos.x,pos.y,-4),Quaternion.identity);
							caylaunam.name="caylaunam"+id+PlayerPrefs.GetInt("slcaylaunam"+id);
							caylaunam.SendMessage("BeginMove");
							caylaunam.SendMessage("checkTrung");
							caylaunam.SendMessage("checkUsd",true);
							break;
						default:
							break;
						}
					}else{
						// With the key, Congtrinh purchases happen only at set steps: id 1 at step
						// 18, and any other id at step 4 or 34. Chuong and CayLauNam spawn at any
						// step.
						switch (loai) {
						case Loai.Congtrinh:
							if(id==1){
								if(PlayerPrefs.GetInt("huongdan")==18){
									if(PlayerPrefs.GetInt("energy")>=5)
									{
										GameObject congtrinh=Instantiate(Manager.instance.ct.data[id].congtrinh,new Vector3(pos.x,pos.y,-4),Quaternion.identity);
										congtrinh.name="congtrinh"+id+PlayerPrefs.GetInt("slcongtrinh"+id);
										congtrinh.SendMessage("BeginMove");
										congtrinh.SendMessage("checkTrung");
										congtrinh.SendMessage("checkUsd",true);
									}else{
										Manager.instance.ThongBaoCanvas("Không đủ năng lượng!","Not enough energy!","Tidak cukup energi!");
									}
									// The pointer moves to DialogDiChuyen/btnYes even when the
									// energy check failed, so that object must exist at step 18.
									Manager.instance.SinhBanTayCanvas(GameObject.Find("DialogDiChuyen/btnYes").transform);
								}
							}else
							{
								if(PlayerPrefs.GetInt("huongdan")==4 || PlayerPrefs.GetInt("huongdan")==34){
									GameObject congtrinh=Instantiate(Manager.instance.ct.data[id].congtrinh,new Vector3(pos.x,pos.y,-4),Quaternion.identity);
									congtrinh.name="congtrinh"+id+PlayerPrefs.GetInt("slcongtrinh"+id);
									congtrinh.SendMessage("BeginMove");
									congtrinh.SendMessage("checkTrung");
									congtrinh.SendMessage("checkUsd",true);
									// At step 4 the pointer goes to the move dialog's yes button.
									if(PlayerPrefs.GetInt("huongdan")==4){
						                Manager.instance.SinhBanTayCanvas(GameObject.Find("DialogDiChuyen/btnYes").transform);
									}
									if(PlayerPrefs.GetInt("huongdan")==34){
										// At step 34 the drag pointer goes to child 1 of
										// "congtrinh20", which is the name this handler gives a
										// Congtrinh with id 2 when its saved count is 0.
										Manager.instance.SinhBanTaykeo(GameObject.Find("congtrinh20").transform.GetChild(1));
									}
                                }
							}
							break;
						case Loai.Chuong:
							GameObject chuong=Instantiate(Manager.instance.vn.data[id].chuong,new Vector3(pos.x,pos.y,-4),Quaternion.identity);
							chuong.name="chuong"+id+PlayerPrefs.GetInt("slchuong"+id);
							chuong.SendMessage("BeginMove");
							chuong.SendMessage("checkTrung");
							chuong.SendMessage("checkUsd",true);
							// At step 28 the drag pointer goes to child 1 of "chuong00", the name
							// of a Chuong with id 0 and saved count 0.
							if(PlayerPrefs.GetInt("huongdan")==28){
								Manager.instance.SinhBanTaykeo(GameObject.Find("chuong00").transform.GetChild(1));
							}
							break;
						case Loai.CayLauNam:
							GameObject caylaunam=Instantiate(Manager.instance.cln.data[id].vuon,new Vector3(pos.x,pos.y,-4),Quaternion.identity);
							caylaunam.name="caylaunam"+id+PlayerPrefs.GetInt("slcaylaunam"+id);
							caylaunam.SendMessage("BeginMove");
							caylaunam.SendMessage("checkTrung");
							caylaunam.SendMessage("checkUsd",true);
							break;
						default:
							break;
						}
					}
					// Runs whenever the three checks pass, even when the key's step matched no
					// branch and nothing was spawned.
					DialogShop.instance.Close();
				}else{
					Manager.instance.ThongBaoCanvas("Không đủ cấp độ!","Not enough level!","Levelnya tidak cukup!");
				}
			}else{
				Manager.instance.ThongBaoCanvas("Không đủ công nhân!","Not enough worker!","Tidak cukup pekerja!");
			}
		}else{
			Manager.instance.ThongBaoCanvas("Không đủ tiền!","Not enough money!","Tidak cukup uang!");
		}
	}
}
