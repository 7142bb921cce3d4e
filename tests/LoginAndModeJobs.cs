/*
 * Drives the login, mode selection, custom game and records screens through Host commands,
 * starting from the Login scene that Play's constructor opens. TapTap sign-in gets its account
 * from the TAPTAP_NICKNAME and TAPTAP_AVATAR variables that a test sets. A kept session is checked
 * by starting the Login scene again with Host.Start.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginAndModeJobs : Play
{
    [Fact]
    public void OpeningShowsLoginButtonsWithMusic()
    {
        Assert.True(Shown("BtnTapTap") && Shown("BtnVisitor") && Shown("BtnExist"));
        Assert.False(Shown("BtnEnterGame"));
        Assert.True(Get<AudioSource>("AudioSourceBGM").isPlaying);
    }

    [Fact]
    public void VisitorSignsInAsGuest()
    {
        Cmd("click BtnVisitor");
        Assert.Equal("游客", Text("TxtNickName"));
    }

    [Fact]
    public void TapTapSignInShowsAccountAndCancelStaysOnLogin()
    {
        // With neither variable set the sign-in gives no account, so the login screen stays.
        Cmd("click BtnTapTap");
        Assert.True(Shown("BtnTapTap"));
        Assert.False(Shown("SelectMode"));

        string avatar = Path.GetTempFileName();
        File.WriteAllBytes(avatar, new byte[] { 1, 2, 3 });
        Environment.SetEnvironmentVariable("TAPTAP_NICKNAME", "小明");
        Environment.SetEnvironmentVariable("TAPTAP_AVATAR", new Uri(avatar).AbsoluteUri);
        Cmd("click BtnTapTap");
        Assert.Equal("小明", Text("TxtNickName"));
        // The avatar arrives later. The loop polls up to 500 times, each round sleeping 10 ms of
        // real time and advancing 0.1 s of game time.
        for (int i = 0; i < 500 && Get<RawImage>("ImgAvatar").texture == null; i++)
        {
            Thread.Sleep(10);
            Cmd("wait 0.1");
        }
        Assert.NotNull(Get<RawImage>("ImgAvatar").texture);
    }

    [Fact]
    public void KeptSessionEntersAndLogsOut()
    {
        Cmd("click BtnVisitor");
        // Restarting Login keeps the visitor session, so the enter button leads straight to mode
        // selection.
        Host.Start("Login");
        Cmd("click BtnEnterGame");
        Assert.True(Shown("BtnJunior"));

        Host.Start("Login");
        Cmd("click BtnLogout");
        Assert.True(Shown("BtnVisitor"));

        Cmd("click BtnVisitor");
        Host.Start("Login");
        // Escape on the login screen with a kept session is expected to end it, leaving only the
        // sign-in buttons.
        Cmd("key Escape");
        Assert.True(Shown("BtnVisitor"));
        Assert.False(Shown("BtnEnterGame"));
    }

    [Fact]
    public void ExitAsksThenQuits()
    {
        Cmd("click BtnExist");
        Cmd("click BtnCancel");
        Assert.False(Shown("ExistConfirmPanel"));
        Cmd("key Escape");
        Assert.True(Shown("ExistConfirmPanel"));
        Cmd("key Escape");
        Assert.False(Shown("ExistConfirmPanel"));
        Cmd("click BtnExist");
        Cmd("click ExistConfirmPanel/BtnConfirm");
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void ModesStartTheirBoards()
    {
        Cmd("click BtnVisitor");
        Assert.StartsWith("Version:", Text("TxtVersion"));
        foreach (var (mode, lines, rows, mines) in new[] { ("Junior", 9, 9, 10), ("Senior", 16, 16, 40), ("Expert", 30, 16, 99) })
        {
            Cmd("click Btn" + mode);
            // Each tuple is (width, height, mines), and the last tile's name uses width - 1 and
            // height - 1.
            Assert.Equal((lines, rows), (Map.HorizontalCount, Map.VerticalCount));
            Assert.Equal(mines.ToString(), Text("TxtLeftMineCount"));
            Assert.True(Shown($"Item_{lines - 1}_{rows - 1}"));
            Cmd("click BtnReturn");
        }
    }

    [Fact]
    public void CustomGameNeedsEveryField()
    {
        Start("Customer");
        Cmd("type IFxLen 10");
        Cmd("type IFyLen 8");
        Cmd("click CustomerPanel/BtnConfirm");
        Assert.True(Shown("CustomerPanel"));
        Cmd("click CustomerPanel/BtnCancel");
        Assert.False(Shown("CustomerPanel"));

        // Reopening the panel keeps the width and height typed before Cancel, so only the mine
        // count is still needed.
        Cmd("click BtnCustomer");
        Cmd("type IFmineCount 12");
        Cmd("click CustomerPanel/BtnConfirm");
        Assert.Equal((10, 8), (Map.HorizontalCount, Map.VerticalCount));
        Assert.Equal("12", Text("TxtLeftMineCount"));
        Assert.Contains(Enumerable.Range(0, 80), i => Tile(i / 8, i % 8).IsOpen());
    }

    [Fact]
    public void RecordsListFastestWins()
    {
        // Records are stored as a JSON array of seconds, and 61 is listed as 1分1秒.
        PlayerPrefs.SetString("Record_Junior", "[42,61]");
        Start("Record");
        Transform rows = Host.Find("JuniorLayout").transform;
        Assert.Equal(2, rows.childCount);
        Assert.Equal("1、0分42秒", rows.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("2、1分1秒", rows.GetChild(1).GetComponent<Text>().text);
        Cmd("click RecordPanel");
        Assert.False(Shown("RecordPanel"));
    }

    [Fact]
    public void LogOutFromModeScreen()
    {
        Start("Customer");
        Cmd("key Escape");
        Assert.False(Shown("CustomerPanel"));
        Assert.True(Shown("BtnJunior"));
        Cmd("key Escape");
        Assert.True(Shown("BtnVisitor"));

        Start("Logout");
        Assert.True(Shown("BtnVisitor"));
    }
}
