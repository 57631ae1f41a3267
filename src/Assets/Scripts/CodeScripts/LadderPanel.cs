/*
 * Ladder panel. On enable it posts two requests, one for the ladder leaderboard and one for the
 * player's own ladder data. It fills a grid of ranking rows, ticks the remaining ladder time once
 * per second and shows the cached attempt count. The leaderboard callback resets ciShu and _index.
 * The grid refill then counts rows into ciShu, which bounds how far the up and down buttons can
 * scroll. Starting a run with no attempts left leads into PurchaseLadderCount and ConfirmBuy.
 * Rule, reward and row clicks each post a query and open a panel only when the reply status is 0.
 */
using UnityEngine;
using System;
using JsonFx.Json;

public class LadderPanel : BasePanel {

	UILabel ladderlabel;
	GameObject scrollView;
	/// <summary>
	/// Number of ranking rows filled from the latest leaderboard reply; scrollviewXia uses it to
	/// limit scrolling.
	/// </summary>
	int ciShu = 0;
	/// <summary>
	/// Scroll step: 0 at the top, negative as the list moves down. Each step shifts the scroll view
	/// target by 155 units.
	/// </summary>
	int _index = 0;
	
	void Start () 
	{
		scrollView = GameObject.Find("ScrollView");
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"StartButton")).onClick 
			= onClickStartGame;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Button_Rule")).onClick 
			= onClickRuleButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Button_Change")).onClick 
			= onClickChangeButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"BuyButton")).onClick 
			= onClickBuyButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"LPCloseBtn")).onClick 
			= onClickLPCloseButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"CheckRewardBtn")).onClick 
			= onClickRewardButton;
		
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Btn_shang").gameObject).onClick = scrollviewShang;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Btn_xia").gameObject).onClick = scrollviewXia;
	}

	/// <summary>
	/// Steps one row back toward the top and does nothing once _index is 0. The target y is
	/// -_index*155+312, so going from -1 to 0 targets y 312.
	/// </summary>
	void scrollviewShang (GameObject go) {
		if (_index >= 0) {
			return;
		}
		_index += 1;

		SpringPanel.Begin(scrollView.gameObject, new Vector3(-36, -_index * 155+312, 0), 5f);
	}


	void scrollviewXia (GameObject go) {

		// Downward steps are allowed only when there are more than five rows, and at most ciShu-5
		// steps. E.g. ciShu 8 lets _index reach -3, which targets y 3*155+312 = 777.
		if (_index <= -(ciShu - 5) || ciShu <= 5) {
			return;
		}
		_index -= 1;
		SpringPanel.Begin(scrollView.gameObject, new Vector3(-36, -_index * 155 + 312, 0), 5f);

	}


	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
		{
			if(UserData.instance.IsInFTUE())
			{
				return;
			}
			
			onClickLPCloseButton(null);
		}
	}
	
	void OnEnable()
	{
		MainUIManager.instance.ShowStory("ladder");
		UpdateInfo();
		SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject,"StartButton").transform.localPosition);
	}
	
	void UpdateInfo()
	{
		ladderlabel = GameObjectVisitor.FindChild(gameObject,"laddertimecounter").GetComponent<UILabel>();
		
		// Starts the one-second countdown at once; OnDisable cancels it.
		InvokeRepeating("UpdateTimeCounter",0,1);
		
		ActionParamLeadboard leadboardparam = new ActionParamLeadboard();
		leadboardparam.leaderboardtype = ActionParamLeadboard.LeaderboardType.Ladder;
		
		NetClient.instance.Post<PELVELIALeaderboardData[]>(leadboardparam,
			delegate(int status, PELVELIALeaderboardData[] leadboardlist) 
		{
			// Both counters are reset before the grid refill, because UpdateLeadBoardData adds one
			// to ciShu for each row it fills.
			ciShu = 0;
			_index = 0;
			if(leadboardlist != null)
			{
				UpdateLeadBoardData(leadboardlist);
			}
		});
		
		ActionParamGetLadderData param = new ActionParamGetLadderData();
		NetClient.instance.Post<PELVELIALadderData>(param, delegate(int status, PELVELIALadderData ret) {
			if(status==0)
			{
				UserData userdata = UserData.instance;
				userdata.ladderrank = ret.ladderrank;
				userdata.lastladderrank = ret.lastladderrank;
				userdata.ladderscene = ret.ladderscene;
				
				// A rank of -1 shows the NORANK message. Otherwise ladderrank is shown plus one,
				// so 0 appears as 1, while lastladderrank below is shown unchanged.
				if(userdata.ladderrank==-1)
				{
					GameObjectVisitor.FindChild(gameObject,"Label_MyRank").GetComponent<UILabel>().text = 
							ConfigManager.instance.GetMessageByKey("NORANK");;
				}
				else
				{
					GameObjectVisitor.FindChild(gameObject,"Label_MyRank").GetComponent<UILabel>().text = (userdata.ladderrank+1).ToString();
				}

				if(userdata.lastladderrank==-1)
				{
					GameObjectVisitor.FindChild(gameObject,"lastladderrank").GetComponent<UILabel>().text = 
							ConfigManager.instance.GetMessageByKey("NORANK");;
				}
				else
				{
					GameObjectVisitor.FindChild(gameObject,"lastladderrank").GetComponent<UILabel>().text = userdata.lastladderrank.ToString();
				}	
	
				GameObjectVisitor.FindChild(gameObject,"CheckRewardBtn").SetActive(false);
			}
		});
		
		// Set right away from cached UserData, without waiting for either request.
		GameObjectVisitor.FindChild(gameObject,"Label_TimesValue").GetComponent<UILabel>().text = 
			UserData.instance.laddercount.ToString();
	}
	
	void OnDisable()
	{
		// Stops the UpdateTimeCounter repeat started in UpdateInfo and clears the row count.
		CancelInvoke ();
		ciShu = 0;
	}
	
	void UpdateTimeCounter()
	{
		UserData userdata = UserData.instance;
		
		TimeSpan timediff = userdata.ladderfinishtime.Subtract(userdata.GetCurrentTime());
		
		// With under a second left, it asks UserData to recompute the finish time and skips this
		// tick's label update.
		if(timediff.TotalSeconds < 1.0f)
		{
			UserData.instance.CalLadderFinishTime();
			return;
		}
		
		// Hours come from TotalHours, so a span over a day reads e.g. 26:5:9. Minutes and seconds
		// are not zero-padded.
		ladderlabel.text = String.Format("{0}:{1}:{2}", 
			Math.Floor(timediff.TotalHours), timediff.Minutes, timediff.Seconds);
	}
	
	/// <summary>
	/// Fills one ranking row and renames it RankingItem&lt;index&gt;. UpdateLeadBoardData later
	/// finds rows by that name to set their rank labels.
	/// </summary>
	void FillupItemData(GameObject rankingitem, PELVELIALeaderboardData data, int index)
	{
		rankingitem.SetActive(true);
		rankingitem.name = "RankingItem"+index.ToString();
		string headiconname = ConfigManager.instance.GetCardConfigByID(data.cardid).headicon;
		GameObjectVisitor.FindChild(rankingitem,"VIP").SetActive(data.viplevel>0);
		GameObjectVisitor.FindChild(rankingitem,"CharacterName").GetComponent<UILabel>().text = data.username;
		GameObjectVisitor.FindChild(rankingitem,"RunningValue").GetComponent<UILabel>().text = data.score.ToString();
		GameObjectVisitor.FindChild(rankingitem,"Icon").GetComponent<UISprite>().spriteName = headiconname;
		GameObjectVisitor.FindChild(rankingitem,"UnitLabel").SetActive(true);
		
		
		// The player's own row is recognized by comparing the entry's username with the player's
		// nickname, and gets the highlighted background.
		if(data.username==UserData.instance.nickname)
		{
			rankingitem.GetComponent<UISprite>().spriteName = "back_26_rank";
			GameObjectVisitor.FindChild(rankingitem,"RightSprite").GetComponent<UISprite>().spriteName = "back_26_rank";
		}
		else
		{
			rankingitem.GetComponent<UISprite>().spriteName = "back_25_rank";
			GameObjectVisitor.FindChild(rankingitem,"RightSprite").GetComponent<UISprite>().spriteName = "back_25_rank";
		}
	}
	
	void UpdateLeadBoardData(PELVELIALeaderboardData[] leadboardlist)
	{
		UIGrid gridparent = GameObjectVisitor.FindChild(gameObject,"Grid").GetComponent<UIGrid>();
	
		BetterList<Transform> itemlist = gridparent.GetChildList();
		// Existing rows are reused first. E.g. 12 entries and 10 rows: 10 are reused and 2 are
		// instantiated. With 7 entries and 10 rows, 7 are reused and rows 7 to 9 are destroyed.
		int count = Math.Min(leadboardlist.Length, itemlist.size);
		for( int i=0;i<count;++i)
		{
			ciShu += 1;
			FillupItemData(itemlist[i].gameObject,leadboardlist[i],i);
		}
		
		if(itemlist.size <= leadboardlist.Length)
		{
			for(int i=itemlist.size;i<leadboardlist.Length;++i)
			{
				ciShu += 1;
				// Extra rows come from the LadderRoadRankingItem prefab. Scale is set to one after
				// parenting to the grid, and each new row gets the click handler.
				GameObject prefab = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/LadderRoadRankingItem"));
				gridparent.AddChild(prefab.transform);
				prefab.transform.localScale = Vector3.one;
				FillupItemData(prefab,leadboardlist[i],i);
				
				UIEventListener.Get(prefab).onClick 
					= OnClickRankingItem;
			}
		}
		else
		{
			for(int i=leadboardlist.Length;i<itemlist.size;++i)
			{
				GameObject child = itemlist[i].gameObject;
				Destroy(child);
			}
		}
		
		// The first three rows replace the numeric label with a medal sprite and show their own
		// group. Rows from index 3 show i+1, so index 3 shows 4.
		if(leadboardlist.Length>=1)
		{
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem0"),"RankingLabel").GetComponent<UILabel>().text = string.Empty;
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem0"),"RankingSprite").SetActive(true);
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem0"),"RankingSprite").GetComponent<UISprite>().spriteName = "rank1";
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem0"),"Rank1Group").SetActive(true);
		}
		
		if(leadboardlist.Length>=2)
		{
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem1"),"RankingLabel").GetComponent<UILabel>().text = string.Empty;
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem1"),"RankingSprite").SetActive(true);
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem1"),"RankingSprite").GetComponent<UISprite>().spriteName = "rank2";
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem1"),"Rank2Group").SetActive(true);
		}
		
		if(leadboardlist.Length>=3)
		{
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem2"),"RankingLabel").GetComponent<UILabel>().text = string.Empty;
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem2"),"RankingSprite").SetActive(true);
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem2"),"RankingSprite").GetComponent<UISprite>().spriteName = "rank3";
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem2"),"Rank3Group").SetActive(true);
			
			for(int i=3;i<leadboardlist.Length;++i)
			{
				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"RankingItem"+i.ToString()),"RankingLabel").GetComponent<UILabel>().text = (i+1).ToString();
			}
		}
		
		// Re-lays out the grid and resets the scroll view after rows were added or removed.
		gridparent.Reposition();
		GameObjectVisitor.FindChild(gameObject,"ScrollView").GetComponent<UIScrollView>().ResetPosition();
	}
	
	void onClickStartGame(GameObject button)
	{
		UserData userdata = UserData.instance;
		
		// With no attempts left, a buy-count message box opens, with PurchaseLadderCount as its
		// callback. Otherwise it sets level 1 and battle type Ladder and switches to the
		// level-select info panel.
		if(userdata.laddercount<1)
		{
			MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyLevelCount,PurchaseLadderCount);  
			return;	
		}
		
		userdata.currentlevel = 1;
		userdata.battletype = UserData.BattleType.Ladder;

	    MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectInfoPanel,false);		
	}
	
	void onClickRuleButton(GameObject button)
	{
		// An unranked player (ladderrank -1) gets the rule panel filled from an empty reward
		// object, with no request. Otherwise the reward is queried first.
		if(UserData.instance.ladderrank==-1)
		{
			GameObject panel =MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LadderRulePanel,true);
			panel.GetComponent<LadderRewardPanel>().UpdateLable(new PELVELIALadderReward());
		}
		else
		{		
			ActionParamQueryLadderReward param = new ActionParamQueryLadderReward();
			MainUIManager.instance.ShowIndicatorPanel(true);
			NetClient.instance.Post<PELVELIALadderReward>(param, delegate(int status, PELVELIALadderReward reward) 
			{ 
				// The indicator is hidden before the status check, so it goes away whether or not
				// the request succeeded.
				MainUIManager.instance.ShowIndicatorPanel(false);
				if(status != 0)
				{
					return;
				}
				
				GameObject panel =MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LadderRulePanel,true);
				panel.GetComponent<LadderRewardPanel>().UpdateLable(reward);
			});
		}
	}
	
	void onClickChangeButton(GameObject button)
	{
		// Below level 10, a tooltip shows the unlock message formatted with 10. Otherwise it goes
		// to the WarriorShop hyperlink with argument 1.
		if(UserData.instance.level<10)
		{
			MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"),10));
		}
		else
		{
			MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.WarriorShop, 1);		
		}
	}
	
	void onClickBuyButton(GameObject button)
	{
		PurchaseLadderCount();
	}
	
	void PurchaseLadderCount()
	{
		UserData userdata = UserData.instance;
		// The number of "laddercount" purchases made so far drives both the VIP limit check and
		// the price tier.
		int purchasecount = userdata.GetPurchaseCount ("laddercount");
		
		JSCVIPLimit viplimit = ConfigManager.instance.GetVIPLimit();
		// At the VIP limit, a message with the current count is shown, and confirming it opens the
		// pay panel instead of the purchase panel.
		if(purchasecount >= viplimit.ladderlimit)
		{
			string message = String.Format(ConfigManager.instance.GetMessageByKey("VIPLIMIT_LADDER"),purchasecount);
			MainUIManager.instance.ShowCustomMessageBox(message,delegate()
			{
				MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PayPanel,true);
			}, string.Empty, true);
			return;
		}
		
		// The price tier is the number of earlier purchases, so the first purchase uses
		// GetBuyPrice(0).
		PELVELIABuyPrice buyprice = ConfigManager.instance.GetBuyPrice (purchasecount);
		
		GameObject panelobject = MainUIManager.instance.ShowPanel (MainUIManager.PanelName.PurchasePanel, true);
		panelobject.GetComponent<PurchasePanel> ().SetCostAndContent (buyprice.laddercount,
				ConfigManager.instance.GetMessageByKey ("PURCHASE_LADDER"), "icon_gem", ConfirmBuy);
	}
	
	/// <summary>
	/// Confirms the buy.
	/// </summary>
	void ConfirmBuy ()
	{
		// Re-reads the purchase count and price when the buy is confirmed. Without enough gems it
		// shows the buy-gem box and closes the purchase panel before any request is sent.
		UserData userdata = UserData.instance;
		int purchasecount = userdata.GetPurchaseCount ("laddercount");
		PELVELIABuyPrice buyprice = ConfigManager.instance.GetBuyPrice (purchasecount);
		
		if(userdata.gem<buyprice.laddercount)
		{
			MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem,null);
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel,false);
			return;
		}
		
		ActionParamBuyLadderCount param = new ActionParamBuyLadderCount();
		MainUIManager.instance.ShowIndicatorPanel(true);
		NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret) 
		{ 
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(status != 0)
			{
				return;
			}

			// On status 0, gems, purchase count and attempts are replaced with the server's
			// values, and the attempt label is refreshed.
			userdata.UpdateData(UserData.UpdateType.Gem,ret.gem,true);
			userdata.UpdateData(UserData.UpdateType.PurchaseCount,ret.purchasecount);
			userdata.laddercount = ret.laddercount;
			GameObjectVisitor.FindChild(gameObject,"Label_TimesValue").GetComponent<UILabel>().text = 
			ret.laddercount.ToString();
		});
	}
	
	void onClickLPCloseButton(GameObject go)
	{
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel,true);
	}
	
	void onClickRewardButton(GameObject go)
	{
		ActionParamQueryLadderReward param = new ActionParamQueryLadderReward();
		MainUIManager.instance.ShowIndicatorPanel(true);
		NetClient.instance.Post<PELVELIALadderReward>(param, delegate(int status, PELVELIALadderReward reward) 
		{ 
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(status != 0)
			{
				return;
			}
			
			GameObject panel =MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LadderRewardPanel,true);
			panel.GetComponent<LadderRewardPanel>().UpdateLable(reward); 
		});
	}
	
	void OnClickRankingItem(GameObject button)
	{
		ActionParamQueryUserInfoByName param = new ActionParamQueryUserInfoByName();
		// The player is looked up by the name shown in the clicked row's CharacterName label.
		param.nickname = GameObjectVisitor.FindChild(button,"CharacterName").GetComponent<UILabel>().text;
		
		NetClient.instance.Post<PELVELIALeaderBoradUserInfo>(param,delegate(int status, PELVELIALeaderBoradUserInfo result) {
			if(status != 0)
			{
				return;
			}
			
			GameObject panel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LeaderBoardUserInfoPanel,true);
			panel.GetComponent<LeaderBoardUserInfoPanel>().UpdateInfo(result);
		});
	}
}
