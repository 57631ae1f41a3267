/*
 * Shows the PVP room list and sends the player into a room. While enabled, the panel subscribes to
 * room notifications and asks LobbySystem for the list every two seconds. Each RoomListDidUpdate
 * refills existing grid rows, creates extra rows from the PvpRoomItem prefab and hides any spares.
 * Joining by row click or typed ID goes through EnterRoom(int), which looks the ID up in the last
 * list, asks for a password if the room has one, and shows the busy indicator until a create, join
 * or failure notification hides it.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PVPRoomPanel : MonoBehaviour, INotificationHandler<RoomDidCreate>, INotificationHandler<RoomDidJoin>, INotificationHandler<RoomJoinDidFailed>, INotificationHandler<RoomListDidUpdate> {

	/// <summary>
	/// Last room list received. It is null until the first update, and while it is null every join
	/// by ID fails the lookup.
	/// </summary>
	private List<Lobby.RoomProfileDescriptor> roomprofilelist;
	/// <summary>
	/// Room count at the last grid layout; Reposition and ResetPosition run only when the count
	/// changes.
	/// </summary>
	private int preroomcount = 0;
    // Use this for initialization
    void Start () 
	{
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Btn_back")).onClick = OnClickBack;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Btn_QuickJoin")).onClick = OnClickQuickJoinRoom;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Btn_CreateRoom")).onClick = OnShowCreateRoomPanel;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Btn_searchRoom")).onClick = OnClickSearchRoom;
	}

	void OnEnable ()
	{
		UpdateCard();
		GlobalNC.instance.Subscribe<RoomDidCreate>(this);
		GlobalNC.instance.Subscribe<RoomDidJoin>(this);
		GlobalNC.instance.Subscribe<RoomJoinDidFailed>(this);
		GlobalNC.instance.Subscribe<RoomListDidUpdate>(this);
		// Polls at once and then every 2 seconds. CancelInvoke in OnDisable stops the polling, so
		// the list refreshes only while the panel is shown.
		InvokeRepeating("UpdateRoomList",0.0f,2f);
	}
	
	void OnDisable ()
	{
		GlobalNC.instance.Unsubscribe<RoomDidCreate>(this);
		GlobalNC.instance.Unsubscribe<RoomDidJoin>(this);
		GlobalNC.instance.Unsubscribe<RoomJoinDidFailed>(this);
		GlobalNC.instance.Unsubscribe<RoomListDidUpdate>(this);
		CancelInvoke();
	}

	void OnClickBack(GameObject go)
	{
	    MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPHallPanel,false);
	}
	void UpdateCard()
	{
		int curcardindex = UserData.instance.curcardindex;
		// curcardindex selects the card from cardlist, and that card's front animation is reloaded
		// into the portrait each time the panel is enabled.
		PELVELIACardConfig config = ConfigManager.instance.GetCardConfigByID(UserData.instance.cardlist[curcardindex]);
		AssetManager.instance.LoadLWFCharacterAssets(config.frontanimation,GameObjectVisitor.FindChild(gameObject,"Character_Protrait"));
	}
	void UpdateRoomList()
	{
		LobbySystem.instance.ListRoom();
	}
	void OnShowCreateRoomPanel(GameObject go) {
		GameObject panel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CreateRoomPanel, true);
		CreateRoomPanel controller = panel.GetComponent<CreateRoomPanel>();

		string title = ConfigManager.instance.GetMessageByKey("PVP_CREATEROOM");
		string name = UserData.instance.nickname + ConfigManager.instance.GetMessageByKey("PVP_DEFAULTROOMNAME"); ;
		// A new room defaults to level 1 with an empty map and password.
		controller.SetInfo(title, name, 1, string.Empty, string.Empty);
		controller.SetConfirmCallBack((name2, level, map, password)=>{
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CreateRoomPanel, false);
            LobbySystem.instance.CreateRoom(name2, map, password, level);
            // The indicator stays up until RoomDidCreate or RoomJoinDidFailed hides it.
            MainUIManager.instance.ShowIndicatorPanel(true);
		});
	}
	
	void OnClickQuickJoinRoom(GameObject button)
	{
            LobbySystem.instance.QuickJoinRoom();
            MainUIManager.instance.ShowIndicatorPanel(true);
	}
	
	/// <summary>
	/// A created room opens the info panel with the owner flag true; a joined room opens it with
	/// false.
	/// </summary>
	public void OnNotify (RoomDidCreate n) {
        MainUIManager.instance.ShowIndicatorPanel(false);
        EnterRoom(n.roomID, true);
	}

	public void OnNotify (RoomDidJoin n) {
        MainUIManager.instance.ShowIndicatorPanel(false);
		EnterRoom(n.roomID, false);
	}
	
	public void OnNotify (RoomJoinDidFailed n)
	{
        MainUIManager.instance.ShowIndicatorPanel(false);
		// The failure message is used as a key into the config messages, not shown as is.
		MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey(n.message));
	}
	
	public void OnNotify (RoomListDidUpdate n) {
		roomprofilelist = n.rooms;
		
		UIScrollView scrollview = GameObjectVisitor.FindChild(gameObject,"ScrollView").GetComponent<UIScrollView>();
		UIGrid grid = GameObjectVisitor.FindChild(scrollview.gameObject,"Grid").GetComponent<UIGrid>();

		// Rows are matched to rooms by position. With 3 rows and 5 rooms, rows 0 to 2 are refilled
		// and two rows are created. With 5 rows and 3 rooms, rows 3 and 4 are hidden.
		BetterList<Transform> list = grid.GetChildList();
		if (roomprofilelist == null) {
			for (int i = 0; i < list.size; i++) {
				list[i].gameObject.SetActive(false);
			}
			return;
		}
		
		int idx = 0;
		foreach (Lobby.RoomProfileDescriptor profile in roomprofilelist)
		{
			if (idx < list.size)
			{
				// update
				list[idx].gameObject.SetActive(true);
				FillupItem(list[idx].gameObject, profile);
			}
			else
			{
				// create
				GameObject prefab = AssetManager.instance.LoadAsset("UI/PvpRoomItem");
				GameObject item = GameObject.Instantiate(prefab) as GameObject;
				grid.AddChild(item.transform);
				item.SetActive(true);
				item.transform.localScale = Vector3.one;
				item.transform.localPosition = Vector3.zero;
				FillupItem(item, profile);
			}
			idx++;
		}

		for (int i = idx; i < list.size; i++) {
			list[i].gameObject.SetActive(false);
		}

		// Layout is redone only when the count changes, so refreshes with the same number of rooms
		// keep the scroll position.
		if (roomprofilelist.Count != preroomcount)
		{
			grid.Reposition();
			scrollview.ResetPosition();
			preroomcount = roomprofilelist.Count;
		}
	}
	
	void FillupItem (GameObject item, Lobby.RoomProfileDescriptor profile) 
	{
		Debug.Log("Room : " + profile.roomId
		          + " Name: " + profile.roomName
		          + "  Map: " + profile.roomMap
		          + " Level: " + profile.level
		          + " Password: " + (string.IsNullOrEmpty(profile.password) ? string.Empty : "***")
		          + " Total:" + profile.totalSlot
		          + " Current:" + profile.currentMembers
		          + " InGame:" + profile.isInGame);

		GameObjectVisitor.FindChild(item,"id").GetComponent<UILabel>().text =  profile.roomId.ToString();
		GameObjectVisitor.FindChild(item, "Name").GetComponent<UILabel>().text = profile.roomName;
		GameObjectVisitor.FindChild(item, "MapName").GetComponent<UILabel>().text = profile.roomMap;
		GameObjectVisitor.FindChild(item, "Difficulty").GetComponent<UISprite>().spriteName = "text_difficulty" + ((int)profile.level);
		GameObjectVisitor.FindChild(item, "Lock").SetActive(!string.IsNullOrEmpty(profile.password));
		GameObjectVisitor.FindChild(item, "InGame").SetActive(profile.isInGame);
		GameObjectVisitor.FindChild(item, "MemberCount").GetComponent<UILabel>().text = profile.currentMembers.ToString() + "/4";
		// Assigning onClick replaces the delegate, so refilling a reused row does not stack
		// handlers.
		UIEventListener.Get(item).onClick =  OnClickRoomItem;
	}

    /// <summary>
    /// Rooms entered from this panel are never marked as auto-match.
    /// </summary>
    void EnterRoom(int roomID, bool bOwner) {
	    GameObject pvproompanel = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPRoomInfoPanel,false);
	    pvproompanel.GetComponent<PVPRoomInfoPanel>().SetRoomInfo(roomID, bOwner, false);
    }

	/// <summary>
	/// The room ID is read back from the row's id label that FillupItem wrote.
	/// </summary>
	void OnClickRoomItem (GameObject item)
	{
		// get roomid
		int roomid = int.Parse(GameObjectVisitor.FindChild(item,"id").GetComponent<UILabel>().text);

		// enter room
		EnterRoom(roomid);
	}
	
	void OnClickSearchRoom(GameObject button)
	{
		GameObject panel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.InputMessageBox, true);
		InputMessageBox controller = panel.GetComponent<InputMessageBox>();
		controller.SetInfo("Room ID:",UIInput.InputType.Standard,(str)=>{
            int roomid;
            // Input that is not a number shows the wrong-ID tooltip without a lookup.
            if (int.TryParse(str, out roomid)) {
                EnterRoom(roomid);
            }
            else {
    		    MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("PVP_WRONGROOMID"));
            }
		});
	}

    /// <summary>
    /// Only IDs in the last polled list can be joined; any other ID gets the wrong-ID tooltip
    /// before a request is sent.
    /// </summary>
    void EnterRoom(int roomid) {
		// find roomprofile by roomid
		Lobby.RoomProfileDescriptor profile = null;
		if (roomprofilelist != null) {
			foreach (Lobby.RoomProfileDescriptor _profile in roomprofilelist) {
				if (roomid == _profile.roomId) {
					profile = _profile;
					break;
				}
			}
		}
		if (profile == null) {
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("PVP_WRONGROOMID"));
			return;
		}
		
		// enter room
		if (!string.IsNullOrEmpty(profile.password)) {
			GameObject panel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.InputMessageBox, true);
			InputMessageBox controller = panel.GetComponent<InputMessageBox>();
			// The indicator appears only after a password is entered, and the join uses the roomid
			// captured by the lambda.
			controller.SetInfo("Pwd:",UIInput.InputType.Password,(pwd)=>{
                MainUIManager.instance.ShowIndicatorPanel(true);
				LobbySystem.instance.JoinRoom(roomid, pwd);
			});
		}
		else {
            MainUIManager.instance.ShowIndicatorPanel(true);
			LobbySystem.instance.JoinRoom(roomid, string.Empty);
		}
    }
}
