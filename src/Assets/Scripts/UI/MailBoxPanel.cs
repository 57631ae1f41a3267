/*
 * Shows the player's mail in a panel. On enable it posts a get-mail request, deserializes the JSON
 * reply (an object keyed by mail id) into mails and rebuilds the grid of rows, reusing existing
 * children and creating more from a prefab as needed. Clicking a row selects it, fills the detail
 * group according to the mail's type and redraws the list so the highlight moves. The get and
 * delete buttons both post a read-mail request for the selected id; the reply updates the user's
 * resources and inventory and replaces the mail list, and only the get button then opens a confirm
 * panel listing the reward items.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;


/// <summary>
/// Mail record filled from JSON. The type value picks the detail view in OnClickMailItem: 0, 1 and
/// 2 go to the three Show methods. content is parsed as a JSON object of string pairs.
/// </summary>
public class PELVELIAMailInfo
{
    public int type;
    public string title;
    public string description;
    public string date;
    public string content;
}

public class MailBoxPanel : BasePanel
{
    public UIAtlas uiAtlas;
    public UIAtlas iconAtlas;
    /// <summary>
    /// Keyed by mail id; the same id is stored as a row's name and in selectid.
    /// </summary>
    private Dictionary<string,PELVELIAMailInfo> mails = new Dictionary<string,PELVELIAMailInfo>();
    
    /// <summary>
    /// Empty means nothing is selected, and OnClickGetButton then returns without a request.
    /// </summary>
    private string selectid = string.Empty;
	private GameObject scrollView;
    private UIGrid grid;
    private GameObject getbutton;
    private GameObject deletebutton;
    private GameObject mailgroup;
	/// <summary>
	/// Number of rows drawn by the last UpdateItems; it sets the lower limit for scrolling down.
	/// </summary>
	private int ciShu;
	/// <summary>
	/// Scroll step offset: 0 at the top, and negative after scrolling down.
	/// </summary>
	private int _index;
    // Use this for initialization
    void Start ()
    {
        getbutton = GameObjectVisitor.FindChild(gameObject,"GetButton");
        deletebutton = GameObjectVisitor.FindChild(gameObject,"DeleteButton");
        mailgroup = GameObjectVisitor.FindChild(gameObject,"MailGroup");
        mailgroup.SetActive(false);
		scrollView = GameObjectVisitor.FindChild (gameObject, "ScrollView");
        UIEventListener.Get(getbutton).onClick = OnClickGetButton;
        // The delete button shares the get handler, which compares its button argument only when
        // deciding whether to show the confirm panel.
        UIEventListener.Get(deletebutton).onClick = OnClickGetButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"CloseButton")).onClick = OnClickCloseButton;
        grid = GameObjectVisitor.FindChild(gameObject,"MailGrid").GetComponent<UIGrid>();

		UIEventListener.Get (GameObjectVisitor.FindChild(gameObject, "Btn_shang").gameObject).onClick = this.scrollviewShang;
		UIEventListener.Get (GameObjectVisitor.FindChild(gameObject, "Btn_xia").gameObject).onClick = this.scrollviewXia;
    }

	private void scrollviewShang(GameObject go){
		// The top is _index 0, so scrolling up stops there.
		if (_index >= 0) {
			return;
		}
		_index++;
		// The target y is -_index * 240, so an _index of -2 springs the view to y 480 at strength
		// 5.
		SpringPanel.Begin (this.scrollView.gameObject, new Vector3 (-60, -_index * 240, 0), 5);
	}

	private void scrollviewXia(GameObject go){
		// The limit is -(ciShu - 4). With 7 mails that is -3, so three steps down are allowed.
		// With 4 or fewer mails the limit is 0 or more, so this returns at once.
		if (_index <= -(ciShu - 4)) {
			return;
		}
		_index--;
		SpringPanel.Begin (this.scrollView.gameObject, new Vector3 (-60, -_index * 240, 0), 5);
	}

	void OnDisable()
	{
		// The row count is cleared while hidden; UpdateItems sets it again once the list is
		// redrawn.
		ciShu = 0;
	}
    private void Update()
    {
        // Escape or the back key closes the panel, unless UserData reports the FTUE is running.
        if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK) )
        {
            if( UserData.instance.IsInFTUE() )
                return;
            OnClickCloseButton(null);
        }
    }
    
    private void OnEnable()
    {
        // mailgroup is still null when OnEnable runs before Start on the first activation, so this
        // reset only runs on later enables.
        if(mailgroup != null)
        {
            mailgroup.SetActive(false);
            selectid = string.Empty;
            mails.Clear();
            ClearItems();
        }
        // The button is looked up by name because the getbutton field is not yet set on the first
        // enable.
        GameObjectVisitor.FindChild(gameObject,"GetButton").SetActive(false);
        
        var param = new ActionParamGetMail();
        NetClient.instance.Post<string>(param,(success,ret)=>
        {
            if( success != 0 )
                return;
            
            // A reply of two characters or fewer, such as "{}", is treated as no mail.
            if( ret.Length > 2)
            {
                mails = JsonReader.Deserialize<Dictionary<string,PELVELIAMailInfo>>(ret);
                UpdateItems();
            }
            else
            {
                mails.Clear();
                ClearItems();
            }
        });
    }
    
    private void OnClickCloseButton(GameObject button)
	{
        UIAudioManagement.Instance.PlayFX_close();
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel,true);
	}
    
    private void ClearItems()
    {
        // Rows are hidden, not destroyed, so UpdateItems can reuse them.
        var grids = grid.GetChildList();
        foreach (var item in grids)
        {
            item.gameObject.SetActive(false);
        }        
    }
    
    private void UpdateItems()
    {
		ciShu = 0;
		var grids = grid.GetChildList();
        int count = 0;
        // Keys are walked from last to first in the dictionary's enumeration order, so the first
        // row holds the last key.
        var keylist =new List<string>( mails.Keys );
        for(int i=keylist.Count-1;i>=0;--i)
        {
            GameObject item = null;
			
			ciShu++;
            // Existing children are reused by position. Only new rows from the MailItem prefab get
            // the click listener, since reused rows already have it.
            if( count < grids.size )
            {
                item = grids[count].gameObject;
                item.SetActive(true);
            }
            else
            {
                item = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/MailItem"));
                grid.AddChild(item.transform,count);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                UIEventListener.Get(item).onClick = OnClickMailItem;
            }
            
            var key = keylist[i];
            var mail = mails[key];
            if( mail.type == 1 )
            {
                GameObjectVisitor.FindChild(item,"Title").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("MAIL_LADDERREWRAD_TITLE") ;
            }
            else
                GameObjectVisitor.FindChild(item,"Title").GetComponent<UILabel>().text = mail.title   ;
            GameObjectVisitor.FindChild(item,"Time").GetComponent<UILabel>().text = mail.date    ;
            // The row name carries the mail id back to OnClickMailItem.
            item.name = key;           
            bool select = (selectid == key);
            GameObjectVisitor.FindChild(item,"Select").SetActive(select);
            // A row is highlighted only when its key matches selectid.
            item.GetComponent<UISprite>().spriteName = select?"back_itemSelected":"back_itemCommon";
            
            count += 1;
        }
        // With 5 existing children and 3 mails, children 3 and 4 are hidden here.
        for(;count<grids.size;++count)
        {//disappear all unused items.
            grids[count].gameObject.SetActive(false);
        }
    }
    
    private void OnClickMailItem(GameObject item)
    {
        // The selected id comes from the clicked row's name. UpdateItems at the end redraws the
        // rows so the highlight follows.
        selectid = item.name ;
        mailgroup.SetActive(true);
        var info = mails[selectid];
        switch(info.type)
        {
        case 0:
            ShowSystemMailInfo(info);
            break;
        case 1:
            ShowLadderRewardInfo(info);
            break;
        case 2:
            ShowGiftInfo(info);
            break;
        }
        // Type 0 mails get only the delete button; the other types get only the get button.
        deletebutton.SetActive( info.type == 0 );
        getbutton.SetActive(info.type != 0);
		if (info.type != 0) {
			SimulatedMouse.instance.setZuoBiao(getbutton.transform.position);
		}
        UpdateItems();
    }
    
    private void ShowSystemMailInfo(PELVELIAMailInfo info)
    {
        GameObjectVisitor.FindChild(mailgroup,"MailTitle").GetComponent<UILabel>().text = info.title;
        GameObjectVisitor.FindChild(mailgroup,"MailContent").GetComponent<UILabel>().text = info.description;
        
        // System mails show none of the four item slots.
        for( int i=1;i<=4;++i)
            GameObjectVisitor.FindChild(mailgroup,"Item"+i.ToString()).SetActive(false);
    }
    
    private void ShowLadderRewardInfo(PELVELIAMailInfo info)
    {
        GameObjectVisitor.FindChild(mailgroup,"MailTitle").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("MAIL_LADDERREWRAD_TITLE");
        GameObjectVisitor.FindChild(mailgroup,"MailContent").GetComponent<UILabel>().text = string.Format(ConfigManager.instance.GetMessageByKey("MAIL_LADDERREWARD_CONTENT"),info.description);
        GameObjectVisitor.FindChild(mailgroup,"ItemGroup").SetActive(true);
        
        // Reward pairs fill slots Item1 to Item4 in enumeration order. Each pair's value is shown
        // as the slot label.
        var itemlist = JsonReader.Deserialize < Dictionary<string,string> > (info.content);
        int count = 1;
        foreach(var item in itemlist)
        {
            // Pairs beyond the fourth are ignored. All four slots are already active at this
            // point, so returning early leaves none to hide.
            if( count > 4)
                return;
            var itembox = GameObjectVisitor.FindChild(mailgroup,"Item"+count.ToString());
            itembox.SetActive(true);
            var icon = itembox.GetComponent<UISprite>();
            // Keys found in icondict use a sprite from uiAtlas. Any other key is parsed as an
            // integer item id and takes its configured icon from iconAtlas; a non-numeric key
            // makes int.Parse throw.
            if( ConfigManager.instance.icondict.ContainsKey(item.Key) == true)
            {
                icon.atlas = this.uiAtlas;
                icon.spriteName = ConfigManager.instance.icondict[item.Key];
            }
            else
            {
                icon.atlas = this.iconAtlas;
                var itemconfig = ConfigManager.instance.GetItemConfigByItemID(int.Parse(item.Key));
                icon.spriteName = itemconfig.icon ;
            }
            itembox.transform.GetChild(0).GetComponent<UILabel>().text = item.Value;
            count += 1;
        }
        // Unused slots are hidden: with 2 pairs, Item3 and Item4 are turned off.
        for(; count<=4; ++count)
            GameObjectVisitor.FindChild(mailgroup,"Item"+count.ToString()).SetActive(false);
    }
    
    private void ShowGiftInfo(PELVELIAMailInfo info)
    {
        GameObjectVisitor.FindChild(mailgroup,"MailTitle").GetComponent<UILabel>().text = info.title;
        GameObjectVisitor.FindChild(mailgroup,"MailContent").GetComponent<UILabel>().text = info.description;
        
        var itemlist = JsonReader.Deserialize < Dictionary<string,string> > (info.content);
        // Unlike the ladder view, the whole item group is hidden when the gift has no items.
        GameObjectVisitor.FindChild(mailgroup,"ItemGroup").SetActive( itemlist.Count > 0 );
        if( itemlist.Count == 0 )
            return;
        int count = 1;
        foreach(var item in itemlist)
        {
            if( count > 4)
                return;
            var itembox = GameObjectVisitor.FindChild(mailgroup,"Item"+count.ToString());
            itembox.SetActive(true);
            var icon = itembox.GetComponent<UISprite>();
			if( ConfigManager.instance.icondict.ContainsKey(item.Key) == true)
			{
				icon.atlas = this.uiAtlas;
				icon.spriteName = ConfigManager.instance.icondict[item.Key];
			}
			else
			{
				icon.atlas = this.iconAtlas;
				var itemconfig = ConfigManager.instance.GetItemConfigByItemID(int.Parse(item.Key));
				icon.spriteName = itemconfig.icon ;
			}
            itembox.transform.GetChild(0).GetComponent<UILabel>().text = item.Value;
            count += 1;
        }
        for(; count<=4; ++count)
            GameObjectVisitor.FindChild(mailgroup,"Item"+count.ToString()).SetActive(false);
    }
    
    private void OnClickGetButton(GameObject button)
    {
        if( selectid.Length == 0)
            return;
        var param = new ActionParamReadMail();
        param.id = selectid;
        NetClient.instance.Post<PELVELIAUserBlob>(param,(success,ret)=>
        {
            if( success != 0 )
                return;
			// The reward JSON is read before mails is replaced by the reply below, which may no
			// longer contain this id.
			string rewardItem = mails[selectid].content;
			var userdata = UserData.instance;
			// Resource fields are applied only when positive. Reputation, devotion and warrior
			// coin are assigned directly instead of through UpdateData, while the notice type is
			// applied on every successful reply.
			if( ret.coin > 0)
				userdata.UpdateData(UserData.UpdateType.Coin,ret.coin,true);
			if( ret.skillpoint > 0 )
				userdata.UpdateData(UserData.UpdateType.SkillPoint,ret.skillpoint,true);
			if( ret.gem > 0 )
				userdata.UpdateData(UserData.UpdateType.Gem,ret.gem,true);
			if( ret.energy > 0)
				userdata.UpdateData(UserData.UpdateType.Energy,ret.energy,true);
			if( ret.reputation > 0 )
				userdata.reputation = ret.reputation;
			if( ret.devotion > 0f )
				userdata.devotion = ret.devotion;
			if( ret.warriorcoin > 0)
				userdata.warriorcoin = ret.warriorcoin;
			if( ret.inventory.Length > 0 )
				userdata.UpdateData(UserData.UpdateType.Inventory,ret.inventory);
			userdata.UpdateData(UserData.UpdateType.NoticeType,ret.noticetype,true);
			
            // The same two-character empty check as in OnEnable decides between redrawing and
            // clearing the list.
            if( ret.mail.Length > 2)
            {
                mails = JsonReader.Deserialize<Dictionary<string,PELVELIAMailInfo>>(ret.mail);
                UpdateItems();
            }
            else
            {
                mails.Clear();
                ClearItems();
            }
            
            // The detail group and both buttons are hidden after either button's request succeeds.
            mailgroup.SetActive(false);
            deletebutton.SetActive(false);
            getbutton.SetActive(false);
            // Only the get button leads on to the confirm panel with the captured rewards.
            if( button == getbutton )
                ShowItemConfirmPanel(rewardItem);
        });
    }
	
	private void ShowItemConfirmPanel(string content)
	{
		// The confirm panel's dictionary is cleared, so it holds only this mail's pairs before
		// UpdateData redraws it.
		var itemlist = JsonReader.Deserialize < Dictionary<string,string> >(content);
		var panel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ItemConfirmPanel,true);
        var confirmpanel = panel.GetComponent<ItemConfirmPanel>();
        confirmpanel.dict.Clear();
        foreach(var item in itemlist)
            confirmpanel.dict.Add(item.Key,item.Value);
        
        confirmpanel.UpdateData();
	}
}
