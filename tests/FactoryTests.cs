/*
 * Drives the farm scene through `Farm` to check production buildings of the `congtrinh2` kind. The
 * tests cover buying, queuing, refusing, speeding up, resuming after a reload and collecting. Most
 * tests build their starting state by writing PlayerPrefs keys, then call `Farm.Reload` so the
 * scene reads them. They then assert on the keys the scripts write back: counts, per-slot times,
 * ids of queued and finished products. Each test ends with `Farm.NoErrors`, so any logged error
 * fails it.
 */
using UnityEngine;
using Xunit;

public class FactoryTests
{
    /// <summary>A farm past the tutorial with built feed mills "congtrinh20".."congtrinh2{n-1}".</summary>
    static void FarmWithFeedMills(int n)
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", 6);
        PlayerPrefs.SetInt("slcongtrinh2", n);
        for (int i = 0; i < n; i++)
        {
            // Buildings are spaced 6 units apart along y = 12, so n = 3 gives x = -6, 0 and 6.
            PlayerPrefs.SetFloat("xcongtrinh2" + i, -6f + 6f * i);
            PlayerPrefs.SetFloat("ycongtrinh2" + i, 12f);
            PlayerPrefs.SetInt("levelcongtrinh2" + i, 1);
            PlayerPrefs.SetInt("slosanxuatcongtrinh2" + i, 1);
        }
    }

    [Fact]
    public void BuyAFeedMillProduceWaitAndCollect()
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        PlayerPrefs.SetInt("level", 5);
        Farm.Reload();
        Farm.Do("click btnShop");
        Farm.Do("click \"Nha an vat nuoi\"");
        Farm.Do("click Info/btnBuyUsd");
        Farm.Do("click DialogDiChuyen/btnYes");
        // The purchase takes 100 of the 1000 `usd` a new farm starts with.
        Assert.Equal(900, Farm.Int("usd"));
        // The waits before and between the taps let the building finish and the tap take effect
        // before the next tap opens the production dialog.
        Farm.Wait(31);
        Farm.Do("tap congtrinh20");
        Farm.Wait(3);
        Farm.Do("tap congtrinh20");
        Farm.Do("click listVatPham/vatpham1");
        Farm.Do("click bg/btnSanXuatVatPham");
        // Producing item 1 takes 2 of the 5 `slnongsan0` a new farm has, leaving 3.
        Assert.Equal(3, Farm.Int("slnongsan0"));
        Assert.Equal(1, Farm.Int("dangsanxuatcongtrinh20"));
        Farm.Wait(10);
        // 10 s into the job the dialog shows 50 s left, so at level 1 this job runs 60 s.
        Assert.Equal("0 : 50", Farm.Text("DialogNhaMay/bg/txtTime"));
        Farm.Do("click DialogNhaMay/bg/btnClose");
        Farm.Wait(51);
        // The remaining 50 s plus 1 s of margin have passed, so the job is in the finished count.
        Assert.Equal(1, Farm.Int("hoanthanhcongtrinh20"));
        Farm.Do("tap congtrinh20");
        Farm.Wait(3);
        Assert.Equal(0, Farm.Int("hoanthanhcongtrinh20"));
        // Collecting clears the finished count and credits 5 of product 12, along with the
        // `succhua` and `kinhnghiem` values asserted below.
        Assert.Equal(5, Farm.Int("slsanphamnhamay12"));
        Assert.Equal(8, Farm.Int("succhua"));
        Assert.Equal(10, Farm.Int("kinhnghiem"));
        Farm.NoErrors();
    }

    [Fact]
    public void ProduceIsRefusedWithoutAFreeCellOrTheMaterial()
    {
        FarmWithFeedMills(1);
        PlayerPrefs.SetInt("slnongsan0", 3);
        Farm.Reload();
        Farm.Do("tap congtrinh20");
        Farm.Do("click listVatPham/vatpham1");
        Farm.Do("click bg/btnSanXuatVatPham");
        // The first press used the only cell and took 2 of the 3 `slnongsan0`, so this second
        // press must be refused for lack of a cell.
        Farm.Do("click bg/btnSanXuatVatPham");
        Assert.True(Farm.Shows("Not enough production cells!"));
        Farm.Do("click bg/listSx/o2/btnMo2");
        Farm.Do("click DialogDungVang/bg/btnCo");
        Assert.Equal(2, Farm.Int("slosanxuatcongtrinh20"));
        Farm.Do("click bg/btnSanXuatVatPham");
        // With a second cell open, the refusal now comes from the 1 remaining `slnongsan0` being
        // short of the 2 needed. The asserts below show nothing more was taken or queued.
        Assert.True(Farm.Shows("Not enough material!"));
        Assert.Equal(1, Farm.Int("slnongsan0"));
        Assert.Equal(1, Farm.Int("dangsanxuatcongtrinh20"));
        Farm.NoErrors();
    }

    [Fact]
    public void QueuedJobsRunInOrderWithTheirLevelReducedTimes()
    {
        FarmWithFeedMills(1);
        PlayerPrefs.SetInt("levelcongtrinh20", 2);
        PlayerPrefs.SetInt("slosanxuatcongtrinh20", 2);
        PlayerPrefs.SetInt("slnongsan1", 2);
        PlayerPrefs.SetInt("slnongsan2", 1);
        Farm.Reload();
        Farm.Do("tap congtrinh20");
        Farm.Do("click listVatPham/vatpham1");
        Farm.Do("click bg/btnSanXuatVatPham");
        Farm.Do("click listVatPham/vatpham2");
        Farm.Do("click bg/btnSanXuatVatPham");
        // At level 2 both queued jobs run 10 s shorter than at level 1, matching the `timesanxuat
        // - 10` rule that InfoTests checks for the level 2 row.
        Assert.Equal(50, Farm.Int("time1congtrinh20"));
        Assert.Equal(80, Farm.Int("time2congtrinh20"));
        Farm.Do("click bg/listSx/o1/btndungVang");
        Farm.Wait(1);
        // The speed-up on slot 1 costs 5 of the 50 `coin`. It finishes product 12 at once and
        // moves the second job into slot 1, still with its full 80 s.
        Assert.Equal(45, Farm.Int("coin"));
        Assert.Equal(12, Farm.Int("idhoanthanh1congtrinh20"));
        Assert.Equal(1, Farm.Int("idtrongnhamay1congtrinh20"));
        Assert.Equal(80, Farm.Int("time1congtrinh20"));
        // Only after the moved job's full 80 s does product 13 appear as finished and the queue
        // empty.
        Farm.Wait(80);
        Assert.Equal(13, Farm.Int("idhoanthanh2congtrinh20"));
        Assert.Equal(0, Farm.Int("dangsanxuatcongtrinh20"));
        Farm.NoErrors();
    }

    [Fact]
    public void AReloadResumesWithTheTimeSpentAway()
    {
        FarmWithFeedMills(3);
        // congtrinh20: one job, 50 s left, 20 s away.
        PlayerPrefs.SetInt("dangsanxuatcongtrinh20", 1);
        PlayerPrefs.SetInt("time1congtrinh20", 50);
        PlayerPrefs.SetInt("timethoatcongtrinh20", Farm.SecondsAgo(20));
        // congtrinh21: jobs of 10 s and 50 s, 30 s away: the second has 30 s left.
        PlayerPrefs.SetInt("dangsanxuatcongtrinh21", 2);
        PlayerPrefs.SetInt("time1congtrinh21", 10);
        PlayerPrefs.SetInt("idtrongnhamay2congtrinh21", 1);
        PlayerPrefs.SetInt("time2congtrinh21", 50);
        PlayerPrefs.SetInt("timethoatcongtrinh21", Farm.SecondsAgo(30));
        // congtrinh22: two cow feeds waiting, a chicken feed job of 20 s, 100 s away.
        PlayerPrefs.SetInt("hoanthanhcongtrinh22", 2);
        for (int i = 1; i <= 2; i++)
        {
            PlayerPrefs.SetInt("idhoanthanh" + i + "congtrinh22", 13);
            PlayerPrefs.SetInt("soluonghoanthanh" + i + "congtrinh22", 5);
        }
        PlayerPrefs.SetInt("dangsanxuatcongtrinh22", 1);
        PlayerPrefs.SetInt("time1congtrinh22", 20);
        PlayerPrefs.SetInt("timethoatcongtrinh22", Farm.SecondsAgo(100));
        Farm.Reload();
        Farm.Wait(1);
        // Worked: 50 s left − 20 s away − 1 s waited = 29 s. The range allows for the second on
        // which `SecondsAgo` and the reload fall.
        Assert.InRange(Farm.Int("time1congtrinh20"), 28, 29);
        // The 30 s away first use up the 10 s job, which becomes finished product 12, then 20 s of
        // the 50 s job. That leaves 30, minus the 1 s wait, so 29.
        Assert.InRange(Farm.Int("time1congtrinh21"), 28, 29);
        Assert.Equal(1, Farm.Int("idtrongnhamay1congtrinh21"));
        Assert.Equal(12, Farm.Int("idhoanthanh1congtrinh21"));
        // 100 s away exceeds the 20 s job, so it joins the two finished batches, making 3, and
        // nothing is left running.
        Assert.Equal(3, Farm.Int("hoanthanhcongtrinh22"));
        Assert.Equal(0, Farm.Int("dangsanxuatcongtrinh22"));
        Farm.Do("tap congtrinh22/thanhpham/spNhaMay1");
        Assert.Equal(0, Farm.Int("hoanthanhcongtrinh22"));
        Assert.Equal(5, Farm.Int("slsanphamnhamay12"));
        // A single tap on the finished-products icon collects all three batches: one batch of
        // product 12 and both batches of product 13 (2 × 5 = 10).
        Assert.Equal(10, Farm.Int("slsanphamnhamay13"));
        Farm.NoErrors();
    }

    [Fact]
    public void ALockedProductTappedAfterAnOpenOneIsNotProduced()
    {
        FarmWithFeedMills(1);
        PlayerPrefs.SetInt("slnongsan1", 2);
        PlayerPrefs.SetInt("slnongsan2", 1);
        Farm.Reload();
        Farm.Do("tap congtrinh20");
        Farm.Do("click listVatPham/vatpham2");
        // Tapping the locked item shows a refusal, but the selection stays on item 2, as the
        // asserts after the produce press show.
        Farm.Do("click listVatPham/vatpham3");
        Assert.True(Farm.Shows("Not enough level!"));
        // The queued id is 1, which is item 2's index. Item 2 consumed `slnongsan1`, while
        // `slnongsan3` stays at its unset 0.
        Farm.Do("click bg/btnSanXuatVatPham");
        Assert.Equal(1, Farm.Int("idtrongnhamay1congtrinh20"));
        Assert.Equal(0, Farm.Int("slnongsan1"));
        Assert.Equal(0, Farm.Int("slnongsan3"));
        Farm.NoErrors();
    }
}
