/*
 * Fills the panel's child widgets from an item config: icon sprite, name and short-description
 * labels, plus a fragment marker shown under the icon.
 */
using UnityEngine;

public class ItemInfoPanel : BasePanel {

	void Start () {
	
	}
	

	void Update () {
	
	}

	public void UpdateInfo(PELVELIAItemConfig item) {
		GameObjectVisitor.FindChild(gameObject, "Icon").GetComponent<UISprite>().spriteName = item.icon;
		// The "frag" child is looked up beneath "Icon", not the panel root; it is active only when
		// IsFragment() returns true.
		GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "Icon"), "frag").SetActive(item.IsFragment());
		GameObjectVisitor.FindChild(gameObject, "Name").GetComponent<UILabel>().text = item.name;
		GameObjectVisitor.FindChild(gameObject, "Intro").GetComponent<UILabel>().text = item.shortdesc;		
	}
}
