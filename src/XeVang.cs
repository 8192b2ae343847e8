/*
 * On a tap that is not over UI, collects a vehicle's payout: flies exp, then USD if ControlXe's
 * usd is non-zero or coin otherwise, calls thuTien and spawns an effect that is destroyed after
 * two seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class XeVang : MonoBehaviour
{
    [SerializeField]
    GameObject fx;
    private void OnMouseUpAsButton()
    {
        if (!EventSystem.current.IsPointerOverGameObject(0))
        {
            Manager.instance.IconFlyExp(ControlXe.instance.exp, transform.position);
            if (ControlXe.instance.usd != 0)
            {
                Manager.instance.IconFlyUsd(ControlXe.instance.usd, transform.position);
            }
            else
            {
                Manager.instance.IconFlyCoin(ControlXe.instance.coin, transform.position);
            }
            ControlXe.instance.thuTien();
            var fx = Instantiate(this.fx, transform.position, Quaternion.identity);
            btnSetting.instance.thuHoach();
            Destroy(fx, 2f);
        }
    }
}
