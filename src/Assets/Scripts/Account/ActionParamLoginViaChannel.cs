using UnityEngine;

/// <summary>
/// ActionParamLoginViaChannel。
/// </summary>
public class ActionParamLoginViaChannel : BaseActionParam
{
    public string channelid;
    public string username;
    public string channel;
    public string udid;

    /// <summary>
    /// Url地址相对路径
    /// </summary>
    /// <returns></returns>
    public override string GetActionURL()
    {
        // The path is relative to the main server base URL. The format string has no placeholders,
        // so it is returned unchanged.
        return string.Format(@"user/loginViaChannel");
    }

    /// <summary>
    /// Post表单
    /// </summary>
    /// <returns></returns>
    public override WWWForm GetWWWForm()
    {
        // The four fields are posted under their own names, so the server keys must match exactly.
        WWWForm form = new WWWForm();

        // Form Filed Assign Here
        form.AddField("channelid", channelid);
        form.AddField("username", username);
        form.AddField("channel", channel);
        form.AddField("udid", udid);

        return form;
    }

    /// <summary>
    /// 获取服务器类型
    /// </summary>
    /// <returns></returns>
    public override ServerType GetServerType()
    {
        return ServerType.MainServer;
    }
}
