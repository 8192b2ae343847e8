/*
 * Replaces the English caption of a UI Text with a Vietnamese or Indonesian one, chosen from the
 * device's system language. When the object starts, Start copies the current caption and asks the
 * static checkLanguage for a code: 1 for Vietnamese, 2 for Indonesian, 3 for anything else. For
 * codes 1 and 2 it looks the caption up in that language's switch and writes the match back into
 * the same Text. The caption authored in the scene is the lookup key, so it has to be the exact
 * English string listed in the switches. The swap runs once per object, and later changes to the
 * caption are not translated.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach to a GameObject that carries a UnityEngine.UI.Text; every read and write goes through
/// that component, fetched again with GetComponent each time.
/// </summary>
public class LanguageControl : MonoBehaviour
{
    /// <summary>
    /// Holds the caption as it was before any change, so the switch compares against the English
    /// source string even after the Text has been rewritten.
    /// </summary>
    private string txt;
    void Start()
    {
        // Needs a Text on this same GameObject: GetComponent returns null without one, and reading
        // .text then throws, ending Start before any translation. ToString on a string gives back
        // the same string.
        txt = gameObject.GetComponent<Text>().text.ToString();
        // checkLanguage reads Application.systemLanguage on each call, so it may run twice here,
        // and both calls see the same device setting. Code 3 matches neither branch, so on any
        // other system language the English caption stays as authored.
        if (checkLanguage() == 1)
        {
            // Matching is ordinal and on the whole string, so case, punctuation and spaces must
            // agree. That makes "Skip 5" and "Skip" separate keys, and "Loading..." without its
            // three dots would fall through. A caption with no case, such as a number, is left as
            // it is.
            switch (txt)
            {
                // Example: on a Vietnamese device, a Text authored as "Setting" gets code 1, hits
                // this case and ends up showing "Cài đặt"; the same object on an English device
                // keeps "Setting".
                case "Setting":
                    gameObject.GetComponent<Text>().text = "Cài đặt";
                    break;
                case "Exit Game":
                    gameObject.GetComponent<Text>().text = "Thoát";
                    break;
                case "Daily Gift":
                    gameObject.GetComponent<Text>().text = "Quà tặng hàng ngày";
                    break;
                case "Monday":
                    gameObject.GetComponent<Text>().text = "Thứ hai";
                    break;
                case "Tuesday":
                    gameObject.GetComponent<Text>().text = "Thứ ba";
                    break;
                case "Wednesday":
                    gameObject.GetComponent<Text>().text = "Thứ tư";
                    break;
                // The key is compared as written, so the scene caption must use this same spelling
                // for the label to be replaced.
                case "Thusday":
                    gameObject.GetComponent<Text>().text = "Thứ năm";
                    break;
                case "Friday":
                    gameObject.GetComponent<Text>().text = "Thứ sáu";
                    break;
                case "Saturday":
                    gameObject.GetComponent<Text>().text = "Thứ bảy";
                    break;
                case "Sunday":
                    gameObject.GetComponent<Text>().text = "Chủ nhật";
                    break;
                case "Missions":
                    gameObject.GetComponent<Text>().text = "Nhiệm vụ";
                    break;
                // As with every other key, only a caption spelled exactly "Oder" is replaced.
                case "Oder":
                    gameObject.GetComponent<Text>().text = "Đơn hàng";
                    break;
                case "Delete":
                    gameObject.GetComponent<Text>().text = "Hủy";
                    break;
                // "Shipping" here and "Sell" below both produce the same Vietnamese word, so the
                // two captions read alike in this language.
                case "Shipping":
                    gameObject.GetComponent<Text>().text = "Bán";
                    break;
                case "Skip 5":
                    gameObject.GetComponent<Text>().text = "Bỏ qua 5";
                    break;
                case "Depot":
                    gameObject.GetComponent<Text>().text = "Nhà kho";
                    break;
                case "Sell":
                    gameObject.GetComponent<Text>().text = "Bán";
                    break;
                case "Video Gift":
                    gameObject.GetComponent<Text>().text = "Quà tặng";
                    break;
                case "Watch":
                    gameObject.GetComponent<Text>().text = "Xem";
                    break;
                case "Requirement:":
                    gameObject.GetComponent<Text>().text = "Yêu cầu:";
                    break;
                case "Buy":
                    gameObject.GetComponent<Text>().text = "Mua";
                    break;
                case "Buy Farm Land":
                    gameObject.GetComponent<Text>().text = "Mở rộng đất";
                    break;
                case "Level Up":
                    gameObject.GetComponent<Text>().text = "Lên cấp";
                    break;
                case "Congratulation":
                    gameObject.GetComponent<Text>().text = "Chúc mừng";
                    break;
                case "Upgrade":
                    gameObject.GetComponent<Text>().text = "Nâng cấp";
                    break;
                // "Yes" and "No" are matched as whole captions, so a longer caption that merely
                // begins with either word is not affected.
                case "Yes":
                    gameObject.GetComponent<Text>().text = "Có";
                    break;
                case "No":
                    gameObject.GetComponent<Text>().text = "Không";
                    break;
                case "Do you want quit to the game?":
                    gameObject.GetComponent<Text>().text = "Bạn có muốn thoát trò chơi";
                    break;
                case "Thank you":
                    gameObject.GetComponent<Text>().text = "Cảm ơn";
                    break;
                case "Demolish":
                    gameObject.GetComponent<Text>().text = "Phá hủy";
                    break;
                case "Cancel":
                    gameObject.GetComponent<Text>().text = "Hủy bỏ";
                    break;
                case "Wait...":
                    gameObject.GetComponent<Text>().text = "Xin chờ...";
                    break;
                case "Reward":
                    gameObject.GetComponent<Text>().text = "Phần thưởng";
                    break;
                case "Collect":
                    gameObject.GetComponent<Text>().text = "Nhận";
                    break;
                case "Show":
                    gameObject.GetComponent<Text>().text = "Gợi ý";
                    break;
                case "Skip":
                    gameObject.GetComponent<Text>().text = "Tăng tốc";
                    break;
                case "Overview":
                    gameObject.GetComponent<Text>().text = "Thông tin";
                    break;
                case "Do you want to upgrade the fence?":
                    gameObject.GetComponent<Text>().text = "Bạn có muốn nâng cấp hàng rào?";
                    break;
                case "Loading...":
                    gameObject.GetComponent<Text>().text = "Đang tải...";
                    break;
                // The tip keys hold the full sentence, including the parenthesis and exclamation
                // mark. Any edit to a tip's English text in the scene must be made here too, in
                // both switches, or that tip stays English.
                case "Tips: Buy more house (worker) to get more worker!":
                    gameObject.GetComponent<Text>().text = "Gợi ý: Mua nhà công nhân từ cửa hàng để tăng số công nhân";
                    break;
                case "Tips: Use fetilizer to increase plants' productivity!":
                    gameObject.GetComponent<Text>().text = "Gợi ý: Dùng phân bón để tăng sản lượng của cây trồng!";
                    break;
                case "Tips: Always need human resource to develop the farm":
                    gameObject.GetComponent<Text>().text = "Gợi ý: Luôn cần có đủ công nhân để phát triển nông trại!";
                    break;
            }
        }
        else if (checkLanguage() == 2)
        {
            // Lists the same English keys as the Vietnamese switch. A new caption needs a case in
            // each switch; otherwise it stays English in the language whose switch lacks it.
            switch (txt)
            {
                case "Setting":
                    gameObject.GetComponent<Text>().text = "Pengaturan";
                    break;
                case "Exit Game":
                    gameObject.GetComponent<Text>().text = "Keluar Permainan";
                    break;
                case "Daily Gift":
                    gameObject.GetComponent<Text>().text = "Hadiah Harian";
                    break;
                case "Monday":
                    gameObject.GetComponent<Text>().text = "Senin";
                    break;
                case "Tuesday":
                    gameObject.GetComponent<Text>().text = "Selasa";
                    break;
                case "Wednesday":
                    gameObject.GetComponent<Text>().text = "Rabu";
                    break;
                case "Thusday":
                    gameObject.GetComponent<Text>().text = "Kamis";
                    break;
                case "Friday":
                    gameObject.GetComponent<Text>().text = "Jumat";
                    break;
                case "Saturday":
                    gameObject.GetComponent<Text>().text = "Sabtu";
                    break;
                case "Sunday":
                    gameObject.GetComponent<Text>().text = "Minggu";
                    break;
                case "Missions":
                    gameObject.GetComponent<Text>().text = "Misi";
                    break;
                // Here and for "Depot", the Indonesian text equals the key, so the caption is
                // rewritten with the same string and looks unchanged.
                case "Oder":
                    gameObject.GetComponent<Text>().text = "Oder";
                    break;
                case "Delete":
                    gameObject.GetComponent<Text>().text = "Menghapus";
                    break;
                case "Shipping":
                    gameObject.GetComponent<Text>().text = "Pengiriman";
                    break;
                case "Skip 5":
                    gameObject.GetComponent<Text>().text = "Melewatkan 5";
                    break;
                case "Depot":
                    gameObject.GetComponent<Text>().text = "Depot";
                    break;
                case "Sell":
                    gameObject.GetComponent<Text>().text = "Jual";
                    break;
                case "Video Gift":
                    gameObject.GetComponent<Text>().text = "Hadiah Video";
                    break;
                case "Watch":
                    gameObject.GetComponent<Text>().text = "Lihat";
                    break;
                case "Requirement:":
                    gameObject.GetComponent<Text>().text = "Kebutuhan:";
                    break;
                case "Buy":
                    gameObject.GetComponent<Text>().text = "Membeli";
                    break;
                case "Buy Farm Land":
                    gameObject.GetComponent<Text>().text = "Beli Tanah Pertanian";
                    break;
                case "Level Up":
                    gameObject.GetComponent<Text>().text = "Naik tingkat";
                    break;
                case "Congratulation":
                    gameObject.GetComponent<Text>().text = "Selamat";
                    break;
                case "Upgrade":
                    gameObject.GetComponent<Text>().text = "Meningkatkan";
                    break;
                // Example: on an Indonesian device, a Text authored as "Yes" gets code 2 from
                // checkLanguage, skips the Vietnamese switch and lands here, showing "iya nih".
                case "Yes":
                    gameObject.GetComponent<Text>().text = "iya nih";
                    break;
                case "No":
                    gameObject.GetComponent<Text>().text = "Tidak";
                    break;
                case "Do you want quit to the game?":
                    gameObject.GetComponent<Text>().text = "Apakah Anda ingin berhenti bermain?";
                    break;
                case "Thank you":
                    gameObject.GetComponent<Text>().text = "Terima kasih";
                    break;
                case "Demolish":
                    gameObject.GetComponent<Text>().text = "Menghancurkan";
                    break;
                case "Cancel":
                    gameObject.GetComponent<Text>().text = "Membatalkan";
                    break;
                case "Wait...":
                    gameObject.GetComponent<Text>().text = "Tunggu...";
                    break;
                case "Reward":
                    gameObject.GetComponent<Text>().text = "Hadiah";
                    break;
                case "Collect":
                    gameObject.GetComponent<Text>().text = "Mengumpulkan";
                    break;
                case "Show":
                    gameObject.GetComponent<Text>().text = "Menunjukkan";
                    break;
                case "Skip":
                    gameObject.GetComponent<Text>().text = "Melewatkan";
                    break;
                case "Overview":
                    gameObject.GetComponent<Text>().text = "Ikhtisar";
                    break;
                case "Do you want to upgrade the fence?":
                    gameObject.GetComponent<Text>().text = "Apakah Anda ingin memutakhirkan pagar?";
                    break;
                case "Loading...":
                    gameObject.GetComponent<Text>().text = "Pemuatan...";
                    break;
                case "Tips: Buy more house (worker) to get more worker!":
                    gameObject.GetComponent<Text>().text = "Petunjuk: Beli pekerja dari toko untuk menambah jumlah pekerja!";
                    break;
                case "Tips: Use fetilizer to increase plants' productivity!":
                    gameObject.GetComponent<Text>().text = "Petunjuk: Gunakan pupuk untuk meningkatkan hasil panen!";
                    break;
                case "Tips: Always need human resource to develop the farm":
                    gameObject.GetComponent<Text>().text = "Petunjuk: Selalu membutuhkan pekerja yang cukup untuk mengembangkan pertanian!";
                    break;
            }
        }
    }
    /// <summary>
    /// Public and static, so callers need no instance. It returns 1 for Vietnamese, 2 for
    /// Indonesian and 3 for every other value of Application.systemLanguage, including Unknown.
    /// Start treats 3 as "leave the English caption".
    /// </summary>
    public static int checkLanguage()
    {
        // The result depends only on Application.systemLanguage; nothing else in this method, such
        // as a saved choice, affects it, so changing the device language is what changes the code.
        if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            return 1;
        }
        else if (Application.systemLanguage == SystemLanguage.Indonesian)
        {
            // Reached only when the language is not Vietnamese. The two enum values are distinct,
            // so the order of the checks does not change which code a language gets.
            return 2;
        }
        else return 3;
    }
}
