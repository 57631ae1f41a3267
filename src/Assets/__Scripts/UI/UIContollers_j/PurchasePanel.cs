/*
 * A confirmation dialog that shows a cost, a description and a currency icon, and runs a stored
 * action when OK is pressed. Awake finds the child widgets and wires the two buttons. Callers then
 * fill the dialog in one of two ways: SetCostAndContent with their own action, or PurchaseEnergy,
 * which builds an energy-for-gems action. Cancel, Escape and the back key only hide the panel
 * through MainUIManager. OK hides it and then calls the stored action, so one of the two setters
 * has to run before OK is pressed.
 */
using System;

using UnityEngine;

using JsonFx.Json;



public class PurchasePanel : MonoBehaviour {

    UILabel costlabel;
    UILabel contentlabel;
    UISprite currencysprite;
    /// <summary>
    /// Action run by OK; each call to PurchaseEnergy or SetCostAndContent replaces it, and it is
    /// not cleared after it runs.
    /// </summary>
    Action callback;

    void Awake() {
        costlabel = GameObjectVisitor.FindChild(gameObject, "Cost").GetComponent<UILabel>();
        contentlabel = GameObjectVisitor.FindChild(gameObject, "PurchaseContent").GetComponent<UILabel>();
        currencysprite = GameObjectVisitor.FindChild(gameObject, "CurrencyIcon").GetComponent<UISprite>();
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CancelBtn")).onClick = OnClickCancle;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "OKBtn")).onClick = OnClickOK;
    }

    void Update() {
        // Escape and the platform back key act like Cancel, except while IsInFTUE returns true,
        // when they are ignored.
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK)) {
            if (UserData.instance.IsInFTUE()) {
                return;
            }
            OnClickCancle(null);
        }
    }

    void OnEnable() {
        // Moves the SimulatedMouse to the OK button's local position every time the panel is
        // shown.
        SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "OKBtn").transform.localPosition);
    }

    void OnDisable() {
    }

    /// <summary>
    /// Runs the limit checks, then fills the labels and stores the purchase action; no request is
    /// sent until OK is pressed.
    /// </summary>
    public void PurchaseEnergy() {
        UserData userData = UserData.instance;
        int count = userData.GetPurchaseCount("energy");
        // check if vip limit is reached
        JSCVIPLimit vipinfo = ConfigManager.instance.GetVIPLimit();
        // count is the number of energy purchases so far. For example, with energylimit 5 and
        // count 5, a message box offering the PayPanel appears and this panel is hidden.
        if (count >= vipinfo.energylimit) {
            string content = string.Format(ConfigManager.instance.GetMessageByKey("VIPLIMIT_ENERGY"), count);
            MainUIManager.instance.ShowCustomMessageBox(content, () => { MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PayPanel); }, string.Empty);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, false);
            return;
        }

        // Above 500 energy the panel shows a tooltip instead of a price.
        if (userData.energy > 500) {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("ENERGY_MAX"));
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, false);
            return;
        }
        // The price is looked up by purchase count, so each purchase can change the price of the
        // next one.
        PELVELIABuyPrice buyprice = ConfigManager.instance.GetBuyPrice(count);
        costlabel.text = buyprice.energyprice.ToString();
        contentlabel.text = ConfigManager.instance.GetMessageByKey("PURCHASE_ENERGY");
        currencysprite.spriteName = "icon_gem";
        // The closure captures buyprice, so the gem check uses the same price the labels showed.
        callback = () => {
            if (UserData.instance.gem < buyprice.energyprice) {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem, null);
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, false);
                return;
            }
            else {
                ActionParamPurchaseEnergy api = new ActionParamPurchaseEnergy();
                MainUIManager.instance.ShowIndicatorPanel(true);
                // The busy indicator stays up until the reply arrives; a non-zero status only
                // hides it and leaves UserData unchanged.
                NetClient.instance.Post<PELVELIAUserBlob>(api, (status, ret) => {
                    MainUIManager.instance.ShowIndicatorPanel(false);
                    if (status != 0) {
                        return;
                    }
                    UserData ud = UserData.instance;
                    // Energy, gem and purchase count are overwritten with the values the server
                    // returned.
                    ud.UpdateData(UserData.UpdateType.Energy, ret.energy);
                    ud.UpdateData(UserData.UpdateType.Gem, ret.gem);
                    ud.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
                    MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, false);
                });
            }
        };
    }

    public void SetCostAndContent(int cost, string content, string currency, Action confirmcallback) {
        costlabel.text = cost.ToString();
        contentlabel.text = content;
        currencysprite.spriteName = currency;
        callback = confirmcallback;
    }

    void OnClickCancle(GameObject button) {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, false);
    }

    void OnClickOK(GameObject button) {
        // The panel is hidden first, so the callback runs with it already closed and can reopen
        // other panels.
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, false);
        callback();
    }




}
