using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail panel for an item, with an optional upgrade button.
/// </summary>
public class Detail : MonoBehaviour
{
    public static Detail instance;
    [SerializeField] Text txtName;
    [SerializeField] Text txtLevel;
    [SerializeField] Button btnUpgrade;
    [SerializeField] GameObject iconDetail;
    private void Start()
    {
        instance = this;
    }
    public void Open(string vni, string eng, string indo, bool checkUpgrade, int level)
    {
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtName.text = vni;
            txtLevel.text = "Cấp độ " + level;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtName.text = indo;
            txtLevel.text = "Tingkat " + level;
        }
        else
        {
            txtName.text = eng;
            txtLevel.text = "Level " + level;
        }
        // The upgrade button and its icon are always shown or hidden together.
        if (checkUpgrade)
        {
            btnUpgrade.gameObject.SetActive(true);
            iconDetail.SetActive(true);
        }
        else
        {
            btnUpgrade.gameObject.SetActive(false);
            iconDetail.SetActive(false);
        }    
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
        Manager.instance.tatButton();
    }
    public void Close()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        Manager.instance.batButton();
    }    
}
