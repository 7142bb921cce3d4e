/*
 * Plays the mine-clearing screen through text commands sent to Host and checks tiles, labels,
 * sounds and panels after each one. The commands are clicks with the left, right or middle button,
 * holds, waits, typed text and keys. Most tests start from the fixed 9x9 board that Play saves for
 * a mode, so every count and flood limit is known in advance; a few play a freshly made board.
 * Tile names are Item_x_y, with x the column and y the row.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameJobs : Play
{
    [Fact]
    public void NewBoardCountsMinesRevivesAndTime()
    {
        Start("Senior");
        Assert.Equal("40", Text("TxtLeftMineCount"));
        Assert.Equal("剩余复活:1/1", Text("TxtPullBackCount"));
        // Indices 0 to 255 cover the 16x16 board column by column, and a fresh board is expected
        // to start with at least one tile open.
        Assert.Contains(Enumerable.Range(0, 256), i => Tile(i / 16, i % 16).IsOpen());
        Cmd("wait 2");
        Assert.Equal("2", Text("TxtPassTime"));
    }

    [Fact]
    public void DigShowsNumberFloodsOrLoses()
    {
        StartBoard(EGameMode.Junior, 0);
        Cmd("click Item_1_0");
        Assert.Equal("1", Text("Item_1_0/MineCount"));
        // (4,3) has no mine around it, so digging it floods the board. The flood reaches (8,0) and
        // stops at numbered tiles such as (6,7), which borders 3 mines, so (6,8) behind the row of
        // mines stays closed.
        Cmd("click Item_4_3");
        Assert.True(Tile(8, 0).IsOpen() && Tile(6, 7).IsMineCount());
        Assert.False(Tile(6, 8).IsOpen());
        Cmd("click Item_0_0");
        Assert.True(Get<GamePlay>("GamePlay").CheckIsLose());
    }

    [Fact]
    public void FlagsAndQuestionMarks()
    {
        StartBoard(EGameMode.Junior, 0);
        Cmd("click Item_3_3 right");
        Assert.True(Tile(3, 3).IsMark());
        Assert.Equal("9", Text("TxtLeftMineCount"));
        Cmd("click Item_3_3 right");
        Assert.False(Tile(3, 3).IsMark());
        // Holding a tile for 1.2 seconds flags it like a right click; holding a flagged tile later
        // clears the flag without opening the tile.
        Cmd("hold Item_3_3 1.2");
        Assert.True(Tile(3, 3).IsMark());
        Cmd("click Item_4_4 middle");
        Assert.True(Tile(4, 4).IsTip());
        Cmd("click Item_4_4 middle");
        Assert.False(Tile(4, 4).IsTip());
        Assert.Equal("9", Text("TxtLeftMineCount"));
        Cmd("hold Item_3_3 1.2");
        Assert.False(Tile(3, 3).IsMark() || Tile(3, 3).IsOpen());

        // With the flag or question-mark tool on, a left click marks the tile instead of digging
        // it, and the main area's colour has changed after half a second. Going back to digging
        // restores #FFFFFF64.
        Cmd("click TogFlag");
        Cmd("click Item_5_5");
        Assert.True(Tile(5, 5).IsMark());
        string colour = Get<UnityEngine.UI.Image>("ImgMainArea").color.ToString();
        Cmd("wait 0.5");
        Assert.NotEqual(colour, Get<UnityEngine.UI.Image>("ImgMainArea").color.ToString());
        Cmd("click TogTip");
        Cmd("click Item_5_6");
        Assert.True(Tile(5, 6).IsTip());
        Cmd("click TogDig");
        Cmd("wait 0.5");
        Assert.Equal("#FFFFFF64", Get<UnityEngine.UI.Image>("ImgMainArea").color.ToString());
    }

    [Fact]
    public void QuickMarkFlagsThenOpensUnlessSwitchedOff()
    {
        StartBoard(EGameMode.Junior, 0);
        // (2,0) has no mines around it, so it floods the top of the board. Clicking the numbered
        // (1,0) then flags (0,0), its only closed neighbour.
        Cmd("click Item_2_0");
        Cmd("click Item_1_0");
        Assert.True(Tile(0, 0).IsMark());
        Assert.Equal("9", Text("TxtLeftMineCount"));
        // These are the three mines around (6,7), so its count of 3 is met and (6,8) is its only
        // closed neighbour. Quick mark starts on, and clicking (6,7) opens (6,8) only while quick
        // mark is on.
        foreach (string mine in new[] { "7_7", "5_8", "7_8" })
        {
            Cmd($"click Item_{mine} right");
        }
        Cmd("click TogQuickMark");
        Cmd("click Item_6_7");
        Assert.False(Tile(6, 8).IsOpen());
        Cmd("click TogQuickMark");
        Cmd("click Item_6_7");
        Assert.True(Tile(6, 8).IsMineCount());
    }

    [Fact]
    public void WinShowsPanelRecordsAndStartsAnew()
    {
        StartBoard(EGameMode.Junior, 0, 61);
        // The quick open's first tile floods the rest of the board, the other tiles it would open too.
        foreach (string tile in new[] { "1_0", "6_8", "8_8", "0_0 right", "1_0" })
        {
            Cmd("click Item_" + tile);
        }
        Assert.Equal("初级", Text("WinPanel/Mode"));
        // The saved time of 61 seconds shows as 1分1秒 and becomes the only Junior record.
        Assert.Equal("1分1秒", Text("WinPanel/Time"));
        Assert.True(Shown("NewLog"));
        Assert.Equal("Success_happy", Get<AudioSource>("AudioSourceNormal").clip.name);
        Assert.True(Shown("WinFx(Clone)"));
        Assert.Equal(61, RecordManager.Instance.GetRecord(EGameMode.Junior).Single());
        Cmd("click WinPanel/BtnConfirm");
        Assert.False(Shown("WinPanel"));
        Assert.Equal("10", Text("TxtLeftMineCount"));
        Assert.Equal("0", Text("TxtPassTime"));
    }

    [Fact]
    public void LoseShowsMinesStopsTimerAndOffersRevive()
    {
        StartBoard(EGameMode.Senior, 1);
        Cmd("click Item_0_0");
        // On a loss every mine is shown, here (0,8) and (7,7), and the timer then stays frozen
        // through two seconds of waiting.
        Assert.True(Tile(0, 8).m_MineImg.gameObject.activeSelf && Tile(7, 7).m_MineImg.gameObject.activeSelf);
        Assert.Equal("Failure_beng", Get<AudioSource>("AudioSourceNormal").clip.name);
        Assert.True(Shown("LoseFx(Clone)") && Shown("BtnPullBack"));
        string time = Text("TxtPassTime");
        Cmd("wait 2");
        Assert.Equal(time, Text("TxtPassTime"));
        Assert.False(Shown("LoseFx(Clone)"));
    }

    [Fact]
    public void ReviveRestoresBoardBeforeFatalClick()
    {
        StartBoard(EGameMode.Senior, 1, 30);
        Cmd("click Item_3_3 right");
        Cmd("click Item_2_2 middle");
        // The board was saved at 30 seconds and the timer stops on a loss, so reviving is expected
        // to bring back the flag, the question mark, a counter of 9 and a time of 30.
        Cmd("click Item_0_0");
        Cmd("wait 3");
        Cmd("click BtnPullBack");
        Assert.True(Tile(3, 3).IsMark() && Tile(2, 2).IsTip());
        Assert.False(Tile(0, 0).IsOpen() || Tile(0, 8).IsOpen());
        Assert.Equal("9", Text("TxtLeftMineCount"));
        Assert.Equal("30", Text("TxtPassTime"));
        Assert.Equal("剩余复活:0/1", Text("TxtPullBackCount"));
        Assert.False(Shown("BtnPullBack"));
    }

    [Fact]
    public void NewGameAsksWhileRunning()
    {
        // A custom game of another size and mine count resumes the saved 9x9 board, which wins only with its own 10 mines left.
        StartBoard(EGameMode.Customer, 0);
        Cmd("type IFxLen 12");
        Cmd("type IFyLen 12");
        Cmd("type IFmineCount 20");
        Cmd("click CustomerPanel/BtnConfirm");
        Cmd("click Item_4_3");
        Assert.False(Shown("WinPanel"));
        MineMap map = Map;
        Cmd("click BtnNewGame");
        // Cancel keeps the very same map object; only Confirm replaces it, with the 12x12 board
        // typed above.
        Cmd("click ResetConfirmPanel/BtnCancel");
        Assert.Same(map, Map);
        Cmd("click BtnNewGame");
        Cmd("click ResetConfirmPanel/BtnConfirm");
        Assert.NotSame(map, Map);
        Assert.True(Shown("Item_11_11"));

        map = Map;
        ClickAMine();
        // After a loss the game is over, so a new game starts without asking.
        Cmd("click BtnNewGame");
        Assert.False(Shown("ResetConfirmPanel"));
        Assert.NotSame(map, Map);
    }

    [Fact]
    public void LeavingSavesRunningGameAndClearsFinishedOne()
    {
        StartBoard(EGameMode.Senior, 1);
        Cmd("click Item_3_3 right");
        Cmd("wait 3");
        // Leaving mid-game saves the flag, counter, time and revives for the next visit; leaving
        // after a loss, as below, brings back a fresh 40-mine board.
        Cmd("click BtnReturn");
        Cmd("click BtnSenior");
        Assert.True(Tile(3, 3).IsMark());
        Assert.Equal("9", Text("TxtLeftMineCount"));
        Assert.Equal("3", Text("TxtPassTime"));
        Assert.Equal("剩余复活:1/1", Text("TxtPullBackCount"));

        Cmd("click Item_0_0");
        Cmd("key Escape");
        Cmd("click BtnSenior");
        Assert.Equal("40", Text("TxtLeftMineCount"));
    }

    [Fact]
    public void MusicButtonSwitchesMusic()
    {
        Start("Junior");
        Cmd("click BtnMusic");
        Assert.False(Get<AudioSource>("AudioSourceBGM").isPlaying);
        Assert.True(Shown("MusicOff") && !Shown("MusicOn"));
        Cmd("click BtnMusic");
        Assert.True(Get<AudioSource>("AudioSourceBGM").isPlaying);
        Assert.True(Shown("MusicOn") && !Shown("MusicOff"));
    }

    [Fact]
    public void TileAndButtonsPlayClickSound()
    {
        StartBoard(EGameMode.Junior, 0);
        AudioSource sound = Get<AudioSource>("AudioSourceNormal");
        // Stopping the sound first means isPlaying can only be true if the click started a sound
        // again.
        sound.Stop();
        Cmd("click Item_1_0");
        Assert.True(sound.isPlaying && sound.clip.name == "Click_da");
        sound.Stop();
        Cmd("click TogFlag");
        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void SpaceLogsNewMap()
    {
        Start("Junior");
        MineMap map = Map;
        // Console output is captured around the Space key and restored before the asserts. The log
        // is expected to hold a new 9x9 map line while the current map stays in place.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        Cmd("key Space");
        Console.SetOut(console);
        Assert.Same(map, Map);
        Assert.Contains("9,9|[", log.ToString());
        Assert.DoesNotContain(map.ToString(), log.ToString());
    }

    [Fact]
    public void EscapeHidesPanelsThenLeaves()
    {
        StartBoard(EGameMode.Junior, 0);
        Win();
        Cmd("key Escape");
        Assert.False(Shown("WinPanel"));
        Assert.True(Shown("GamePlay"));
        // After the win, the first click starts a new board straight away; the second, on that new
        // board, asks for confirmation first.
        Cmd("click BtnNewGame");
        Cmd("click BtnNewGame");
        Assert.True(Shown("ResetConfirmPanel"));
        Cmd("key Escape");
        Assert.False(Shown("ResetConfirmPanel"));
        Cmd("key Escape");
        Assert.True(Shown("BtnJunior"));
    }
}
