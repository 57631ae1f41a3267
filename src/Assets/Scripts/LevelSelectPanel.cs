/*
 * Drives the level-select screen, where each world has ten levels. It builds the ten level buttons
 * once, then on each enable, world change or difficulty change it reloads the world's config and
 * map, marks which levels are unlocked and how many stars each has, and updates the three treasure
 * boxes. Refresh is the central path, and its order matters: UpdateCurrentWorld loads worldconfig,
 * which ResetStarNumber reads for item positions, and GetStarNumber sums totalstarnumber, which
 * the treasure-box code then reads. Progress arrays come from UserData, normal or hard by
 * curpvestyle. They are indexed across worlds, with world w, level l at (w-1)*10+l-1, and each
 * entry holds that level's star count. The left and right buttons first scroll between the two
 * halves of a world's map, and they change worlds only when the grid already shows the far half.
 */
using UnityEngine;
using System.Collections.Generic;


public class LevelSelectPanel : BasePanel
{
	/// <summary>
	/// Level items per world; Awake builds this many, and the index math in GetStarNumber and
	/// GoToLevelFromIndex also hard-codes 10.
	/// </summary>
	private int levelnumber=10;
	/// <summary>
	/// Highest world number; the right button clamps currentworld to it, and Refresh activates only
	/// the left button when currentworld equals it.
	/// </summary>
	private int worldnumber=2;
    private GameObject leftbutton;
    private GameObject rightbutton;
    /// <summary>
    /// Holder of the per-world map effect; its name also records which world's effect is currently
    /// built, see UpdateMapEffect.
    /// </summary>
    private GameObject effect;

    private UILabel title;

    /// <summary>
    /// Star sum for the shown world, set by GetStarNumber and read by UpdateTreasureBoxProgressBar
    /// and OnClickTreasureBoxButton, so it is current only after GetStarNumber has run.
    /// </summary>
    private int totalstarnumber;

    private GameObject arrow;

    private GameObject panel;
    private RewardPanel rewardpanel;

    /// <summary>
    /// Config of the shown world, reloaded by UpdateCurrentWorld; ResetStarNumber takes the ten
    /// item positions from its pointlist.
    /// </summary>
    public PELVELIAWorldConfig worldconfig;


    private GameObject levelswitch;

    /// <summary>
    /// Scrolled container of the level items; its x position tells the left and right buttons which
    /// half of the map is showing.
    /// </summary>
    private GameObject grid;

	private void Awake()
	{

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "BackButton")).onClick = OnClickBackButton;
        
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TreasureBox1")).onClick=OnClickTreasureBoxButton;
        
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TreasureBox2")).onClick=OnClickTreasureBoxButton;
        
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TreasureBox3")).onClick=OnClickTreasureBoxButton;
        
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "LevelSwitch")).onClick = OnClickSwitchLevel;
        
        arrow=GameObjectVisitor.FindChild(gameObject,"Arrow");
		
		effect=GameObjectVisitor.FindChild(gameObject,"Effect");
		
		leftbutton=GameObjectVisitor.FindChild(gameObject,"LeftButton");
		
		rightbutton=GameObjectVisitor.FindChild(gameObject,"RightButton");
		
		title=GameObjectVisitor.FindChild(gameObject,"Title").GetComponent<UILabel>();
		
		UIEventListener.Get(leftbutton).onClick=OnClickLeftButton;
		
		UIEventListener.Get(rightbutton).onClick=OnClickRightButton;
		
		grid=GameObjectVisitor.FindChild(gameObject,"Grid");
		
		// Builds LevelItem1 to LevelItem10 once; OnClickItem parses the number back out of the
		// name, so the name format must stay "LevelItem" plus the number.
		for(int i=1;i<=levelnumber;i++)
		{
			GameObject item=(GameObject)GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/LevelItem"));
			
			GameObjectVisitor.FindChild(item,"Label").GetComponent<UISprite>().spriteName="level_"+i;
			
			item.ChangeParent(grid,false);
			
			item.transform.localScale=Vector3.one;
			
			item.name = "LevelItem"+i;

            UIEventListener.Get(item).onClick = OnClickItem;
		}
        // Sizes the clip region from the screen shape, where aspect is height over width. On a
        // 16:9 landscape screen aspect is 0.5625, so nHeight stays 1280 and nWidth = ceil(640 ×
        // 1.7778) = 1138. That gives a 2286 × 1290 clip region with the grid shifted to x = -1138.
        float aspect = 1.0f / Camera.main.aspect;
        int nHeight = 1280;
        if( aspect > 0.666f)
        {
            nHeight = (int)(1920 * aspect);
        }

        int nWidth = Mathf.CeilToInt(nHeight*0.5f * Camera.main.aspect);

        UIPanel panel = GameObjectVisitor.FindChild(gameObject, "Grid").GetComponent<UIPanel>();
        panel.baseClipRegion = new Vector4(0, 0, nWidth * 2 + 10, nHeight + 10);
        panel.transform.localPosition = new Vector3(-nWidth, 0f, 0f);



		
	}
	
	
	
	void OnEnable()
	{
        // The story key names the next level after the recorded ones: with four entries in
        // levelprogress it is "level5", or "levelhard5" in hard mode.
        if (UserData.instance.curpvestyle == UserData.PVEStyle.Normal)
        {
            MainUIManager.instance.ShowStory("level" + (UserData.instance.levelprogress.Length + 1));
        }
        else
        {
            MainUIManager.instance.ShowStory("levelhard" + (UserData.instance.levelprogresshard.Length + 1));
        }
		// Refresh draws at once from current UserData; the server callback below redraws the bar
		// and treasure boxes when reward progress comes back.
		Refresh();
    
        UserData.instance.GetRewardProgressFromServer(delegate()
        {
            UserData ud = UserData.instance;
            if (ud.curpvestyle == UserData.PVEStyle.Normal)
            {
                UpdateTreasureBoxProgressBar(ud.levelprogress, ud.rewardprogress);
            }
            else
            {
                UpdateTreasureBoxProgressBar(ud.levelprogresshard, ud.rewardprogresshard);
            }
            
        });
	}
	

	private void Refresh()
	{
        UserData ud = UserData.instance;
        // Hard mode is not allowed during FTUE, so it is forced back to Normal before anything is
        // drawn; OnClickRightButton repeats the same guard.
        if (ud.IsInFTUE() && ud.curpvestyle == UserData.PVEStyle.Hard)
        {
            Debug.Log("Error---------------- PVE Hard In FTUE");
            ud.curpvestyle = UserData.PVEStyle.Normal;
        }
        // Order matters: worldconfig must be loaded before ResetStarNumber reads its pointlist,
        // and GetStarNumber must set totalstarnumber before UpdateTreasureBoxProgressBar reads it.
        UpdateCurrentWorld();
        ResetStarNumber();
        if (ud.curpvestyle == UserData.PVEStyle.Hard)
        { 
            GetStarNumber(UserData.instance.currentworld, ud.levelprogresshard);
            UpdateTreasureBoxProgressBar(ud.levelprogresshard, ud.rewardprogresshard);
        }
        else
        { 
            GetStarNumber(UserData.instance.currentworld, ud.levelprogress);
            UpdateTreasureBoxProgressBar(ud.levelprogress, ud.rewardprogress);
        }


        // On world 1 only the right button is activated, on the last world only the left, and in
        // between both.
        if(ud.currentworld==1)
        {
            rightbutton.SetActive(true);
            
        }
        else if(ud.currentworld==worldnumber)
        {
            leftbutton.SetActive(true);
            
        }
        else
        {
            leftbutton.SetActive(true);
            rightbutton.SetActive(true);
        }
	}

    void Update()
    {
        //return key
        if ((Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK) ))
        {
            // During FTUE the back key is ignored; otherwise it acts like the Back button with a
            // null sender.
            if ( UserData.instance.IsInFTUE())
                return;
            OnClickBackButton(null);
        }
    }

    void UpdateCurrentWorld()
    {
        int world = UserData.instance.currentworld;
        // The config path is Data/Level/world plus the number, for example Data/Level/world2.
        worldconfig = ReadFileTool.AddressToClass<PELVELIAWorldConfig>("Data/Level/world" + world);

        title.text=world+" "+worldconfig.name;
        GameObjectVisitor.FindChild(arrow, "normaleffect").SetActive(true);

        GameObject grid = GameObjectVisitor.FindChild(gameObject, "Grid");
        
        // mapIndex is fixed at 1, so every world loads the same map1 left and right textures.
        int mapIndex = 1;
        string mapLeft = "map"+mapIndex+"_l_n";
        string mapRight = "map"+mapIndex+"_r_n";
        UIHelper.LoadTextureFromBytes("LevelMap/"+mapLeft , GameObjectVisitor.FindChild(grid, "MapLeft"));
        UIHelper.LoadTextureFromBytes("LevelMap/"+mapRight, GameObjectVisitor.FindChild(grid,"MapRight"));


        // Passes false for bInSpecialLevel, so from here the world's effect is always shown.
        UpdateMapEffect(grid, world, false);
    }

	void UpdateMapEffect(GameObject grid, int currentworld, bool bInSpecialLevel)
    {
       
        // effect.name caches the world whose effect is built; only on a change is the old effect
        // removed and NormalMapEffect plus the world number loaded, so repeated refreshes of one
        // world reuse it.
        if(effect.name!=currentworld.ToString())
        {
            GameObjectVisitor.RemoveAllChildren(effect);
            GameObject p = (GameObject)GameObject.Instantiate(AssetManager.instance.LoadAsset("LevelMap/NormalMapEffect" + currentworld));
            if (null != p)
            {
                p.name = "NormalMapEffect" + currentworld;
                p.ChangeParent(effect, false);
                p.transform.localScale = Vector3.one;
                p.transform.localPosition = Vector3.zero;
                p.GetComponent<RenderQueueManipulator>().reference = GameObjectVisitor.FindChild(grid, "MapRight").GetComponent<UITexture>();
            }
            
            effect.name =currentworld.ToString();
        }

        // Looked up by name, so the visibility toggle also works when the effect was built on an
        // earlier call.
        GameObject normal_effect = GameObjectVisitor.FindChild(effect, "NormalMapEffect" + currentworld);
        if (null != normal_effect)
        {
            normal_effect.SetActive(!bInSpecialLevel);
        }
        
	}
	
	void OnClickLeftButton(GameObject gameobject)
	{

		// A grid x between -2198 and -1998 means the far half (around -2098) is showing, so the
		// first press springs back to about -1139. A press at any other position moves to the
		// previous world, clamped at 1.
		if(grid.transform.localPosition.x>(-2198.0f) && grid.transform.localPosition.x<(-1998.0f))
		{
            SpringPanel.Begin(grid.gameObject, new Vector3(-1139.0f, 0, 0),5f);
		}
		else
		{
            UserData.instance.currentworld = Mathf.Max(UserData.instance.currentworld - 1, 1);
			Refresh();
		}
		
	}
    void OnClickRightButton(GameObject gameobject)
	{
        // Mirrors the left button: near -1139 the first press springs to the far half at -2098,
        // and otherwise the world may advance.
        if(grid.transform.localPosition.x>(-1239.0f) && grid.transform.localPosition.x<(-1039.0f))
		{
            SpringPanel.Begin(grid.gameObject, new Vector3(-2098, 0, 0), 5f);
		}
		else
		{
            UserData ud = UserData.instance;
            if (ud.IsInFTUE() && ud.curpvestyle == UserData.PVEStyle.Hard)
            {
                Debug.Log("Error---------------- PVE Hard In FTUE");
                ud.curpvestyle = UserData.PVEStyle.Normal;
            }
            if (ud.curpvestyle == UserData.PVEStyle.Hard)
            {
                // The next world opens only once all ten of this world's levels have entries. With
                // 10 entries, 10/10+1 = 2 > 1 lets world 1 advance; with 9 entries, 1 > 1 does
                // not. The result is also capped at worldnumber.
                if (ud.levelprogresshard != null && ud.levelprogresshard.Length / 10 + 1 > ud.currentworld)
                {
                    UserData.instance.currentworld = Mathf.Min(UserData.instance.currentworld + 1, worldnumber);
                    Refresh();
                }
            }
            else if (UserData.instance.levelprogress.Length/10 + 1 > UserData.instance.currentworld)
            {
                UserData.instance.currentworld = Mathf.Min(UserData.instance.currentworld + 1, worldnumber);
                Refresh();
            }
		}
	}
    private void OnClickBackButton(GameObject button)
    {
        // Update routes the back key here with a null button, which this handler does not use.
        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
        UIAudioManagement.Instance.PlayFX_close();
    }

    private void OnBattleChecked()
    {
        string levelConfigPath = "Data/Level/" + UserData.instance.GetCurrentLevelName();
        PELVELIALevelConfig jsclevelConfig = ReadFileTool.AddressToClass<PELVELIALevelConfig>(levelConfigPath);

        // The first non-empty timer field sets the battle type, in the order knockout, time trial,
        // zombie; if all are empty, the type the caller set (PVE) stays.
        if (jsclevelConfig.knockouttime != null && jsclevelConfig.knockouttime != string.Empty )
        {
            UserData.instance.battletype = UserData.BattleType.KnockOut;
        }
        else if (jsclevelConfig.timetrail != null && jsclevelConfig.timetrail != string.Empty)
        {
            UserData.instance.battletype = UserData.BattleType.TimeTrail;
        }
        else if (jsclevelConfig.zombietime != null && jsclevelConfig.zombietime != string.Empty)
        {
            UserData.instance.battletype = UserData.BattleType.Zombie;
        }
    }

	void OnClickItem(GameObject button)
	{
        // "LevelItem" is nine characters, so Substring(9) leaves the level number; LevelItem7
        // gives 7.
        UserData.instance.currentlevel = int.Parse(button.name.Substring(9));
        UserData.instance.battletype = UserData.BattleType.PVE;
        OnBattleChecked();

        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectInfoPanel, false);

	}

    public void GoToLevelFromIndex(int i)
    {
        // i is a zero-based index across worlds: i = 13 gives world 2, level 4.
        UserData.instance.currentworld = 1 + i / 10;
        UserData.instance.currentlevel = 1 + (i % 10);
        UserData.instance.battletype = UserData.BattleType.PVE;
        OnBattleChecked();

        GameObject go = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectInfoPanel, false);
        // Unlike OnClickItem, this path also tells the info panel to update its content.
        go.GetComponent<LevelSelectInfoPanel>().UpdateInfo();
    }

    void OnClickTreasureBoxButton(GameObject button)
    {
        // "TreasureBox" is eleven characters, so the suffix is the box number 1 to 3.
        int i = int.Parse(button.name.Substring(11));

        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.RewardPanel, true);
        GameObject panel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.RewardPanel, true);

        RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
        // The "open" child's visibility, set by UpdateTreasureBoxProgressBar, tells the reward
        // panel whether this box's index is already in reward progress.
        rewardPanel.SetContent(i, totalstarnumber, GameObjectVisitor.FindChild(button, "open").activeSelf);
    }

    public void GetStarNumber(int Currentworld,int[] levelprogress)
    {
        List<int> progress;
        if (null == levelprogress)
        {
            progress = new List<int>();
        }
        else{
            progress = new List<int>(levelprogress);
        }
        // The appended 0 makes the level after the last entry playable with no stars, so an empty
        // progress still unlocks level 1 of world 1.
        progress.Add(0);

        totalstarnumber = 0;

        // Unlocked items in this world: with 13 entries (14 after the append), world 2 gives
        // min(14 - 10, 10) = 4, so levels 1 to 4 are open and the fourth has no stars.
        int levelnumber = Mathf.Min(progress.Count-(Currentworld-1)*10,10);


        for(int i=1;i<=levelnumber;i++)
        {

	        GameObject item=GameObjectVisitor.FindChild(gameObject,"LevelItem"+i);
            item.GetComponent<BoxCollider>().enabled = true;
            //update level icon

            item.GetComponent<UISprite>().spriteName = IsSpecialLevel() ? "unlock_hard" : "unlock_normal";
		
            GameObjectVisitor.FindChild(item,"Lock").SetActive(false);
		
            GameObjectVisitor.FindChild(item,"StarGroup").SetActive(true);

            UISprite label = GameObjectVisitor.FindChild(item, "Label").GetComponent<UISprite>();
            SetLabelSprite(label, i);


            // Global index of level i in this world; its value is how many StarLight children are
            // lit.
            int number=progress[i+(Currentworld-1)*10-1];

            for(int j=1;j<=number;j++)
            {
                GameObjectVisitor.FindChild(item,"StarLight"+j).SetActive(true);
            }

            totalstarnumber = totalstarnumber + number;


        }

		// The remaining items are locked: collider off, lock icon shown, star group hidden.
		for(int i=levelnumber+1;i<=10;i++)
        {
			GameObject item=GameObjectVisitor.FindChild(gameObject,"LevelItem"+i);

            item.GetComponent<BoxCollider>().enabled = false;
            item.GetComponent<UISprite>().spriteName = IsSpecialLevel() ? "lock_hard" : "lock_normal";

			GameObjectVisitor.FindChild(item,"Lock").SetActive(true);
			
			GameObjectVisitor.FindChild(item,"StarGroup").SetActive(false);
            UISprite label = GameObjectVisitor.FindChild(item, "Label").GetComponent<UISprite>();
            SetLabelSprite(label, i);

        }

        UIPanel panel = GameObjectVisitor.FindChild(gameObject, "Grid").GetComponent<UIPanel>();


        // A count above the world's offset plus ten means all ten of this world's levels have
        // entries, so the arrow is hidden and the first half of the map is shown.
        if (progress.Count - (Currentworld - 1) * 10 > 10)
        {

            arrow.SetActive(false);
            

			float aspect = 1.0f / Camera.main.aspect;
			int nHeight = 1280;
			if( aspect > 0.666f)
			{
				nHeight = (int)(1920 * aspect);
			}
			int nWidth = Mathf.CeilToInt(nHeight*0.5f * Camera.main.aspect);
            panel.clipOffset = new Vector2(nWidth, 0);
            panel.baseClipRegion = new Vector4(0, 0, nWidth * 2 + 10, nHeight + 10);
            panel.transform.localPosition = new Vector3(-nWidth, 0f, 0f);
			
		}
        else
        {
            // more than 7 levels position fix
            if (levelnumber > 7)
            {  
                // With more than seven unlocked levels the newest one lies on the far half, so the
                // grid jumps to x = -2098 to show it.
                GameObjectVisitor.FindChild(gameObject, "Grid").transform.localPosition = new Vector3(-2098, 0,0);
                panel.clipOffset = new Vector2(2098.0f,0);
            
            }
            else
            {
                // Otherwise the first half is shown, with the same sizing as in Awake.
                float aspect = 1.0f / Camera.main.aspect;
                int nHeight = 1280;
                if (aspect > 0.666f)
                {
                    nHeight = (int)(1920 * aspect);
                }
                int nWidth = Mathf.CeilToInt(nHeight * 0.5f * Camera.main.aspect);
                panel.clipOffset = new Vector2(nWidth, 0);
                panel.baseClipRegion = new Vector4(0, 0, nWidth * 2 + 10, nHeight + 10);
                panel.transform.localPosition = new Vector3(-nWidth, 0f, 0f);
            }

            arrow.SetActive(true);
            // The arrow and setZuoBiao both take the position of the newest unlocked item.
            arrow.transform.position = GameObjectVisitor.FindChild(gameObject, "LevelItem" + levelnumber).transform.position;
            SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "LevelItem" + levelnumber).transform.position);
        }



    }

    bool IsSpecialLevel()
    {
        return UserData.instance.curpvestyle == UserData.PVEStyle.Hard ? true : false;
    }

    void SetLabelSprite(UISprite sp, int levelindex)
    {
        // Config path pattern, for example Data/Level/level2-3 for world 2, level 3.
        string path = "Data/Level/level" + UserData.instance.currentworld + "-" + levelindex;
        PELVELIALevelConfig jsclevelConfig = ReadFileTool.AddressToClass<PELVELIALevelConfig>(path);

        // Special battle levels show a larger battle icon, raised and enlarged; plain levels show
        // their number sprite at the smaller size.
        if (jsclevelConfig.knockouttime != null)
        {
            sp.spriteName = "battle_knockout";
            sp.gameObject.transform.localPosition = new Vector3(-5, 30, 0);
            sp.SetDimensions(154, 200);
        }
        else if (jsclevelConfig.timetrail != null)
        {
            sp.spriteName = "battle_timetrail";
            sp.gameObject.transform.localPosition = new Vector3(-5, 30, 0);
            sp.SetDimensions(154, 200);
        }
        else if (jsclevelConfig.zombietime != null)
        {
            sp.spriteName = "battle_zombie";
            sp.gameObject.transform.localPosition = new Vector3(-5, 30, 0);
            sp.SetDimensions(154, 200);
        }
        else
        {
            sp.spriteName = "level_" + levelindex;
            sp.gameObject.transform.localPosition = new Vector3(-10, 0, 0);
            sp.SetDimensions(120, 156);
        }
    }

	void ResetStarNumber()
	{
		#region
		for(int i=1;i<=10;i++)
		{
		    GameObject item=GameObjectVisitor.FindChild(gameObject,"LevelItem"+i);
            // Item positions come from worldconfig.pointlist, so the config must be loaded first
            // and hold at least ten points.
            item.transform.localPosition = new Vector3(worldconfig.pointlist[i - 1].x, worldconfig.pointlist[i - 1].y, 0);
            GameObject starGroup = GameObjectVisitor.FindChild(item, "StarGroup");
            foreach (Transform trans in starGroup.transform)
            {
                // Hides every child of StarGroup so that stars from the previously shown world do
                // not carry over.
                trans.gameObject.SetActive(false);
            }

            // Colliders start off; GetStarNumber turns them on only for unlocked levels.
            item.GetComponent<BoxCollider>().enabled = false;
		}
		#endregion
        GameObjectVisitor.FindChild(gameObject,"Grid").GetComponent<UIScrollView>().ResetPosition();
	}




    public void UpdateTreasureBoxProgressBar(int[] levelprogress, int[] rewardprogress)
    {
        // With no progress, the bar and count show zero and the treasure boxes keep their previous
        // state.
        if (levelprogress == null)
        {
            GameObjectVisitor.FindChild(gameObject, "Splider").GetComponent<UISlider>().value = 0;
            GameObjectVisitor.FindChild(gameObject, "TotalStarNumber").GetComponent<UILabel>().text = 0.ToString();
            return;
        }

        // The bar fills against 30 stars; 17 stars gives 17/30 ≈ 0.57 and the label "17/30".
        GameObjectVisitor.FindChild(gameObject, "Splider").GetComponent<UISlider>().value = (float)totalstarnumber / 30f;
        GameObjectVisitor.FindChild(gameObject, "TotalStarNumber").GetComponent<UILabel>().text = totalstarnumber.ToString() + "/30";


        for (int i = 0; i < 3; i++)
        {

            GameObject reward = GameObjectVisitor.FindChild(gameObject, "TreasureBox" + (i + 1));
            bool locked = true;
            // Reward indices run three per world: world 2, box 3 gives (2 - 1) × 3 + 2 = 5.
            int rewardindex = (UserData.instance.currentworld - 1) * 3 + i;
            // A box counts as opened only if its index appears in rewardprogress; a null list
            // leaves all three closed.
            if (rewardprogress != null)
            {
                foreach (int j in rewardprogress)
                {
                    if (j == rewardindex)
                    {
                        locked = false;
                        break;
                    }
                }
            }


            GameObjectVisitor.FindChild(reward, "lock").SetActive(locked);
            GameObjectVisitor.FindChild(reward, "open").SetActive(!locked);

            // The animation marks a box that is still closed but whose threshold is met: 10, 20
            // and 30 stars for boxes 1 to 3.
            GameObjectVisitor.FindChild(reward, "ani").SetActive(locked && totalstarnumber >= (i + 1) * 10);
            string flag = locked ? "close" : "open";
            reward.GetComponent<UISprite>().spriteName = "rewardbox_" + flag + "_" + (i + 1);
        }
    }

    void OnClickSwitchLevel(GameObject button)
    {
        UserData ud = UserData.instance;
        
        // Switching is ignored during FTUE, in line with Refresh forcing Normal mode there.
        if(ud.IsInFTUE())
        {
            return;
        }
        if (ud.curpvestyle == UserData.PVEStyle.Normal)
        {
            ud.curpvestyle = UserData.PVEStyle.Hard;
        }
        else
            ud.curpvestyle = UserData.PVEStyle.Normal;
                    // Called after the toggle and before Refresh, which then redraws everything
                    // for the new mode.
                    ud.UpdatePVEWorldAndLevel();    

        Refresh();
    }
}
