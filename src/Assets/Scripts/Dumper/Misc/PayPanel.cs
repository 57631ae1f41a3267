/*
 * Runs the gem shop and the VIP privilege browser in one panel, and PayBtn and PrivBtn switch
 * between the two groups. OnEnable loads prices from the ISP config over the field defaults and
 * offers the first-pay deal if it hasn't been bought. It then binds the buttons, fills the six
 * shop items and draws the VIP progress bar. A purchase first calls UnicomBehavior.Pay, and only
 * when that reports "0" does it post the order to the server. The returned user blob then updates
 * UserData. While enabled the panel observes "OnUpdateUserData" and redraws the VIP bar when it
 * fires.
 */
using UnityEngine;
using System.Collections.Generic;


public class PayPanel : BasePanel
{
	#region MonobaBehaviour overrides
	GameObject  item1;
	GameObject  item2;
	GameObject  item3;
	GameObject  item4;
	GameObject  item5;
	GameObject  item6;
	/// <summary>
	/// Index i describes shop item "Item" + (i + 1). These defaults are replaced in OnEnable by the
	/// arrays read from Data/ISPConfig, so the config must supply at least six entries per array.
	/// </summary>
	int[] gemnumlist = new int[]{ 200, 10, 60, 120, 180, 300 };
	int[] giftnumlist = new int[]{ 0,  1, 6, 24, 36, 150 };
	float[] costmoneylist = new float[]{6, 1 , 6, 12, 18, 30 };
	/// <summary>
	/// VIP level currently shown in the privilege group, kept between 1 and 15 by OnPrivLeft and
	/// OnPrivRight.
	/// </summary>
	int privVIP;
	JSCISPConfig ispconfig;
	void Start () {
		DelayExecute.Perform(0.1f, () => {
			GameObjectVisitor.FindChild(gameObject, "Grid").GetComponent<UIGrid>().Reposition();
			GameObjectVisitor.FindChild(gameObject, "ScrollView").GetComponent<UIScrollView>().ResetPosition();
		});
		UIHelper.AddIconPrefab(GameObjectVisitor.FindChild(this.gameObject, "GiftItem2"), true);
	}

	void OnEnable() {
		// Registered on each enable and removed in OnDisable, so updates are only handled while
		// the panel is visible.
		NotificationCenter.AddObserver(this, "OnUpdateUserData");
		bool everyday = UserData.instance.purchasecount.ContainsKey ("first_pay_everyday");
		ispconfig = ReadFileTool.AddressToClass<JSCISPConfig>("Data/ISPConfig");
		gemnumlist = ispconfig.gemnumlist;
		giftnumlist = ispconfig.giftnumlist;
		costmoneylist = ispconfig.gemmoneylist;
		// Without a "first_pay_everyday" entry in purchasecount, the first-pay offer opens on top
		// of the shop. Its confirm callback pays ispconfig.firstpay and grants item 1's gems plus
		// gift.
		if (!everyday) {
			GameObject buyandgetpanelprefab = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyAndGetPanel, true);
			buyandgetpanelprefab.GetComponent<BuyAndGetPanel>().ShowPay(BuyAndGetPanel.PayType.FirstPay, () => {
				UnicomBehavior.Pay(ispconfig.firstpay,(string result) =>{
					if(result == "0")//success
					{
						ActionParamPurchaseResourceByMoney param =  new ActionParamPurchaseResourceByMoney();
						param.money = ispconfig.firstpay;
						// Gems granted are base plus gift for item 1. With the default arrays that
						// is 200 + 0 = 200, but the loaded config values are what actually apply.
						param.gem = (gemnumlist[0]+giftnumlist[0]);		
						param.purchaselimit = "first_pay_everyday";
						MainUIManager.instance.ShowIndicatorPanel(true);
						NetClient.instance.Post(param, (int status, PELVELIAUserBlob ret) => {
							MainUIManager.instance.ShowIndicatorPanel(false);
							if(status!=0)
								return;
							UserData.instance.viplevel = ret.viplevel;
							// The gain is taken before UpdateData overwrites the local gem count,
							// so it is the amount the server added. For example, 50 local and 250
							// returned shows a reward of 200.
							int geminc = ret.gem - UserData.instance.gem;
							UserData.instance.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
							UserData.instance.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
							MainUIManager.instance.ShowItemRewardPanel( new string[]{ "gem", geminc.ToString()});
						});
					}
					else if(result=="-1")
					{
						return;
					}
				}, UserData.instance.purchasecount.ContainsKey ("first_pay_everyday") == false);
			});
		}
		item1 = GameObjectVisitor.FindChild (gameObject, "Item1");
		item2 = GameObjectVisitor.FindChild (gameObject, "Item2");
		item3 = GameObjectVisitor.FindChild (gameObject, "Item3");
		item4 = GameObjectVisitor.FindChild (gameObject, "Item4");
		item5 = GameObjectVisitor.FindChild (gameObject, "Item5");
		item6 = GameObjectVisitor.FindChild (gameObject, "Item6");
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "GetGiftBtn")).onClick = OnClickGetGiftButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "CloseBtn")).onClick = OnCloseBtnClicked;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "PrivBtn")).onClick = OnPrivButtonClicked;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "PayBtn")).onClick = OnPayButtonClicked;
		UIEventListener.Get (GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (gameObject, "PrivGroup"), "Left")).onClick = OnPrivLeft;
		UIEventListener.Get (GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (gameObject, "PrivGroup"), "Right")).onClick = OnPrivRight;
		GameObjectVisitor.FindChild (gameObject, "PayBtn").SetActive (false);
		GameObjectVisitor.FindChild (gameObject, "PayGroup").SetActive (true);
		GameObjectVisitor.FindChild (gameObject, "PrivBtn").SetActive (true);
		GameObjectVisitor.FindChild (gameObject, "PrivGroup").SetActive (false);
		// Browsing starts at the player's own VIP level, or at 1 for a player at level 0, because
		// level 0 has no privilege page.
		if (UserData.instance.viplevel > 0) {
			this.privVIP = UserData.instance.viplevel;
		} else {
			this.privVIP = 1;
		}
		GameObjectVisitor.FindChild (gameObject, "vip").GetComponent<UISprite> ().spriteName = "vip" + UserData.instance.viplevel;
		// The next-level sprite is capped at 15, the highest level the panel handles.
		GameObjectVisitor.FindChild (gameObject, "vipnext").GetComponent<UISprite> ().spriteName = "vip" + (UserData.instance.viplevel == 15 ? 15 : UserData.instance.viplevel + 1);
		GameObjectVisitor.FindChild (item1, "paygem").GetComponent<UILabel> ().text = gemnumlist [0].ToString ();
		GameObjectVisitor.FindChild (item1, "giftgem").GetComponent<UILabel> ().text = giftnumlist [0].ToString ();
		GameObjectVisitor.FindChild (item1, "Money").GetComponent<UILabel> ().text = costmoneylist [0].ToString ();
		GameObjectVisitor.FindChild (item1, "icon").GetComponent<UISprite>().spriteName = "icon_gem";
		GameObjectVisitor.FindChild (item2, "paygem").GetComponent<UILabel> ().text = gemnumlist [1].ToString ();
		GameObjectVisitor.FindChild (item2, "giftgem").GetComponent<UILabel> ().text = giftnumlist [1].ToString ();
		GameObjectVisitor.FindChild (item2, "Money").GetComponent<UILabel> ().text = costmoneylist [1].ToString ();
		GameObjectVisitor.FindChild (item2, "icon").GetComponent<UISprite>().spriteName = "icon_gem2";
		GameObjectVisitor.FindChild (item3, "paygem").GetComponent<UILabel> ().text = gemnumlist [2].ToString ();
		GameObjectVisitor.FindChild (item3, "giftgem").GetComponent<UILabel> ().text = giftnumlist [2].ToString ();
		GameObjectVisitor.FindChild (item3, "Money").GetComponent<UILabel> ().text = costmoneylist [2].ToString ();
		GameObjectVisitor.FindChild (item3, "icon").GetComponent<UISprite>().spriteName = "icon_gem3";
		GameObjectVisitor.FindChild (item4, "paygem").GetComponent<UILabel> ().text = gemnumlist [3].ToString ();
		GameObjectVisitor.FindChild (item4, "giftgem").GetComponent<UILabel> ().text = giftnumlist [3].ToString ();
		GameObjectVisitor.FindChild (item4, "Money").GetComponent<UILabel> ().text = costmoneylist [3].ToString ();
		GameObjectVisitor.FindChild (item4, "icon").GetComponent<UISprite>().spriteName = "icon_gem4";
		GameObjectVisitor.FindChild (item5, "paygem").GetComponent<UILabel> ().text = gemnumlist [4].ToString ();
		GameObjectVisitor.FindChild (item5, "giftgem").GetComponent<UILabel> ().text = giftnumlist [4].ToString ();
		GameObjectVisitor.FindChild (item5, "Money").GetComponent<UILabel> ().text = costmoneylist [4].ToString ();
		GameObjectVisitor.FindChild (item5, "icon").GetComponent<UISprite>().spriteName = "icon_gem5";
		GameObjectVisitor.FindChild (item6, "paygem").GetComponent<UILabel> ().text = gemnumlist [5].ToString ();
		GameObjectVisitor.FindChild (item6, "giftgem").GetComponent<UILabel> ().text = giftnumlist [5].ToString ();
		GameObjectVisitor.FindChild (item6, "Money").GetComponent<UILabel> ().text = costmoneylist [5].ToString ();
		GameObjectVisitor.FindChild (item6, "icon").GetComponent<UISprite>().spriteName = "icon_gem6";
		// All six items share one click handler, which works out the item from the GameObject's
		// name.
		UIEventListener.Get (item1).onClick = OnClickItem;
		UIEventListener.Get (item2).onClick = OnClickItem;
		UIEventListener.Get (item3).onClick = OnClickItem;
		UIEventListener.Get (item4).onClick = OnClickItem;
		UIEventListener.Get (item5).onClick = OnClickItem;
		UIEventListener.Get (item6).onClick = OnClickItem;
		UpdateGemData ();
	}
	
	void Update () {
		// Escape or the Android back key closes the shop, except during FTUE.
		if (Input.GetKeyUp (KeyCode.Escape) || Input.GetKeyUp (UICamera.KEYCODE_BACK)) {
			if (UserData.instance.IsInFTUE()) {
				return ;
			}
			
			OnCloseBtnClicked(null);
		}
	}
	#endregion
	void OnCloseBtnClicked(GameObject go) {
		MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PayPanel, false);
	}

	void OnPrivButtonClicked(GameObject go) {
		GameObjectVisitor.FindChild (gameObject, "PrivGroup").SetActive (true);
		GameObjectVisitor.FindChild (gameObject, "PayBtn").SetActive (true);
		GameObjectVisitor.FindChild (gameObject, "PayGroup").SetActive (false);
		GameObjectVisitor.FindChild (gameObject, "PrivBtn").SetActive (false);
		// UpdatePrivData sets these two labels again, so the privilege group is fully redrawn for
		// privVIP whenever it is opened.
		GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (gameObject, "PrivGroup"), "PrivVIP").GetComponent<UILabel>().text = "VIP" + this.privVIP;
		GameObjectVisitor.FindChild (GameObjectVisitor.FindChild(gameObject, "PrivGroup"), "PrivVIP2").GetComponent<UILabel>().text = "VIP" + this.privVIP;
		this.UpdatePrivData ();
	}
	void OnPayButtonClicked(GameObject go) {
		GameObjectVisitor.FindChild (gameObject, "PayGroup").SetActive (true);
		GameObjectVisitor.FindChild (gameObject, "PrivBtn").SetActive (true);
		GameObjectVisitor.FindChild (gameObject, "PrivGroup").SetActive (false);
		GameObjectVisitor.FindChild (gameObject, "PayBtn").SetActive (false);
	}

	/// <summary>
	/// Rebuilds the privilege group for privVIP: the level labels, one row per benefit text, the
	/// level's reward amounts and item icon, and finally the claim button state.
	/// </summary>
	void UpdatePrivData() {
		GameObject prilvgift = GameObjectVisitor.FindChild (gameObject, "PrivGroup");
		GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (gameObject, "PrivGroup"), "PrivVIP").GetComponent<UILabel>().text = "VIP" + this.privVIP;
		GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (gameObject, "PrivGroup"), "PrivVIP2").GetComponent<UILabel>().text = "VIP" + this.privVIP;
		UIGrid privItemGrid = GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (gameObject, "PrivGroup"), "Grid").GetComponent<UIGrid>();
		// The old rows are cleared first, so moving between levels does not pile up rows from
		// earlier levels.
		GameObjectVisitor.RemoveAllChildren(privItemGrid.gameObject);
		string msg = ConfigManager.instance.GetMessageByKey ("VIPDETIAL" + this.privVIP);
		// The VIPDETIAL message for a level holds its benefits separated by '#', and each piece
		// becomes one PrivItem row in grid order.
		string[] msglist = msg.Split ('#');
		for (int i =0; i< msglist.Length; i++) {
			GameObject item = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/PrivItem"));
			GameObjectVisitor.FindChild(item, "Label").GetComponent<UILabel>().text = msglist[i];
			privItemGrid.AddChild(item.transform, i);
			item.transform.localScale = Vector3.one;
		}
		JSCVIPLimit limit = ConfigManager.instance.GetVIPLimitBuyLevel (this.privVIP);
		GameObjectVisitor.FindChild (prilvgift, "CoinNum").GetComponent<UILabel> ().text = limit.rewardcoin.ToString();
		GameObjectVisitor.FindChild (prilvgift, "SkillPointNum").GetComponent<UILabel> ().text = limit.rewardskillpoint.ToString ();
		GameObjectVisitor.FindChild (prilvgift, "StoneNum").GetComponent<UILabel> ().text = limit.rewarditemnum.ToString ();
		PELVELIAItemConfig itemconfig = ConfigManager.instance.GetItemConfigByItemID (limit.rewarditemid);
		Debug.Log ("GiftItem: " + itemconfig.icon);
		UIHelper.UpdateIconPrefab(GameObjectVisitor.FindChild(prilvgift, "GiftItem2"), itemconfig.icon, itemconfig.IsFragment(), false, itemconfig.quality);
		this.UpdateRewardButtonState ();
	}

	void OnPrivLeft(GameObject go) {
		// Stops at level 1 and does nothing when already there.
		if (this.privVIP != 1) {
			this.privVIP -= 1;
			this.UpdatePrivData ();
		}
	}

	void OnPrivRight(GameObject go) {
		// Stops at level 15, matching the cap used for the next-level sprite.
		if (this.privVIP != 15) {
			this.privVIP += 1;
			this.UpdatePrivData ();
		}
	}

	void OnClickItem(GameObject button)
	{
		// The item number comes from the name after its first four characters, so "Item3" gives 3
		// and index 2. Items must keep names of the form "Item" plus a number from 1 to 6.
		int index = int.Parse(button.name.Substring(4)) - 1;
		string str_purchase = null;
		// Item 1 can be bought only while purchasecount has no "first_pay_everyday" entry.
		// Otherwise a tooltip is shown and nothing is charged.
		if (index == 0) {
			str_purchase = "first_pay_everyday";
			if(UserData.instance.purchasecount.ContainsKey("first_pay_everyday"))
			{
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("BUYCHANCE_LIMIT"));
				return;
			}
		}

		// The two branches differ only in the last argument to Pay, which is true for item 1 and
		// false for the rest. str_purchase stays null for items 2 to 6, so only item 1 sends a
		// purchase limit.
		if(index == 0) {
			UnicomBehavior.Pay(costmoneylist[index],(string result) =>{
				if(result == "0")//success
				{
					ActionParamPurchaseResourceByMoney param =  new ActionParamPurchaseResourceByMoney();
					// index and str_purchase are captured by the callbacks, so the server request
					// uses the same item that was charged.
					param.money = costmoneylist[index];
					param.gem = (gemnumlist[index]+giftnumlist[index]);		
					param.purchaselimit = str_purchase;
					MainUIManager.instance.ShowIndicatorPanel(true);
					NetClient.instance.Post(param, (int status, PELVELIAUserBlob ret) => {
						MainUIManager.instance.ShowIndicatorPanel(false);
						// On a non-zero server status the indicator is hidden and no local data
						// changes.
						if(status!=0)
							return;
						UserData.instance.viplevel = ret.viplevel;
						int geminc = ret.gem - UserData.instance.gem;
						UserData.instance.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
						UserData.instance.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
						MainUIManager.instance.ShowItemRewardPanel( new string[]{ "gem", geminc.ToString()});
					});
				}
				else if(result=="-1")
				{
					return;
				}
			}, true);
		}
		else {
			UnicomBehavior.Pay(costmoneylist[index],(string result) =>{
				if(result == "0")//success
				{
					ActionParamPurchaseResourceByMoney param =  new ActionParamPurchaseResourceByMoney();
					param.money = costmoneylist[index];
					param.gem = (gemnumlist[index]+giftnumlist[index]);		
					param.purchaselimit = str_purchase;
					MainUIManager.instance.ShowIndicatorPanel(true);
					NetClient.instance.Post(param, (int status, PELVELIAUserBlob ret) => {
						MainUIManager.instance.ShowIndicatorPanel(false);
						if(status!=0)
							return;
						UserData.instance.viplevel = ret.viplevel;
						int geminc = ret.gem - UserData.instance.gem;
						UserData.instance.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
						UserData.instance.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
						MainUIManager.instance.ShowItemRewardPanel( new string[]{ "gem", geminc.ToString()});
					});
				}
				else if(result=="-1")
				{
					return;
				}
			}, false);
		}
	}

	void OnDisable() {
		// Removal is skipped once NotificationCenter.IsDestroy() reports true, as can happen when
		// the panel is disabled after the notification center is gone.
		if (!NotificationCenter.IsDestroy()) {
			NotificationCenter.RemoveObserver(this, "OnUpdateUserData");
		}
	}

	/// <summary>
	/// Claims the reward for the browsed level privVIP, not the player's own level. On success it
	/// stores the coin, skill point, inventory and viprewards the server returns, then redraws so
	/// the button shows it as taken.
	/// </summary>
	void OnClickGetGiftButton(GameObject button) {
		MainUIManager.instance.ShowIndicatorPanel (true);
		ActionParamGetVIPReward param = new ActionParamGetVIPReward();
		param.level = this.privVIP;
		NetClient.instance.Post(param, (int status, PELVELIAUserBlob ret) => {
			MainUIManager.instance.ShowIndicatorPanel(false);
			if (status == 0)
			{
				UserData userData = UserData.instance;
				userData.UpdateData(UserData.UpdateType.Coin, ret.coin, true);
				userData.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, true);
				userData.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
				userData.UpdateData(UserData.UpdateType.VIPRewards, ret.viprewards);
				MainUIManager.instance.ShowItemRewardPanel(ret.additionalvalue);
				
				this.UpdatePrivData();
			}
		});
	}

	void OnUpdateUserData() {
		this.UpdateGemData ();
	}

	/// <summary>
	/// Sets the claim button to one of three states. A level above the player's own is gray, shows
	/// CanotGet and has its collider off. A level whose "vip" + level key is in viprewards is gray
	/// and shows Got. Any other level is yellow, shows Label and stays clickable.
	/// </summary>
	void UpdateRewardButtonState() {
		bool bCanotGet = false;
		bool bAlreadyGet = false;
		GameObject getGiftButton = GameObjectVisitor.FindChild(gameObject, "GetGiftBtn");
		List<string> viprewards = UserData.instance.viprewards;
		if (this.privVIP > UserData.instance.viplevel) {
			getGiftButton.GetComponent<UISprite>().spriteName = "btn_gray";
			bCanotGet = true;
		}
		else{
			bAlreadyGet = viprewards!=null && viprewards.Contains("vip"+privVIP);
			getGiftButton.GetComponent<UISprite>().spriteName = bAlreadyGet ? "btn_gray" : "btn_yellow1";
		}

		GameObjectVisitor.FindChild (getGiftButton, "Label").SetActive (!bCanotGet && !bAlreadyGet);
		GameObjectVisitor.FindChild (getGiftButton, "Got").SetActive (!bCanotGet && bAlreadyGet);
		GameObjectVisitor.FindChild (getGiftButton, "CanotGet").SetActive (bCanotGet);
		getGiftButton.GetComponent<BoxCollider>().enabled = !bCanotGet && !bAlreadyGet;
	}

	void UpdateGemData() {
		GameObject vipgroup = GameObjectVisitor.FindChild(this.gameObject, "VipGroup");
		// At level 15 there is no next level, so nextvip stays 15 and the next sprite and gem hint
		// are hidden.
		var nextvip = UserData.instance.viplevel == 15 ? 15 : UserData.instance.viplevel + 1;
		GameObjectVisitor.FindChild(vipgroup,"vip").GetComponent<UISprite>().spriteName = "vip"+ UserData.instance.viplevel;
		GameObjectVisitor.FindChild(vipgroup, "vipnext").GetComponent<UISprite>().spriteName = "vip" + nextvip;
		GameObjectVisitor.FindChild(vipgroup, "vipnext").SetActive(UserData.instance.viplevel < 15);
		GameObjectVisitor.FindChild(vipgroup, "gemneed").SetActive(UserData.instance.viplevel < 15);
		UserData.instance.GetTreasureCount((Dictionary<string, int> dict) =>{
			int totalmoney = 0;
			if(dict != null){
				// The server's totalmoney is scaled by 10 into the same units as the VIP gem
				// thresholds. A null dictionary or a missing key counts as 0.
				totalmoney = dict.ContainsKey("totalmoney") ? dict["totalmoney"] * 10 : 0;
			}
			JSCVIPLimit limit = ConfigManager.instance.GetVIPLimitBuyLevel(UserData.instance.viplevel);
			JSCVIPLimit nextlimit = ConfigManager.instance.GetVIPLimitBuyLevel(nextvip);
			// needgem is what remains to the next level and sectiongem is the width of the current
			// band. With thresholds of 100 and 300 and totalmoney 20 (200 after scaling), needgem
			// is 100 and sectiongem is 200. The hint shows 100 / 10 = 10, and the bar reads (200 -
			// 100) / 200 = 0.5.
			int needgem = nextlimit.gemamount  - totalmoney;
			int sectiongem = nextlimit.gemamount  - limit.gemamount;
			string msg = string.Format(ConfigManager.instance.GetMessageByKey("VIPPAY"), needgem / 10.0f, nextvip);
			GameObjectVisitor.FindChild(vipgroup, "gemneed").GetComponent<UILabel>().text = msg;
			// A band of width 0, as at level 15 where both limits come from the same level, fills
			// the bar instead of dividing by zero.
			GameObjectVisitor.FindChild(vipgroup, "vipbar").GetComponent<UIProgressBar>().value = sectiongem == 0 ? 1 : (sectiongem - needgem) / (float)sectiongem;
		});
	}
}
