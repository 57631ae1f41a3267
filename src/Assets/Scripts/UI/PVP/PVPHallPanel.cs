/*
 * Runs the PVP hall menu. Each of the three mode buttons first checks that enough skill slots are
 * filled, then shows a loading indicator and creates a LobbySystem with a host and an auto-match
 * flag. The later RoomDidLogin notification hides the indicator and then either starts a
 * cross-server auto-match, using the autoMatchWithScore choice stored by the clicked button, or
 * opens the room panel. AutoMatchDidMatched opens the room info panel. The component listens for
 * both notifications only while it is enabled. A debug panel can store a typed IP in PlayerPrefs
 * and switch the mode buttons to that host.
 */
using UnityEngine;
using System;
using System.Net;

public class PVPHallPanel : MonoBehaviour, INotificationHandler<RoomDidLogin>, INotificationHandler<AutoMatchDidMatched>
{
    public static string pvpserver = "pvp2.example";

    /// <summary>
    /// This starts false on each new component and becomes true only after a valid IP has been
    /// saved through OnClickLocalEnter.
    /// </summary>
    bool useDebugIP = false;

    // Use this for initialization
	void Start () 
	{
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_back")).onClick = OnClickBack;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Mode3")).onClick = OnClickRoomMode;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Mode2")).onClick = OnClickAutoMatchWithScore;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Mode1")).onClick = OnClickAutoMatchWithoutScore;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "DebugButton")).onClick = OnClickDebugButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "ShopButton")).onClick = OnClickShopButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "localEnter")).onClick = OnClickLocalEnter;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_change")).onClick = OnClickChangeSkill;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "RuleButton")).onClick = onClickRuleButton;
        
        // The mode textures are loaded by index, so the children must be named "Mode1" to "Mode3"
        // to match the image names.
        for(int i = 1; i <= 3; i++)
           UIHelper.LoadTextureFromBytes("Images/UIImage/pvpmode" + i, GameObjectVisitor.FindChild(gameObject, "Mode" + i));
	}
	
	void OnEnable()
	{
		MainUIManager.instance.ShowStory("pvp");
        // The subscriptions are paired with the unsubscriptions in OnDisable, so notifications
        // reach this panel only while it is shown.
        GlobalNC.instance.Subscribe<RoomDidLogin>(this);
        GlobalNC.instance.Subscribe<AutoMatchDidMatched>(this);

		// The score, group image and skill slots are read again on every enable, so returning to
		// the hall reflects the latest UserData.
		GameObjectVisitor.FindChild(gameObject, "PVPScore").GetComponent<UILabel>().text = UserData.instance.pvpscore.ToString();
		
        GameObjectVisitor.FindChild(gameObject, "PVPSprite").GetComponent<UITexture>().mainTexture = AssetManager.instance.LoadTexture("PVPImage/pvpg" + UserData.instance.pvpgroup);
  
		UpdateSkill();
	}

    void OnDisable()
    {
        GlobalNC.instance.Unsubscribe<RoomDidLogin>(this);
        GlobalNC.instance.Unsubscribe<AutoMatchDidMatched>(this);
    }

	void OnClickBack(GameObject go) 
	{
        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);  
	}

    void OnClickRoomMode(GameObject button)
    {
        // Each mode stops here, with a tooltip, when too few slots are filled, before any
        // connection is attempted.
        if(!CheckSkillNumber())
            return;

        MainUIManager.instance.ShowIndicatorPanel(true);
        if(useDebugIP)
            LobbySystem.Create(PlayerPrefs.GetString("server_ip"), false, null);
        else
            LobbySystem.Create(pvpserver, false, null);
    }

    void OnClickAutoMatchWithoutScore(GameObject go)
    {
        if(!CheckSkillNumber())
            return;

        MainUIManager.instance.ShowIndicatorPanel(true);
        // This value is set before the lobby is created because OnNotify(RoomDidLogin) reads it
        // later to choose a scored or unscored match.
        UserData.instance.autoMatchWithScore = false;

        if(useDebugIP)
            LobbySystem.Create(PlayerPrefs.GetString("server_ip"), true, null);
        else
        LobbySystem.Create(pvpserver, true, null);    

    }

    void OnClickAutoMatchWithScore(GameObject go)
    {
        if (!CheckSkillNumber())
            return;

        MainUIManager.instance.ShowIndicatorPanel(true);
        UserData.instance.autoMatchWithScore = true;
        if(useDebugIP)
            LobbySystem.Create(PlayerPrefs.GetString("server_ip"), true, null);
        else
        LobbySystem.Create(pvpserver, true, null);    
    }

    void OnClickDebugButton(GameObject button)
    {
        GameObject go = GameObjectVisitor.FindChild(button, "Local");
        // Each click toggles the IP panel and fills the field with the last saved address.
        go.SetActive(!go.activeSelf);
        GameObjectVisitor.FindChild(gameObject, "IP").GetComponent<UIInput>().value = PlayerPrefs.GetString("server_ip");
    }

    void OnClickLocalEnter(GameObject button)
    {
        string value = GameObjectVisitor.FindChild(gameObject, "IP").GetComponent<UIInput>().value;
        IPAddress ip;
        // Only text that parses as an IP address is saved. Anything else shows the error label and
        // leaves useDebugIP unchanged.
        if (!System.Net.IPAddress.TryParse(value, out ip))
        {
            GameObject error = GameObjectVisitor.FindChild(gameObject, "label_error");
            if(!error.activeSelf)
            {
                error.SetActive(true);
                // The error label hides itself after one second. The activeSelf check stops
                // repeated clicks from queuing extra hide timers while it is visible.
                DelayExecute.Perform(1.0f, delegate() { error.SetActive(false); });
            }        

            return;
        }
        PlayerPrefs.SetString("server_ip", value);
        PlayerPrefs.Save();
        useDebugIP = true;
        GameObject panel = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "DebugButton"), "Local");
        panel.SetActive(false);
    }

    public void OnNotify(RoomDidLogin n)
    {
        MainUIManager.instance.ShowIndicatorPanel(false);
        Debug.Log("RoomDidLogin Finish");
        // A player who is already logged in is treated the same as a fresh login.
        if(n.retCode == Lobby.LobbyErrorCode.REC_OK || n.retCode == Lobby.LobbyErrorCode.REC_ALREADY_LOGGED_IN)
        {            
            if(LobbySystem.instance.autoMatchMode)
            {
                // The lobby's own auto-match flag, set by the boolean passed to
                // LobbySystem.Create, decides between matching and opening the room list.
                LobbySystem.instance.CrossServerAutoMatch(UserData.instance.autoMatchWithScore);
            }
            else
            {
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPRoomPanel, false);
            }
        }
        else if(n.retCode == Lobby.LobbyErrorCode.REC_LOG_IN_INVALID_VERSION)
        {
            MainUIManager.instance.ShowToolTip("Version Mismatch");
        }
        else
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("PVP_LOGIN_FAILED"));
        }
    }

    public void OnNotify(AutoMatchDidMatched n)
    {
        Debug.Log("AutoMatchDidMatched, enter room");
        // A match found through auto-match goes straight to the room info panel.
        GameObject panel = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPRoomInfoPanel, false);
        panel.GetComponent<PVPRoomInfoPanel>().SetRoomInfo(-1, false, true);
    }

    void OnClickChangeSkill(GameObject button)
    {
        UserData.instance.battletype = UserData.BattleType.RTPVP;	
        GameObject panel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LevelSelectSkillPanel, true);
        // The callback refreshes the slot icons when the skill panel closes, so choices made there
        // show up here.
        panel.GetComponent<LevelSelectSkillPanel>().SetCloseCallback(delegate()
        {
            UpdateSkill();
        });
        
    }

    void UpdateSkill()
    {
        UserData ud = UserData.instance;
        // The unlock count for the player's level decides which empty slots show Select and which
        // show Lock.
        int skillnumber = ConfigManager.instance.GetSkillUnlockCount(UserData.instance.level);
        
		GameObject skillgroup = GameObjectVisitor.FindChild(gameObject, "SkillGroup");
        int currskillnumber = 0;		
		for(; currskillnumber < ud.initiativeskill.Count; currskillnumber++) {
			GameObject go = GameObjectVisitor.FindChild(skillgroup, "Icon" + (currskillnumber + 1).ToString());		
			GameObject icon = GameObjectVisitor.FindChild(go, "icon");		
			int skillid = ud.initiativeskill[currskillnumber];
			// A skill id of 0 marks an empty slot, which shows the Select marker.
			if(skillid == 0) {
				icon.SetActive(false);
				GameObjectVisitor.FindChild(go, "Lock").SetActive(false);
				GameObjectVisitor.FindChild(go, "Select").SetActive(true);
			}
			else {
				PELVELIASkillConfig skill = ConfigManager.instance.GetSkillConfigBySkillID(skillid);
				icon.SetActive(true);		

				icon.GetComponent<UISprite>().spriteName = skill.iconname;

				// A filled slot beyond the unlock count keeps its icon but also shows the lock.
				GameObjectVisitor.FindChild(go, "Lock").SetActive(currskillnumber >= skillnumber);
				GameObjectVisitor.FindChild(go, "Select").SetActive(false);
			}			
		}
		// The remaining slots up to five are filled in. With 3 unlocked and one entry, slots 2–3
		// show Select and slots 4–5 show Lock.
		for(; currskillnumber < 5; currskillnumber++) {	
			GameObject go = GameObjectVisitor.FindChild(skillgroup, "Icon" + (currskillnumber + 1).ToString());
			GameObjectVisitor.FindChild(go, "icon").SetActive(false);
			GameObjectVisitor.FindChild(go, "Lock").SetActive(currskillnumber >= skillnumber);
			GameObjectVisitor.FindChild(go, "Select").SetActive(currskillnumber < skillnumber);
		}		
    }

    void OnClickShopButton(GameObject button)
    {
		MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.LadderShop, 1);
    }
	
	void onClickRuleButton(GameObject button)
    {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PVPRulePanel, true);
    }
	
	bool CheckSkillNumber()
	{
		UserData ud = UserData.instance;
        int skillnumber = ConfigManager.instance.GetSkillUnlockCount(UserData.instance.level);
		// The requirement is capped by the number of active skills the player owns, so players
		// with few skills are not blocked.
		int equippedskillnumber = ud.skill.activeSkills.Count;		
		int currskillnumber = 0;
		
		for(int i = 0; i < ud.initiativeskill.Count; i++) {
			int skillid = ud.initiativeskill[i];
			if(skillid != 0) {
				currskillnumber++;
			}
		}
		// For example, with 3 unlocked and 4 active skills, at least 3 slots must be non-zero.
		// With only 1 active skill, a single filled slot is enough.
		if(currskillnumber < Mathf.Min(skillnumber, equippedskillnumber)) {
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("PVP_DEPSKILL"));
			return false;
		}
		return true;
	}
}
