using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class NetClient : MonoBehaviour
{
    public enum Status
    {
        Success = 0,
        NetworkError = -1,
    }

    private class Answer<T>
    {
        public int status;
        public T data;
    }

    public string mainserverurl = "http://127.0.0.1:8080/";

    private static NetClient _instance = null;

    public static NetClient instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("NetClient");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<NetClient>();
            }
            return _instance;
        }
    }

    public void Post<T>(BaseActionParam param, Action<int, T> callback)
    {
        string baseurl = param.GetServerType() == ServerType.MainServer ? mainserverurl : UserData.instance.gameserverurl;
        WWWForm form = param.GetWWWForm();
        // Copied so the cookie entry can be added without changing the form's own header
        // dictionary.
        Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
        if (UserData.instance.cookierequestheader != null)
        {
            foreach (var pair in UserData.instance.cookierequestheader)
                headers[pair.Key] = pair.Value;
        }
        string url = baseurl + param.GetActionURL();
        StartCoroutine(Send(url, new WWW(url, form.data, headers), callback));
    }

    IEnumerator Send<T>(string url, WWW www, Action<int, T> callback)
    {
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(url + ": " + www.error);
            callback((int)Status.NetworkError, default(T));
            yield break;
        }
        string cookie;
        if (www.responseHeaders.TryGetValue("SET-COOKIE", out cookie))
        {
            UserData.instance.cookierequestheader = new Dictionary<string, string>();
            // Only the part before the first semicolon is kept, so attributes such as Path are
            // dropped; for example, sid=abc; Path=/ is stored as sid=abc.
            UserData.instance.cookierequestheader["Cookie"] = cookie.Split(';')[0];
        }
        Answer<T> answer = JsonReader.Deserialize<Answer<T>>(www.text);
        callback(answer.status, answer.data);
    }

    public DateTime GetLocalTime(long seconds)
    {
        // Treats seconds as a count from the Unix epoch in UTC, then converts the result to the
        // device's local time zone.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
    }

    public string GetTimeString(long seconds)
    {
        return GetLocalTime(seconds).ToString("MM-dd HH:mm");
    }
}
