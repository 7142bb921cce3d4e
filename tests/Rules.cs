/*
 * Checks game rules: mine placement and neighbour counts, archive save and load per mode, the
 * five-record list and the best-time check, revives per mode, and how question marks, flags and
 * digging interact. Some tests build the manager objects directly on new GameObjects; others drive
 * the screens through Play's helpers.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class Rules : Play
{
    [Fact]
    public void MineMapPlacesMinesAndCountsNeighbours()
    {
        var map = new MineMap(30, 16, 99);
        var cells = Enumerable.Range(0, 30 * 16).Select(i => (x: i / 16, y: i % 16)).ToList();
        Assert.Equal(99, cells.Count(c => map.IsMine(c.x, c.y)));
        foreach (var (x, y) in cells.Where(c => !map.IsMine(c.x, c.y)))
        {
            // The 3x3 sum includes cells off the board, such as (-1,-1), so it relies on IsMine
            // giving false there rather than throwing.
            int around = Enumerable.Range(x - 1, 3).Sum(i => Enumerable.Range(y - 1, 3).Count(j => map.IsMine(i, j)));
            Assert.Equal(around, map.GetItemValue(x, y));
        }
    }

    [Fact]
    public void ArchiveRoundTripsAndClearsPerMode()
    {
        ArchiveMgr archives = new GameObject("ArchiveMgr").AddComponent<ArchiveMgr>();
        var map = new MineMap(9, 9, 10);
        int[] status = Enumerable.Range(0, 81).Select(i => i % 4).ToArray();
        archives.SaveArchive(EGameMode.Junior, map, status, 12.5f, 7, 0);
        // A second mode is saved so that clearing Junior can be shown to leave Senior's archive in
        // place.
        archives.SaveArchive(EGameMode.Senior, map, status, 1, 1, 1);

        ArchiveMgr.Archive loaded = archives.LoadArchive(EGameMode.Junior);
        Assert.Equal(JsonConvert.SerializeObject(map), JsonConvert.SerializeObject(loaded.Map));
        Assert.Equal(status, loaded.StatusArr);
        Assert.Equal((12.5f, 7, 0), (loaded.Time, loaded.LeftMineCount, loaded.LeftPullBackCount));

        archives.ClearArchive(EGameMode.Junior);
        Assert.Null(archives.LoadArchive(EGameMode.Junior));
        Assert.NotNull(archives.GetMineMap(EGameMode.Senior));
    }

    [Fact]
    public void RecordsKeepFiveFastestAndNewBestOnlyWhenFaster()
    {
        RecordManager records = new GameObject("RecordManager").AddComponent<RecordManager>();
        // Six wins are recorded but only five kept: the slowest, 90, is dropped and the rest come
        // back sorted fastest first.
        foreach (int time in new[] { 50, 20, 90, 10, 70, 30 })
        {
            records.RecordOne(EGameMode.Expert, time);
        }
        Assert.Equal(new[] { 10, 20, 30, 50, 70 }, records.GetRecord(EGameMode.Expert));
        Assert.Empty(records.GetRecord(EGameMode.Senior));

        // A stored best of 30 seconds means the 61-second win below is not a new best, so NewLog
        // stays hidden and the stored best is unchanged.
        PlayerPrefs.SetInt("Junior_Time", 30);
        StartBoard(EGameMode.Junior, 0, 61);
        Win();
        Assert.True(Shown("WinPanel"));
        Assert.False(Shown("NewLog"));
        Assert.Equal(30, PlayerPrefs.GetInt("Junior_Time", 0));
    }

    [Fact]
    public void RevivesPerModeAndCustomLossStopsTimer()
    {
        Start("Junior");
        Assert.False(Shown("TxtPullBackCount"));
        Cmd("click BtnReturn");
        Cmd("click BtnExpert");
        Assert.Equal("剩余复活:2/2", Text("TxtPullBackCount"));
        Cmd("click BtnReturn");

        Cmd("click BtnCustomer");
        Cmd("type IFxLen 10");
        Cmd("type IFyLen 8");
        Cmd("type IFmineCount 12");
        Cmd("click CustomerPanel/BtnConfirm");
        Assert.False(Shown("TxtPullBackCount"));
        ClickAMine();
        string time = Text("TxtPassTime");
        Cmd("wait 2");
        Assert.Equal(time, Text("TxtPassTime"));
        Assert.False(Shown("BtnPullBack"));
        Assert.Equal("Failure_beng", Get<AudioSource>("AudioSourceNormal").clip.name);
    }

    [Fact]
    public void QuestionMarkTurnsIntoFlagAndFlagIgnoresDig()
    {
        StartBoard(EGameMode.Junior, 0);
        // A right click turns the question mark into a flag and takes one off the mine counter.
        // The flag then ignores both a left click and a middle click.
        Cmd("click Item_3_3 middle");
        Cmd("click Item_3_3 right");
        Assert.True(Tile(3, 3).IsMark() && !Tile(3, 3).IsTip());
        Assert.Equal("9", Text("TxtLeftMineCount"));
        Cmd("click Item_3_3");
        Assert.True(Tile(3, 3).IsMark());
        Cmd("click Item_3_3 middle");
        Assert.True(Tile(3, 3).IsMark());
    }
}
