/*
 * Swaps this object's sprite to congNew on load when the PlayerPrefs value hangrao is 1. Tapping
 * the object while hangrao is still 0 offers the upgrade.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NangCapHangRao : MonoBehaviour
{
    [SerializeField] private Sprite congNew;
    private void Start()
    {
        if (PlayerPrefs.GetInt("hangrao") == 1)
        {
            nangcap();
        }
    }

    void OnMouseUpAsButton()
    {
        if (!EventSystem.current.IsPointerOverGameObject(0))
        {
            if (PlayerPrefs.GetInt("move") == 1)
            {
                // A tap needs pointer 0 off UI and move set to 1. At level 10 or above,
                // UpgradeHangRao opens. Below level 10, a notice in three languages appears at
                // this object.
                if (PlayerPrefs.GetInt("hangrao") == 0)
                {
                    if (PlayerPrefs.GetInt("level") >= 10)
                    {
                        UpgradeHangRao.instance.Open();
                    }
                    else
                        Manager.instance.ThongBao("Bạn cần đạt cấp độ 10 để nâng cấp hàng rào!",
                            "You need to reach level 10 to upgrade the fence!", "Kamu harus mencapai level 10 untuk meningkatkan pagar!",
                            transform.position);
                }
            }
        }
    }

    public void nangcap()
    {
        gameObject.GetComponent<SpriteRenderer>().sprite = congNew;
    }
}
