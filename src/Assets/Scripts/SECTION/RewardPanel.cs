/*
 * Shows one star-count treasure reward for the current world and lets the player claim it.
 * SetContent stores the reward index, shows its star threshold of index times 10, enables the
 * button only when the stars are enough and the reward is not yet claimed, and fills three reward
 * slots from a level info record. Clicking the reward button posts a claim through NetClient. On
 * status 0 the callback updates the inventory and the normal or hard reward progress, refreshes
 * the level select progress bar, closes this panel and lists the items won. Level info ids start
 * at 1000 in Normal style and at 1500 otherwise, with three per world.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardPanel : BasePanel {

	
	public enum Status{
		CannotOpen =0,
		CanOpen =1,
		AlreadyOpen = 2
	}
	/// <summary>
	/// One-based reward slot within the current world, set by SetContent and read by the claim
	/// request and the level info id formula.
	/// </summary>
	private int index;

	// Use this for initialization
	void Start () {
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CloseButton")).onClick = OnClickCloseButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "RewardButton")).onClick = OnClickRewardButton;
		            
	}

	public void SetContent(int indexreward,int starnum,bool bAlreadyGet) {
		  index = indexreward;
          SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject,"RewardButton").transform.position);
	      GameObjectVisitor.FindChild(gameObject, "StarNumberLabel").GetComponent<UILabel>().text = (index * 10).ToString();
   
		  // For example, index 2 needs 20 stars; with 25 stars and not yet claimed, the button is
		  // yellow and clickable and shows Get.
		  bool bCanGet     = starnum >=(index*10) && !bAlreadyGet;
		  GameObject btnobj = GameObjectVisitor.FindChild(gameObject, "RewardButton");
	      BoxCollider collider = btnobj.GetComponent<BoxCollider>();
		  collider.enabled = bCanGet;
		  btnobj.GetComponent<UISprite>().spriteName =  bCanGet ? "btn_yellow1" : "btn_gray";
		  // Exactly one of Got, Get and NotGet is active for any combination of the two flags.
		  GameObjectVisitor.FindChild(btnobj, "Got").SetActive(bAlreadyGet);
		  GameObjectVisitor.FindChild(btnobj, "Get").SetActive(!bAlreadyGet && bCanGet);
		  GameObjectVisitor.FindChild(btnobj, "NotGet").SetActive(!bAlreadyGet && !bCanGet);
		
		  UpdateRewardData(indexreward);		
	}
	
	/// <summary>
	/// Linear search for indexreward; a null array gives false.
	/// </summary>
	bool IsIndexInRewardProgress(int indexreward,int[] rewardprogress) {
	   if(rewardprogress!=null){
		   foreach(int n in rewardprogress) {
			   if(n == indexreward) {
				   return true;
			   }
		   }
	   }
		return false;
	}

	// Update is called once per frame
	void Update () {
	}
	
	void OnClickCloseButton (GameObject button)
	{
		MainUIManager.instance.ShowPanel(MainUIManager.PanelName.RewardPanel,false);	
	}
	
	void OnClickRewardButton (GameObject button) {
		
		UserData	userdata = UserData.instance;
		ActionParamGetReward param = new ActionParamGetReward();
		param.world = userdata.currentworld;
		param.index = index;
		MainUIManager.instance.ShowIndicatorPanel(true);
		// The busy indicator is hidden before the status is checked; a non-zero status leaves this
		// panel open with nothing updated.
		NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret) {
			MainUIManager.instance.ShowIndicatorPanel(false);
			if (status != 0) {
				return;
			}

			userdata.UpdateData (UserData.UpdateType.Inventory, ret.inventory);
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.RewardPanel,false);
			
			//update bar
			GameObject levelselectpanel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.LevelSelectPanel, true);
			// Normal style updates the normal progress arrays; any other style updates the hard
			// ones.
			if(userdata.curpvestyle == UserData.PVEStyle.Normal)
			{
				userdata.UpdateData(UserData.UpdateType.RewardProgress, ret.rewardprogress);
				levelselectpanel.GetComponent<LevelSelectPanel>().UpdateTreasureBoxProgressBar(userdata.levelprogress, userdata.rewardprogress);
			} else {
				userdata.UpdateData(UserData.UpdateType.RewardProgressHard, ret.rewardprogresshard);
				levelselectpanel.GetComponent<LevelSelectPanel>().UpdateTreasureBoxProgressBar(userdata.levelprogresshard, userdata.rewardprogresshard);
			}
			//show result
			ShowResultPanel();
		});
	}
	
	void ShowResultPanel()
	{
		// Normal style, world 2, index 3 gives 1000 + 3 + 3 - 1 = 1005.
		int levelidbegin = UserData.instance.curpvestyle == UserData.PVEStyle.Normal ? 1000 : 1500;
		PELVELIALevelInfo levelinfo = ConfigManager.instance.GetLevelInfoByID(levelidbegin+(UserData.instance.currentworld-1)*3+index-1);
		// Flat array of alternating item id and count strings for the three rewards.
		MainUIManager.instance.ShowItemRewardPanel(new string[]{levelinfo.itemid1.ToString(),levelinfo.num1.ToString(),
																levelinfo.itemid2.ToString(),levelinfo.num2.ToString(),
																levelinfo.itemid3.ToString(),levelinfo.num3.ToString()});
	}

	void UpdateRewardData (int rewardindex)
	{
		int levelidbegin = UserData.instance.curpvestyle == UserData.PVEStyle.Normal ? 1000 : 1500;
		PELVELIALevelInfo levelinfo = ConfigManager.instance.GetLevelInfoByID(levelidbegin+(UserData.instance.currentworld-1)*3+rewardindex-1);
		List<int> rewardnum = new List<int>();
		List<int> rewardid = new List<int>();
		rewardnum.Add(levelinfo.num1);
		rewardnum.Add(levelinfo.num2);
		rewardnum.Add(levelinfo.num3);
	
		
		rewardid.Add(levelinfo.itemid1);
		rewardid.Add(levelinfo.itemid2);
		rewardid.Add(levelinfo.itemid3);
		
		// Slots are named RewardItem1 to RewardItem3; the decorate child marks fragment items.
		for (int i=0;i<3;i++) {
			GameObject item = GameObjectVisitor.FindChild(gameObject, "RewardItem" + (i+1));
			GameObjectVisitor.FindChild(item, "value").GetComponent<UILabel>().text = "X"+rewardnum[i];
			PELVELIAItemConfig iteminfo = ConfigManager.instance.GetItemConfigByItemID(rewardid[i]);
			item.GetComponent<UISprite>().spriteName = iteminfo.icon;
			GameObjectVisitor.FindChild(item, "decorate").SetActive(iteminfo.IsFragment());
		}
	}	
}
