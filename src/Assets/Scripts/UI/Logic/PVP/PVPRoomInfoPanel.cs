/*
 * Runs the PVP room screen and redraws it from the latest room snapshot the lobby sends. Start
 * wires the leave and settings buttons and the buttons of all four player slots. While enabled,
 * the panel listens on GlobalNC for room events. A RoomProfileDidUpdate stores the snapshot,
 * matches core ID and game server to find the local player's slot, owner flag and ready flag, then
 * draws either the auto-match layout or the normal room layout. Clicks only send requests to
 * LobbySystem; the notifications that follow close the panel, show tooltips or start the battle.
 */
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Unity also run Start, Update, OnEnable and OnDisable in the editor, so
/// these subscriptions and UserData reads happen there as well.
/// </summary>
[ExecuteInEditMode]
public class PVPRoomInfoPanel : MonoBehaviour, INotificationHandler<RoomDidDestroy>, INotificationHandler<RoomProfileDidUpdate>,
INotificationHandler<PVPGameWillStart>, INotificationHandler<RoomDidLeave>, INotificationHandler<PlayerDidKicked>, INotificationHandler<RoomProfileDidChanged> {
	
	/// <summary>
	/// Latest room snapshot. It is null until the first update arrives, and the layouts, the kick
	/// check and the click handlers all read it.
	/// </summary>
	private Lobby.RoomDescriptor roomDescriptor;

	private bool isOwner;
	private bool isReady;
	/// <summary>
	/// Zero-based member index of the local player, or -1 until an update finds them. It is
	/// compared with the slot loop index and with the index in kick notifications.
	/// </summary>
	private int myslot = -1;
	
	private GameObject changesettingbutton;

    /// <summary>
    /// Seconds summed in Update since the panel was last enabled; the auto-match layout leaves the
    /// room once this passes 1000.
    /// </summary>
    private float waittime;
	/// <summary>
	/// Member count from the previous redraw, used to restart the waiting spinners only when
	/// someone joins or leaves.
	/// </summary>
	private int lastmembercount;
    // Use this for initialization
    void Start () 
	{
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"LeaveButton")).onClick = OnClickLeaveButton;
		
		GameObject PlayerGroup = GameObjectVisitor.FindChild(gameObject,"PlayerGroup");
		// Slot objects are named Player1 to Player4, so i runs from 1 to 4 here while member
		// indices elsewhere run from 0 to 3. Every slot's button shares one handler per kind, and
		// each handler tells slots apart by the stored myslot or by the clicked object's parent
		// name.
		for (int i=1; i<5; i++)
		{
			GameObject playerslot = GameObjectVisitor.FindChild(PlayerGroup,"Player"+i);
			UIEventListener.Get(GameObjectVisitor.FindChild(playerslot,"BeReadyBtn")).onClick = OnClickStartButton;
			UIEventListener.Get(GameObjectVisitor.FindChild(playerslot,"SkillChangeBtn")).onClick = OnClickSkillChangeButton;
			UIEventListener.Get(GameObjectVisitor.FindChild(playerslot,"ForceQuitBtn")).onClick = OnClickForceQuitButton;
		}
		
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"ChangeSetting")).onClick = OnClickChangeSettingButton;
        UIHelper.LoadTextureFromBytes("Images/UIImage/bg_roominfo1", GameObjectVisitor.FindChild(gameObject, "Bg"));
    }

    // Update is called once per frame
    void Update ()
    {
		// 自动更新
		if (UserData.instance.needAutoUpdateRoomInfo)
		{
			// The flag is cleared before querying so the request goes out once per raise rather
			// than every frame; the reply comes back as RoomProfileDidUpdate.
			UserData.instance.needAutoUpdateRoomInfo=false;
			QueryRoomInfo();
		}
        waittime += Time.deltaTime;
	}

	void OnEnable ()
	{
		GlobalNC.instance.Subscribe<RoomDidDestroy>(this);
		GlobalNC.instance.Subscribe<RoomProfileDidUpdate>(this);
		GlobalNC.instance.Subscribe<PVPGameWillStart>(this);
		GlobalNC.instance.Subscribe<RoomDidLeave>(this);
		GlobalNC.instance.Subscribe<PlayerDidKicked>(this);
		GlobalNC.instance.Subscribe<RoomProfileDidChanged>(this);
        // Resetting on each enable makes the auto-match timeout count from the moment the panel is
        // shown.
        waittime = 0f;
    }
	
	void OnDisable ()
	{
		GlobalNC.instance.Unsubscribe<RoomDidDestroy>(this);
		GlobalNC.instance.Unsubscribe<RoomProfileDidUpdate>(this);
		GlobalNC.instance.Unsubscribe<PVPGameWillStart>(this);
		GlobalNC.instance.Unsubscribe<RoomDidLeave>(this);
		GlobalNC.instance.Unsubscribe<PlayerDidKicked>(this);
		GlobalNC.instance.Unsubscribe<RoomProfileDidChanged>(this);
	}

	void QueryRoomInfo() {
		LobbySystem.instance.QueryRoom();
	}
	
	/// <summary>
	/// Battle settings go into UserData before the scene change; the delayed lambda passes only the
	/// connection details and the stored player index. roomDescriptor must already be set here.
	/// </summary>
	public void OnNotify (PVPGameWillStart n) {
		UserData userData = UserData.instance;
		userData.currentlevel = 1; //first level
        userData.pvplevel = roomDescriptor.profile.roomMap;
        userData.battletype = UserData.BattleType.RTPVP;
		
        PlayCountDownAnimation();
        // The 0.8 second delay keeps the countdown animation on screen before the Loading scene
        // replaces this one and the battle connection is made.
        DelayExecute.Perform(0.8f, () => {
            Application.LoadLevel("Loading");
            LobbySystem.CreatePvPBattle(n.ip, n.port, n.gameId, userData.pvpPlayerIndex);
        });
	}

	public void OnNotify (RoomProfileDidUpdate n) 
	{
		// The descriptor is stored even when it is null, which clears the snapshot that
		// GetRoomMemberByIndex and the kick check read.
		this.roomDescriptor = n.descriptor;
		if (roomDescriptor != null) 
		{
			Debug.Log("UPDATE! id: " + roomDescriptor.profile.roomId
			          + " name: " + roomDescriptor.profile.roomName
			          + " map: " + roomDescriptor.profile.roomMap
			          + " level: " + roomDescriptor.profile.level
			          + " password: " + (string.IsNullOrEmpty(roomDescriptor.profile.password) ? string.Empty : "***"));
			// Stays true unless a member with the local core ID on the local game server is found.
			// In that case the player is no longer in the room, so the panel is closed with the
			// kicked tooltip.
			bool myselfleave = true;
			foreach (Lobby.RoomMemberDescriptor roomMemberDescriptor in roomDescriptor.memberList) {
                if (roomMemberDescriptor.coreId == UserData.instance.coreID && roomMemberDescriptor.gameserver == UserData.instance.gameserverid) {
					myslot = roomMemberDescriptor.index;
                    // LobbySystem is told the slot too, so the index it holds follows any slot
                    // change the server makes.
                    LobbySystem.instance.UpdatePlayerIndex(roomMemberDescriptor.index);
					isOwner = roomMemberDescriptor.roomMemberMode == Lobby.RoomMemberMode.RMM_MODERATOR;
					isReady = roomMemberDescriptor.isReady;
					myselfleave = false;
                    Debug.Log("update profile : slot=" + myslot + " isOwner=" +isOwner +" ,ready="+isReady);
					break;
				}
			}
			if(myselfleave)
			{
				MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPRoomPanel,false);
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("PVP_BEKICKED"));
			}
			
		}
        // With no snapshot there is nothing to draw, so the panel keeps its previous contents.
        if (roomDescriptor == null)
            return;
        // Copied into UserData because LeaveRoom reads autoMatchMode to choose which panel to
        // close.
        UserData.instance.autoMatchMode = roomDescriptor.profile.isAutoMatch;
        if (UserData.instance.autoMatchMode) {
            UpdateUIForAutoMode();
        }
        else {
		    UpdateUIForRoomMode ();
        }
	}

	public void OnNotify (RoomDidDestroy n) {
		LeaveRoom();
	}

	public void OnNotify (RoomDidLeave n) {
		LeaveRoom();
	}
	
	/// <summary>
	/// Kicks of any slot arrive here, and only one that matches both this room and the local slot
	/// closes the panel. Kicks of other players show up through the next profile update.
	/// </summary>
	public void OnNotify (PlayerDidKicked n) {
		if ( n.roomId == roomDescriptor.profile.roomId
	      && n.index == myslot )
		{
			LeaveRoom();
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("PVP_BEKICKED"));
		}
	}
	public void OnNotify (RoomProfileDidChanged n) {
		if (!n.success) {
			MainUIManager.instance.ShowToolTip("change room profile failed");
		}
	}

	/// <summary>
	/// In auto-match mode the flag is cleared and PVPHallPanel is activated; otherwise
	/// PVPRoomPanel, the room list, is activated.
	/// </summary>
	void LeaveRoom () {
		Debug.Log("Leave Room");
        if (UserData.instance.autoMatchMode) {
            UserData.instance.autoMatchMode = false;
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPHallPanel, false);
        }
        else {
    		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPRoomPanel,false);
        }
    }
	
	/// <summary>
	/// Every slot's ready button uses this handler, but only the local slot shows the button. The
	/// owner asks to start; other players flip the cached isReady and send it, and the button label
	/// catches up on the next profile update.
	/// </summary>
	void OnClickStartButton(GameObject button) {
		if (isOwner) {
			LobbySystem.instance.StartGame();
		}
        else {
			Debug.Log("OnClickStartButton: ready=" + isReady);
 			isReady = !isReady;
			LobbySystem.instance.Prepare(isReady);
		}
	}
	
	void OnClickLeaveButton(GameObject button) {
        LobbySystem.instance.LeaveRoom();
	}
	
	void OnClickSkillChangeButton(GameObject button) {
        UserData.instance.battletype = UserData.BattleType.RTPVP;
        GameObject levelselectskillpanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LevelSelectSkillPanel,true);
		LevelSelectSkillPanel levelselectskillpanelscript = levelselectskillpanel.GetComponent<LevelSelectSkillPanel>();
		levelselectskillpanelscript.SetCloseCallback (()=>{
		});
	}
	
	void OnClickForceQuitButton(GameObject button) {
		// The parent slot name follows the Player1 to Player4 pattern, so the text after the sixth
		// character is the slot number. For example, "Player3" gives "3", and 3 minus 1 is member
		// index 2.
		int id = int.Parse(button.transform.parent.name.Substring(6))-1;
		Debug.Log("Kick player : " + id);
		LobbySystem.instance.KickPlayer(id);
	}
    /// <summary>
    /// The id argument is not kept; the owner flag set here is overwritten by the next
    /// RoomProfileDidUpdate for the local member.
    /// </summary>
    public void SetRoomInfo(int id, bool bOwner ,bool isAutoMatch) {
        isOwner = bOwner;
        UserData.instance.autoMatchMode = isAutoMatch;
    }
	
	void UpdateUIForAutoMode() {
        // This check runs only when an update arrives, so the timeout fires on the first update
        // after 1000 seconds have passed since OnEnable.
        if (waittime > 1000f) {
            LeaveRoom();
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("PVP_AUTOMATCH_TIMEOUT"));
            return;
        }
        GameObjectVisitor.FindChild(gameObject,"RoomID").GetComponent<UILabel>().text = string.Empty;
		GameObjectVisitor.FindChild(gameObject,"Name_room").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("PVP_AUTOMATCH");
		Debug.Log(roomDescriptor.profile.level);
		GameObjectVisitor.FindChild(gameObject,"RoomPwdBack").SetActive(false);
		GameObjectVisitor.FindChild(gameObject,"MapBack").SetActive(false);
		
		// Counts the non-null entries so the spinner reset below can tell when the membership has
		// changed.
		int memberCount = 0;
		foreach (Lobby.RoomMemberDescriptor roomMemberDescriptor in roomDescriptor.memberList) {
			if(roomMemberDescriptor!=null)
				memberCount++;
		}
		
		GameObject PlayerGroup = GameObjectVisitor.FindChild(gameObject,"PlayerGroup");
		// Slots are filled by member index 0 to 3 through GetRoomMemberByIndex, not by list order,
		// so an index with no member shows the waiting spinner.
		for (int i=0; i<4; i++)
		{
			Lobby.RoomMemberDescriptor roomMemberDescriptor = GetRoomMemberByIndex(i);
			GameObject playerslot = GameObjectVisitor.FindChild(PlayerGroup,"Player"+(i+1));
			
			string nickName;
			bool bready= false;
			int level = 0;
			int viplevel = 0;
			int scoregroup = -1;
			if (roomMemberDescriptor != null)
			{
				nickName =roomMemberDescriptor.profile.nickName;
				// In auto-match every present member is shown as ready, and all per-slot buttons
				// stay hidden.
				bready = true;
				level = roomMemberDescriptor.profile.userLevel;
				viplevel = roomMemberDescriptor.profile.vipLevel;
				// Integer division puts five pvpgroup values on each sprite. For example, pvpgroup
				// 12 gives 12/5 = 2 and the sprite "pvpgroup2". An empty slot keeps -1 and gets
				// "pvpgroup-1".
				scoregroup = roomMemberDescriptor.profile.pvpgroup/5;
				string path = ConfigManager.instance.GetCardConfigByID(roomMemberDescriptor.profile.icon).frontanimation;
				AssetManager.instance.LoadLWFCharacterAssets(path,GameObjectVisitor.FindChild(playerslot,"Texture"));
			}
			else 
			{
				nickName=string.Empty;
				GameObjectVisitor.RemoveAllChildren(GameObjectVisitor.FindChild(playerslot,"Texture"));
			}
			GameObjectVisitor.FindChild(playerslot,"Name").GetComponent<UILabel>().text = nickName;
			GameObjectVisitor.FindChild(playerslot,"ForceQuitBtn").SetActive(false);
			GameObjectVisitor.FindChild(playerslot,"BeReadyBtn").SetActive(false);
			GameObjectVisitor.FindChild(playerslot,"OwnerIcon").SetActive(false);
			GameObjectVisitor.FindChild(playerslot,"SkillChangeBtn").SetActive(false);
			GameObjectVisitor.FindChild(playerslot,"Ready").SetActive(bready);
			GameObjectVisitor.FindChild(playerslot,"pvpgroup").GetComponent<UISprite>().spriteName = "pvpgroup"+scoregroup;
			
			GameObject WaitingObject = GameObjectVisitor.FindChild(playerslot,"Wait");
			WaitingObject.SetActive(!bready);
            // Restarting only on the redraw where the count changed keeps spinners running
            // smoothly through updates with the same members.
            if (WaitingObject.activeSelf && memberCount!=lastmembercount) {
                GameObjectVisitor.FindChild(WaitingObject, "Sprite").GetComponentInChildren<TweenRotation>().ResetToBeginning();
            }
			
			GameObject scoreObject = GameObjectVisitor.FindChild(playerslot,"automatch");
			scoreObject.SetActive(bready);
			if (scoreObject.activeSelf)
			{
				// scoreObject is active only when bready, and bready is set only for a present
				// member, so roomMemberDescriptor is non-null here.
				GameObjectVisitor.FindChild(scoreObject,"pvpscore").GetComponent<UILabel>().text = roomMemberDescriptor.profile.pvpscore.ToString();
			}
			
			GameObject levelLabel = GameObjectVisitor.FindChild(playerslot, "PlayerLevel");
			// A level of 0 marks an empty slot, so the label is hidden, though its text is still
			// written.
			levelLabel.SetActive(level > 0);
			levelLabel.GetComponent<UILabel>().text = level.ToString();
			GameObject vipLabel = GameObjectVisitor.FindChild(playerslot, "VipLv");
			vipLabel.SetActive(viplevel > 0);
			vipLabel.GetComponent<UILabel>().text = "vip "+viplevel.ToString();
		}
		lastmembercount = memberCount;
	}
	
	void UpdateUIForRoomMode () {
        GameObjectVisitor.FindChild(gameObject,"RoomID").GetComponent<UILabel>().text = roomDescriptor.profile.roomId.ToString();
        GameObjectVisitor.FindChild(gameObject,"Name_room").GetComponent<UILabel>().text = roomDescriptor.profile.roomName;
		GameObjectVisitor.FindChild(gameObject,"RoomPwdBack").SetActive(true);
		GameObjectVisitor.FindChild(gameObject,"MapBack").SetActive(true);
		GameObjectVisitor.FindChild(gameObject,"MapLabel").GetComponent<UILabel>().text = roomDescriptor.profile.roomMap;
		GameObjectVisitor.FindChild(gameObject,"RoomPwdLabel").GetComponent<UILabel>().text = string.IsNullOrEmpty(roomDescriptor.profile.password)?string.Empty:"***";
		GameObjectVisitor.FindChild(gameObject,"RoomDifficultyIcon").GetComponent<UISprite>().spriteName = "text_difficulty"+((int)roomDescriptor.profile.level);
		GameObjectVisitor.FindChild(gameObject,"ChangeSetting").SetActive(isOwner);
		GameObject PlayerGroup = GameObjectVisitor.FindChild(gameObject,"PlayerGroup");
		
        // Starts true and ANDs in the ready flag of every non-moderator. The owner's own flag is
        // skipped, so a room holding only the owner can start.
        bool bCanStart = true;
		
		int memberCount = 0;
		foreach (Lobby.RoomMemberDescriptor roomMemberDescriptor in roomDescriptor.memberList) {
			if(roomMemberDescriptor.roomMemberMode != Lobby.RoomMemberMode.RMM_MODERATOR) {
				bCanStart &= roomMemberDescriptor.isReady;
			}
			if(roomMemberDescriptor!=null)
				memberCount++;
		}

        for (int i=0; i<4; i++)
		{
			Lobby.RoomMemberDescriptor roomMemberDescriptor = GetRoomMemberByIndex(i);
			GameObject playerslot = GameObjectVisitor.FindChild(PlayerGroup,"Player"+(i+1));
			
			string nickName;
			bool bready= false;
			bool bOwner = false;
			// True only for the local player's slot, which alone gets the ready/start and skill
			// buttons.
			bool bMec = i==myslot;
			int level = 0;
			int viplevel = 0;
			int scoregroup = -1;
			if (roomMemberDescriptor != null)
			{
				nickName =roomMemberDescriptor.profile.nickName;
				bready = true;
				bOwner = roomMemberDescriptor.roomMemberMode == Lobby.RoomMemberMode.RMM_MODERATOR;
				level = roomMemberDescriptor.profile.userLevel;
				viplevel = roomMemberDescriptor.profile.vipLevel;
				scoregroup = roomMemberDescriptor.profile.pvpgroup/5;
				string path = ConfigManager.instance.GetCardConfigByID(roomMemberDescriptor.profile.icon).frontanimation;
				AssetManager.instance.LoadLWFCharacterAssets(path,GameObjectVisitor.FindChild(playerslot,"Texture"));
			}
			else 
			{
				nickName=string.Empty;
				GameObjectVisitor.RemoveAllChildren(GameObjectVisitor.FindChild(playerslot,"Texture"));
			}
			GameObjectVisitor.FindChild(playerslot,"Name").GetComponent<UILabel>().text = nickName;
			// The kick button appears on occupied slots other than the player's own, and only when
			// the local player owns the room.
			GameObjectVisitor.FindChild(playerslot,"ForceQuitBtn").SetActive(isOwner && bready && !bMec);
			GameObjectVisitor.FindChild(playerslot,"OwnerIcon").SetActive(bOwner);
			GameObjectVisitor.FindChild(playerslot,"SkillChangeBtn").SetActive(bMec);
			// The moderator always shows as ready, and the others show their own flag. Because &&
			// stops at false, bready keeps empty slots from reading the null descriptor.
			GameObjectVisitor.FindChild(playerslot,"Ready").SetActive(bready && (roomMemberDescriptor.isReady || bOwner));
			GameObjectVisitor.FindChild(playerslot,"automatch").SetActive(false);
			GameObjectVisitor.FindChild(playerslot,"pvpgroup").GetComponent<UISprite>().spriteName = "pvpgroup"+scoregroup;
			
			GameObject WaitingObject = GameObjectVisitor.FindChild(playerslot,"Wait");
			WaitingObject.SetActive(!bready);
            if (WaitingObject.activeSelf && memberCount!=lastmembercount) {
                GameObjectVisitor.FindChild(WaitingObject, "Sprite").GetComponentInChildren<TweenRotation>().ResetToBeginning();
            }
			
			GameObject ReadyButton = GameObjectVisitor.FindChild(playerslot,"BeReadyBtn");
			ReadyButton.SetActive(bMec);
			if (ReadyButton.activeSelf)
			{
				string stringkey = string.Empty;
				if (isOwner)
				{
					stringkey = ConfigManager.instance.GetMessageByKey("PVP_START");
					
					GameObjectVisitor.FindChild(playerslot,"BeReadyBtn").GetComponent<UIButton>().isEnabled = bCanStart;
				}
				else
				{
					// The label follows the member's ready flag from the server snapshot, not the
					// cached isReady that clicks toggle.
					string keyname = roomMemberDescriptor.isReady? "PVP_CANCLE":"PVP_READY";
					stringkey = ConfigManager.instance.GetMessageByKey(keyname);
					GameObjectVisitor.FindChild(playerslot,"BeReadyBtn").GetComponent<UIButton>().isEnabled = true;
				}
				GameObjectVisitor.FindChild(ReadyButton,"Label").GetComponent<UILabel>().text = stringkey;
			}
			
			GameObject levelLabel = GameObjectVisitor.FindChild(playerslot, "PlayerLevel");
			levelLabel.SetActive(level > 0);
			levelLabel.GetComponent<UILabel>().text = level.ToString();
			GameObject vipLabel = GameObjectVisitor.FindChild(playerslot, "VipLv");
			vipLabel.SetActive(viplevel > 0);
			vipLabel.GetComponent<UILabel>().text = "vip "+viplevel.ToString();
		}
		lastmembercount = memberCount;
 	}
	
	/// <summary>
	/// Linear search of memberList by each entry's index field. Returns null when no snapshot is
	/// held or no member has that index.
	/// </summary>
	Lobby.RoomMemberDescriptor GetRoomMemberByIndex(int index)
	{
		if(roomDescriptor !=null)
		{
			foreach (Lobby.RoomMemberDescriptor roomMemberDescriptor in roomDescriptor.memberList) {
				if(roomMemberDescriptor.index==index)
				{
					return roomMemberDescriptor;
				}
			}
		}
		
		return null;
	}
	
	void OnClickChangeSettingButton(GameObject button)
	{
		GameObject panel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CreateRoomPanel, true);
		CreateRoomPanel controller = panel.GetComponent<CreateRoomPanel>();

		Lobby.RoomProfileDescriptor profile = roomDescriptor.profile;
		if (profile == null)
			return;

		controller.SetInfo(ConfigManager.instance.GetMessageByKey("PVP_CHANGEROOM"), profile.roomName, (int)profile.level, profile.roomMap, profile.password);
		controller.SetConfirmCallBack((name, level, map, password) => {
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CreateRoomPanel, false);
			// Compares the dialog's values with the profile captured when it opened. A request is
			// sent only on a change, and its result comes back as RoomProfileDidChanged.
			bool bNothingChanged = (name == profile.roomName && level == (int)profile.level && map.ToString() == profile.roomMap && password == profile.password);
			if (!bNothingChanged)
				LobbySystem.instance.ChangeRoomProfile(name, map.ToString(), level, password);
		});
	}

    /// <summary>
    /// Activates CountdownPanel first, since the animation cannot play on an inactive object, then
    /// restarts it from the beginning.
    /// </summary>
    public void PlayCountDownAnimation()
    {
        GameObject countdown = GameObjectVisitor.FindChild(gameObject,"CountdownPanel");
        countdown.SetActive(true);
        UIHelper.ResetAndPlayAnimation(countdown, true, false, true);
    }
}
