using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UpkeepTests
{
    [Fact]
    public void VietnameseAndIndonesianLabelsAndMessages()
    {
        Farm.New(SystemLanguage.Vietnamese);
        Assert.Equal("Nhiệm vụ", Farm.Text("txtMissions"));
        Farm.Do("click btnHome");
        Assert.True(Farm.Shows("Hãy làm theo hướng dẫn!"));
        Farm.New(SystemLanguage.Indonesian);
        PlayerPrefs.DeleteKey("huongdan");
        Farm.Reload();
        Assert.Equal("Misi", Farm.Text("txtMissions"));
        Farm.Do("call Manager.tangcap");
        Assert.Equal("Naik tingkat", Farm.Text("DialogLenLevel/dialog/txtTitle"));
        Assert.Equal("Hadiah", Farm.Text("txtReward"));
        Farm.NoErrors();
    }

    [Fact]
    public void VisitorsWalkOnlyOnFreeCellsAndNotWhileTheGridShows()
    {
        Farm.New();
        PlayerPrefs.DeleteKey("huongdan");
        Farm.Reload();
        var m = Manager.instance;
        Farm.Wait(4.9f);
        Assert.Null(GameObject.Find("NhanVat(Clone)"));
        Farm.Wait(2.2f);
        var v = GameObject.Find("NhanVat(Clone)");
        var cells = new HashSet<Vector2>();
        for (int i = 0; i < 200; i++)
        {
            var c = m.FindNodeInMaps(v.transform.position);
            Assert.Equal(0, m.myArray[(int)c.x, (int)c.y]);
            cells.Add(c);
            foreach (Transform h in v.transform)
                if (h.localScale != Vector3.zero)
                    Assert.Equal(Mathf.RoundToInt((40 - h.position.y) * 100), h.GetComponent<MeshRenderer>().sortingOrder);
            Farm.Wait(0.02f);
        }
        Assert.True(cells.Count > 1);
        Farm.Wait(6f);
        Assert.Null(GameObject.Find("NhanVat(Clone)"));

        while ((v = GameObject.Find("NhanVat(Clone)")) == null) Farm.Wait(0.02f);
        var at = v.transform.position;
        var n = m.FindNodeInMaps(at);
        int x = (int)n.x, y = (int)n.y;
        m.myArray[x + 1, y] = m.myArray[x - 1, y] = m.myArray[x, y + 1] = m.myArray[x, y - 1] = 1;
        Farm.Wait(5f);
        Assert.Equal(at, v.transform.position);

        Farm.Do("call Manager.BatLuoi");
        Assert.Null(GameObject.Find("NhanVat(Clone)"));
        var grid = GameObject.Find("Luoi").GetComponent<MeshFilter>().mesh;
        Assert.Equal(2 * 65 * 2, grid.vertices.Length);
        Assert.Equal(Enumerable.Range(0, 260), grid.GetIndices(0).OrderBy(i => i));
        Farm.Wait(12f);
        Assert.Null(GameObject.Find("NhanVat(Clone)"));
        Farm.Do("call Manager.TatLuoi");
        Farm.Wait(7.1f);
        Assert.NotNull(GameObject.Find("NhanVat(Clone)"));
        Farm.NoErrors();
    }
}
