/*
 * Shows how many prayers are left and how much prayer coin is waiting, and lets the player collect
 * that coin. Each activation fetches the "worshipcoin" profile key and fills both labels.
 * Collecting posts a confirm request, adds the returned coin difference to the player and resets
 * the label to zero.
 */
using UnityEngine;

public class GuildPrayPanel : MonoBehaviour {
    
    void Start () {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "GuildPrayCloseBtn")).onClick = OnClosePrayButtonClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_GetPrayCoin")).onClick = OnClickGetPrayCoin;
    }

    void Update () {
    }
    
    void OnEnable () {
        MainUIManager.instance.ShowIndicatorPanel(true);        
        ActionParamGetProfile p = new ActionParamGetProfile();
        p.coreID = UserData.instance.coreID;
        p.keys.Add("worshipcoin");
        NetClient.instance.Post<PELVELIAUserBlob>(p, (int status, PELVELIAUserBlob ret) => {
            MainUIManager.instance.ShowIndicatorPanel(false);
            // The count comes from local UserData, not from this reply. It is shown as 1 minus the
            // "worship" count, so 0 shows 1/1 and 1 shows 0/1.
            int times = UserData.instance.purchasecount.ContainsKey("worship") ? UserData.instance.purchasecount["worship"] : 0;
            GameObjectVisitor.FindChild(gameObject, "Text_PrayTime").GetComponent<UILabel>().text = (1 - times).ToString() + "/1";
            GameObjectVisitor.FindChild(gameObject, "Text_PrayGetCoin").GetComponent<UILabel>().text = ret.worshipcoin.ToString();
        });
    }
    
    void OnClosePrayButtonClicked(GameObject button) {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildPrayPanel, false);
    }
    
    void OnClickGetPrayCoin(GameObject button) {
        // The label text from the last fetch serves as the pending amount; "0" stops the request
        // on the client.
        string lastpraycoin = GameObjectVisitor.FindChild(gameObject, "Text_PrayGetCoin").GetComponent<UILabel>().text;
        if (lastpraycoin == "0") {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOPRAY_REWARD"));
            return;
        }
        MainUIManager.instance.ShowIndicatorPanel(true);
        ActionParamConfirmPreyCoin p = new ActionParamConfirmPreyCoin();
        NetClient.instance.Post<PELVELIAUserBlob>(p, (int status, PELVELIAUserBlob ret) => {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (status != 0) {
                return;
            }
            UserData userdata = UserData.instance;
            // Gain is the server coin total minus the local total, taken before overwriting. The
            // label is then set to "0", so a second click is stopped locally.
            int coinadd = ret.coin - userdata.coin;
            userdata.coin = ret.coin;
            MainUIManager.instance.ShowItemRewardPanel(new string[] { "coin", coinadd.ToString() });
            GameObjectVisitor.FindChild(gameObject, "Text_PrayGetCoin").GetComponent<UILabel>().text = "0";
        });
    }
}
