using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Timer dialog for perennial trees or animals, with a coin skip.
/// </summary>
public class DialogHienTime : MonoBehaviour
{
    public static DialogHienTime instance;
    public Text txtName;
    public Text txtTime;
    public Text txtCoin;
    public Image imgFill;
    public int coin;

    private string tenOB;
    private void Start()
    {
        instance = this;
        // "a" marks that no object's timer is shown; hienTime stores the name and Close puts "a"
        // back.
        PlayerPrefs.SetString("dialoghientime", "a");
    }
    public enum Loai
    {
        caylaunam,
        vatnuoi
    }

    /// <summary>
    /// id indexes cln.data for trees and vn.data for animals, so it must be valid in the chosen
    /// table.
    /// </summary>
    public void hienTime(Loai loai, int id, string name)
    {
        tenOB = name;
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
        PlayerPrefs.SetString("dialoghientime", name);
        switch (loai)
        {
            case Loai.caylaunam:
                // coi la tên cây lâu năm
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    txtName.text = Manager.instance.cln.data[id].ten;
                }
                else if(Application.systemLanguage == SystemLanguage.Indonesian)
                {
                    txtName.text = Manager.instance.cln.data[id].tenindo;
                }
                else
                {
                    txtName.text = Manager.instance.cln.data[id].name;
                }
                
                break;
            case Loai.vatnuoi:
                // coi tên vật nuôi
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    txtName.text = Manager.instance.vn.data[id].ten;
                }
                else if (Application.systemLanguage == SystemLanguage.Indonesian)
                {
                    txtName.text = Manager.instance.vn.data[id].tenindo;
                }
                else
                {
                    txtName.text = Manager.instance.vn.data[id].name;
                }
                break;
        }
        Manager.instance.tatButton();
    }
    public void Close()
    {
        PlayerPrefs.SetString("dialoghientime", "a");
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        Manager.instance.batButton();
    }
    public void skip()
    {
        // Coins are deducted before Skip is sent; the object named tenOB must exist or Find
        // returns null and throws.
        if (PlayerPrefs.GetInt("coin") >= coin)
        {
            Manager.instance.TangCoin(-coin);
            GameObject.Find(tenOB).SendMessage("Skip");
            Close();
        }
        else
        {
            Manager.instance.ThongBaoCanvas("Không đủ vàng!", "Not enough Coin!", "Koin tidak cukup" );
        }        
    }
}
