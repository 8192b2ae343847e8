/*
 * Gates a port object on the saved "level" preference. From level 10 on, Start hides its first
 * child and activates controlThuyen. Below level 10, a click that is not over UI shows a level-10
 * unlock notice.
 */
using UnityEngine;

public class BenTau : MonoBehaviour
{
    [SerializeField] GameObject controlThuyen;
    private void Start()
    {
        if (PlayerPrefs.GetInt("level") >= 10)
        {
            bat();
        }
    }

    private void OnMouseUpAsButton()
    {
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
        {
            if (PlayerPrefs.GetInt("level") < 10)
            {
                Manager.instance.ThongBao("Cảng vận chuyển\n Mở khóa ở cấp độ 10!", "Shipping port \n Unlock at level 10!","Pelabuhan pengiriman \n Buka kunci di level 10!", transform.position);
            }
        }
    }
    public void bat()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        controlThuyen.SetActive(true);
    }
}
