/*
 * A confirmation dialog that stores the callback passed to Show and runs it only on confirm, after
 * hiding itself. Cancel just hides the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResetConfirmPanel : MonoBehaviour
{
    public Button m_BtnConfirm;
    public Button m_BtnCancel;
    Action m_ClickCallback;
    public void Show(Action clickCallback)
    {
        gameObject.SetActive(true);
        // Each Show replaces the previous callback, so only the most recent caller is notified.
        m_ClickCallback = clickCallback;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Awake()
    {
        m_BtnConfirm.onClick.AddListener(OnBtnConfirmClick);
        m_BtnCancel.onClick.AddListener(OnBtnCancelClick);
        gameObject.SetActive(false);
    }

    void OnBtnConfirmClick()
    {
        gameObject.SetActive(false);
        m_ClickCallback?.Invoke();
    }

    void OnBtnCancelClick()
    {
        gameObject.SetActive(false);
    }
}
