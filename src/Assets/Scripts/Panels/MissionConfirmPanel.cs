/*
 * Shows up to three rewards for a finished quest in slots Item1..Item3 and Value1..Value3. On OK,
 * a mainline quest's completion is posted to the server. SetData fills the slots from the
 * reflected counts named in ConfigManager.icondict, then from the config's item string, and hides
 * any unused slots. SetMainLineQuestData parses an "id@progress" string. It closes the panel if
 * progress is short of the target; otherwise it fills the panel and sets mainline mode. After a
 * successful post, OK either shows the next mainline quest in the same panel or switches to
 * MainLineNextQuestPanel.
 */
using System;
using UnityEngine;

public class MissionConfirmPanel : MonoBehaviour
{
    public UIAtlas uiAtlas;
    public UIAtlas iconAtlas;
    /// <summary>
    /// Chooses what OK does. SetData clears it, and SetMainLineQuestData sets it after calling
    /// SetData, so that order must hold.
    /// </summary>
    private bool bIsMainlineQuest;
    
	// Use this for initialization
	void Start ()
    {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "OKButton")).onClick = OnClickOKButton;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Each icondict key must name a public int instance property of PELVELIABaseQuestConfig;
    /// GetProperty returns null for a missing name and the cast throws for a non-int. Zero counts
    /// are skipped. A nonzero count fills the next slot with sprite item.Value from uiAtlas and the
    /// text "X" + count.
    /// </summary>
    public void SetData(PELVELIABaseQuestConfig config) 
    {
        int index = 1;
        foreach (var item in ConfigManager.instance.icondict)
        {
            int count = (int)typeof(PELVELIABaseQuestConfig).GetProperty(item.Key, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(config, null);
            if (count == 0)
                continue;
            GameObject itemicongo = GameObjectVisitor.FindChild(gameObject, "Item" + index.ToString());
            GameObject valuego = GameObjectVisitor.FindChild(gameObject, "Value" + index.ToString());
            itemicongo.SetActive(true);
            valuego.SetActive(true);
            GameObjectVisitor.FindChild(itemicongo, "decorate").SetActive(false);
            UISprite sprite = itemicongo.GetComponent<UISprite>();
            sprite.atlas = uiAtlas;
            sprite.spriteName = item.Value;
            valuego.GetComponent<UILabel>().text = "X" + count.ToString();
            ++index;
            // Stops after the third slot, because index reaches 4.
            if (index > 3)
                break;
        }
        // config.item holds '@'-separated "itemID:count" entries. For example, "1001:2@1002:5"
        // fills two slots with icons from iconAtlas and the texts "X2" and "X5". The decorate
        // child is shown only for fragments.
        if(index <= 3 && config.item.Length > 0)
        {
            ConfigManager configmanager = ConfigManager.instance;
            string[] array = config.item.Split(new char[] { '@' });
            foreach (string item in array)
            {
                GameObject itemicongo = GameObjectVisitor.FindChild(gameObject, "Item" + index.ToString());
                GameObject valuego = GameObjectVisitor.FindChild(gameObject, "Value" + index.ToString());
                itemicongo.SetActive(true);
                valuego.SetActive(true);
                string[] intarr = item.Split(new char[] { ':' });
                UISprite sprite = itemicongo.GetComponent<UISprite>();
                sprite.atlas = iconAtlas;
                PELVELIAItemConfig itemconfig = configmanager.GetItemConfigByItemID(int.Parse(intarr[0]));
                sprite.spriteName = itemconfig.icon;
                valuego.GetComponent<UILabel>().text = "X" + intarr[1];
                GameObjectVisitor.FindChild(itemicongo, "decorate").SetActive(itemconfig.IsFragment());
                ++index;
                if (index > 3)
                    break;
            }
        }
        // Hides the unused slots. With one reward, index is 2 here, so slots 2 and 3 are hidden.
        for (; index <= 3; ++index)
        {
            GameObjectVisitor.FindChild(gameObject, "Item" + index.ToString()).SetActive(false);
            GameObjectVisitor.FindChild(gameObject, "Value" + index.ToString()).SetActive(false);
        }
        // Default title and description for a plain quest; SetMainLineQuestData then overrides
        // both.
        GameObjectVisitor.FindChild(gameObject, "Title").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("FINISH_QUEST");
        GameObjectVisitor.FindChild(gameObject, "DescriptionLabel").SetActive(true);
        bIsMainlineQuest = false;
  

        SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "OKButton").transform.position);

    }
    /// <summary>
    /// str is "questID@progress". With a targetnum of 5, "12@3" gives 3 &lt; 5, so the panel
    /// closes, while "12@5" fills and shows it.
    /// </summary>
    public void SetMainLineQuestData(string str)
    {
        string[] arr = str.Split(new char[]{'@'});
        PELVELIAMainlineQuestConfig config = ConfigManager.instance.GetMainlineQuestByID(int.Parse(arr[0]));
        if (int.Parse(arr[1]) < config.targetnum)
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.MissionConfirmPanel, false);
            return;
        }
        SetData(config);


        GameObjectVisitor.FindChild(gameObject, "Title").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("FINISH_QUEST") + " " + config.name;
        GameObjectVisitor.FindChild(gameObject, "DescriptionLabel").SetActive(false);
        bIsMainlineQuest = true;

    }

    /// <summary>
    /// For a mainline quest, the indicator is shown while the request is open, and a nonzero status
    /// closes the panel. On success the user data and quests are refreshed. If noticetype has the
    /// flag with value 4 set, the new mainlinequest string reloads this panel; otherwise the panel
    /// closes and MainLineNextQuestPanel opens.
    /// </summary>
    void OnClickOKButton(GameObject go)
    {
        if (bIsMainlineQuest)
        {
            MainUIManager.instance.ShowIndicatorPanel(true);
            ActionParamFinishMainlineQuest param = new ActionParamFinishMainlineQuest();
            NetClient.instance.Post<PELVELIAUserBlob>(param, (status, ret) =>
                {
                    MainUIManager.instance.ShowIndicatorPanel(false);
                    if (status != 0)
                    {
                        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.MissionConfirmPanel, false);
                        return;
                    }
                    UserData userdata = UserData.instance;
                    userdata.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                    userdata.quest.RefreshUserData(ret);
                    if ((userdata.noticetype & 4) != 0)
                    {
                        SetMainLineQuestData(userdata.mainlinequest);
                    }
                    else
                    {
                        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.MissionConfirmPanel, false);
                        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.MainLineNextQuestPanel, true);
                    }
                    
                });
        }
        else
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.MissionConfirmPanel, false);
        }
    }
}
