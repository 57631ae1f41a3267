/*
 * Keeps process-wide login settings and forwards the platform login request to the current Android
 * activity through a lazily created singleton.
 */
using UnityEngine;

public class PlatformInfo
{
    public bool bUse360PlatformLogin = true;    //使用360登陆平台
    public bool bUseOneRemoteServer = true;    //使用一个统一的远程服务器
    public string channelid = string.Empty;    //渠道ID
    public string channelname = string.Empty;    //渠道名
    public string accesstoken = string.Empty;    //登录凭据(360返回)

    static PlatformInfo _inst;
    /// <summary>
    /// Created on first read and reused afterwards, so every caller shares the same flags and
    /// token.
    /// </summary>
    public static PlatformInfo instance
    {
        get
        {
            if (_inst == null)
               _inst = new PlatformInfo();
            return _inst;
        }
    }

    public bool UsePlatformLogin()
    {
        // True only while the flag is set and no token is stored; with the defaults this holds
        // until accesstoken is filled.
        return bUse360PlatformLogin && accesstoken.Length == 0;
    }

    public void Login()
    {
        if (bUse360PlatformLogin)
        {
            Debug.Log("Unityunity不太能调用登录接口");
             AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
             AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
             jo.Call("login");
        }
    }

    public void Logout()
    {
        if (bUse360PlatformLogin)
        {
        }
    }
}
