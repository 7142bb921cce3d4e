/*
 * Keeps a per-mode list of best times in PlayerPrefs as a JSON array of ints. The list is sorted
 * fastest first, cut to m_RecordCount entries, and stored under the key Record_ plus the mode
 * name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class RecordManager : MonoBehaviour
{
    public static RecordManager Instance;

    public int m_RecordCount = 5;
    public void RecordOne(EGameMode gameMode, int passTime)
    {
        string recordStr = PlayerPrefs.GetString(string.Format("Record_{0}", gameMode), string.Empty);
        List<int> recordLst = null;
        if (string.IsNullOrEmpty(recordStr))
        {
            recordLst = new List<int>();
        }
        else
        {
            recordLst = JsonConvert.DeserializeObject<List<int>>(recordStr);
        }

        bool recordFlag = false;
        // Inserts before the first strictly slower time, so a tie goes after the existing equal
        // times. E.g. [30, 45, 60, 80, 95] with 50 becomes [30, 45, 50, 60, 80, 95], and trimming
        // to 5 drops 95.
        for (int i = 0; i < recordLst.Count; i++)
        {
            if(recordLst[i] > passTime)
            {
                recordLst.Insert(i, passTime);
                recordFlag = true;
                break;
            }
        }
        if(!recordFlag)
        {
            recordLst.Add(passTime);
        }


        // Removes entries from the end down to m_RecordCount, so a time slower than every entry in
        // a full list is added and then dropped.
        for (int i = recordLst.Count - 1; i >= m_RecordCount; i--)
        {
            recordLst.RemoveAt(i);
        }

        recordStr = JsonConvert.SerializeObject(recordLst);

        Debug.LogFormat("recordStr:{0}", recordStr);

        PlayerPrefs.SetString(string.Format("Record_{0}", gameMode), recordStr);
    }

    public List<int> GetRecord(EGameMode gameMode)
    {
        string recordStr = PlayerPrefs.GetString(string.Format("Record_{0}", gameMode), string.Empty);
        if (string.IsNullOrEmpty(recordStr))
        {
            return new List<int>();
        }
        else
        {
            return JsonConvert.DeserializeObject<List<int>>(recordStr);
        }
    }

    private void Awake()
    {
        Instance = this;

        // Survives scene loads, so Instance stays valid after the scene that created it is
        // unloaded.
        DontDestroyOnLoad(gameObject);
    }
}
