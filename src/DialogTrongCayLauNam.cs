using UnityEngine;
using UnityEngine.UI;

public class DialogTrongCayLauNam : MonoBehaviour
	{
	public static DialogTrongCayLauNam instance;
	public Text txtName;
	public Text txtTime;
	public Text txtCoin;
	public Text txtSLPhanbon;
	public Image imgSp;
	public Image imgFill;

	string tenCay;
	int idCay;
	public int vang;
	void Start()
		{
		instance = this; 
		PlayerPrefs.SetString("timecaylaunam","a");
		}

	public void Open(string name,int id)
		{
		idCay=id;
		// The crop name is stored so it survives as the last-opened crop; Start resets it to a
		// placeholder on load.
		PlayerPrefs.SetString("timecaylaunam",name);
		tenCay=name;
		// Children 0 and 1 form the dialog; child 2 is the fertilizer confirm panel, which Close
		// also hides.
		transform.GetChild(0).gameObject.SetActive(true);
		transform.GetChild(1).gameObject.SetActive(true);
		ShowDetail();
		// Other buttons are disabled while the dialog is open; Close re-enables them.
		Manager.instance.tatButton();
		}
	public void Close()
		{
		transform.GetChild(0).gameObject.SetActive(false);
		transform.GetChild(1).gameObject.SetActive(false);
		transform.GetChild(2).gameObject.SetActive(false);
		Manager.instance.batButton();
		}
	public void ShowDetail()
		{
		if(Application.systemLanguage==SystemLanguage.Vietnamese)
			{
			// Level is read from the "level"+name key, so a crop never levelled shows 0.
			txtName.text=Manager.instance.cln.data[idCay].ten+"-Cấp độ "+PlayerPrefs.GetInt("level"+tenCay);
			}
		else if(Application.systemLanguage==SystemLanguage.Indonesian)
			{
			txtName.text=Manager.instance.cln.data[idCay].tenindo+"-Tingkat "+PlayerPrefs.GetInt("level"+tenCay);
			}
		else
			{
			txtName.text=Manager.instance.cln.data[idCay].name+"-Level "+PlayerPrefs.GetInt("level"+tenCay);
			}
		txtCoin.text=vang.ToString();
txtSLPhanbon.text=PlayerPrefs.GetInt("slsanphamnhamay18")+"/1";
		imgSp.sprite=Manager.instance.cln.data[idCay].iconsanpham;
		}
	public void btnCHonPhanBon()
		{
		// Fertilizer may be used once per crop; a nonzero "dungphanbon"+name flag blocks the
		// confirm panel.
		if(PlayerPrefs.GetInt("dungphanbon"+tenCay)==0)
		transform.GetChild(2).gameObject.SetActive(true);
		else
		Manager.instance.ThongBaoCanvas("Đã sử dụng phân bón!","Used fertilizer!","Pupuk bekas!");
		}
	public void dungPhanBon()
		{
		if(PlayerPrefs.GetInt("slsanphamnhamay18")>=1)
		GameObject.Find(tenCay).SendMessage("DungPhanBon");
		else
		Manager.instance.ThongBaoCanvas("Không đủ phân bón","Not enough fertilizer","Tidak cukup pupuk");
		}
	public void dungVang()
		{
		// Coins are deducted only after the crop's Skip message is sent.
		if(PlayerPrefs.GetInt("coin")>=vang)
		{
		GameObject.Find(tenCay).SendMessage("Skip");
		Manager.instance.TangCoin(-vang);
		}
		else
		Manager.instance.ThongBaoCanvas("Không đủ vàng","Not enough coin","Koin tidak cukup");
		}
	}
