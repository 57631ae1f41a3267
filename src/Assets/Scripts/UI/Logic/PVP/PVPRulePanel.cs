/*
 * Fills the PVP rules panel with the local player's card icon, level, name and VIP level, plus
 * rank, daily rewards and the score gap to the next PVP group. UpdateInfo runs on each OnEnable,
 * so values are read fresh from UserData and ConfigManager whenever the panel opens.
 */
using UnityEngine;

public class PVPRulePanel : MonoBehaviour {
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"ClostButton")).onClick = OnClickCloseButton;
	}
	
	// Update is called once per frame
	void Update ()
	{
	 	
	}

	void OnEnable ()
	{
		UpdateInfo();
	}
	
	void OnClickCloseButton(GameObject button)
	{
		MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PVPRulePanel,false);
	}

	void UpdateInfo ()
	{
		UserData userInfo = UserData.instance;
		
		PELVELIACardConfig cardInfo = ConfigManager.instance.GetCardConfigByID(userInfo.cardlist[userInfo.curcardindex]);
		GameObjectVisitor.FindChild(gameObject,"CharacterImage").GetComponent<UISprite>().spriteName = cardInfo.headicon;
		GameObjectVisitor.FindChild(gameObject,"Level").GetComponent<UILabel>().text = userInfo.level.ToString();
		GameObjectVisitor.FindChild(gameObject,"Name").GetComponent<UILabel>().text = userInfo.nickname;
		GameObject vipObject = GameObjectVisitor.FindChild(gameObject,"Vip");
		vipObject.SetActive(userInfo.viplevel > 0);
		if(vipObject.activeSelf)
		{
			GameObjectVisitor.FindChild(vipObject,"viplevel").GetComponent<UILabel>().text = "vip"+userInfo.viplevel;
		}
		
		JSCPVPLoot curpvpinfo = ConfigManager.instance.GetPVPLootInfoByID(userInfo.pvpgroup);
		// Group pvpgroup + 1 supplies the next rank's name and, further down, the score threshold.
		JSCPVPLoot nextpvpinfo = ConfigManager.instance.GetPVPLootInfoByID(userInfo.pvpgroup + 1);
		Debug.Log(nextpvpinfo);
		
		GameObjectVisitor.FindChild(gameObject,"PvPLabel").GetComponent<UILabel>().text = curpvpinfo.name;
		GameObjectVisitor.FindChild(gameObject,"PvPLabel2").GetComponent<UILabel>().text = curpvpinfo.name;
		GameObjectVisitor.FindChild(gameObject,"PvPLabel3").GetComponent<UILabel>().text = nextpvpinfo.name;
		GameObjectVisitor.FindChild(gameObject,"coinvalue").GetComponent<UILabel>().text = curpvpinfo.dailycoin.ToString();
		GameObjectVisitor.FindChild(gameObject,"skillpointvalue").GetComponent<UILabel>().text = curpvpinfo.dailyskillpoint.ToString();
		GameObjectVisitor.FindChild(gameObject,"reputationvalue").GetComponent<UILabel>().text = curpvpinfo.dailyreputation.ToString();

		// Five loot ids share one texture. For example, id 7 gives (7 - 1)/5 + 1 = 2, so "A2"; ids
		// 1 to 5 give "A1", and Max also keeps id 0 at "A1".
		string pvpgroupTexture = "A"+(Mathf.Max(curpvpinfo.id-1,0)/5 + 1).ToString();
		GameObjectVisitor.FindChild(gameObject,"PVPGroupTexture").GetComponent<UITexture>().mainTexture = AssetManager.instance.LoadTexture("PVPImage/"+pvpgroupTexture);
		JSCPVPLoot pvplootinfo = ConfigManager.instance.GetPVPLootInfoByID(userInfo.pvpgroup + 1);
		// Points still needed, as the next group's minscore minus the current score; for example,
		// 500 - 430 = 70.
		int value = pvplootinfo.minscore - userInfo.pvpscore;
		GameObjectVisitor.FindChild(gameObject,"ScoreDelta").GetComponent<UILabel>().text = value.ToString();
	}
}
