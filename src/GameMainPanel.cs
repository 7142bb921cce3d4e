/*
 * The in-game HUD: it forwards button and toggle input to the linked GamePlay and shows the values
 * it is given. Those values are the remaining mine count, the elapsed whole seconds and the
 * pull-back counter. They are pushed in through UpdateLeftMineCount, ModifyLeftMineCount and
 * UpdatePullBack, and the panel keeps its own copies behind the read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMainPanel : MonoBehaviour
{
    public GamePlay m_GamePlay;
    public Button m_BtnReturn;
    public Button m_BtnPullBack;
    public Text m_TxtPullBackCount;
    public Text m_TxtLeftMineCount;
    public Text m_TxtPassTime;
    public Button m_BtnNewGame;
    public Toggle m_TogDig;
    public Toggle m_TogFlag;
    public Toggle m_TogTip;
    public Toggle m_TogQuickMark;

    public Button m_BtnMusic;
    int m_LeftMineCount;
    float m_PassTime;
    int m_LeftPullBackCount;
    /// <summary>
    /// Handle of the running PlayTimer coroutine, or null when none runs. StartPassTimer stops any
    /// earlier timer first, so two timers never write the text at once.
    /// </summary>
    Coroutine m_PassTimerCo;

    public float PassTime { get { return m_PassTime; } }
    public int LeftMineCount { get { return m_LeftMineCount; } }
    public int LeftPullBackCount { get { return m_LeftPullBackCount; } }

    /// <summary>
    /// Adds or subtracts one, so 10 becomes 9 when add is false; no range check is applied.
    /// </summary>
    public void ModifyLeftMineCount(bool add)
    {
        m_LeftMineCount = add ? m_LeftMineCount + 1 : m_LeftMineCount - 1;
        m_TxtLeftMineCount.text = m_LeftMineCount.ToString();
    }

    /// <summary>
    /// An archive makes the timer resume from its stored Time, and null starts it from zero.
    /// </summary>
    public void StartPassTimer(ArchiveMgr.Archive archive = null)
    {
        StopPassTimer();
        m_PassTimerCo = StartCoroutine(PlayTimer(archive));
    }

    public void StopPassTimer()
    {
        if (m_PassTimerCo != null)
        {
            StopCoroutine(m_PassTimerCo);
        }
        m_PassTimerCo = null;
    }

    public void UpdateLeftMineCount(int leftMineCount)
    {
        m_LeftMineCount = leftMineCount;
        m_TxtLeftMineCount.text = m_LeftMineCount.ToString();
    }

    public void UpdatePullBack()
    {
        // The pull-back button appears only while revives remain and GamePlay reports a loss. The
        // counter text shows whenever the current mode allows any pull-backs at all.
        m_BtnPullBack.gameObject.SetActive(m_LeftPullBackCount > 0 && m_GamePlay.CheckIsLose());
        int totalCount = GameMode.Instance.GetCurPullBackCount();
        m_TxtPullBackCount.gameObject.SetActive(totalCount > 0);
        // Shows the left and total counts as left/total, for example 1/3 after one of three is
        // used.
        m_TxtPullBackCount.text = string.Format("剩余复活:{0}/{1}",m_LeftPullBackCount, totalCount);
    }

    public void UpdatePullBack(int leftPullBackCount)
    {
        m_LeftPullBackCount = leftPullBackCount;
        UpdatePullBack();
    }

    public void SelectOperation(GamePlay.EGameOperation gameOperation)
    {
        // SetIsOnWithoutNotify keeps onValueChanged from firing, so the matching handler is called
        // by hand exactly once. Any operation other than dig or flag falls through to the tip
        // branch.
        if(gameOperation == GamePlay.EGameOperation.eDig)
        {
            m_TogDig.SetIsOnWithoutNotify(true);
            OnTogDigValueChange(true);
        }else if(gameOperation == GamePlay.EGameOperation.eFlag)
        {
            m_TogFlag.SetIsOnWithoutNotify(true);
            OnTogFlagValueChange(true);
        }
        else
        {
            m_TogTip.SetIsOnWithoutNotify(true);
            OnTogTipValueChange(true);
        }
    }

    void Awake()
    {
        m_BtnReturn.onClick.AddListener(OnBtnReturnClick);
        m_BtnPullBack.onClick.AddListener(OnBtnPullBackClick);
        m_BtnNewGame.onClick.AddListener(OnBtnNewGameClick);
        m_TogDig.onValueChanged.AddListener(OnTogDigValueChange);
        m_TogFlag.onValueChanged.AddListener(OnTogFlagValueChange);
        m_TogTip.onValueChanged.AddListener(OnTogTipValueChange);
        m_TogQuickMark.onValueChanged.AddListener(OnTogQuickMarkChange);
        m_BtnMusic.onClick.AddListener(OnBtnMusicClick);
    }

    private void Start()
    {
        UpdateMusicBtn();
    }

    void OnBtnReturnClick()
    {
        m_GamePlay.LeaveGame();
    }

    void OnBtnPullBackClick()
    {
        m_GamePlay.PullBack();
    }

    void OnBtnNewGameClick()
    {
        m_GamePlay.NewGame();
    }

    /// <summary>
    /// Calls with false, such as when a toggle is switched off, are ignored, so only the newly
    /// selected operation reaches GamePlay.
    /// </summary>
    void OnTogDigValueChange(bool value)
    {
        if (value)
        {
            m_GamePlay.ChangeOperation(GamePlay.EGameOperation.eDig);
        }
    }

    void OnTogFlagValueChange(bool value)
    {
        if (value)
        {
            m_GamePlay.ChangeOperation(GamePlay.EGameOperation.eFlag);
        }
    }

    void OnTogTipValueChange(bool value)
    {
        if (value)
        {
            m_GamePlay.ChangeOperation(GamePlay.EGameOperation.eTip);
        }
    }

    void OnTogQuickMarkChange(bool value)
    {
        m_GamePlay.SwitchQuickMark(value);
    }

    void OnBtnMusicClick()
    {
        AudioManager.Instance.SwitchMusic();
        UpdateMusicBtn();
    }

    /// <summary>
    /// Child 0 is shown when music is on and child 1 when it is off, so the button needs at least
    /// two children in that order.
    /// </summary>
    void UpdateMusicBtn()
    {
        bool musicOn = AudioManager.Instance.MusicFlag;
        m_BtnMusic.transform.GetChild(0).gameObject.SetActive(musicOn);
        m_BtnMusic.transform.GetChild(1).gameObject.SetActive(!musicOn);
    }

    /// <summary>
    /// Back-dates the start time by the archived seconds so that counting continues. For example,
    /// archive Time 42 read at Time.time 100 gives a start of 58. The loop then refreshes the text
    /// every frame until the coroutine is stopped.
    /// </summary>
    System.Collections.IEnumerator PlayTimer(ArchiveMgr.Archive archive)
    {
        float timer = archive != null ? archive.Time : 0f;
        float startTime = Time.time - timer;
        while (true)
        {
            m_PassTime = Time.time - startTime;
            m_TxtPassTime.text = (Mathf.FloorToInt(m_PassTime)).ToString();
            yield return null;
        }
    }
}
