/*
 * Shows a title and a block of rule text, and hides itself through MainUIManager when its close
 * button is pressed.
 */
using UnityEngine;

public class GameRulePanel : MonoBehaviour {
	// Use this for initialization
	void Start () {
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "GRCloseBtn")).onClick = Close;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetTitleAndRule(string title, string rule) {
		GameObjectVisitor.FindChild(this.gameObject, "Title").GetComponent<UILabel>().text = title;
		// Turns each literal backslash-n pair in the text into a blank line.
		rule = rule.Replace("\\n","\n\n");
		GameObjectVisitor.FindChild(this.gameObject, "RuleLabel").GetComponent<UILabel>().text = rule;
	}
	
	void Close(GameObject button) {
		MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GameRulePanel,false);
	}
}
