/*
 * The login screen, which shows either the login group or the enter-game group depending on
 * LoginManager.IsLogin. It routes anonymous login, TapTap login, logout and quit. Awake creates
 * the AudioManager and LoginManager prefabs when no instance exists, and Start begins background
 * music. A successful login or the enter button loads the SelectMode scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginPanel : MonoBehaviour
{
    public Button m_BtnTapTap;
    public Button m_BtnLogout;
    public Button m_BtnExist;
    public Button m_BtnVisitor;
    public Button m_BtnEnterGame;
    public GameObject m_LoginGo;
    public GameObject m_EnterGo;
    public ExistConfirmPanel m_ExistConfirmPanel;

    public AudioManager m_AudioManager;
    public LoginManager m_LoginManager;
    private void Awake()
    {
        m_BtnTapTap.onClick.AddListener(OnBtnTapTapClick);
        m_BtnVisitor.onClick.AddListener(OnBtnVisitorClick);
        m_BtnEnterGame.onClick.AddListener(OnBtnEnterGameClick);
        m_BtnLogout.onClick.AddListener(OnBtnLogoutClick);
        m_BtnExist.onClick.AddListener(OnBtnExistClick);

        // Each manager is created here only when Instance is null, before Start and the click
        // handlers use it, so a manager that already exists is not copied again.
        if (AudioManager.Instance == null)
        {
            Instantiate(m_AudioManager.gameObject);
        }
        if (LoginManager.Instance == null)
        {
            Instantiate(m_LoginManager.gameObject);
        }
    }

    private void Start()
    {
        AudioManager.PlayBGMAudio();
        UpdateBtnType();
    }

    async void OnBtnVisitorClick()
    {
        bool result = await LoginManager.Instance.LoginAnonymously();
        if(result)
        {
            EnterGame();
        }
    }

    async void OnBtnTapTapClick()
    {
        bool result = await LoginManager.Instance.LoginWithTapTap();
        if (result)
        {
            EnterGame();
        }
    }

    void OnBtnEnterGameClick()
    {
        EnterGame();
    }

    void EnterGame()
    {
        SceneManager.LoadSceneAsync("SelectMode");
    }

    void OnBtnExistClick()
    {
        m_ExistConfirmPanel.Show();
    }

    async void OnBtnLogoutClick()
    {
        await LoginManager.Instance.Logout();
        m_LoginGo.SetActive(true);
        m_EnterGo.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnNavigationBack();
        }
    }

    /// <summary>
    /// Each Escape press takes one step: it closes the quit dialog if open, otherwise logs out when
    /// the enter group is showing, and otherwise opens the quit dialog.
    /// </summary>
    void OnNavigationBack()
    {
        if (m_ExistConfirmPanel.gameObject.activeSelf)
        {
            m_ExistConfirmPanel.Hide();
            return;
        }

        if (m_EnterGo.activeSelf)
        {
            OnBtnLogoutClick();
            return;
        }

        OnBtnExistClick();
    }

    /// <summary>
    /// If IsLogin throws, the message is logged and the enter group is shown anyway, as though the
    /// player were logged in.
    /// </summary>
    async void UpdateBtnType()
    {
        try
        {
            bool isLogin = await LoginManager.Instance.IsLogin();
            m_EnterGo.SetActive(isLogin);
            m_LoginGo.SetActive(!isLogin);
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
            m_EnterGo.SetActive(true);
            m_LoginGo.SetActive(false);
        }
    }
}
