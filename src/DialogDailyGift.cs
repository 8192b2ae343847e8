using UnityEngine;

/// <summary>
/// Hộp quà hằng ngày, mở khi xong hướng dẫn. Hiện và ẩn bằng scale như DialogDungVang.
/// </summary>
public class DialogDailyGift : MonoBehaviour
{
    public void Open()
    {
        transform.localScale = Vector3.one;
        btnSetting.instance.click();
    }
}
