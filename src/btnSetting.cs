/*
 * Plays the game's one-shot sound effects through a single AudioSource, with each public method
 * pairing one serialized clip with the shared phat gate; other scripts reach it through the static
 * instance set in Awake, as DialogDailyGift does for its click.
 */
using UnityEngine;

/// <summary>
/// Nút cài đặt và trình phát âm thanh của game. Mỗi hàm phát một tiếng qua AudioSource khi
/// PlayerPrefs "sound" bằng 1.
/// </summary>
public class btnSetting : MonoBehaviour
{
    public static btnSetting instance;
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip soundClick, soundThuHoach, soundXayNha, soundNhaMoi, soundHoanThanhNV, soundQuaLevel, soundCarStart, soundCarEnd, soundFire, soundNhaMayXay, soundSiloAndComposer, soundMoRongDat, soundNapThuyen;
    [SerializeField] AudioClip[] mangSoundVatNuoi;

    private void Awake()
    {
        instance = this;
    }
    void phat(AudioClip clip)
    {
        // GetInt gives 0 for a missing "sound" key, so nothing plays until that key holds 1; any
        // other stored value also mutes.
        if (PlayerPrefs.GetInt("sound") == 1)
        {
            audioSource.PlayOneShot(clip);
        }
    }
    public void click() { phat(soundClick); }
    public void thuHoach() { phat(soundThuHoach); }
    public void xaynha() { phat(soundXayNha); }
    public void nhamoi() { phat(soundNhaMoi); }
    public void hoanthanhnv() { phat(soundHoanThanhNV); }
    public void quaLevel() { phat(soundQuaLevel); }
    public void Carstart() { phat(soundCarStart); }
    public void Carend() { phat(soundCarEnd); }
    public void Fire() { phat(soundFire); }
    public void nhamayxay() { phat(soundNhaMayXay); }
    public void siloAndcomposer() { phat(soundSiloAndComposer); }
    public void morongdat() { phat(soundMoRongDat); }
    public void napthuyen() { phat(soundNapThuyen); }
    public void SoundVatnuoi(int id)
    {
        // id indexes mangSoundVatNuoi directly and must lie from 0 to its length minus one.
        phat(mangSoundVatNuoi[id]);
    }
}
