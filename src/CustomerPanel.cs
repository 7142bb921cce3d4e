/*
 * Collects a custom board width, height and mine count from three input fields. On confirm it
 * passes them to GameMode.Instance.Init in Customer mode and then loads the GamePlay scene. The
 * panel hides itself in Awake, so it stays hidden until Show is called, and cancel only hides it
 * again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CustomerPanel : MonoBehaviour
{
    public InputField m_IFxLen;
    public InputField m_IFyLen;
    public InputField m_IFmineCount;
    public Button m_BtnConfirm;
    public Button m_BtnCancel;
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Awake()
    {
        gameObject.SetActive(false);
        m_BtnConfirm.onClick.AddListener(OnBtnConfirmClick);
        m_BtnCancel.onClick.AddListener(OnBtnCancelClick);
    }

    void OnBtnConfirmClick()
    {
        // A blank field or one that does not parse as an integer returns silently, which leaves
        // the panel open with nothing started.
        if (string.IsNullOrEmpty(m_IFxLen.text))
        {
            return;
        }

        if (string.IsNullOrEmpty(m_IFyLen.text))
        {
            return;
        }

        if (string.IsNullOrEmpty(m_IFmineCount.text))
        {
            return;
        }

        int xLen, yLen, mineCount;
        if (!int.TryParse(m_IFxLen.text, out xLen) || !int.TryParse(m_IFyLen.text, out yLen) || !int.TryParse(m_IFmineCount.text, out mineCount))
        {
            return;
        }

        // Both sizes must be positive and the mines may not outnumber the cells. For example, 9 by
        // 9 allows at most 81 mines, so 82 returns here without starting a game.
        if (xLen <= 0 || yLen <= 0 || mineCount > xLen * yLen)
        {
            return;
        }

        GameMode.Instance.Init(EGameMode.Customer, xLen, yLen, mineCount);
        SceneManager.LoadSceneAsync("GamePlay");
    }

    void OnBtnCancelClick()
    {
        gameObject.SetActive(false);
    }
}
