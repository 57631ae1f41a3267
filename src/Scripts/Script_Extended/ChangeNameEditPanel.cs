/*
 * Lets the player change their nickname, and can fill in a random name. Start wires three buttons,
 * and the commit path checks the trimmed input in order: empty, unchanged, banned word, then too
 * few gems. Each failed check stops before any request is sent. A name that passes is posted to
 * the server behind a loading indicator. On success, the callback stores the returned nickname and
 * gem count and closes this panel and the character settings panel.
 */
using System;
using System.Linq;
using UnityEngine;

public class ChangeNamePanel : BasePanel
{
    //查看是否等于cancelbutton
    //查看获得的字符串是否为空
    //查看字符串中是否含有违禁词汇



    private string playerxing;
    private string playerming;
    private void Start()
    {
        // Cancel and Commit share one handler, which branches on the clicked object's name, so
        // renaming these children would make the click do nothing.
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject,"CancelButton")).onClick = OnClickButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject,"CommitButton")).onClick = OnClickButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject,"Button_Sieve")).onClick = RandomlyName;
    }
    private void Update()
    { }
    void OnEnable()
    {
        // Both the label and the input are cleared on every show, so a typed or random name from a
        // previous opening does not carry over.
        GameObjectVisitor.FindChild(this.gameObject, "inputlabel").GetComponent<UILabel>().text = string.Empty;
        GameObjectVisitor.FindChild(this.gameObject,"TextArea").GetComponent<UIInput>().value = string.Empty;
    }
    private void OnClickButton(GameObject button)
    {
        if (button.name == "CancelButton")
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ChangeNamePanel,false);

        }
        else if (button.name == "CommitButton")
        {

            string newNickName = GameObjectVisitor.FindChild(this.gameObject, "TextArea").GetComponent<UIInput>().value;
            // Trimming turns an all-space entry into length zero, so it hits the empty-name
            // tooltip; the trimmed value is the one compared and sent.
            newNickName = newNickName.Trim();
            if (newNickName.Length == 0)
            {
                MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("USERNAME_NULL"));
                return;
            }
            else if (newNickName == UserData.instance.nickname)
            {
                // Submitting the current nickname counts as done: both panels close with no
                // request and no gem check.
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ChangeNamePanel, false);
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CharacterSettingPanel,false);
                return;
            }
            // Inner plain spaces are removed only for the filter check, so "a b" still matches a
            // filter entry "ab"; the name sent keeps its spaces.
            string nickNameWithoutEmptyChar = newNickName.Replace(" ", string.Empty);
            string[] filterString = ReadFileTool.AddressToClasses<string>("Data/filter_nickname");
            foreach (var vocabulary in filterString) {
                if (nickNameWithoutEmptyChar.Contains(vocabulary)) {
                    MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("ERROR_NAME_INVALID"));
                    return;
                }
            }
            // The 100-gem minimum is checked here before posting; the new balance later comes from
            // the server reply, not a local subtraction.
            if (UserData.instance.gem < 100)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem,null);
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ChangeNamePanel,false);
                return;
            }
            
            ActionParamChangeNickName param = new ActionParamChangeNickName();
            param.nickname = newNickName;
            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post(param, (System.Action<int, PELVELIAUserBlob>)((status, ret) =>
            {
                // The indicator is hidden first, so it clears whatever status comes back.
                MainUIManager.instance.ShowIndicatorPanel(false);
                // Status -5 means the name is taken; any other non-zero status returns silently
                // and leaves the panel open.
                if (status == -5)
                {
                    MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("ERROR_USER_EXISTED"));
                    return;
                }
                if (status != 0)
                    return;

                UserData.instance.nickname = ret.nickname;
                UserData.instance.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ChangeNamePanel, false);
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CharacterSettingPanel, false);
            })
            );
        }
    }
    private void RandomlyName(GameObject button)
    {
        string[] firstName = ReadFileTool.AddressToClasses<string>("Data/name_lastname");
        string[] lastName = ReadFileTool.AddressToClasses<string>("Data/name_firstname");
        
        int xing = UnityEngine.Random.Range(0, firstName.Count());
        int ming = UnityEngine.Random.Range(0, lastName.Count());
        
        // The two picks are joined with no separator and written to both the label and the input,
        // so Commit sends them as typed text.
        string playername = firstName[xing] + lastName[ming];
        GameObjectVisitor.FindChild(this.gameObject, "inputlabel").GetComponent<UILabel>().text = playername;
        GameObjectVisitor.FindChild(this.gameObject, "TextArea").GetComponent<UIInput>().value = playername;
    }
}
