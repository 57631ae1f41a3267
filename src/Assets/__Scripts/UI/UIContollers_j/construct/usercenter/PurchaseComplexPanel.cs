/*
 * A gem-spending purchase panel for coins or skill points, where paneltype picks the mode.
 * OnEnable writes the price for a single purchase and the amount shown, based on the current
 * purchase count and player level. Each buy handler reads the cost back from label text and checks
 * the VIP purchase limit and the gem balance before posting a request. On success, UserData takes
 * the server's values and the labels are refreshed. The reply's additionalvalue, a JSON string
 * array, then drives either one result animation or a staggered group of up to ten. Closing hides
 * whichever panel name matches paneltype.
 */
using System;

using UnityEngine;

using JsonFx.Json;



public class PurchaseComplexPanel : BasePanel {

    /// <summary>
    /// Coin starts at 1, so SkillPoint is 2; the default value 0 matches no case, and every switch
    /// below would then do nothing.
    /// </summary>
    public enum PurchaseType {
        Coin = 1,
        SkillPoint,
    }

    /// <summary>
    /// Picks the resource, price field, server action and panel name used by each switch in this
    /// class; OnEnable reads it, so it must be set before the panel is shown.
    /// </summary>
    public PurchaseType paneltype;

    void Start() {
        // Only BuyOnce and CloseBtn are wired here; OnClickFive and OnClickTen are not wired in
        // this class and take the clicked button as their argument.
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "BuyOnce")).onClick = OnClickOnce;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CloseBtn")).onClick = OnClickClose;
    }

    /// <summary>
    /// The labels are refreshed on every show, because the purchase count, and so the price, may
    /// have changed since the last time.
    /// </summary>
    void OnEnable() {
        switch (paneltype) {
            case PurchaseType.Coin:
                UpdateCoinPanelInfo();
                break;
            case PurchaseType.SkillPoint:
                UpdateSkillPointInfo();
                break;
        }
        SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "BuyOnce").transform.localPosition);
    }

    void OnDisable() {
    }

    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK)) {
            if (UserData.instance.IsInFTUE()) {
                return;
            }
            OnClickClose(null);
        }
    }

    private void UpdateCoinPanelInfo() {
        UserData userData = UserData.instance;
        int count = userData.GetPurchaseCount("coin");
        PELVELIABuyPrice buyprice = ConfigManager.instance.GetBuyPrice(count);
        GameObjectVisitor.FindChild(gameObject, "OnceCost").GetComponent<UILabel>().text = buyprice.coinprice.ToString();
        // The amount shown grows with level, for example level 20 gives 10000 + 20 * 250 = 15000;
        // the result actually displayed after buying comes from the reply instead.
        int target = 10000 + userData.level * 250;
        GameObjectVisitor.FindChild(gameObject, "OnceTarget").GetComponent<UILabel>().text = target.ToString();
    }

    private void UpdateSkillPointInfo() {
        UserData userData = UserData.instance;
        int count = userData.GetPurchaseCount("skillpoint");
        PELVELIABuyPrice buyprice = ConfigManager.instance.GetBuyPrice(count);
        GameObjectVisitor.FindChild(gameObject, "OnceCost").GetComponent<UILabel>().text = buyprice.skillpointprice.ToString();
        // Same scheme at a tenth of the scale: level 20 gives 1000 + 20 * 25 = 1500.
        int target = 1000 + userData.level * 25;
        GameObjectVisitor.FindChild(gameObject, "OnceTarget").GetComponent<UILabel>().text = target.ToString();
    }

    public void OnClickOnce(GameObject button) {
        // The cost is read back from the label that UpdateCoinPanelInfo or UpdateSkillPointInfo
        // wrote, so that label text is the price checked against gems; text that isn't a number
        // makes int.Parse throw.
        int cost = int.Parse(GameObjectVisitor.FindChild(gameObject, "OnceCost").GetComponent<UILabel>().text);
        switch (paneltype) {
            case PurchaseType.Coin:
                PurchaseCoin(1, cost);
                break;
            case PurchaseType.SkillPoint:
                PurchaseSkillPoint(1, cost);
                break;
        }
        // The sound plays as soon as the purchase call returns, whichever path it took, because
        // the network request finishes later.
        UIAudioManagement.Instance.PlayFX_getcoin();
    }

    public void OnClickFive(GameObject button) {
        // Here the cost comes from the first UILabel under the clicked button rather than from
        // OnceCost.
        int cost = int.Parse(button.GetComponentInChildren<UILabel>().text);
        switch (paneltype) {
            case PurchaseType.Coin:
                PurchaseCoin(5, cost);
                break;
            case PurchaseType.SkillPoint:
                PurchaseSkillPoint(5, cost);
                break;
        }
        UIAudioManagement.Instance.PlayFX_getcoin();
    }

    public void OnClickTen(GameObject button) {
        int cost = int.Parse(button.GetComponentInChildren<UILabel>().text);
        switch (paneltype) {
            case PurchaseType.Coin:
                PurchaseCoin(10, cost);
                break;
            case PurchaseType.SkillPoint:
                PurchaseSkillPoint(10, cost);
                break;
        }
        UIAudioManagement.Instance.PlayFX_getcoin();
    }

    private void PurchaseCoin(int count, int cost) {
        // check if vip limit is reached
        JSCVIPLimit vipinfo = ConfigManager.instance.GetVIPLimit();
        // Only past purchases are compared with the limit, not the number being bought; for
        // example, with coinlimit 10 and 9 purchases, a ten-purchase request still passes.
        int purchasecount = UserData.instance.GetPurchaseCount("coin");
        if (purchasecount >= vipinfo.coinlimit) {
            string content = string.Format(ConfigManager.instance.GetMessageByKey("VIPLIMIT_COIN"), purchasecount);
            MainUIManager.instance.ShowCustomMessageBox(content, () => { MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PayPanel); }, string.Empty);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseCoinPanel, false);
            return;
        }

        // The gem check uses the displayed cost; the balances written afterwards come only from
        // the server reply.
        if (UserData.instance.gem < cost) {
            MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem, null);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseCoinPanel, false);
            return;
        }
        else {
            ActionParamPurchaseCoin api = new ActionParamPurchaseCoin();
            api.count = count;
            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post<PELVELIAUserBlob>(api, (status, ret) => {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0) {
                    return;
                }
                UserData userData = UserData.instance;
                userData.UpdateData(UserData.UpdateType.Coin, ret.coin);
                userData.UpdateData(UserData.UpdateType.Gem, ret.gem);
                userData.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
                // Refreshed after the purchase count is updated, so the labels show the price of
                // the next purchase.
                UpdateCoinPanelInfo();
                // Each array entry is one purchase result; a single entry goes to the lone
                // "Result" view, and any other count goes to the ResultGroup slots.
                string[] resultlist = JsonReader.Deserialize<string[]>(ret.additionalvalue);
                if (resultlist.Length == 1) {
                    PlayResultAnimation(resultlist[0]);
                }
                else {
                    PlayResultAnimation(resultlist);
                }
            });
        }
    }

    private void PurchaseSkillPoint(int count, int cost) {
        // Check if vip limit is reached
        JSCVIPLimit vipinfo = ConfigManager.instance.GetVIPLimit();
        int purchasecount = UserData.instance.GetPurchaseCount("skillpoint");
        // Works like the coin path, using skillpointlimit and the skill point panel name.
        if (purchasecount >= vipinfo.skillpointlimit) {
            string content = string.Format(ConfigManager.instance.GetMessageByKey("VIPLIMIT_SKILLPOINT"), purchasecount);
            MainUIManager.instance.ShowCustomMessageBox(content, () => { MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PayPanel); }, string.Empty);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseSkillPointPanel, false);
            return;
        }

        if (UserData.instance.gem < cost) {
            MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem, null);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseSkillPointPanel, false);
            return;
        }
        else {
            ActionParamPurchaseSkillPoint api = new ActionParamPurchaseSkillPoint();
            api.count = count;
            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post<PELVELIAUserBlob>(api, (status, ret) => {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0) {
                    return;
                }
                UserData userData = UserData.instance;
                // Skill points, gems and the purchase count take the server's values before the
                // labels are refreshed.
                userData.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint);
                userData.UpdateData(UserData.UpdateType.Gem, ret.gem);
                userData.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
                UpdateSkillPointInfo();
                string[] resultlist = JsonReader.Deserialize<string[]>(ret.additionalvalue);
                if (resultlist.Length == 1) {
                    PlayResultAnimation(resultlist[0]);
                }
                else {
                    PlayResultAnimation(resultlist);
                }
            });
        }
    }

    public void OnClickClose(GameObject button) {
        ClosePanel();
        UIAudioManagement.Instance.PlayFX_close();
    }

    /// <summary>
    /// MainUIManager tracks the coin and skill point versions under separate panel names, so the
    /// name has to match paneltype.
    /// </summary>
    void ClosePanel() {
        switch (paneltype) {
            case PurchaseType.Coin:
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseCoinPanel, false);
                break;
            case PurchaseType.SkillPoint:
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseSkillPointPanel, false);
                break;
        }
    }

    /// <summary>
    /// Restarts the position and alpha tweens of "Result" after 0.2 s. The entry is split at '@':
    /// the first part is shown as "X" plus the amount, and a second part of "1" hides the critical
    /// label; for example, "15000@2" shows X15000 and the CRITICLE_RATE message filled with 2.
    /// </summary>
    void PlayResultAnimation(string result) {
        GameObject resultpanel = GameObjectVisitor.FindChild(gameObject, "Result");
        resultpanel.SetActive(true);
        TweenPosition tp = resultpanel.GetComponent<TweenPosition>();
        tp.delay = 0.2f;
        tp.ResetToBeginning();
        tp.PlayForward();
        TweenAlpha ta = resultpanel.GetComponent<TweenAlpha>();
        ta.delay = 0.2f;
        ta.ResetToBeginning();
        ta.PlayForward();
        string[] content = result.Split('@');
        string criticle = content[1];
        GameObjectVisitor.FindChild(resultpanel, "CoinLabel").GetComponent<UILabel>().text = "X" + content[0].ToString();
        if (criticle == "1") {
            GameObjectVisitor.FindChild(resultpanel, "CriticleLabel").SetActive(false);
        }
        else {
            GameObject rate = GameObjectVisitor.FindChild(resultpanel, "CriticleLabel");
            rate.SetActive(true);
            rate.GetComponent<UILabel>().text = string.Format(ConfigManager.instance.GetMessageByKey("CRITICLE_RATE"), criticle);
        }
    }

    /// <summary>
    /// Entry n fills slot Result(n+1), and its tweens start n * 0.6 s late, so the results appear
    /// one after another; the third, for example, starts at 1.2 s.
    /// </summary>
    void PlayResultAnimation(string[] retlist) {
        GameObject resultpanel = GameObjectVisitor.FindChild(gameObject, "ResultGroup");
        resultpanel.SetActive(true);
        int length = retlist.Length;
        for (int n = 0; n < length; n++) {
            GameObject result = GameObjectVisitor.FindChild(resultpanel, "Result" + (n + 1).ToString());
            result.SetActive(true);
            float delay = n * 0.6f;
            TweenPosition tp = result.GetComponent<TweenPosition>();
            tp.delay = delay;
            tp.ResetToBeginning();
            tp.PlayForward();
            TweenAlpha ta = result.GetComponent<TweenAlpha>();
            ta.delay = delay;
            ta.ResetToBeginning();
            ta.PlayForward();
            string[] content = retlist[n].Split('@');
            string criticle = content[1];
            GameObjectVisitor.FindChild(result, "CoinLabel").GetComponent<UILabel>().text = "X" + content[0].ToString();
            if (criticle == "1") {
                GameObjectVisitor.FindChild(result, "CriticleLabel").SetActive(false);
            }
            else {
                GameObject rate = GameObjectVisitor.FindChild(result, "CriticleLabel");
                rate.SetActive(true);
                rate.GetComponent<UILabel>().text = string.Format(ConfigManager.instance.GetMessageByKey("CRITICLE_RATE"), criticle);
            }
        }
        // Hides the unused slots up to Result10, so a five-purchase result doesn't leave slots
        // from an earlier ten-purchase result on screen.
        for (int n = length; n < 10; n++) {
            GameObject result = GameObjectVisitor.FindChild(resultpanel, "Result" + (n + 1).ToString());
            result.SetActive(false);
        }
    }




}
