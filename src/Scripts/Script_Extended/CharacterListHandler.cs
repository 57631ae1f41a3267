/*
 * Shows four selectable character entries in a scroll grid, reusing InventoryPanel's item
 * machinery. UpdateItemDict supplies the keys "1" to "4", and refreshItem turns each key into a
 * named item. It marks the equipped one, turns on the toggle matching cardid, sets its head icon
 * and hooks its click. A click or the default selection passes cardid to the callback registered
 * with SetCallBack. SetCard and OnClickSelectCharacter rebuild the list through UpdateItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class CharacterListHandler : InventoryPanel
{
    UIToggle currentToggle;
    private UserData userdata;
    private int cardid;

    void Awake(){
        scrollView = GameObjectVisitor.FindChild(this.gameObject, "ScrollView").GetComponent<UIScrollView>();
        grid = MonoBehaviourVisitor.FindChild(scrollView, "Grid").GetComponent<UIGrid>();
        prefabName = "UI/CharacterSelectItem";
        userdata = UserData.instance;
    }

    void OnEnable(){
    }
    
    public void OnClickSelectCharacter() {
        UpdateItem();
    }
    Action<int> callback;
    public void SetCallBack(Action<int> callback) {
        this.callback = callback;
    }
    public void SetCard(int cardid) {
        this.cardid = cardid;
        UpdateItem();
    }
    public void CloseToggle() {
        if (currentToggle != null)
        {
            // Allowing none lets the active toggle be switched off even when it is the only one on
            // in its group.
            currentToggle.optionCanBeNone = true;
            currentToggle.value = false;
        }
    }
    /* 实现父类方法*/
    protected override void UpdateItemDict()
    {
        Dictionary<string, int> cDict = new Dictionary<string, int>();
        // Keys are "1" to "4"; the value is 1 only for the key equal to curcardindex, e.g.
        // curcardindex 2 gives {1:0, 2:1, 3:0, 4:0}.
        for (int i = 1; i < 5; i++)
        {
            if (UserData.instance.curcardindex == i)
            {
                cDict.Add(i.ToString(), 1);
            }
            else
            {
                cDict.Add(i.ToString(), 0);
            }
        }
        itemDict = cDict;
    }

    protected override void onItemClick(GameObject go)
    {
        currentToggle = go.GetComponent<UIToggle>();
        currentItem = go.name;
        // Parsing relies on refreshItem having named the item after its numeric key.
        cardid = int.Parse(go.name);
        updateItemInfo();
    }

    protected override void updateItemInfo()
    {
        if (callback != null) {
            callback(cardid);
        }
    }
    protected override void setDefaultSelectItem() {
        // Uses the last cardid from SetCard or a click, which is 0 if neither has happened.
        currentItem = cardid.ToString();
        updateItemInfo();
    }

    protected override void refreshItem(GameObject go, int index)
    {
        string cardidStr = itemDict.ElementAt(index).Key;
        go.name = cardidStr;
        //如果是装备中显示
        if (go.name == userdata.cardlist[userdata.curcardindex].ToString())
        {
            GameObjectVisitor.FindChild(go, "Icon").SetActive(true);
        }
        else
        {
            GameObjectVisitor.FindChild(go, "Icon").SetActive(false);
        }
        if (go.name == cardid.ToString())
        {
            // Kept as currentToggle so CloseToggle can later switch this selection off.
            currentToggle = go.GetComponent<UIToggle>();
            currentToggle.value = true;
        }

        //显示头像
        PELVELIACardConfig cardConfig = ConfigManager.instance.GetCardConfigByID(int.Parse(cardidStr));
        GameObjectVisitor.FindChild(go, "Headicon").GetComponent<UISprite>().spriteName = cardConfig.headicon;
        UIEventListener.Get(go).onClick = onItemClick;
    }
}
