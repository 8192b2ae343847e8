using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Biểu tượng phần thưởng bay lên HUD. Khi tới nơi mới cộng numberCoin qua Manager theo id:
/// 0 kinh nghiệm, 1 usd, 2 coin, 3 năng lượng; 4 là sản phẩm nhà máy đã cộng sẵn nên chỉ bay.
/// Sau đó tự hủy.
/// </summary>
public class RecieveCoin : MonoBehaviour
{
    public int id;
    public int numberCoin;
    [SerializeField] float timeBay = 1f;

    IEnumerator Start()
    {
        Vector3 hud = Camera.main.transform.position;
        transform.DOMove(new Vector3(hud.x, hud.y + 4, 0), timeBay);
        yield return new WaitForSeconds(timeBay);
        switch (id)
        {
            case 0: Manager.instance.TangKinhNghiem(numberCoin); break;
            case 1: Manager.instance.TangUsd(numberCoin); break;
            case 2: Manager.instance.TangCoin(numberCoin); break;
            case 3: Manager.instance.tangEnergy(numberCoin); break;
        }
        Destroy(gameObject);
    }
}
