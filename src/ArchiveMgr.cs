/*
 * Persists one in-progress game per game mode in PlayerPrefs, keyed by the mode's enum name.
 * SaveArchive packs the board, per-cell statuses, time and remaining counters into the nested
 * Archive type and stores it as JSON. LoadArchive reverses that, and GetMineMap returns only the
 * board.
 */
using UnityEngine;
using Newtonsoft.Json;

/***
 * 存档管理器
 */
public class ArchiveMgr : MonoBehaviour
{
    public static ArchiveMgr Instance;

    public void SaveArchive(EGameMode gameMode, MineMap mineMap, int[] statusArr, float time, int leftMineCount, int leftPullBackCount)
    {
        Archive archive = new Archive() { Map = mineMap, StatusArr = statusArr, LeftMineCount = leftMineCount, Time = time, LeftPullBackCount = leftPullBackCount };
		string content = JsonConvert.SerializeObject(archive);
        PlayerPrefs.SetString(gameMode.ToString(), content);
    }

    public Archive LoadArchive(EGameMode gameMode)
    {
        string result = PlayerPrefs.GetString(gameMode.ToString(), string.Empty);

        // A missing key yields the empty default, so a mode never saved, or already cleared,
        // returns null without attempting deserialization.
        if (string.IsNullOrEmpty(result))
        {
            return null;
        }

        return JsonConvert.DeserializeObject<Archive>(result);
    }

	public MineMap GetMineMap(EGameMode gameMode)
	{
		Archive archive = LoadArchive(gameMode);
		if(archive == null)
		{
			return null;
		}

		return archive.Map;
	}

	public void ClearArchive(EGameMode gameMode)
	{
		PlayerPrefs.DeleteKey(gameMode.ToString());
	}

    void Awake()
    {
		DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public class Archive
    {
        public MineMap Map;
        public int[] StatusArr;
        public int LeftMineCount;
        public float Time;
        public int LeftPullBackCount;
    }
}
