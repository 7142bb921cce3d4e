/*
 * Wraps the TapTap TDS user calls used for sign-in. Each method awaits the SDK and caches the
 * resulting user in m_CurrentUser. Except for Logout, failures are logged and turned into a false
 * result instead of an exception.
 */
using System.Threading.Tasks;
using TapTap.Bootstrap;
using TapTap.Common;
using UnityEngine;

public class LoginManager : MonoBehaviour
{
    public TDSUser m_CurrentUser;

    public static LoginManager Instance;

    public async Task<bool> IsAnonymous()
    {
        try
        {
            if (m_CurrentUser == null)
            {
                m_CurrentUser = await TDSUser.GetCurrent();
            }
            // If no user is cached or found, reading IsAnonymous on null throws, and the catch
            // reports false.
            return m_CurrentUser.IsAnonymous;
        }
        catch (System.Exception e)
        {
            Debug.Log(string.Format("判断匿名状态失败： message:{0}", e));
            return false;
        }
    }

    public async Task<bool> IsLogin()
    {
        try
        {
            // The cached user is reused, so the SDK is asked again only while the cache is empty.
            if (m_CurrentUser == null)
            {
                m_CurrentUser = await TDSUser.GetCurrent();
            }
            if(m_CurrentUser == null)
            {
                Debug.Log("当前未登录");
                return false;
            }
            else
            {
                Debug.Log("已登录");
                return true;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(string.Format("判断登陆状态失败： message:{0}", e));
            return false;
        }
    }

    /// <summary>
    /// Not guarded: an SDK failure propagates to the caller, and the cached user is then kept.
    /// </summary>
    public async Task Logout()
    {
        await TDSUser.Logout();
        m_CurrentUser = null;
    }

    public async Task<bool> LoginWithTapTap()
    {
        try
        {
            // A successful login replaces the cached user; on failure the cache is left as it was.
            m_CurrentUser = await TDSUser.LoginWithTapTap();
            Debug.Log(string.Format("login sucess:{0}", m_CurrentUser));

            return true;
        }
        catch (System.Exception e)
        {
            TapException tapException = e as TapException;
            // SDK errors also log their code and message before the general message.
            if(tapException != null)
            {
                Debug.Log(string.Format("encounter exception:{0} message:{1}", tapException.code, tapException.message));
                if (tapException.code == 80002)
                {
                    Debug.Log("登录取消");
                }
            }
            Debug.Log(e.Message);

            return false;
        }
    }

    public async Task<bool> LoginAnonymously()
    {
        try
        {
            m_CurrentUser = await TDSUser.LoginAnonymously();
            Debug.Log(string.Format("LoginAnonymously sucess:{0}", m_CurrentUser));

            return true;
        }
        catch (System.Exception e)
        {
            Debug.Log($"{e.Source} : {e.Message}");

            return false;
        }
    }


    private void Awake()
    {
        // The last instance to wake becomes the shared one; unlike RecordManager, it is not kept
        // across scene loads.
        Instance = this;
    }
}
