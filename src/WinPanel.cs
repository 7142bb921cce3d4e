/*
 * The victory dialog: Show displays the mode name and finish time. For the three preset modes it
 * compares the time with the best stored in PlayerPrefs and flags and saves a new record when the
 * time is lower. The confirm button hides the panel and then runs the callback given to Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WinPanel : MonoBehaviour
{
    public Button m_BtnConfirm;
    public Text m_Mode;
    public Text m_Time;
    public Text m_NewLog;
    private Action m_ClickCallback;
    public void Show(int time, Action clickCallback)
    {
        gameObject.SetActive(true);
        m_ClickCallback = clickCallback;

        string mode ;
        string recordKey ;
        if (GameMode.Instance.CurMode == EGameMode.Junior)
        {
            mode = "初级";
            recordKey = "Junior_Time";
        }
        else if (GameMode.Instance.CurMode == EGameMode.Senior)
        {
            mode = "高级";
            recordKey = "Senior_Time";
        }
        else if (GameMode.Instance.CurMode == EGameMode.Expert)
        {
            mode = "专家";
            recordKey = "Expert_Time";
        }
        else
        {
            mode = "自定义";
            recordKey = "Customer_Time";
        }
        m_Mode.text = mode;
        m_Time.text = FormatTimeSeconds(time);

        if (GameMode.Instance.CurMode != EGameMode.Customer)
        {
            // 99999 is used when no time is stored yet, so a first win of 95 seconds counts as a
            // record and stores 95; an equal time is not a new record.
            int record = PlayerPrefs.GetInt(recordKey, 99999);
            m_NewLog.gameObject.SetActive(time < record);
            if (time < record)
            {
                PlayerPrefs.SetInt(recordKey, time);
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Awake()
    {
        gameObject.SetActive(false);
        m_NewLog.gameObject.SetActive(false);
        m_BtnConfirm.onClick.AddListener(OnBtnConfirmClick);
    }

    void OnBtnConfirmClick()
    {
        Hide();
        m_ClickCallback?.Invoke();
    }

    string FormatTimeSeconds(int passTime)
    {
        // For example, 125 seconds gives 2 for minutes and 5 for seconds.
        int minute = passTime / 60;
        int second = passTime % 60;
        return string.Format("{0}分{1}秒",minute,second);
    }
}
