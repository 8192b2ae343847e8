/*
 * Covers localised text, the wandering visitor and the grid overlay. The tests work directly on
 * Manager.instance: myArray marks free cells with 0, FindNodeInMaps maps a position to a cell, and
 * BatLuoi and TatLuoi show and hide the grid.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
        // The Indonesian farm skips the tutorial and raises the level-up dialog through tangcap to
        // read its labels.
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
        // A visitor appears between 4.9 s and 7.1 s. Over 200 samples it must stand on free cells,
        // and each visible child must sort at round((40 - y) * 100), so y = 10.5 gives 2950.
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
        // The visitor is gone 6 s later. The next one is boxed in by blocking its four neighbours
        // and must not move in 5 s.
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
        // The grid has 64 cells a side, so 65 lines each way with two ends each give 260 vertices,
        // and each index is used once.
        Assert.Equal(2 * 65 * 2, grid.vertices.Length);
        Assert.Equal(Enumerable.Range(0, 260), grid.GetIndices(0).OrderBy(i => i));
        // No visitor comes while the grid shows, and one returns within 7.1 s of hiding it.
        Farm.Wait(12f);
        Assert.Null(GameObject.Find("NhanVat(Clone)"));
        Farm.Do("call Manager.TatLuoi");
        Farm.Wait(7.1f);
        Assert.NotNull(GameObject.Find("NhanVat(Clone)"));
        Farm.NoErrors();
    }

    [Fact]
    public void AVisitorOnTheEdgeOfTheGridStaysOnIt()
    {
        Farm.Free();
        var m = Manager.instance;
        // Only row 0 and column 0 stay free, so a visitor can only stand on the grid's edge, and
        // 30 s of play must log no errors.
        for (int x = 0; x < 64; x++)
            for (int y = 0; y < 64; y++)
                m.myArray[x, y] = x == 0 || y == 0 ? 0 : 1;
        Farm.Wait(30);
        Farm.NoErrors();
    }

    [Fact]
    public void ANonSquareGridMeshDrawsEachLineOnce()
    {
        Farm.New();
        Farm.Do("call Manager.BatLuoi");
        var grid = GameObject.Find("Luoi").GetComponent<test>();
        // Reflection sets the private sizes to 3 by 2. The expected set is 4 lines along z and 3
        // along x, each running end to end.
        typeof(test).GetField("sizeX", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grid, 3);
        typeof(test).GetField("sizeZ", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(grid, 2);
        var mesh = Object.Instantiate(grid.gameObject).GetComponent<MeshFilter>().mesh;
        var expected = new List<string>();
        for (int x = 0; x <= 3; x++) expected.Add(grid.NodeToLocalPos(x, 0) + "-" + grid.NodeToLocalPos(x, 2));
        for (int z = 0; z <= 2; z++) expected.Add(grid.NodeToLocalPos(0, z) + "-" + grid.NodeToLocalPos(3, z));
        int[] index = mesh.GetIndices(0);
        var lines = new List<string>();
        // Each index pair is one segment. Comparing the sorted 2D strings checks that every line
        // appears exactly once, neither split nor repeated.
        for (int i = 0; i + 1 < index.Length; i += 2)
            lines.Add((Vector2)mesh.vertices[index[i]] + "-" + (Vector2)mesh.vertices[index[i + 1]]);
        Assert.Equal(expected.OrderBy(l => l), lines.OrderBy(l => l));
        Farm.NoErrors();
    }
}
