/*
 * Runs the shop dialog: Open shows its first child panel and locks the camera, Close hides it and
 * unlocks the camera, and both call btnSetting.instance.click. While the "huongdan" PlayerPrefs
 * key exists, the panel opens only at values 2, 16, 26 and 32, where a pointer is spawned on a
 * scene object, and closes only at 5, 19, 28 and 34. choonshop switches shop pages and the
 * localized title, but is refused with a notice while that key exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogShop : MonoBehaviour {
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static DialogShop instance;
    [SerializeField]
    GameObject[] mangshop;
    [SerializeField]
    GameObject[] mangButton;
    [SerializeField]
    Text titleShop;
    [SerializeField]
    string[] nameVN;
    [SerializeField]
    string[] nameENG;
    [SerializeField]
    string[] nameIndo;
    int id;
    [SerializeField]
    Sprite[] select;
    [SerializeField]
    Sprite[] unselect;
    void Start() {
        instance = this;
        // The title is set here as well because choonshop(0) is skipped while the tutorial key
        // exists: there it would only show its "Follow the instructions!" notice at start.
        if (Application.systemLanguage == SystemLanguage.Vietnamese) {
            titleShop.text = nameVN[0];
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian) {
            titleShop.text = nameIndo[0];
        }
        else
            titleShop.text = nameENG[0];
        if (!PlayerPrefs.HasKey("huongdan"))
            choonshop(0);
    }
    public void Open() {
        if (PlayerPrefs.HasKey("huongdan")){
            // At any other key value the panel is left as it is, yet the click and camera lock
            // below still run.
            if (PlayerPrefs.GetInt("huongdan") == 2 || PlayerPrefs.GetInt("huongdan") == 16 || PlayerPrefs.GetInt("huongdan") == 26 || PlayerPrefs.GetInt("huongdan") == 32) {
                transform.GetChild(0).gameObject.SetActive(true);
            }
            
            if (PlayerPrefs.GetInt("huongdan") == 2){
                // GameObject.Find needs an active object with this exact name in the scene, or
                // reading its transform throws.
                Manager.instance.SinhBanTayCanvas(GameObject.Find("odat").transform);
            }
            else if (PlayerPrefs.GetInt("huongdan") ==16){
                Manager.instance.SinhBanTayCanvas(GameObject.Find("house").transform);
            }
            else if (PlayerPrefs.GetInt("huongdan") == 26){
                Manager.instance.SinhBanTayCanvas(GameObject.Find("ChuongGa").transform);
            }
            else if (PlayerPrefs.GetInt("huongdan") == 32){
                // Unlike the other steps, this passes a world position to SinhBanTay rather than a
                // transform to SinhBanTayCanvas.
                Manager.instance.SinhBanTay(GameObject.Find("Nha an vat nuoi").transform.position);
            }
        }
        else {
            transform.GetChild(0).gameObject.SetActive(true);
        }
        btnSetting.instance.click();
        Manager.instance.LockCam();
    }

    public void Close(){
        if (!PlayerPrefs.HasKey("huongdan"))
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("huongdan") == 5 || PlayerPrefs.GetInt("huongdan") == 19 || PlayerPrefs.GetInt("huongdan") == 28 || PlayerPrefs.GetInt("huongdan") == 34)
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
        btnSetting.instance.click();
        Manager.instance.UnlockCam();
    }
    public void choonshop(int i)
    {
        if (!PlayerPrefs.HasKey("huongdan")) {
            // Page, button, sprite and name arrays are indexed in parallel, so each needs at least
            // mangshop.Length entries. With three pages, choonshop(1) shows page 1 with select[1]
            // and hides pages 0 and 2 with unselect[0] and unselect[2]; an out-of-range i hides
            // every page and leaves the title unchanged.
            for (int a = 0;a< mangshop.Length;a++)
            {
                if (a == i)
                {
                    mangshop[a].SetActive(true);
                    if (Application.systemLanguage == SystemLanguage.Vietnamese) {
                        titleShop.text = nameVN[a];
                    }
                    else if (Application.systemLanguage == SystemLanguage.Indonesian) {
                        titleShop.text = nameIndo[a];
                    }
                    else
                        titleShop.text = nameENG[a];
                    // Called only for the matched page, so at most once per call.
                    btnSetting.instance.click();
                    mangButton[a].GetComponent<Image>().sprite = select[a];

                }
                else
                {
                    mangshop[a].SetActive(false);
                    mangButton[a].GetComponent<Image>().sprite = unselect[a];
                }
            }
            
        }else
        Manager.instance.ThongBaoCanvas("Hãy làm theo hướng dẫn!", "Follow the instructions!", "Ikuti petunjuk!");
    }
}
