/*
 * The mode menu: three fixed presets and the custom panel each set up GameMode.Instance and load
 * the GamePlay scene. Other buttons open the record panel or log out back to the Login scene.
 * Awake creates the GameMode and RecordManager prefabs when no instance exists, then fetches the
 * player profile to show a nickname and download the avatar. Escape closes an open sub-panel first
 * and otherwise logs out.
 */
using DG.Tweening;
using System.Collections;
using TapTap.Login;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectMode : MonoBehaviour
{
    public Button m_BtnJunior;
    public Button m_BtnSenior;
    public Button m_BtnExpert;
    public Button m_BtnCustomer;
    public CustomerPanel m_CustomerPanel;
    public GameMode m_GameMode;

    public Text m_TxtVersion;
    public Button m_BtnRecord;
    public RecordPanel m_RecordPanel;
    public RecordManager m_RecordManager;

    public Button m_BtnLogout;
    public RawImage m_ImgAvatar;
    public Text m_TxtNickName;

    private void Awake()
    {
        m_BtnJunior.onClick.AddListener(OnBtnJuniorClick);
        m_BtnSenior.onClick.AddListener(OnBtnSeniorClick);
        m_BtnExpert.onClick.AddListener(OnBtnExpertClick);
        m_BtnCustomer.onClick.AddListener(OnBtnCustomerClick);
        m_BtnRecord.onClick.AddListener(OnBtnRecordClick);
        m_BtnLogout.onClick.AddListener(OnBtnLogoutClick);
        if(GameMode.Instance == null)
        {
            Instantiate(m_GameMode.gameObject);
        }
        if(RecordManager.Instance == null)
        {
            Instantiate(m_RecordManager.gameObject);
        }
        // UpdateProfile is async void, so Awake returns before the login checks finish, and the
        // name and avatar appear later.
        UpdateProfile();
    }

    private void Start()
    {
        m_TxtVersion.text = string.Format("Version:{0}", Application.version);
    }

    private void OnBtnJuniorClick()
    {
        // The arguments follow the order x length, y length, mine count, as in CustomerPanel; here
        // 9 by 9 gives 81 cells with 10 mines.
        GameMode.Instance.Init(EGameMode.Junior, 9, 9, 10);
        SceneManager.LoadSceneAsync("GamePlay");
    }

    private void OnBtnSeniorClick()
    {
        GameMode.Instance.Init(EGameMode.Senior, 16, 16, 40);
        SceneManager.LoadSceneAsync("GamePlay");
    }

    private void OnBtnExpertClick()
    {
        GameMode.Instance.Init(EGameMode.Expert, 16, 30, 99);
        SceneManager.LoadSceneAsync("GamePlay");
    }

    private void OnBtnCustomerClick()
    {
        m_CustomerPanel.Show();
    }

    private void OnBtnRecordClick()
    {
        m_RecordPanel.Show();
    }

    private async void OnBtnLogoutClick()
    {
        await LoginManager.Instance.Logout();
        SceneManager.LoadSceneAsync("Login");
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnNavigationBack();
        }
    }

    void OnNavigationBack()
    {
        if (m_CustomerPanel.gameObject.activeSelf)
        {
            m_CustomerPanel.Hide();
            return;
        }

        if (m_RecordPanel.gameObject.activeSelf)
        {
            m_RecordPanel.Hide();
            return;
        }

        OnBtnLogoutClick();
    }

    async void UpdateProfile()
    {
        bool isLogin = await LoginManager.Instance.IsLogin();
        bool isAnonymous = await LoginManager.Instance.IsAnonymous();
        // Only a player who is logged in and not anonymous gets a fetched profile; guests and
        // logged-out players get the fixed nickname.
        if (isLogin && !isAnonymous)
        {
            //玩家已登录
            Profile profile = await TapLogin.FetchProfile();
            m_TxtNickName.text = profile.name;
            // Stopping this component's coroutines first leaves a single avatar download able to
            // set the image.
            StopAllCoroutines();
            StartCoroutine(GetAvatar(profile.avatar, (Texture texture) =>
            {
                m_ImgAvatar.texture = texture;
            }));
        }
        else
        {
            m_TxtNickName.text = "游客";
        }
    }

    /// <summary>
    /// Downloads the image at url into a readable texture, passes it to callback once the request
    /// completes, and then disposes the request.
    /// </summary>
    IEnumerator GetAvatar(string url, System.Action<Texture> callback)
    {
        UnityWebRequest uwr = new UnityWebRequest(url);
        DownloadHandlerTexture downloadTexture = new DownloadHandlerTexture(true);
        uwr.downloadHandler = downloadTexture;
        yield return uwr.SendWebRequest();
        callback(downloadTexture.texture);
        uwr.Dispose();
    }
}
