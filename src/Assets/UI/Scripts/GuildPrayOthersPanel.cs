/*
 * Lets the player pray for another guild member for free, with coin or with gems. SetTarget has to
 * be called first, because Pray sends the stored target and guild ids. A successful reply updates
 * energy, gem, coin and purchase counts in UserData, closes the panel and shows the energy gained.
 */
using UnityEngine;

public class GuildPrayOthersPanel : MonoBehaviour {
    int targetid;
    int guildid;

    void Start () {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "GuildPrayOthersCloseBtn")).onClick = OnClickClose;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "PrayFree")).onClick = OnClickFree;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "PrayByCoin")).onClick = OnClickCoin;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "PrayByGem")).onClick = OnClickGem;
    }

    void Update () {
    }
    
    public void SetTarget(int target, int guild) {
        targetid = target;
        guildid = guild;
    }
    
    void OnClickClose(GameObject button) {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildPrayOthersPanel, false);
    }
    
    void OnClickFree(GameObject button) {
        Pray(0);
    }
    
    void OnClickCoin(GameObject button) {
        Pray(1);
    }
    
    void OnClickGem(GameObject button) {
        Pray(2);
    }
    
    /// <summary>
    /// Type 0 is free, 1 needs at least 20000 coin and 2 needs at least 50 gems; these minimums are
    /// checked locally before anything is sent. Any "worship" key in purchasecount blocks praying,
    /// whatever its value.
    /// </summary>
    void Pray(int type) {
        UserData userdata = UserData.instance;
        if (userdata.purchasecount.ContainsKey("worship")) {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("GUILD_WORSHIP_COUNT_LIMIT"));
            return;
        }
        
        if (type == 1 && userdata.coin < 20000) {
            MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyCoin);
            return;
        }
        if (type == 2 && userdata.gem < 50) {
            MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem);
            return;
        }
        MainUIManager.instance.ShowIndicatorPanel(true);
        ActionParamPrey p = new ActionParamPrey();
        p.type = type;
        p.target = targetid;
        p.id = guildid;
        NetClient.instance.Post<PELVELIAUserBlob>(p, (int status, PELVELIAUserBlob blob) => {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (status != 0) return;
            // Energy gained is the server total minus the local total, taken before the local
            // value is overwritten; for example, 40 locally and 55 returned shows 15.
            int energyadd = blob.energy - userdata.energy;
            userdata.energy = blob.energy;
            // Gem and coin are updated only when the reply holds a positive value, so a zero
            // leaves the local figure as it was.
            if (blob.gem > 0) userdata.UpdateData(UserData.UpdateType.Gem, blob.gem);
            if (blob.coin > 0) userdata.UpdateData(UserData.UpdateType.Coin, blob.coin);
            userdata.UpdateData(UserData.UpdateType.PurchaseCount, blob.purchasecount);
            OnClickClose(null);
            MainUIManager.instance.ShowItemRewardPanel(new string[] { "energy", energyadd.ToString() });
        });
    }
}
