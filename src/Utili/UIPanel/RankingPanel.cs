/*
 * Shows a four-tab leaderboard panel; each tab posts a request through NetClient and fills the
 * grid rows from the reply. UpdateLeadBoardData reuses existing grid children, instantiates rows
 * when there are more entries than rows, and hides any rows left over. The field curranktype is
 * set before each request and checked again in the callbacks, so a late reply for a tab the user
 * has already left is dropped. OnEnable loads the player's own ranks for three boards in one
 * request, while the PVP tab fetches its own rank on each click. The ciShu and _index fields drive
 * the up and down scroll buttons.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RankingPanel : MonoBehaviour {
	private UIGrid grid;
	/// <summary>
	/// Values correspond one to one with the four tabs, and curranktype holds the tab that is
	/// currently showing.
	/// </summary>
	enum RankType{
		RannerData = 1,
		Ladder = 2,
		PVPScore = 3,
		LadderPermanent = 4,
	}
	private GameObject tab1;
	private GameObject tab2;
	private GameObject tab3;
	private GameObject tab4;
			private GameObject closeButton;
	private UIToggle[] togglelist;
	private GameObject scrollView;
	/// <summary>
	/// Number of rows filled for the current list; the scroll buttons use it as their limit.
	/// </summary>
	private int ciShu;
	/// <summary>
	/// Scroll step offset, which runs from 0 downward; each step is 155 units.
	/// </summary>
	private int _index;
	
	/// <summary>
	/// A value of -1 means not on the board, or not loaded yet; the server's value is zero-based.
	/// </summary>
	private int myRankRunnerdata = -1;
	private int myRankLadder = -1;
	private int myRankLadderPermanent = -1;
	
	private RankType curranktype = RankType.RannerData;
	/// <summary>
	/// Maps each row object to "regionID@coreID"; OnClickRankingItem splits this on '@' for PVP
	/// queries.
	/// </summary>
	private Dictionary<GameObject, string> leaderboarddict = new Dictionary<GameObject, string>();
	
	void Awake(){
		scrollView = GameObjectVisitor.FindChild(gameObject,"ScrollView");
		closeButton = GameObjectVisitor.FindChild(gameObject, "CloseBtn");		
		UIEventListener.Get (closeButton).onClick = OnClickCloseButton;
        tab1 = GameObjectVisitor.FindChild(gameObject, "Tab1");
        UIEventListener.Get(tab1).onClick = OnTab1Click;
		tab2 = GameObjectVisitor.FindChild(gameObject, "Tab2");
		UIEventListener.Get(tab2).onClick = OnTab2Click;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Tab3")).onClick = OnTab3Click;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Tab4")).onClick = OnTab4Click;
	    grid = GameObjectVisitor.FindChild(gameObject,"Grid").GetComponent<UIGrid>();
		
		// Array order follows the hierarchy, and OnEnable treats element 0 as the first tab.
		togglelist = gameObject.GetComponentsInChildren<UIToggle>();
		
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Btn_shang").gameObject).onClick = scrollviewShang;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Btn_xia").gameObject).onClick = scrollviewXia;
		
	}
	/// <summary>
	/// Moves the list up one step, but only after a down step, because _index starts at 0 and may
	/// not go above it.
	/// </summary>
	void scrollviewShang(GameObject go){
		if (_index >=0){
			
			return;
		}
		_index ++;
		
		// The target y is -_index*155+384; for example, _index -2 gives 310+384 = 694.
		SpringPanel.Begin(scrollView.gameObject,new Vector3(180f,-_index*155+384, 0f),5f);
	
		
	}
	/// <summary>
	/// Allows down steps only when more than six rows are filled, and stops at -(ciShu-6); for
	/// example, with 10 rows _index can reach -4.
	/// </summary>
	void scrollviewXia(GameObject go){
		if((_index<=-(ciShu-6))||ciShu<=6){
			return;
		}
		_index --;
		SpringPanel.Begin(scrollView.gameObject,new Vector3(180f,-_index*155+384, 0f),5f);

	}
	/// <summary>
	/// Ignores a rank for any tab other than the current one, so a late reply cannot overwrite what
	/// is shown.
	/// </summary>
	private void UpdatePlayerRankData(int rank, RankType type)
	{
		if(type != curranktype)
		{
			return;
		}
		if(rank == -1)
		{
			GameObjectVisitor.FindChild(gameObject,"NotOnRL").SetActive(true);
			GameObjectVisitor.FindChild(gameObject,"MyRankText").SetActive(false);
			GameObjectVisitor.FindChild(gameObject,"MyRank").SetActive(false);
		}
		else
		{
			GameObjectVisitor.FindChild(gameObject,"NotOnRL").SetActive(false);
			GameObjectVisitor.FindChild(gameObject,"MyRankText").SetActive(true);
			GameObjectVisitor.FindChild(gameObject,"MyRank").SetActive(true);
			// Converts the zero-based rank for display, so rank 0 shows as "1".
			GameObjectVisitor.FindChild(gameObject,"MyRank").GetComponent<UILabel>().text = (rank+1).ToString();
		}
	}
	
	void OnTab1Click (GameObject go){
		// Clicking the active tab again returns here, so it does not re-request or reset the
		// scroll.
		if(curranktype == RankType.RannerData)
		{
			return;
		}
		// The type is set before posting so that UpdateLeadBoardData accepts only the reply for
		// the tab that was clicked last.
		curranktype = RankType.RannerData;
		MainUIManager.instance.ShowIndicatorPanel(true);
		ActionParamLeadboard param = new ActionParamLeadboard();
		param.leaderboardtype = ActionParamLeadboard.LeaderboardType.RunnerData; 
		NetClient.instance.Post<PELVELIALeaderboardData[]>(param, (status, leadboardlist) => {
			// The counters and the loading indicator are reset even when the request fails.
			ciShu = 0;
			_index = 0;
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(status != 0) return;
			UpdateLeadBoardData(leadboardlist, RankType.RannerData);
		});
		
		// Uses the cached rank from OnEnable, which stays -1 until that reply arrives.
		UpdatePlayerRankData(myRankRunnerdata, RankType.RannerData);
	}

	void OnTab2Click (GameObject go){
		if(curranktype == RankType.Ladder)
		{
			return;
		}
		curranktype = RankType.Ladder;
		MainUIManager.instance.ShowIndicatorPanel(true);
		ActionParamLeadboard param = new ActionParamLeadboard();
		param.leaderboardtype = ActionParamLeadboard.LeaderboardType.Ladder; 
		NetClient.instance.Post<PELVELIALeaderboardData[]>(param, (status, leadboardlist) => {
			ciShu = 0;
			_index = 0;
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(status != 0) return;
			UpdateLeadBoardData(leadboardlist, RankType.Ladder);
		});
		UpdatePlayerRankData(myRankLadder, RankType.Ladder);
	}
	
	void OnTab3Click (GameObject go){
		if(curranktype == RankType.PVPScore)
		{
			return;
		}
		curranktype = RankType.PVPScore;
		MainUIManager.instance.ShowIndicatorPanel(true);
		ActionParamRTPVPLeaderboard param = new ActionParamRTPVPLeaderboard();
		NetClient.instance.Post<PELVELIALeaderboardData[]>(param, (status, leadboardlist) => {
			ciShu = 0;
			_index = 0;
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(status != 0) return;
			UpdateLeadBoardData(leadboardlist, RankType.PVPScore);
		});
		// The PVP rank is not cached, so a second request fetches it on every visit to this tab.
		ActionParamRTPVPUserRankData param2 = new ActionParamRTPVPUserRankData();
		NetClient.instance.Post<int>(param2, (status, ret) => {
			if(status != 0) return;
			UpdatePlayerRankData(ret, RankType.PVPScore);
		});
	}

	void OnTab4Click (GameObject go){
		if(curranktype == RankType.LadderPermanent)
		{
			return;
		}
		curranktype = RankType.LadderPermanent;
		MainUIManager.instance.ShowIndicatorPanel(true);
		ActionParamLeadboard param = new ActionParamLeadboard();
        param.leaderboardtype = ActionParamLeadboard.LeaderboardType.LadderPermanent; 
		NetClient.instance.Post<PELVELIALeaderboardData[]>(param, (status, leadboardlist) => {
			ciShu = 0;
			_index = 0;
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(status != 0) return;
			UpdateLeadBoardData(leadboardlist, RankType.LadderPermanent);
		});
		UpdatePlayerRankData(myRankLadderPermanent, RankType.LadderPermanent);
	}

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
        {
            // During FTUE, the back and escape keys do not close the panel.
            if (UserData.instance.IsInFTUE()) return;
            OnClickCloseButton(null);
        }
    } 

	void  OnEnable (){
		// Selects the first tab; with optionCanBeNone false, the toggle group cannot be left with
		// no tab selected.
		togglelist[0].value = true;
		foreach (UIToggle toggle in togglelist)
		{
			toggle.optionCanBeNone = false;
		}
		curranktype = RankType.RannerData;
		ActionParamLeadboard leadboardparam1 = new ActionParamLeadboard();
		leadboardparam1.leaderboardtype = ActionParamLeadboard.LeaderboardType.RunnerData; 
		// Unlike the tab handlers, this callback does not reset ciShu; it depends on OnDisable
		// having zeroed it.
		NetClient.instance.Post<PELVELIALeaderboardData[]>(leadboardparam1, (status, leadboardlist) => {
			if(status != 0) return;
			UpdateLeadBoardData(leadboardlist, RankType.RannerData);
		});
		
		ActionParamGetUserRankData getMyRank = new ActionParamGetUserRankData();
		// The list is cleared first so it holds exactly these three names, whose order fixes the
		// result indexes used below.
		getMyRank.leaderboard.Clear();
		getMyRank.leaderboard.Add("runnerdata");
		getMyRank.leaderboard.Add("ladderdata");
		getMyRank.leaderboard.Add("ladderpermanent");
		
		NetClient.instance.Post<string>(getMyRank, (status, ret) => {
			if(status != 0) return;
			int[] results = JsonFx.Json.JsonReader.Deserialize<int[]>(ret);
			// Result indexes 0, 1 and 2 follow the order of the names added above.
			myRankRunnerdata = results[0];
			myRankLadder = results[1];
			myRankLadderPermanent = results[2];
			UpdatePlayerRankData(myRankRunnerdata, RankType.RannerData);
		});
	}
	
	void OnDisable (){
		// Setting optionCanBeNone back to true lets every toggle be switched off, so no tab stays
		// selected while the panel is hidden.
		foreach (UIToggle toggle in togglelist)
		{
			toggle.optionCanBeNone = true;
			toggle.value = false;
		}
		ciShu = 0;
		_index = 0;
		
	}
	void FillupItemData(GameObject rankingitem, PELVELIALeaderboardData data, int index, bool bHasUnit){
		rankingitem.SetActive(true);
		// Dictionary.Add throws on a duplicate key, which is why UpdateLeadBoardData clears the
		// dictionary before filling rows.
		leaderboarddict.Add(rankingitem, data.regionID + "@" + data.coreID);
		// Renaming the row lets UpdateLeadBoardData find the rank rows again by name, as
		// RankingItem0, RankingItem1 and so on.
		rankingitem.name = "RankingItem" + index.ToString();
		string icon = ConfigManager.instance.GetCardConfigByID(data.cardid).headicon;
		GameObjectVisitor.FindChild(rankingitem,"VIP").SetActive(data.viplevel>0);
		GameObjectVisitor.FindChild(rankingitem,"CharacterName").GetComponent<UILabel>().text = data.username;
		GameObjectVisitor.FindChild(rankingitem,"RunningValue").GetComponent<UILabel>().text = data.score.ToString();
		GameObjectVisitor.FindChild(rankingitem,"Icon").GetComponent<UISprite>().spriteName = icon;
		GameObjectVisitor.FindChild(rankingitem,"UnitLabel").SetActive(bHasUnit);
		
		// The player's own row is found by nickname and given the highlighted background.
		if(data.username == UserData.instance.nickname)
		{
			rankingitem.GetComponent<UISprite>().spriteName = "back_26_rank";
			GameObjectVisitor.FindChild(rankingitem, "RightSprite").GetComponent<UISprite>().spriteName = "back_26_rank";
		}
		else
		{
			rankingitem.GetComponent<UISprite>().spriteName = "back_25_rank";
			GameObjectVisitor.FindChild(rankingitem, "RightSprite").GetComponent<UISprite>().spriteName = "back_25_rank";
		}
	}
	
	/// <summary>
	/// For example, with 5 grid rows and 8 entries, 5 rows are refilled and 3 are created; with 3
	/// entries, 3 are refilled and 2 are hidden.
	/// </summary>
	void UpdateLeadBoardData(PELVELIALeaderboardData[] leadboardlist, RankType type){
		if(type != curranktype)
		{
			return;
		}
	    leaderboarddict.Clear();
		var size = grid.GetChildList().size;
		var index = 0;
        // Only existing rows up to the shorter of the two counts are reused here.
        var min = Mathf.Min(leadboardlist.Length, size);
		while (index < min)
		{
			ciShu++;
			FillupItemData(grid.GetChildList()[index].gameObject, leadboardlist[index], index,type == RankType.Ladder || type == RankType.LadderPermanent);
			++index;
		}
		if (size <= leadboardlist.Length)
		{
			while (index < leadboardlist.Length)
			{
				ciShu++;
				var go = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/RankingItem"));
				grid.AddChild(go.transform);
                go.transform.localScale = Vector3.one;
				FillupItemData(go, leadboardlist[index], index, type == RankType.Ladder);
				// Only newly instantiated rows get the click handler in this method.
				UIEventListener.Get(go).onClick = OnClickRankingItem;
				index++;
			}
		}
		else
		{
			while (index < size)
			{
				var go = grid.GetChildList()[index].gameObject;
				go.SetActive(false);
				++index;
			}
		}
		// The top three rows show a medal sprite and group instead of a number.
		if(leadboardlist.Length >= 1){
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem0"), "RankingLabel").GetComponent<UILabel>().text = string.Empty;
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem0"), "RankingSprite").SetActive(true);
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem0"), "RankingSprite").GetComponent<UISprite>().spriteName = "rank1";
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem0"), "Rank1Group").SetActive(true);
		}
		
		if(leadboardlist.Length >= 2){
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem1"), "RankingLabel").GetComponent<UILabel>().text = string.Empty;
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem1"), "RankingSprite").SetActive(true);
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem1"), "RankingSprite").GetComponent<UISprite>().spriteName = "rank2";
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem1"), "Rank2Group").SetActive(true);
		}
		
		if(leadboardlist.Length >= 3){
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem2"), "RankingLabel").GetComponent<UILabel>().text = string.Empty;
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem2"), "RankingSprite").SetActive(true);
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem2"), "RankingSprite").GetComponent<UISprite>().spriteName = "rank3";
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem2"), "Rank3Group").SetActive(true);
		}
		
		// From the fourth row on, the label shows the one-based position, so index 3 shows "4".
		for(int i = 3; i < leadboardlist.Length; i ++)
		{
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "RankingItem" + i.ToString()), "RankingLabel").GetComponent<UILabel>().text = 
				(i+1).ToString();
		}
		// The grid is repositioned after rows change, then the scroll view is reset to the top.
		grid.Reposition();
		GameObjectVisitor.FindChild(gameObject, "ScrollView").GetComponent<UIScrollView>().ResetPosition();
	}
	
	void OnClickCloseButton(GameObject button){
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
	}
	
	void OnClickRankingItem(GameObject button){
		// PVP rows are looked up by the region and core ids kept in leaderboarddict.
		if(curranktype == RankType.PVPScore)
		{
			string itemstr = leaderboarddict[button];
			string[] ids = itemstr.Split('@');
			ActionParamRTPVPQueryUserInfo param = new ActionParamRTPVPQueryUserInfo();
			param.regionID = ids[0];
			param.coreID = ids[1];
			NetClient.instance.Post<PELVELIALeaderBoradUserInfo>(param, (status, result) => {
				if(status != 0) return;
				GameObject rankuserinfopanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LeaderBoardUserInfoPanel, true);
				rankuserinfopanel.GetComponent<LeaderBoardUserInfoPanel>().UpdateInfo(result);
			});
		}
		else
		{
			// Other boards query by the name shown on the row.
			ActionParamQueryUserInfoByName param = new ActionParamQueryUserInfoByName();
			param.nickname = GameObjectVisitor.FindChild(button, "CharacterName").GetComponent<UILabel>().text;
			NetClient.instance.Post<PELVELIALeaderBoradUserInfo>(param, (status, result) => {
				if(status != 0) return;
				GameObject rankuserinfopanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LeaderBoardUserInfoPanel, true);
				rankuserinfopanel.GetComponent<LeaderBoardUserInfoPanel>().UpdateInfo(result);
			});
		}
	}
}
