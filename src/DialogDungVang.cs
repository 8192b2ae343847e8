using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Yes/no prompt shown and hidden by scale rather than by deactivation, so the object stays active.
/// </summary>
public class DialogDungVang : MonoBehaviour
{
    public static DialogDungVang instance;
    public Text txtThongBao;
    public Button btnCo;

    private void Start()
    {
        instance = this;
    }
    public void Open(string tbvni, string tbeng, string tbIndo)
    {
        transform.localScale = Vector3.one;
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            txtThongBao.text = tbvni;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            txtThongBao.text = tbIndo;
        }
        else
        {
            txtThongBao.text = tbeng;
        }
        // Plays the click sound on both opening and closing.
        btnSetting.instance.click();
    }
    public void Close()
    {
        transform.localScale = Vector3.zero;
        btnSetting.instance.click();
    }    
}
