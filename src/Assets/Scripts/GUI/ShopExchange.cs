/*
 * Runs a three-tab exchange shop (ladder, warrior, guild), each tab priced in its own currency, on
 * NGUI widgets found by child name. Whenever the panel is enabled or the tab changes, it asks the
 * server for that tab's item list and fills a fixed pool of grid cells. Clicking an item checks
 * its price against the user's balance and opens a confirmation panel, whose callback posts the
 * exchange. The refresh button opens a purchase panel, whose callback posts a paid reroll. The
 * field curexchange decides every request, currency and reply field, and currentexchageid carries
 * the clicked item from the click to the confirm callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class ShopExchange : MonoBehaviour {
	/// <summary>
	/// Each value is cast to int and sent as the shop type in every request, and its name is joined
	/// to "Tab" to find the tab object, so renaming or reordering values changes both the lookup
	/// and the server's reading.
	/// </summary>
	public enum ExchangeType{
		LadderShop,
		WarriorShop,
		GuildShop
	}
	
	/// <summary>
	/// Next local 23:59:59 that the countdown runs toward; UpdateTimeCounter moves it forward one
	/// day at a time once it has passed.
	/// </summary>
	private DateTime refreshtime;
	private UILabel refreshtimelabel;
	private UILabel currencycount;
	
	/// <summary>
	/// Cell pool taken once, in hierarchy order, from the Grid children. UpdateItems fills it by
	/// index, so a server list longer than the pool throws from the indexer.
	/// </summary>
	private List<GameObject> itemlist = new List<GameObject>();
	/// <summary>
	/// Item id string copied from the clicked cell's name, which UpdateItems sets; OnConfirmExchage
	/// sends it.
	/// </summary>
	private string currentexchageid;
	
	/// <summary>
	/// Starts as WarriorShop and OnDisable resets it to WarriorShop, so the panel reopens on that
	/// tab unless SetCurrentExchangeType ran while it was inactive.
	/// </summary>
	private ExchangeType curexchange = ExchangeType.WarriorShop;
	private Dictionary<ExchangeType,UIToggle> toggledict = new Dictionary<ExchangeType, UIToggle>();
	
	/// <summary>
	/// Wires the tab, refresh and goto buttons once, and gives every Grid child the same item click
	/// handler; which item was clicked is read later from the cell's name.
	/// </summary>
	void Awake () {
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"TabLadderShop")).onClick=OnClickLabdderShop;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"TabWarriorShop")).onClick=OnClickWarriorShop;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"TabGuildShop")).onClick=OnClickGuildShop;
		
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"RefreshButton")).onClick=OnClickRefreshButton;
		
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"LadderBtn")).onClick=OnGotoLadderClicked;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"WarriorBtn")).onClick=OnGotoWarriorClicked;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"GuildBtn")).onClick=OnGotoGuildClicked;
		
		Transform grid = GameObjectVisitor.FindChild(gameObject,"Grid").transform;
		foreach(Transform item in grid){
			itemlist.Add(item.gameObject);
			UIEventListener.Get(item.gameObject).onClick=OnClickItem;
		}
		DateTime now = DateTime.Now;
		// The first countdown target is today's 23:59:59 local time.
		refreshtime = new DateTime(now.Year,now.Month,now.Day,23,59,59);
		
		currencycount = GameObjectVisitor.FindChild(gameObject,"CurrencyCount").GetComponent<UILabel>();
		
		toggledict.Add(ExchangeType.LadderShop,GameObjectVisitor.FindChild(gameObject,"TabLadderShop").GetComponent<UIToggle>());
		toggledict.Add(ExchangeType.WarriorShop,GameObjectVisitor.FindChild(gameObject,"TabWarriorShop").GetComponent<UIToggle>());
		toggledict.Add(ExchangeType.GuildShop,GameObjectVisitor.FindChild(gameObject,"TabGuildShop").GetComponent<UIToggle>());
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// The tab for curexchange is selected before optionCanBeNone is cleared. This keeps the group
	/// from being left with no tab selected while the panel is open.
	/// </summary>
	void OnEnable(){
		GameObjectVisitor.FindChild(gameObject,"Tab"+curexchange.ToString()).GetComponent<UIToggle>().value = true;
		
		foreach(UIToggle toggle in toggledict.Values){
			toggle.optionCanBeNone = false;
		}
		
		GameObjectVisitor.FindChild(gameObject,"LadderBtn").SetActive(false);
		GameObjectVisitor.FindChild(gameObject,"WarriorBtn").SetActive(false);
		GameObjectVisitor.FindChild(gameObject,"GuildBtn").SetActive(false);
		
		// The grid is hidden right after the request is sent, and UpdateItems shows it again when
		// the reply arrives. A failed request leaves the grid hidden.
		RequestUpdateItems();
		
		// Runs UpdateTimeCounter at once and then every second until CancelInvoke in OnDisable.
		InvokeRepeating("UpdateTimeCounter",0,1f);
		GameObjectVisitor.FindChild(gameObject,"Grid").SetActive(false);
		
		MainUIManager.instance.ShowMenu(false);
	}
	
	/// <summary>
	/// Stops the countdown, then lets the toggles be cleared so none stays selected. This lets
	/// OnEnable select a fresh tab on the next opening.
	/// </summary>
	void OnDisable(){
		CancelInvoke();
		foreach(UIToggle toggle in toggledict.Values){
			toggle.optionCanBeNone = true;
			toggle.value = false;
		}
		curexchange = ExchangeType.WarriorShop;
		MainUIManager.instance.ShowMenu(true);
	}
	
	/// <summary>
	/// The label is looked up on the first tick and reused after that.
	/// </summary>
	private void UpdateTimeCounter(){
		if(refreshtimelabel == null){
			refreshtimelabel = GameObjectVisitor.FindChild(gameObject,"RefreshTimeCount").GetComponent<UILabel>();
		}
		
		// Skips whole days, so after a long pause the target still lands on the next 23:59:59
		// ahead of now.
		while(refreshtime < DateTime.Now){
			refreshtime = refreshtime.AddDays(1);
		}
		// The remaining ticks plus serverclientdaltatime become a DateTime counted from year 1,
		// and only its time of day is printed. For example, 2h 5m 3s left with a delta of zero
		// shows 02:05:03.
		refreshtimelabel.text = new DateTime(refreshtime.Subtract(DateTime.Now).Ticks+UserData.instance.serverclientdaltatime).ToString("HH:mm:ss");
	}
	
	/// <summary>
	/// While the panel is inactive this only stores the type, and OnEnable later selects that tab
	/// and requests its items. While active, it sets the toggles directly and reloads.
	/// </summary>
	public void SetCurrentExchangeType(ExchangeType type){
		curexchange = type;
		if(!gameObject.activeSelf){
			return;
		}
		
		foreach(KeyValuePair<ExchangeType,UIToggle> pair in toggledict){
			if(pair.Key == type){
				pair.Value.value = true;
			}
			else{
				pair.Value.value = false;
			}
		}
		RequestUpdateItems();
	}
	
	/// <summary>
	/// Keys are item ids. A value of "0" marks an item already bought; "cost@count" gives both
	/// labels, so "120@5" shows cost 120 and count 5; any other value is the cost with a count of
	/// 1.
	/// </summary>
	private void UpdateItems(Dictionary<string,string> items){
		GameObjectVisitor.FindChild(gameObject,"Grid").SetActive(true);
		
		string currencysprite = string.Empty;
		int count = 0;
		switch(curexchange){
		case ExchangeType.GuildShop:
			currencysprite = "icon_devotion";
			// Devotion is floored for display, so 12.7 shows as 12.
			count = (int)Mathf.Floor(UserData.instance.devotion);
			break;
		case ExchangeType.LadderShop:
			currencysprite = "icon_reputation";
			count = UserData.instance.reputation;
			break;
		case ExchangeType.WarriorShop:
			currencysprite = "icon_warriorcoin";
			count = UserData.instance.warriorcoin;
			break;
		}
		ConfigManager config = ConfigManager.instance;
		int index = 0;
		foreach(KeyValuePair<string,string> pair in items){
			PELVELIAItemConfig item = config.GetItemConfigByItemID(int.Parse(pair.Key));
			GameObject itemicon = itemlist[index++];
			// The cell name becomes the item id, which OnClickItem parses back with int.Parse.
			itemicon.name = pair.Key;
			
			GameObjectVisitor.FindChild(itemicon,"Name").GetComponent<UILabel>().text = item.name;
			GameObject icon = GameObjectVisitor.FindChild(itemicon,"Icon");
			// The icon prefab is added only the first time a cell is filled; later fills just
			// update it.
			if(icon.transform.childCount == 0){
				UIHelper.AddIconPrefab(icon,true);	
			}
			UIHelper.UpdateIconPrefab(icon,item.icon,true,false,item.quality);
			
			if(pair.Value == "0"){
				// This branch leaves the Count label as it was from the previous fill.
				GameObjectVisitor.FindChild(itemicon,"Cost").GetComponent<UILabel>().text = config.GetMessageByKey("PURCHASE_ALREADY_BUY");
			}
			else if(pair.Value.Contains("@")){
				string[] ret = pair.Value.Split(new char[]{'@'});
				
				GameObjectVisitor.FindChild(itemicon,"Cost").GetComponent<UILabel>().text = ret[0];
				GameObjectVisitor.FindChild(itemicon,"Count").GetComponent<UILabel>().text = ret[1];
			}
			else{
				GameObjectVisitor.FindChild(itemicon,"Cost").GetComponent<UILabel>().text = pair.Value;
				GameObjectVisitor.FindChild(itemicon,"Count").GetComponent<UILabel>().text = "1";
			}
			GameObjectVisitor.FindChild(itemicon,"Currency").GetComponent<UISprite>().spriteName = currencysprite;
		}
	}
	
	private void RequestUpdateItems(){
		// Selecting the toggle for curexchange here also re-selects the old tab after a locked tab
		// was clicked, because the click handler left curexchange unchanged.
		GameObjectVisitor.FindChild(gameObject,"Tab"+curexchange).GetComponent<UIToggle>().value = true;
		string currencysprite = string.Empty;
		int count = 0;
		switch(curexchange){
		case ExchangeType.GuildShop:
			currencysprite = "icon_devotion";
			count = (int)Mathf.Floor(UserData.instance.devotion);
			break;
		case ExchangeType.LadderShop:
			currencysprite = "icon_reputation";
			count = UserData.instance.reputation;
			break;
		case ExchangeType.WarriorShop:
			currencysprite = "icon_warriorcoin";
			count = UserData.instance.warriorcoin;
			break;
		}
		// The header shows the balance kept on the client, before the server replies.
		GameObjectVisitor.FindChild(gameObject,"CurrencyCount").GetComponent<UILabel>().text = count.ToString();
		GameObjectVisitor.FindChild(gameObject,"CurrencyIcon").GetComponent<UISprite>().spriteName = currencysprite;
		
		MainUIManager.instance.ShowIndicatorPanel(true);
		ActionParamGetExchangeItem param = new ActionParamGetExchangeItem();
		param.type = (int)curexchange;
		// The indicator is hidden on every reply. The list is parsed and shown only when the
		// status is 0, and any other status leaves the old cells in place.
		NetClient.instance.Post<string>(param,(int success, string ret) =>{	
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(success == 0){
				Dictionary<string,string> items = JsonReader.Deserialize<Dictionary<string,string>>(ret);
				UpdateItems(items);
			}
		});
	}
	
	/// <summary>
	/// Below level 12 a tooltip is shown and curexchange stays the same. RequestUpdateItems still
	/// runs, which restores the previous tab and reloads its items.
	/// </summary>
	private void OnClickLabdderShop(GameObject button){
		if(UserData.instance.level < 12){
			MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"),12));
		}
		else{
			curexchange = ExchangeType.LadderShop;
		}
		RequestUpdateItems();
	}
	
	/// <summary>
	/// Unlocks at level 5 and follows the same pattern as the ladder tab.
	/// </summary>
	private void OnClickWarriorShop(GameObject button){
		if(UserData.instance.level < 5){
			MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"),5));
		}
		else{
			curexchange = ExchangeType.WarriorShop;
		}
		RequestUpdateItems();
	}
	
	/// <summary>
	/// Unlocks at level 18 and follows the same pattern as the ladder tab.
	/// </summary>
	private void OnClickGuildShop(GameObject button){
		if(UserData.instance.level < 18){
			MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"),18));
		}
		else{
			curexchange = ExchangeType.GuildShop;
		}
		RequestUpdateItems();
	}
	
	private void  OnClickItem(GameObject button){
		currentexchageid = button.name;
		string cost = GameObjectVisitor.FindChild(button,"Cost").GetComponent<UILabel>().text;
		// An item already bought is detected by comparing the Cost label with the same localized
		// message UpdateItems wrote there.
		if(cost == ConfigManager.instance.GetMessageByKey("PURCHASE_ALREADY_BUY")){
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("BUYCHANCE_LIMIT"));
			return;
		}
		
		string sprite = string.Empty;
		
		// The balance check uses the client's copy of the tab's currency, and sprite picks the
		// currency icon shown in the confirmation panel.
		if(curexchange == ExchangeType.LadderShop){
			if(UserData.instance.reputation < int.Parse(cost)){
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOT_ENOUGH_REPUTATION"));
				return;
			}
			sprite = "icon_reputation";
		}
		else if(curexchange == ExchangeType.GuildShop){
			if(UserData.instance.devotion < int.Parse(cost)){
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOT_ENOUGH_DEVOTION"));
				return;
			}
			sprite = "icon_devotion";
		}
		else if(curexchange == ExchangeType.WarriorShop){
			if(UserData.instance.warriorcoin < int.Parse(cost)){
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOT_ENOUGH_WARRIORCOIN"));
				return;
			}	
			sprite = "icon_warriorcoin";
		}
		
		GameObject confirmDialog = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConfirmExchangePanel,true);
		string icost = GameObjectVisitor.FindChild(button,"Cost").GetComponent<UILabel>().text;
		int id = int.Parse(button.name);
		string num = GameObjectVisitor.FindChild(button,"Count").GetComponent<UILabel>().text;
		// Only the confirm callback continues the purchase; closing the panel any other way sends
		// nothing.
		confirmDialog.GetComponent<ConfirmExchangePanel>().UpdateData(sprite,icost,id,num,OnConfirmExchage);
	}
	
	private void OnConfirmExchage(){
		MainUIManager.instance.ShowIndicatorPanel(true);
		ActionParamExchangeItem param = new ActionParamExchangeItem();
		param.type = (int)curexchange;
		param.itemid = currentexchageid;
		// On success the server returns the inventory, the new list for each shop and the new
		// balances. Only the current tab's list and currency are applied.
		NetClient.instance.Post<PELVELIAExchangeResult>(param,(int status,PELVELIAExchangeResult ret) => {
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(status == 0){
				//扣除身上相应货币
				UserData.instance.UpdateData(UserData.UpdateType.Inventory,ret.inventory);
				
				Dictionary<string,string> items = null;
				switch(curexchange){
				case ExchangeType.LadderShop:
					items = JsonReader.Deserialize<Dictionary<string,string>>(ret.exchangeladder);
					UserData.instance.reputation = ret.reputation;
					// Writes to the label cached in Awake, the same CurrencyCount label
					// RequestUpdateItems fills by lookup.
					currencycount.text = ret.reputation.ToString();
					break;
				case ExchangeType.WarriorShop:
					items = JsonReader.Deserialize<Dictionary<string,string>>(ret.exchangewarrior);
					UserData.instance.warriorcoin = ret.warriorcoin;
					currencycount.text = ret.warriorcoin.ToString();
					break;
				case ExchangeType.GuildShop:
				// Default shares the guild branch, so any other type value reads the guild fields.
				default:
					items = JsonReader.Deserialize<Dictionary<string,string>>(ret.exchangeguild);
					UserData.instance.devotion = ret.devotion;
					currencycount.text = ret.devotion.ToString();
					break;
				}
				UpdateItems(items);
			}
		});
	}
	//刷新
	private void OnClickRefreshButton(GameObject button){
		// The refresh count for each shop comes from the user's purchase counts and is capped at
		// 5. The price tier is chosen by that count, so a third refresh (count 2) is priced by
		// GetBuyPrice(2).
		UserData user = UserData.instance;
		int cost = 0;
		string sprite = string.Empty;
		if(curexchange == ExchangeType.LadderShop){
			int count = user.GetPurchaseCount("laddershop");
			if(count >= 5){
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("BUYCHANCE_LIMIT"));
				return;
			}
			PELVELIABuyPrice price = ConfigManager.instance.GetBuyPrice(count);
			cost = price.laddershop;
			sprite = "icon_reputation";
		}
		else if(curexchange == ExchangeType.GuildShop){
			int count = user.GetPurchaseCount("guildshop");
			if(count >= 5){
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("BUYCHANCE_LIMIT"));
				return;
			}
			PELVELIABuyPrice price = ConfigManager.instance.GetBuyPrice(count);
			cost = price.guildshop;
			sprite = "icon_devotion";
		}
		else if(curexchange == ExchangeType.WarriorShop){
			int count = user.GetPurchaseCount("warriorshop");
			if(count >= 5){
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("BUYCHANCE_LIMIT"));
				return;
			}
			PELVELIABuyPrice price	= ConfigManager.instance.GetBuyPrice(count);
			cost = price.warriorshop;
			sprite = "icon_warriorcoin";
		}
		
		GameObject dialog = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel,true);
		dialog.GetComponent<PurchasePanel>().SetCostAndContent(cost,ConfigManager.instance.GetMessageByKey("PURCHASE_REFRESH_SHOP"),sprite,ConfirmRefresh);
	}
	
	/// <summary>
	/// Checks the balance again at confirm time against the same tier, because the balance may have
	/// changed while the dialog was open.
	/// </summary>
	private void ConfirmRefresh(){
		UserData user = UserData.instance;
		if(curexchange == ExchangeType.LadderShop){
			int count = user.GetPurchaseCount("laddershop");
			PELVELIABuyPrice price = ConfigManager.instance.GetBuyPrice(count);
			if(user.reputation < price.laddershop){
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOT_ENOUGH_REPUTATION"));
				return;
			}
		}
		else if(curexchange == ExchangeType.GuildShop){
			int count = user.GetPurchaseCount("guildshop");
			PELVELIABuyPrice price = ConfigManager.instance.GetBuyPrice(count);
			if(user.devotion < price.guildshop){
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOT_ENOUGH_DEVOTION"));
				return;
			}
		}
		else if(curexchange == ExchangeType.WarriorShop){
			int count = user.GetPurchaseCount("warriorshop");
			PELVELIABuyPrice price	= ConfigManager.instance.GetBuyPrice(count);
			if(user.warriorcoin < price.warriorshop){
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOT_ENOUGH_WARRIORCOIN"));
				return;
			}
		}
		
		MainUIManager.instance.ShowIndicatorPanel(true);
		ActionParamRefreshExchangeItem param = new ActionParamRefreshExchangeItem();
		param.type = (int)curexchange;
		// On success the purchase count for that shop goes up, so the next refresh reads the next
		// price tier and the cap of 5 is checked against the new count.
		NetClient.instance.Post<PELVELIAExchangeResult>(param,(int status,PELVELIAExchangeResult ret)=>{
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(status == 0){
				Dictionary<string,string> items = null;
				switch(curexchange){
				case ExchangeType.LadderShop:
					UserData.instance.reputation = ret.reputation;
					items = JsonReader.Deserialize<Dictionary<string,string>>(ret.exchangeladder);
					user.reputation = ret.reputation;
					currencycount.text = ret.reputation.ToString();
					user.AddPurchaseCount("laddershop");
					break;
				case ExchangeType.WarriorShop:
					items = JsonReader.Deserialize<Dictionary<string,string>>(ret.exchangewarrior);
					user.warriorcoin = ret.warriorcoin;
					currencycount.text = ret.warriorcoin.ToString();
					user.AddPurchaseCount("warriorshop");
					break;
				case ExchangeType.GuildShop:
				default:
					items = JsonReader.Deserialize<Dictionary<string,string>>(ret.exchangeguild);
					user.devotion = ret.devotion;
					currencycount.text = ret.devotion.ToString();
					user.AddPurchaseCount("guildshop");
					break;
				}
				UpdateItems(items);
			}
		});
	}
	//前往
	private void OnGotoLadderClicked(GameObject go){
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPHallPanel,false);
	}
	private void OnGotoWarriorClicked(GameObject go){
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.WarriorRoadPanel,false);
	}
	private void OnGotoGuildClicked(GameObject go){
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.GuildPanel,true);
	}
}
