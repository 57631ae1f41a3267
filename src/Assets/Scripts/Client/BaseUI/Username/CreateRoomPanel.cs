/*
 * Dialog for setting up a PVP room: name, password, difficulty 1 to 3, and a map chosen from eight
 * per difficulty. SetInfo fills the fields and builds or refreshes the map grid; choosing a
 * difficulty selects that list's first map, and clicking a map item moves the selection marker.
 * Confirm reads the fields and passes name, level, map and key to the stored callback once, then
 * clears it, so SetConfirmCallBack must be called again before another confirm does anything.
 */
using System;
using UnityEngine;

public class CreateRoomPanel : MonoBehaviour {
    
    /// <summary>
    /// Each array holds eight map IDs; grid items are named after them, and the name drives both
    /// the texture path and the selection lookup.
    /// </summary>
    private string[] easylevels = new string[] { "2-3", "2-9", "3-9", "4-5", "3-3", "2-4", "2-10", "5-1" };
    private string[] normallevels = new string[] { "4-6", "3-4", "2-5", "4-9", "3-10", "4-7", "5-4", "5-5" };
    private string[] hardlevels = new string[] { "3-5", "2-6", "4-10", "5-8", "4-8", "3-6", "5-9", "5-10" };

    private Action<string,int,string,string> comfirmcallback;

    /// <summary>
    /// Selected map ID, compared with item names to show each item's Sel marker.
    /// </summary>
    public string curmap = string.Empty;

    void Start()
    {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_CloseCreateRoom")).onClick = OnCloseCreateRoom;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_ConfirmCreateRoom")).onClick = OnClickCreateRoom;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Level1")).onClick = OnClickLevel;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Level2")).onClick = OnClickLevel;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Level3")).onClick = OnClickLevel;
    }

    void Update()
    {
    }

    public void SetInfo(string title, string roomname, int level, string map, string password)
    {
        GameObjectVisitor.FindChild(gameObject, "Title").GetComponent<UILabel>().text = title;
        GameObjectVisitor.FindChild(gameObject, "Text_Input_RoomName").GetComponent<UIInput>().value = roomname;
        GameObjectVisitor.FindChild(gameObject, "Text_Input_RoomKey").GetComponent<UIInput>().value = password;
        for (int i = 1; i < 4; i++)
        {
            // Only the toggle matching level is turned on; a level outside 1 to 3 leaves all off
            // and the grid untouched.
            GameObjectVisitor.FindChild(gameObject, "Level" + i).GetComponent<UIToggle>().value = i == level ? true : false;
        }
        // An empty map defaults to "2-3", the first easy map.
        curmap = map != string.Empty ? map : "2-3";
        switch (level)
        {
            case 1:
                UpdateRoomLevel(easylevels);
                break;
            case 2:
                UpdateRoomLevel(normallevels);
                break;
            case 3:
                UpdateRoomLevel(hardlevels);
                break;
        }
    }
    
    public void SetConfirmCallBack(Action<string,int,string,string> callback)
    {
        comfirmcallback = callback;
    }

    void OnCloseCreateRoom(GameObject go)
    {
       MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CreateRoomPanel, false);
    }

    void OnClickCreateRoom(GameObject go)
    {
       if (comfirmcallback == null) return;
       GameObject CreateRoomPanel = GameObjectVisitor.FindChild(gameObject, "CreateRoomPanel");
       string RoomName = GameObjectVisitor.FindChild(gameObject, "Text_Input_RoomName").GetComponent<UIInput>().value;
       string Key = GameObjectVisitor.FindChild(gameObject, "Text_Input_RoomKey").GetComponent<UIInput>().value;
       int level = 1;
       // The first toggle that is on wins; if none is on, level stays 1.
       for (int i = 1; i < 4; i++)
       {
           if (GameObjectVisitor.FindChild(gameObject, "Level" + i).GetComponent<UIToggle>().value)
           {
               level = i;
               break;
           }
       }
       comfirmcallback(RoomName, level, curmap, Key);
       // Cleared so a second click cannot fire the callback again.
       comfirmcallback = null;
    }

    void InitRoomLevel(string[] levels)
    {
        UIGrid grid = GameObjectVisitor.FindChild(gameObject, "Grid").GetComponent<UIGrid>();
        // Builds exactly eight items, matching the length of each map array.
        for (int i = 0; i < 8; i++)
        {
            GameObject levelitem = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/RoomLevelItem"));
			grid.AddChild(levelitem.transform);
            levelitem.transform.localScale = Vector3.one;
            levelitem.name = levels[i];
            // Each item's texture is loaded from "Images/PVPRoomImage/" plus its map ID.
            UIHelper.LoadTextureFromBytes("Images/PVPRoomImage/" + levelitem.name, levelitem);
            GameObjectVisitor.FindChild(levelitem, "Sel").SetActive(curmap== levels[i]);
            UIEventListener.Get(levelitem).onClick = OnClickLevelItem;
        }
        grid.Reposition();
        grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    void UpdateRoomLevel(string[] levels)
    {
        UIGrid grid = GameObjectVisitor.FindChild(gameObject, "Grid").GetComponent<UIGrid>();
        BetterList<Transform> items = grid.GetChildList();
        // The first call builds the grid; later calls rename and retexture the existing items in
        // place by index.
        if (items == null || items.size == 0)
        {
            InitRoomLevel(levels);
        }
        else
        {
            for (int i = 0; i < levels.Length; i++)
            {
                GameObject levelitem = items[i].gameObject;
                levelitem.name = levels[i];
                UIHelper.LoadTextureFromBytes("Images/PVPRoomImage/" + levels[i], levelitem);
                GameObjectVisitor.FindChild(levelitem, "Sel").SetActive(curmap == levels[i]);
            }
        }
    }

    void OnClickLevelItem(GameObject item)
    {
        UIGrid grid = GameObjectVisitor.FindChild(gameObject, "Grid").GetComponent<UIGrid>();
        // Turns off the first child of the previously selected item, then turns on the same child
        // of the clicked one.
        if (curmap != string.Empty)
        {
            MonoBehaviourVisitor.FindChild(grid, curmap).transform.GetChild(0).gameObject.SetActive(false);
        }
        curmap = item.name;
        MonoBehaviourVisitor.FindChild(grid, curmap).transform.GetChild(0).gameObject.SetActive(true);
    }

    void OnClickLevel(GameObject button)
    {
        string levelname = button.name;
        if (levelname == "Level1")
        {
            // The difficulty's first map is selected before the refresh so its Sel marker shows.
            curmap = easylevels[0];
            UpdateRoomLevel(easylevels);
        }
        else if (levelname == "Level2")
        {
            curmap = normallevels[0];
            UpdateRoomLevel(normallevels);
        }
        else
        {
            // Any button other than Level1 and Level2 selects the hard list.
            curmap = hardlevels[0];
            UpdateRoomLevel(hardlevels);
        }
    }
    
}
