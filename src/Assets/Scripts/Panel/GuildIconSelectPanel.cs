/*
 * Builds a grid of 30 guild icons each time the panel is enabled and destroys them when it is
 * disabled. A "select" child marks the chosen item. Clicking an item moves that marker and passes
 * the item's name to the confirm callback. Clicking Shallow passes the current choice without
 * changing it. The callback fires at most once per SetConfirmCallBack, and currentItem survives
 * disable, so reopening keeps the earlier pick.
 */
using UnityEngine;

public class GuildIconSelectPanel : BasePanel
{
	System.Action<string> comfirmcallback;

	UIScrollView scrollView;
	UIGrid       grid;
	UIToggle[]   togglelist;

	string prefabName = "UI/GuildIconItem";
	GameObject itemPrefab;
	/// <summary>
	/// Items are named "0" to "29" and use sprites "Guild_0" to "Guild_29". That name string is
	/// what the callback receives.
	/// </summary>
	int totalItems = 30;

	string currentItem = null;//当前道具

	void Awake ()
	{
		scrollView = GameObjectVisitor.FindChild (gameObject, "ScrollView").GetComponent<UIScrollView> ();
		grid = GameObjectVisitor.FindChild (gameObject, "Grid").GetComponent<UIGrid> ();
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "Shallow")).onClick = OnClickShallow;
	}

	void OnEnable ()
	{
		UpdateItem ();

		// Collected after UpdateItem so the toggles on the freshly built items are included.
		togglelist = gameObject.GetComponentsInChildren<UIToggle> ();
		foreach (var _toggle in togglelist) {
			_toggle.optionCanBeNone = true;
		}
	}

	void OnDisable ()
	{		
		if (togglelist != null) {
			foreach (var _toggle in togglelist) {
				_toggle.optionCanBeNone = true;
				_toggle.value = false;
			}
		}
 
		// Clears the grid so the next OnEnable rebuilds it without duplicate items.
		GameObjectVisitor.RemoveAllChildren (grid.gameObject);
	}

	void UpdateItem ()
	{
		MainUIManager.instance.ShowIndicatorPanel (true);
		for (int i = 0; i < totalItems; i++) {
			// itemPrefab is overwritten on each pass and ends up holding the last instance built.
			itemPrefab = GameObject.Instantiate (AssetManager.instance.LoadAsset (prefabName));
			GameObjectVisitor.FindChild (itemPrefab, "Icon").GetComponent<UISprite> ().spriteName = "Guild_" + i;

			itemPrefab.name = i.ToString ();
			grid.AddChild (itemPrefab.transform, i);
			itemPrefab.transform.localScale = Vector3.one;
			scrollView.ResetPosition ();

			UIEventListener.Get (itemPrefab).onClick = onItemClick;

		}
		setDefaultSelectItem ();
		MainUIManager.instance.ShowIndicatorPanel (false);
	}

	void setDefaultSelectItem ()
	{
		// Falls back to "0" only when nothing was picked before.
		if (currentItem == null) {
			currentItem = "0";
		}

		updateItemInfo ();
	}

	void updateItemInfo ()
	{
		if (currentItem == null) {
			return;
		}

		// The lookup is by name, which matches the i.ToString() assigned in UpdateItem.
		GameObject ob = grid.FindChild (currentItem);

		if (ob) {
			GameObjectVisitor.FindChild (ob, "select").SetActive (true);
		}
	}

	void onItemClick (GameObject go)
	{
		// Hides the marker on the previous item before switching to the clicked one.
		GameObject ob = grid.FindChild (currentItem);

		GameObjectVisitor.FindChild (ob, "select").SetActive (false);

		currentItem = go.name;

		updateItemInfo ();

		// Once the callback has been used, later clicks only move the marker.
		if (comfirmcallback == null) {
			return;
		}
		comfirmcallback (currentItem);
		comfirmcallback = null;
	}

	public void SetConfirmCallBack (System.Action<string> callback)
	{
		comfirmcallback = callback;
	}

	void OnClickShallow (GameObject go)
	{
		if (comfirmcallback == null) {
			return;
		}
		comfirmcallback (currentItem);
		comfirmcallback = null;
	}
}
