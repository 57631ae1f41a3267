/*
 * Shows the victory screen: the reward amounts, up to four item rewards, a one-to-three star
 * rating and the ranked player list. Start binds Back and Again once, and OnEnable plays the win
 * sound and moves SimulatedMouse to the Back button on every activation. The two UpdateLabels
 * overloads fill the panel from a PVP or a PVE result through UpdatePlayerIndexAndStar, then
 * replay the panel animation with UIHelper.ResetAndPlayAnimation. Back routes through a UserData
 * link into the ui scene, while Again may adjust the current world and level before loading the
 * loading scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOverSuccessPanel : MonoBehaviour
{
	AudioSource audiosource;
	AudioClip audioclip;
	void Start()
	{
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "BackButton")).onClick = OnClickBackButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "AgainButton")).onClick = OnClickAgainButton;
	}
	void OnEnable()
	{
		SoundManager.Instance.PlayFX_end_flower();
		SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject, "BackButton").transform.localPosition);
	}
	
	public void UpdateLabels(JSCPVPResult result)
	{
		UserData userdata = UserData.instance;
		
		if(result != null) {
			GameObjectVisitor.FindChild(this.gameObject, "coinvalue").GetComponent<UILabel>().text = "+" + result.coin;
			GameObjectVisitor.FindChild(this.gameObject, "skillpointvalue").GetComponent<UILabel>().text = "+" + result.skillpoint;
			GameObjectVisitor.FindChild(this.gameObject, "expvalue").GetComponent<UILabel>().text = "+" + result.exp;
		}
		
		// This overload shows no item rewards, so all four item slots are hidden.
		for (int i = 1; i <= 4; i++) {
			GameObjectVisitor.FindChild(this.gameObject, "item" + i.ToString()).SetActive(false);
		}
		
		UpdatePlayerIndexAndStar(userdata);
		
		GameObject restartbutton = GameObjectVisitor.FindChild(this.gameObject, "AgainButton");
		// Replaying is not offered on the WarriorRoad battle type; for every other type it depends
		// on CheckIfCanRestart.
		restartbutton.SetActive(userdata.battletype != UserData.BattleType.WarriorRoad && userdata.CheckIfCanRestart(false));
		
		UIHelper.ResetAndPlayAnimation(this.gameObject);
	}

	public void UpdateLabels(JSCPVEResult result)
	{
		UserData userdata = UserData.instance;
		
		UpdatePlayerIndexAndStar(userdata);
		
		// Stars and players are filled before this check. A null result still updates them but
		// leaves the rewards, items, Again button and animation untouched.
		if (result == null) return;
			
		GameObjectVisitor.FindChild(this.gameObject, "coinvalue").GetComponent<UILabel>().text = "+" + result.coin;
		GameObjectVisitor.FindChild(this.gameObject, "skillpointvalue").GetComponent<UILabel>().text = "+" + result.skillpoint;
		GameObjectVisitor.FindChild(this.gameObject, "expvalue").GetComponent<UILabel>().text = "+" + result.exp.ToString();
		
		int itemlabelidx = 1;
		if (result.itemlist != null) {
			// Each entry maps an inventory key to a count and fills the next itemN slot in order.
			// For example, a count of 3 shows the label x3, while a count of 1 keeps the label
			// hidden.
			foreach (var p in result.itemlist) {
				GameObject item = GameObjectVisitor.FindChild(this.gameObject, "item" + itemlabelidx.ToString());
				item.SetActive(true);
				
				UIHelper.AddIconPrefab(item);
				PELVELIAItemConfig itemconfig = ConfigManager.instance.GetItemConfigByInventoryKey(p.Key);
				UIHelper.UpdateIconPrefab(item, itemconfig.icon, itemconfig.IsFragment(), itemconfig.IsSkillTicket(), itemconfig.quality);
				item.GetComponent<UISprite>().spriteName = itemconfig.icon;
				int num = p.Value;
				GameObject numlabel = GameObjectVisitor.FindChild(item, "itemlabel");
				numlabel.SetActive(num>1);
				numlabel.GetComponent<UILabel>().text = "x"+num.ToString();
				
				itemlabelidx ++;	
			}
			
		}
		
		// Continues from the first unused slot and hides the rest up to four; for example, two
		// entries leave item3 and item4 hidden.
		for(; itemlabelidx<=4; itemlabelidx++) {
			GameObject item = GameObjectVisitor.FindChild(this.gameObject, "item" + itemlabelidx.ToString());
			item.SetActive(false);
		}
		
		GameObject restartbutton = GameObjectVisitor.FindChild(this.gameObject, "AgainButton");
		// Replay is also withheld while IsInFTUE is true.
		restartbutton.SetActive(!userdata.IsInFTUE() && userdata.CheckIfCanRestart(false));
		
		UIHelper.ResetAndPlayAnimation(this.gameObject);
		
	}
	void UpdatePlayerIndexAndStar(UserData userdata)
	{
		int rewardstar = GameManager.instance.rewardstar;
		int i = 1;
		// Stars 1 to rewardstar are shown and the rest up to three are hidden. For example,
		// rewardstar 2 shows star_1 and star_2 and hides star_3, because the second loop reuses i
		// from where the first stopped.
		for (; i <= rewardstar; i++) {
			GameObjectVisitor.FindChild(this.gameObject, "star_"+i.ToString()).SetActive(true);
		}
		for (; i <= 3; i++) {
			GameObjectVisitor.FindChild(this.gameObject, "star_"+i.ToString()).SetActive(false);
		}
		
		List<UnitLogic> playerlist = GameManager.instance.GetAllPlayers();
		for (int j = 0; j < playerlist.Count; j++) {
			GameObjectVisitor.FindChild(this.gameObject, "NameNo"+(j+1).ToString()).GetComponent<UILabel>().text = playerlist[j].name;
			GameObjectVisitor.FindChild(this.gameObject, "HeadIcon"+(j+1).ToString()).GetComponent<UISprite>().spriteName = playerlist[j].icon;
			if (userdata.nickname == playerlist[j].name) {
				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(this.gameObject, "NameNo"+(j+1).ToString()), "Sprite").GetComponent<UISprite>().spriteName = "selected_player";
			}
		}
		for (int j = playerlist.Count; j < 4; j++) {
			GameObjectVisitor.FindChild(this.gameObject, "NameNo"+(j+1).ToString()).SetActive(false);
		}
		// rewardNo1 appears only for three stars and rewardNo2 only for two; with fewer than two
		// stars both stay hidden.
		GameObjectVisitor.FindChild(this.gameObject, "rewardNo1").SetActive(rewardstar==3);
		GameObjectVisitor.FindChild(this.gameObject, "rewardNo2").SetActive(rewardstar==2);
	}
	
	/// <summary>
	/// Fills the NameNo and HeadIcon slots from the given list. It sizes the local player's Sprite
	/// to 320 by 380 and every other player's to 248 by 308, and hides both reward markers.
	/// </summary>
	void UpdatePlayerIndex(UserData userdata, List<UnitLogic> playerlist)
	{
		for (int i = 0; i < playerlist.Count; i++) {
			GameObjectVisitor.FindChild(this.gameObject, "NameNo"+(i+1).ToString()).GetComponent<UILabel>().text = playerlist[i].name;
			GameObjectVisitor.FindChild(this.gameObject, "HeadIcon"+(i+1).ToString()).GetComponent<UISprite>().spriteName = playerlist[i].icon;
			if (userdata.nickname == playerlist[i].name) {
				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(this.gameObject, "NameNo"+(i+1).ToString()), "Sprite").GetComponent<UISprite>().spriteName = "selected_player";
				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(this.gameObject, "NameNo"+(i+1).ToString()), "Sprite").GetComponent<UISprite>().SetDimensions(320,380);
			} else {
				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(this.gameObject, "NameNo"+(i+1).ToString()), "Sprite").GetComponent<UISprite>().SetDimensions(248,308);
			}
		}
		for (int i = playerlist.Count; i < 4; i++) {
			GameObjectVisitor.FindChild(this.gameObject, "NameNo"+(i+1).ToString()).SetActive(false);
		}
		GameObjectVisitor.FindChild(this.gameObject, "rewardNo1").SetActive(false);
		GameObjectVisitor.FindChild(this.gameObject, "rewardNo2").SetActive(false);
	}
	
	void OnClickBackButton(GameObject button)
	{
		GameManager.instance.ClearScene();
		if (UserData.instance.battletype == UserData.BattleType.PVE || UserData.instance.battletype == UserData.BattleType.KnockOut || UserData.instance.battletype == UserData.BattleType.TimeTrail || UserData.instance.battletype == UserData.BattleType.Zombie) {
			UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.LevelSelect);
		} else {
			UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.PKPanel);
		}
		Application.LoadLevel("ui");
	}
	
	void OnClickAgainButton(GameObject go)
	{
		GameManager.instance.ClearScene();
		UserData ud = UserData.instance;
		int world = ud.currentworld;
		int level = ud.currentlevel;
		int count = ud.levelprogress.Length;
		if(ud.curpvestyle == UserData.PVEStyle.Hard)
		count = ud.levelprogresshard.Length;

		// Maps world and level to a 1-based linear index with ten levels per world, then compares
		// it with the stored progress length for the current difficulty. If the index is exactly
		// one past that length, it steps back one level. For example, world 2, level 1 with count
		// 10 gives 11, so count becomes 9, world becomes 9/10+1 = 1 and level becomes 9+1-0 = 10.
		bool isFinishedLastLevel = (world-1) * 10 + level == count + 1;
		if(isFinishedLastLevel) {
			count--;
			UserData.instance.currentworld = count/10+1;
			UserData.instance.currentlevel = count+1 - (UserData.instance.currentworld-1)*10;
		}
		Application.LoadLevel("loading");
	}
}
