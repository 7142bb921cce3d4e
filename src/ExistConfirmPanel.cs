/*
 * A quit-confirmation dialog that hides itself in Awake and is revealed by Show. Confirm quits the
 * application and cancel only hides the dialog again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExistConfirmPanel : MonoBehaviour
{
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
        // In the Unity editor this call has no effect; it ends only a built player.
        Application.Quit();
    }

    void OnBtnCancelClick()
    {
        gameObject.SetActive(false);
    }
}
