/*
 * Holds the current game mode, board width, height and mine count in a scene-persistent singleton.
 * Init must run before the undo-count queries, because it creates the table they read; until then
 * m_PullBackCount is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMode : MonoBehaviour
{
    public static GameMode Instance;
    private int m_XLen;
    private int m_YLen;
    private int m_MineCount;
	private EGameMode m_CurMode;
	private Dictionary<EGameMode, int> m_PullBackCount;

    public int XLen
    {
        get
        {
            return m_XLen;
        }
    }

    public int YLen
    {
        get
        {
            return m_YLen;
        }
    }

    public int MineCount
    {
        get
        {
            return m_MineCount;
        }
    }

	public EGameMode CurMode
	{
		get
		{
			return m_CurMode;
		}
	}

	public Dictionary<EGameMode, int> PullBackCount
	{
		get
		{
			return m_PullBackCount;
		}
	}

    /// <summary>
    /// Every Init rebuilds the undo table. Counts depend only on difficulty, not board size: Junior
    /// 0, Senior 1, Expert 2, Customer 0.
    /// </summary>
    public void Init(EGameMode gameMode, int xLen, int yLen, int mineCount)
    {
		m_CurMode = gameMode;
        m_XLen = xLen;
        m_YLen = yLen;
        m_MineCount = mineCount;
		m_PullBackCount = new Dictionary<EGameMode, int>();
		m_PullBackCount.Add(EGameMode.Junior, 0);
		m_PullBackCount.Add(EGameMode.Senior, 1);
		m_PullBackCount.Add(EGameMode.Expert, 2);
		m_PullBackCount.Add(EGameMode.Customer, 0);
    }

	public int GetPullBackCount(EGameMode gameMode)
	{
		// A mode missing from the table throws KeyNotFoundException rather than returning 0.
		return m_PullBackCount[gameMode];
	}

	public int GetCurPullBackCount()
	{
		// Reads the allowance for the mode set by the last Init.
		return GetPullBackCount(m_CurMode);
	}

	void Awake()
	{
		GameObject.DontDestroyOnLoad(gameObject);
		Instance = this;
	}
}
