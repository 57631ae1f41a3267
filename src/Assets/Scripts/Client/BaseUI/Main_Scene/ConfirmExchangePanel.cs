/*
 * Fills an item-exchange confirmation dialog with the cost and its sprite, the item's icon, name,
 * description and requested count, and how many the player already owns. UpdateData stores a
 * callback; the confirm button hides the panel and then invokes it, while close only hides.
 */
using UnityEngine;
using System;

public class ConfirmExchangePanel : MonoBehaviour {

    System.Action confirmcallback;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CloseBtn")).onClick = OnClickClose;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "ConfirmBuyBtn")).onClick = OnConfirmExchage;
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void UpdateData(string spriteName, string cost, int itemid,string count, System.Action callback)
    {
        GameObject sspInfo = GameObjectVisitor.FindChild(gameObject, "SSP");
        GameObjectVisitor.FindChild(sspInfo,"Sprite").GetComponent<UISprite>().spriteName = spriteName;
        GameObjectVisitor.FindChild(sspInfo, "Cost").GetComponent<UILabel>().text = cost;

        // Kept until the next UpdateData call replaces it.
        confirmcallback = callback;

        PELVELIAItemConfig item = ConfigManager.instance.GetItemConfigByItemID(itemid);

        GameObject iconBack = GameObjectVisitor.FindChild(gameObject, "IconBack");
        GameObject iconPrefab = GameObjectVisitor.FindChild(iconBack,"Icon");
        GameObjectVisitor.FindChild(iconBack, "Count").GetComponent<UILabel>().text = count;
        // The icon prefab is added only while Icon has no children; later calls just update it.
        if (iconPrefab.transform.childCount == 0)
        {
            UIHelper.AddIconPrefab(iconPrefab, true);
        }
        UIHelper.UpdateIconPrefab(iconPrefab, item.icon, true,false,item.quality);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"IconBack"), "Name").GetComponent<UILabel>().text = item.name;
        // The owned count comes from the inventory, keyed by the item ID as a string.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "IconBack"), "LabelA"), "Number").GetComponent<UILabel>().text = UserData.instance.inventory.GetItemCount(itemid.ToString()).ToString();
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "IntroBack"), "Desc").GetComponent<UILabel>().text = item.desc;
    }

    void OnClickClose(GameObject button)
    {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConfirmExchangePanel,false);
    }

    void OnConfirmExchage(GameObject button)
    {
        // The panel is hidden before the callback runs.
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConfirmExchangePanel, false);
        if(confirmcallback!=null){
            confirmcallback();
        }
    }

}
