/*
 * Lets the player pick a server. SetInfo adds one row under Grid for each server, names each row
 * after its server, highlights the current server and stores the confirm callback. Clicking a row
 * moves the highlight and records it in cursel. OK hides the panel and passes cursel to the
 * callback, while Cancel only hides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectServerPanel : MonoBehaviour {
	
	private System.Action<string> confirmcallback;
	/// <summary>
	/// Name of the highlighted server, which is also the name of its row object.
	/// </summary>
	private string cursel;

	// Use this for initialization
	void Start () {
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "OKBtn")).onClick = OnClickOKButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CancleBtn")).onClick = OnClickCancleButton;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetInfo(string curserver,List<PELVELIAServerInfo> serverlist, System.Action<string> callback){
		cursel = curserver;
		GameObjectVisitor.FindChild(gameObject, "CurServerName").GetComponent<UILabel>().text = curserver;
		UIGrid grid = GameObjectVisitor.FindChild(gameObject, "Grid").GetComponent<UIGrid>();
		foreach (var item in serverlist) {
			GameObject itemobj = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/ServerinfoItem")) as GameObject;
			grid.AddChild(itemobj.transform);
			itemobj.transform.localScale = Vector3.one;
			itemobj.transform.localPosition = Vector3.zero;
			itemobj.SetActive(true);
			
			itemobj.name = item.name;
			GameObjectVisitor.FindChild(itemobj, "Name").GetComponent<UILabel>().text = item.name;
			if(item.name == curserver) {
				itemobj.GetComponent<UISprite>().spriteName = "back_itemSelected";
			}
			UIEventListener.Get(itemobj).onClick = OnClickServerItem;
		}
		confirmcallback = callback;
		
	}
	
	void OnClickOKButton (GameObject button)
	{
		gameObject.SetActive(false);
		// The panel is hidden before the callback runs, with the last selected name.
		confirmcallback(cursel);
	}
	void OnClickCancleButton (GameObject button)
	{
		gameObject.SetActive(false);
	}
	
	void OnClickServerItem (GameObject button)
	{
		// The previous row is found by the name stored in cursel, which relies on row names
		// matching server names.
		GameObjectVisitor.FindChild(gameObject,cursel).GetComponent<UISprite>().spriteName = "back_itemCommon";
		button.GetComponent<UISprite>().spriteName = "back_itemSelected";
		
		cursel = button.name;
	}
}
