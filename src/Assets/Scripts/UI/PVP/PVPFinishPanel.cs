/*
 * Shows the result of a real-time PVP match: the rewards, the player's place, the new score and
 * how much it changed, and the portrait of the current card. When the group has changed, it also
 * adds a promotion or demotion panel. UpdateLabels compares the server result with the pvpscore
 * and pvpgroup still held in UserData, so it must run before those fields take the new values;
 * otherwise the change would show as zero and no group panel would appear. The OK button clears
 * the battle scene and reloads the "ui" scene, picking the panel to land on from the auto-match
 * flag and the connection state.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPFinishPanel : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{	
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "OKButton")).onClick = OnClickBackButton;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnEnable()
	{
	}
	
	public void UpdateLabels(JSCRTPVPResult result, List<UnitLogic> playerlist)
	{
		UserData ud = UserData.instance;
		int newpvpscore = result.pvpscore;
		// Positive and zero changes get a "+" at display time, and negative ones keep the minus
		// sign from ToString. For example, 1200 going to 1185 gives -15.
		int scorechange = newpvpscore - ud.pvpscore;
		
		GameObjectVisitor.FindChild(gameObject, "coinvalue").GetComponent<UILabel>().text = "+" + result.coin.ToString();	
		GameObjectVisitor.FindChild(gameObject, "skillpointvalue").GetComponent<UILabel>().text = "+" + result.skillpoint.ToString();
		GameObjectVisitor.FindChild(gameObject, "reputationvalue").GetComponent<UILabel>().text = "+" + result.reputation.ToString();
		GameObjectVisitor.FindChild(gameObject, "expvalue").GetComponent<UILabel>().text = "+" + result.exp.ToString();
		
		// i counts the entries before the one whose name matches the player's nickname, so first
		// place gives "ranking_0". If no entry matches, the sprite is left as it was and i ends
		// equal to the list's count.
		int i = 0;
		foreach(UnitLogic unit in playerlist)
		{
			if(unit.name == UserData.instance.nickname) {				
				GameObjectVisitor.FindChild(gameObject, "Ranking").GetComponent<UISprite>().spriteName = "ranking_" + i.ToString();
				break;
			}
			i += 1;
		}	
		GameObjectVisitor.FindChild(gameObject, "PVPScore").GetComponent<UILabel>().text = newpvpscore.ToString();
		GameObjectVisitor.FindChild(gameObject, "ScoreChange").GetComponent<UILabel>().text = (scorechange >= 0? "+" : "") + scorechange.ToString();
		
		UserData userData = UserData.instance;
        PELVELIACardConfig card = ConfigManager.instance.GetCardConfigByID(userData.cardlist[userData.curcardindex]);
		AssetManager.instance.LoadLWFCharacterAssets(card.frontanimation, GameObjectVisitor.FindChild(gameObject, "CharacterPortrait"));
		// Only indices 0 and 1 play the win sound. A player missing from a list of two or more
		// entries also falls through to the fail sound.
		if(i < 2) {
			SoundManager.Instance.PlayFX_end_flower();
		} else {
			SoundManager.Instance.PlayFX_end_fail();
		}
		// The panel is chosen from the sign of the group difference, and nothing is spawned when
		// the group is unchanged.
		if(result.pvpgroup != ud.pvpgroup) {
			PVPGroupChange(result.pvpgroup, result.pvpgroup - ud.pvpgroup);
		}
	}
	
	void PVPGroupChange(int newgroup, int delta)
	{
		JSCPVPLoot endpvpgroup = ConfigManager.instance.GetPVPLootInfoByID(newgroup);		
		if(delta > 0) {
			// The new panel is placed under this panel and then reset to unit scale and zero local
			// position, so it lines up with the finish panel.
			GameObject go = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/PVPGroupLevelUpPanel"));
			GameObject_Hierarchy.ChangeParent(go, gameObject, false);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
			go.SetActive(true);
			
			string title = string.Format(ConfigManager.instance.GetMessageByKey("PVP_GROUP_LEVELUP"), endpvpgroup.name);
			
			GameObjectVisitor.FindChild(go, "Title").GetComponent<UILabel>().text = title;
			// Every five group ids share one image tier. Ids 1–5 give "A1" and ids 6–10 give "A2",
			// so id 7 gives (6)/5+1 = 2. An id of 0 is clamped to tier 1.
			int level = Mathf.Max(endpvpgroup.id - 1, 0) / 5 + 1;
			string endpvpgroupimage = "A" + level.ToString();
			
			GameObjectVisitor.FindChild(go, "PVPGroup").GetComponent<Renderer>().material.mainTexture = AssetManager.instance.LoadTexture("PVPImage/" + endpvpgroupimage);
			GameObjectVisitor.FindChild(go, "coinvalue").GetComponent<UILabel>().text = "+" + endpvpgroup.dailycoin.ToString();	
			GameObjectVisitor.FindChild(go, "skillpointvalue").GetComponent<UILabel>().text = "+" + endpvpgroup.dailyskillpoint.ToString();
			GameObjectVisitor.FindChild(go, "reputationvalue").GetComponent<UILabel>().text = "+" + endpvpgroup.dailyreputation.ToString();
		}
		else {
			// This branch is reached only with a negative delta, because the caller skips equal
			// groups.
			GameObject go1 = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/PVPGroupLevelDownPanel"));
			GameObject_Hierarchy.ChangeParent(go1, gameObject, false);
            go1.transform.localScale = Vector3.one;
            go1.transform.localPosition = Vector3.zero;
            go1.SetActive(true);
			
			string title = string.Format(ConfigManager.instance.GetMessageByKey("PVP_GROUP_LEVELDOWN"), endpvpgroup.name);
			GameObjectVisitor.FindChild(go1, "Label").GetComponent<UILabel>().text = title;
		}
	}

	void OnClickBackButton(GameObject button) 
	{
		// Auto-match returns to the hall and clears the flag. A lost connection lands nowhere in
		// particular. Otherwise the room info panel is reopened and asks to refresh itself.
		GameManager.instance.ClearScene();		
		if(UserData.instance.autoMatchMode) {
			UserData.instance.autoMatchMode = false;
			UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.PVPHall);
		}
		else if(UIManager.instance.isNetConnectionLost()) {
			UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.None);
		}
		else {
        	UserData.instance.needAutoUpdateRoomInfo = true;
			UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.PVPRoomInfo);
		}
		Application.LoadLevel("ui");
	}
}
