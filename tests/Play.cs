/*
 * Base class for the game tests. Each test's constructor points PlayerPrefs at a new temporary
 * file, clears the TapTap variables, calls Program.Register and starts Login. StartBoard saves a
 * known board as a mode's archive, so tests can predict every tile. Tests run one at a time
 * because environment variables and Host's static lists are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The example's scenes on the Unity stand-in, each test with its own PlayerPrefs file.</summary>
public abstract class Play
{
    // Mines at (0,0), (7,7), (8,7), (0..5,8) and (7,8): no flood reaches (6,8) or (8,8).
    static readonly string[] Board =
    {
        "*........",
        ".........",
        ".........",
        ".........",
        ".........",
        ".........",
        ".........",
        ".......**",
        "******.*.",
    };

    protected Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        Environment.SetEnvironmentVariable("TAPTAP_NICKNAME", null);
        Environment.SetEnvironmentVariable("TAPTAP_AVATAR", null);
        Program.Register();
        Host.Start("Login");
    }

    protected static string Cmd(string line) => Host.Command(line);

    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<Text>(name).text;

    protected static bool Shown(string name) => Host.Find(name) != null;

    protected static BtnItem Tile(int x, int y) => Get<BtnItem>($"Item_{x}_{y}");

    /// <summary>
    /// Reads GamePlay's private m_MineMap field by reflection; tests compare the result with
    /// Assert.Same to tell whether a new board was made.
    /// </summary>
    protected static MineMap Map => (MineMap)typeof(GamePlay).GetField("m_MineMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<GamePlay>("GamePlay"));

    protected static void Start(string mode)
    {
        Cmd("click BtnVisitor");
        Cmd("click Btn" + mode);
    }

    protected static void ClickAMine()
    {
        MineMap map = Map;
        int rows = map.VerticalCount;
        // Tiles are scanned column by column, index i giving x = i / rows and y = i % rows; with 8
        // rows, i = 13 is (1,5).
        int mine = Enumerable.Range(0, map.HorizontalCount * rows).First(i => map.IsMine(i / rows, i % rows));
        Cmd($"click Item_{mine / rows}_{mine % rows}");
    }

    /// <summary>Opens every safe tile of the fixed board: a flood, then those that no flood reaches.</summary>
    protected static void Win()
    {
        foreach (string tile in new[] { "4_3", "6_8", "8_8" })
        {
            Cmd("click Item_" + tile);
        }
    }

    /// <summary>Saves the fixed board for the mode, every tile closed, then starts that mode.</summary>
    protected static void StartBoard(EGameMode mode, int revives, float time = 0)
    {
        var map = new int[9, 9];
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                // Board is indexed [y][x], and a safe tile counts the mines in the 3x3 block
                // around it, clipped to the board. For example, (6,8) sees (7,7), (5,8) and (7,8),
                // so it holds 3.
                map[x, y] = Board[y][x] == '*' ? -1
                    : Enumerable.Range(x - 1, 3).SelectMany(i => Enumerable.Range(y - 1, 3).Where(j => i >= 0 && j >= 0 && i < 9 && j < 9 && Board[j][i] == '*')).Count();
            }
        }
        // The same 9x9 board with 10 mines is saved whatever the mode, so Senior and Custom tests
        // also play it.
        var archive = new { Map = new { m_MineCount = 10, m_HorizontalCount = 9, m_VerticalCount = 9, m_Map = map }, StatusArr = new int[81], LeftMineCount = 10, Time = time, LeftPullBackCount = revives };
        PlayerPrefs.SetString(mode.ToString(), JsonConvert.SerializeObject(archive));
        Start(mode.ToString());
    }
}
