/*
 * Lists four gift packs and opens the shared BuyGiftPackPanel for the one clicked, passing its
 * type, a localized title and its amount from the ISP config. OnEnable reloads that config from
 * Data/ISPConfig and rebinds the buttons on each activation. Because assigning onClick replaces
 * the previous handler, repeated activations do not stack handlers. The sale pack's confirm
 * callback starts a purchase: it checks limits, runs UnicomBehavior.Pay, posts to the server and
 * applies the returned balances.
 */
using UnityEngine;

public class GiftPackPanel : MonoBehaviour {
	private JSCISPConfig ispconfig;
	
	void OnEnable() {
		ispconfig = ReadFileTool.AddressToClass<JSCISPConfig>("Data/ISPConfig");
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "CloseBtn")).onClick = OnCloseClicked;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "BuySaleGiftButton")).onClick = OnBuySaleGiftClicked;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "BuyResourceGiftButton")).onClick = OnBuyResourceGiftClicked;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "BuyCharacterGiftButton")).onClick = OnBuyCharacterGiftClicked;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "BuySkillGiftButton")).onClick = OnBuySkillGiftClicked;
		
		SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject, "BuySaleGiftButton").transform.position);
	}

	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK)) {
			if (UserData.instance.IsInFTUE()) return;
			// Escape or back acts as Close outside IsInFTUE; passing null works because the close
			// handler ignores its argument.
			OnCloseClicked(null);
		}
	}
	

	void OnBuySaleGiftClicked(GameObject go) {
		var buygiftpanel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyGiftPackPanel, true);
		buygiftpanel.SetActive(true);
		buygiftpanel.GetComponent<BuyGiftPackPanel>().ShowGiftPack(BuyGiftPackPanel.GiftPackType.Sale, ConfigManager.instance.GetMessageByKey("GIFTPACK_SALE"), ispconfig.salepack, delegate() {
			// The purchase is refused with a tooltip if a mainPopupPack purchase is already
			// recorded or if energy is already 500 or more.
			if (UserData.instance.purchasecount.ContainsKey("mainPopupPack")) {
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("BUYCHANCE_LIMIT"));
				return;
			}
			if (UserData.instance.energy >= 500) {
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("ENERGY_MAX"));
				return;
			}
			UnicomBehavior.Pay(UnicomBehavior.PaySMSType.SaleGiftPack, delegate(string result){
				if(result == "0"){
					var param = new ActionParamPurchaseResourceByMoney();
		            // The request sends the pack's money amount together with fixed resource
		            // amounts.
		            param.money = ispconfig.salepack;
		            param.coin = 120000;
		            param.skillpoint = 12000;
		            param.gem = 60;
					param.energy = 60;
		            // The indicator stays up until the server answers and is hidden before the
		            // status check, so it also closes on failure. A non-zero status changes
		            // nothing locally.
		            MainUIManager.instance.ShowIndicatorPanel(true);
		            NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret) {
		                MainUIManager.instance.ShowIndicatorPanel(false);
		                if (status != 0) {
		                    return;
		                }
						// The VIP level and the four balances are taken from the server's returned
						// blob rather than added locally.
						UserData.instance.viplevel = ret.viplevel;
						UserData.instance.UpdateData(UserData.UpdateType.Coin, ret.coin);
		                UserData.instance.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint);
		                UserData.instance.UpdateData(UserData.UpdateType.Gem, ret.gem);
						UserData.instance.UpdateData(UserData.UpdateType.Energy, ret.energy);
        				
						// The reward panel takes alternating key and amount strings, listing the
						// same amounts that were requested.
						MainUIManager.instance.ShowItemRewardPanel(new string[]{
								"coin", "120000",
								"skillpoint", "12000",
								"gem", "60",
								"energy", "60"
						});
                	});
				
				}else if(result == "-1"){
					return;
				}
			});
		});
	}
	

	void OnBuySkillGiftClicked(GameObject go) {
		var buygiftpanel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyGiftPackPanel, true);
		buygiftpanel.SetActive(true);
		buygiftpanel.GetComponent<BuyGiftPackPanel>().ShowGiftPack(BuyGiftPackPanel.GiftPackType.Skill, ConfigManager.instance.GetMessageByKey("GIFTPACK_SKILL"), ispconfig.skillpack, delegate() {
		});
	}
	

	void OnBuyCharacterGiftClicked(GameObject go) {
		var buygiftpanel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyGiftPackPanel, true);
		buygiftpanel.SetActive(true);
		buygiftpanel.GetComponent<BuyGiftPackPanel>().ShowGiftPack(BuyGiftPackPanel.GiftPackType.Character, ConfigManager.instance.GetMessageByKey("GIFTPACK_CHARACTER"), ispconfig.characterpack, delegate() {
		});
	}
	

	void OnBuyResourceGiftClicked(GameObject go) {
		var buygiftpanel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyGiftPackPanel, true);
		buygiftpanel.SetActive(true);
		buygiftpanel.GetComponent<BuyGiftPackPanel>().ShowGiftPack(BuyGiftPackPanel.GiftPackType.Resource, ConfigManager.instance.GetMessageByKey("GIFTPACK_RESOURCE"), ispconfig.resourcepack, delegate() {
		});
	}
	
	
	void OnCloseClicked(GameObject go) {
		Debug.Log("[Close]");
		// Closing asks MainUIManager to make MainPanel the active panel.
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
	}
}
