using UnityEngine;
using System.Collections.Generic;
using System;

public class MissionPanel : BasePanel
{
	public UIAtlas uiAtlas;
	public UIAtlas iconAtlas;
	
    private UIGrid grid;
	private UIScrollView scrollview; 
	
	private Dictionary<ItemType, UIToggle> toggledict = new Dictionary<ItemType, UIToggle>();
	
	public ItemType itemtype = ItemType.Quest;

	private int ciShu = 0;
	
	private int _index =0;

	public enum ItemType
	{
		Quest,
		Event,
	}
	
	private void Awake()
	{
		grid = GameObjectVisitor.FindChild(this.gameObject, "Grid").GetComponent<UIGrid>();
		scrollview = GameObjectVisitor.FindChild(this.gameObject, "scrollview").GetComponent<UIScrollView>();
		GameObject questmenu = GameObjectVisitor.FindChild(this.gameObject, "Tab_Event");
		UIEventListener.Get(questmenu).onClick = onClickEvent;
		GameObject eventmenu = GameObjectVisitor.FindChild(this.gameObject, "Tab_Quest");
		UIEventListener.Get(eventmenu).onClick = onClickQuest;
		
		GameObject closebutton = GameObjectVisitor.FindChild(this.gameObject, "CloseButton");
		UIEventListener.Get(closebutton).onClick = onClickCloseButton;

		toggledict.Add(ItemType.Quest, GameObjectVisitor.FindChild(this.gameObject, "Tab_Quest").GetComponent<UIToggle>());
		toggledict.Add(ItemType.Event, GameObjectVisitor.FindChild(this.gameObject, "Tab_Event").GetComponent<UIToggle>());

        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Btn_shang").gameObject).onClick = this.scrollviewShang;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Btn_xia").gameObject).onClick = this.scrollviewXia;
	}
	
	void scrollviewShang(GameObject go)
	{
		if(_index >=0)
			return;
		_index ++;
		SpringPanel.Begin(scrollview.gameObject,new Vector3(-54f,-_index*260 + 284,0),5f);
	}
	
	void scrollviewXia(GameObject go)
	{
		if(_index <= -(ciShu - 3) || ciShu <= 3)
			return;
		_index--;
		SpringPanel.Begin(scrollview.gameObject,new Vector3(-54f,-_index*260 + 284,0),5f);
	}
	
	private void Update() 
	{
#if UNITY_EDITOR
        if (Input.GetKeyUp(KeyCode.Escape))
#else
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
#endif
        {
			if (UserData.instance.IsInFTUE())
				return;

			this.onClickCloseButton(null);
		} 
	}
	
	void OnEnable()
	{
		foreach (KeyValuePair<ItemType, UIToggle> kvp in this.toggledict)
		{
			kvp.Value.optionCanBeNone = false;
			kvp.Value.value = false;
		}
		this.toggledict[this.itemtype].value = true;

        this.UpdateIndicator();
        this.RequestData();
		
		SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject, "Tab_Quest").transform.position);
	}
	
	void OnDisable()
	{
		foreach (KeyValuePair<ItemType, UIToggle> kvp in this.toggledict)
		{
			kvp.Value.optionCanBeNone = true;
			kvp.Value.value = false;
		}
		ciShu= 0;
		_index = 0;
	}

	private void onClickEvent(GameObject button)
	{
        if (UserData.instance.level < 10)
		{
            MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 10));
			this.toggledict[this.itemtype].value = true; 
			return;
		}
        if (this.itemtype == ItemType.Event)
			return;
        this.itemtype = ItemType.Event;
		this.RequestData();
	} 
	
	private void onClickQuest(GameObject button)
	{
        if (this.itemtype == ItemType.Quest)
			return;
        this.itemtype = ItemType.Quest;
		this.RequestData();
	} 

	private void UpdateEventList(Dictionary<string, int> dict)
	{
		ConfigManager cfgManager = ConfigManager.instance;
		BetterList<Transform> childList = grid.GetChildList();
		
		if (dict == null)
		{
			for (int i=0; i<childList.size; i++)
			{
				childList[i].gameObject.SetActive(false);
			} 	
			return;
		}

		int child = 0;
        int level = UserData.instance.level;

		foreach(KeyValuePair<string, int> kvp in dict)
		{
			PELVELIAEventConfig eventConfig = cfgManager.GetEventConfigByID(int.Parse(kvp.Key));
			if(eventConfig.requestlevel>level||kvp.Value<0)
				continue;
																									  
			if (child < childList.size)
			{
				childList[child].gameObject.SetActive(true);
				this.FillupItem(childList[child].gameObject, cfgManager.GetEventConfigByID(int.Parse(kvp.Key)), kvp.Value);
			}
			else
			{
				GameObject baseItem = AssetManager.instance.LoadAsset("UI/MissionContentItem");
				GameObject item = GameObject.Instantiate(baseItem);
				grid.AddChild(item.transform); 
				item.transform.localScale = Vector3.one;
				FillupItem(item, cfgManager.GetEventConfigByID(int.Parse(kvp.Key)), kvp.Value);
			}	
			ciShu++;
			child++;
			
		} 

		for (int i=child; i<childList.size; i++)
		{
			childList[i].gameObject.SetActive(false);
		} 
		
		grid.Reposition();
        scrollview.ResetPosition();
	}
	
	private void UpdateQuestList(Dictionary<string, int> dict)
	{
		ConfigManager cfgManager = ConfigManager.instance;
		BetterList<Transform> childList = grid.GetChildList();

		
		int child = 0;
        int level = UserData.instance.level;
        int levelProgress = UserData.instance.levelprogress == null ? 0 : UserData.instance.levelprogress.Length;
		
		foreach(KeyValuePair<string, int> kvp in dict)
		{
			PELVELIAQuestConfig questConfig = cfgManager.GetQuestConfigByID(int.Parse(kvp.Key));
			if (questConfig.requestlevel>level || questConfig.requestprogress>levelProgress)
				continue;
			if (child < childList.size)
			{
				childList[child].gameObject.SetActive(true);
				this.FillupItem(childList[child].gameObject, questConfig, kvp.Value);
			}
			else
			{
				GameObject item = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/MissionContentItem"));
				grid.AddChild(item.transform);
				item.transform.localScale = Vector3.one;
				FillupItem(item, questConfig, kvp.Value);
			}
			child++;
			ciShu ++;
		} 

		for (int i=child; i<childList.size; i++)
		{
			childList[i].gameObject.SetActive(false);
		} 

		grid.sorting = UIGrid.Sorting.Custom;
		grid.onCustomSort = delegate(Transform go1, Transform go2)
		{
			GameObject obj1 = GameObjectVisitor.FindChild(go1.gameObject, "GetButton");
			GameObject obj2 = GameObjectVisitor.FindChild(go2.gameObject, "GetButton");
			if (go1.gameObject.activeSelf && !go2.gameObject.activeSelf)
				return -1;
			if (!go1.gameObject.activeSelf && go2.gameObject.activeSelf)
				return 1;

			if (obj1.activeSelf && !obj2.activeSelf)
				return -1;
			if (!obj1.activeSelf && obj2.activeSelf)
				return 1;
			
			return string.Compare(go1.name, go2.name);
		};

		grid.Reposition();
        scrollview.ResetPosition();
	}
	
	private void FillupItem(GameObject item, PELVELIABaseQuestConfig config, int num)
	{
		int totalNum;
		int passedNum;
		QuestAndEvent.GetQuestValue(config.targettype, config.targetnum, num, out totalNum, out passedNum);
		
		item.name = config.id.ToString();
		
		GameObjectVisitor.FindChild(item, "MissionDescribe").GetComponent<UILabel>().text = config.description;
		GameObjectVisitor.FindChild(item, "ProgressVlaue").GetComponent<UILabel>().text = passedNum.ToString() + "/" + totalNum.ToString();
		GameObjectVisitor.FindChild(item, "MissionIcon").GetComponent<UISprite>().spriteName = config.icon;

		UIProgressBar progress = GameObjectVisitor.FindChild(item, "Progress").GetComponent<UIProgressBar>();
		progress.value = ((float)passedNum) / totalNum;
		
		GameObject gobutton = GameObjectVisitor.FindChild(item, "GoButton");
		GameObject getbutton = GameObjectVisitor.FindChild(item, "GetButton");
		if (passedNum < totalNum)
		{
			gobutton.SetActive(true);
			getbutton.SetActive(false);
			UIEventListener.Get(gobutton).onClick = ClickItemGo;
		}
		else
		{
			gobutton.SetActive(false);
			getbutton.SetActive(true);
			UIEventListener.Get(getbutton).onClick = ClickItemGet;
		}
		
		int iconIndex = 1;
		foreach (KeyValuePair<string, string> kvp in ConfigManager.instance.icondict)
		{
			int value = (int)typeof(PELVELIABaseQuestConfig).GetProperty(kvp.Key, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(config, null);
			if (value == 0)
				continue;
			GameObject icon = GameObjectVisitor.FindChild(item, string.Concat("icon", iconIndex.ToString()));
			GameObject valueText = GameObjectVisitor.FindChild(item, string.Concat("value", iconIndex.ToString()));
			icon.SetActive(true);
			valueText.SetActive(true);
			GameObjectVisitor.FindChild(icon, "decorate").SetActive(false); 
			
			UISprite iconSprite = icon.GetComponent<UISprite>();
			iconSprite.atlas = this.uiAtlas;
			iconSprite.spriteName = kvp.Value;
			valueText.GetComponent<UILabel>().text = "X" + value.ToString();
			
			iconIndex++;
		}

		if (iconIndex <= 3 && config.item.Length > 0)
		{
			ConfigManager cfgManager = ConfigManager.instance;
			string[] piece = config.item.Split('@');
			foreach (string str in piece)
			{
				GameObject icon = GameObjectVisitor.FindChild(item, string.Concat("icon", iconIndex.ToString()));
				GameObject valueText = GameObjectVisitor.FindChild(item, string.Concat("value", iconIndex.ToString()));
				icon.SetActive(true);
				valueText.SetActive(true);
				
				string[] pair = str.Split(':');
				UISprite iconSprite = icon.GetComponent<UISprite>();
				iconSprite.atlas = this.iconAtlas;
				PELVELIAItemConfig itemConfig = cfgManager.GetItemConfigByItemID(int.Parse(pair[0]));
				iconSprite.spriteName = itemConfig.icon;
				valueText.GetComponent<UILabel>().text = "X" + pair[1];
				GameObjectVisitor.FindChild(icon, "decorate").SetActive(itemConfig.IsFragment()); 
				
				iconIndex++;
				if (iconIndex > 3)
					break;
			}
		}
		
		for (; iconIndex<=3; iconIndex++)
		{
			GameObjectVisitor.FindChild(item, string.Concat("icon", iconIndex.ToString())).SetActive(false);
			GameObjectVisitor.FindChild(item, string.Concat("value", iconIndex.ToString())).SetActive(false);
		}
	} 
	
	private void ClickItemGet(GameObject button)
	{
		if (this.itemtype == ItemType.Quest)
		{
            ActionParamFinishQuest param = new ActionParamFinishQuest();
            param.questid = int.Parse(button.transform.parent.name);
            NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret)
            { 
                if (status != 0)
                    return;

				_index = 0;
                ciShu = 0;

                UserData.instance.quest.RefreshUserData(ret);
                this.UpdateIndicator();
                UserData.instance.quest.UpdateQuestData(ret.additionalvalue);
                this.UpdateQuestList(UserData.instance.quest.questdict);
                
                GameObject from = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.MissionConfirmPanel, true);
                from.GetComponent<MissionConfirmPanel>().SetData(ConfigManager.instance.GetQuestConfigByID(param.questid));
            });
		}
		else
		{
            ActionParamFinishEvent param = new ActionParamFinishEvent();
            param.eventid = int.Parse(button.transform.parent.name);
            NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret)
            { 
                if (status != 0)
                    return;
                
                _index = 0;
                ciShu = 0;
                
                UserData.instance.quest.RefreshUserData(ret);
                this.UpdateIndicator();
                UserData.instance.quest.UpdateEventData(ret.additionalvalue);
                this.UpdateEventList(UserData.instance.quest.eventdict);
                
                GameObject from = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.MissionConfirmPanel, true);
                from.GetComponent<MissionConfirmPanel>().SetData(ConfigManager.instance.GetEventConfigByID(param.eventid));
            });
		} 
	}
    
    private void ShowItemReward(PELVELIABaseQuestConfig config)
    {
        GameObject from = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ItemConfirmPanel, true);
        ItemConfirmPanel priv = from.GetComponent<ItemConfirmPanel>();
        priv.dict.Clear();
        
        int iconIndex = 1;
        foreach (KeyValuePair<string, string> kvp in ConfigManager.instance.icondict)
        {
            int value = (int)typeof(PELVELIABaseQuestConfig).GetProperty(kvp.Key, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(config, null);
            if (value == 0)
                continue; 
            
            priv.dict.Add(kvp.Key, value.ToString());
            iconIndex++;
        }
        
        if (iconIndex <= 3 && config.item.Length > 0)
        {
            ConfigManager cfgManager = ConfigManager.instance;
            string[] piece = config.item.Split('@');
            foreach (string str in piece)
            {
                string[] pair = str.Split(':');
                priv.dict.Add(pair[0], pair[1]);
                iconIndex++;
                if (iconIndex == 3)
                    break;
            }
        }
        priv.UpdateData();
    }
	
	private void ClickItemGo(GameObject button)
	{ 
        PELVELIABaseQuestConfig config;
		if (this.itemtype == ItemType.Quest)
		{
			int questid = int.Parse(button.transform.parent.name);
			config = ConfigManager.instance.GetQuestConfigByID(questid);
		}
		else
		{ 
			int eventid = int.Parse(button.transform.parent.name);
            config = ConfigManager.instance.GetEventConfigByID(eventid);
		} 
        QuestAndEvent.GoButtonLogic(config.targettype, config.targetnum, config.targetitem);
	}

	private void onClickCloseButton(GameObject button)
	{
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
		UIAudioManagement.Instance.PlayFX_close();
	}

	public void SetMissionType(ItemType value)
	{
		if (value == this.itemtype)
			return;
        this.itemtype = value;
		
		if (!this.gameObject.activeSelf)
			return;
		
		foreach (KeyValuePair<ItemType, UIToggle> kvp in this.toggledict)
		{
			if (kvp.Key == this.itemtype)
			{
				kvp.Value.value = true; 
			}
			else
			{
				kvp.Value.value = false; 
			} 
		}

		this.RequestData();
	}

	private void RequestData()
	{
		if (this.itemtype == ItemType.Quest)
		{
            UserData.instance.quest.GetQuestDataFromServer(delegate()
            {
				ciShu= 0;
				_index = 0;
                this.UpdateQuestList(UserData.instance.quest.questdict);
			});
		}
		else
		{
            UserData.instance.quest.GetEventDataFromServer(delegate()
            {
				ciShu= 0;
				_index = 0;
                this.UpdateEventList(UserData.instance.quest.eventdict);
			});
		}
	}

    private void UpdateIndicator()
    {
        UserData user = UserData.instance;
        GameObjectVisitor.FindChild(this.gameObject, "indicator_quest").SetActive((user.noticetype & 2) != 0);
        GameObjectVisitor.FindChild(this.gameObject, "indicator_event").SetActive((user.noticetype & 16) != 0);
    }
}
