/*
 * Shows a short reward popup that slides in from below and fades in when the object is enabled.
 * The caller fills dict and calls UpdateData to draw it. It closes after 2.5 seconds or on a click
 * on the Shadow child, then slides up, fades out and deactivates. The four tweens built in Awake
 * serve both paths, and bInCloseAnimation stops a second close request from restarting the exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemConfirmPanel : MonoBehaviour {	
	public UIAtlas uiAtlas;
	public UIAtlas iconAtlas;
	public Dictionary<string, string> dict = new Dictionary<string, string>();
	/// <summary>
	/// Maps currency-style reward keys to sprite names in uiAtlas; UpdateData treats any key not
	/// listed here as a numeric item id.
	/// </summary>
	Dictionary<string, string> icondict = new Dictionary<string, string>();
			
	private TweenAlpha alpha_begin;
	private TweenAlpha alpha_end;
	private TweenPosition pos_begin;
	private TweenPosition pos_end;
	/// <summary>
	/// Set while the exit animation runs, so a Shadow click and the timed close don't both start
	/// it; OnEnable clears it again.
	/// </summary>
	private bool bInCloseAnimation = false;
	// Use this for initialization
	void Awake () {
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject,"Shadow")).onClick = OnClickShadow;
		icondict.Add("exp", "icon_exp");
		icondict.Add("coin", "icon_coin");
		icondict.Add("gem", "icon_gem");
		icondict.Add("skillpoint", "icon_skillPoint");
		icondict.Add("reputation", "icon_reputation");
		icondict.Add("warriorcoin", "icon_warriorcoin");
		icondict.Add("devotion", "icon_devotion");
		icondict.Add("energy", "icon_energy");
		icondict.Add("soulstone", "icon_soulstone");
		
		alpha_begin = gameObject.AddComponent<TweenAlpha>();
		alpha_begin.from = 0f;
		alpha_begin.to = 1f;
		alpha_begin.duration = 0.3f;
		
		alpha_end = gameObject.AddComponent<TweenAlpha>();
		alpha_end.from = 1f;
		alpha_end.to = 0f;
		alpha_end.duration = 0.5f;
		
		pos_begin = gameObject.AddComponent<TweenPosition>();
		pos_begin.from = new Vector3(0f,-300f,0f);
		pos_begin.to = Vector3.zero;
		pos_begin.duration = 0.5f;
		
		pos_end = gameObject.AddComponent<TweenPosition>();
		pos_end.from = Vector3.zero;
		pos_end.to = new Vector3(0f, 300f,0f);
		pos_end.duration = 0.5f;

	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnEnable() {
		// Stops any exit tweens left from the last showing, then replays the entry tweens from
		// their start.
		pos_end.enabled = false;
		alpha_end.enabled = false;
		pos_begin.enabled = true;
		pos_begin.ResetToBeginning();
		pos_begin.PlayForward();
		alpha_begin.enabled = true;
		alpha_begin.ResetToBeginning();
		alpha_begin.PlayForward();
		// Automatic close; ClosePanel cancels this pending invoke when the panel is closed
		// earlier.
		Invoke("ClosePanel",2.5f);
		
		bInCloseAnimation = false;
	}
	
	/// <summary>
	/// Fills Item1, Item2, ... in the dict's enumeration order, then hides the remaining slots up
	/// to Item5. A key such as "exp" shows the sprite "icon_exp" with the label "X" + value, e.g.
	/// "X100".
	/// </summary>
	public void UpdateData() {
		int k=1;
		foreach(KeyValuePair<string, string> kv in dict){
			GameObject item = GameObjectVisitor.FindChild(this.gameObject, "Item" + k);
			if(icondict.ContainsKey(kv.Key)){
				UISprite sprite = item.GetComponent<UISprite>();
				item.GetComponent<UISprite>().atlas = uiAtlas;
				sprite.spriteName = icondict[kv.Key];
				GameObject iconP =GameObjectVisitor.FindChild(item, "IconPrefab");
				if(iconP != null)
					iconP.SetActive(false);
				sprite.enabled = true;
			} else {
				
				// Keys outside icondict are parsed as an int item id, and int.Parse throws on
				// anything else. The IconPrefab child is created on first use and reused
				// afterwards.
				PELVELIAItemConfig iconConfig = ConfigManager.instance.GetItemConfigByItemID(int.Parse(kv.Key));
				if(GameObjectVisitor.FindChild(item, "IconPrefab")==null)
					UIHelper.AddIconPrefab(item,false);
				GameObjectVisitor.FindChild(item, "IconPrefab").SetActive(true);
				
				item.GetComponent<UISprite>().enabled = false;
				UIHelper.UpdateIconPrefab(item,iconConfig.icon, iconConfig.IsFragment(), iconConfig.IsSkillTicket(),iconConfig.quality);
			}
			item.SetActive(true);
			GameObjectVisitor.FindChild(item,"Value").GetComponent<UILabel>().text = "X" + kv.Value;
			k ++;
		}
		for(;k<= 5; k++){
			GameObjectVisitor.FindChild(this.gameObject , "Item" + k.ToString()).SetActive(false);
		}
		UserData ud = UserData.instance;
		PELVELIACardConfig cardConfig = ConfigManager.instance.GetCardConfigByID(ud.cardlist[ud.curcardindex]);
		AssetManager.instance.LoadLWFCharacterAssets(cardConfig.frontanimation,GameObjectVisitor.FindChild(this.gameObject , "CharacterPortrait"));
		// Shifts the row left by 70 per entry: two entries give x = 420 - 140 = 280, five give 70.
		GameObjectVisitor.FindChild(this.gameObject,"ItemGroup").transform.localPosition = new Vector3(420 - dict.Count * 70,-40,0); 
	}
	void OnClickShadow(GameObject button){
		ClosePanel();
	}
	void ClosePanel(){
		if(bInCloseAnimation)
			return;
		bInCloseAnimation = true;
		CancelInvoke();
		pos_begin.enabled = false;
		alpha_begin.enabled = false;
		pos_end.enabled = true;
		pos_end.ResetToBeginning();
		pos_end.PlayForward();
		alpha_end.enabled = true;
		alpha_end.ResetToBeginning();
		alpha_end.PlayForward();
		
		// Deactivates after 0.6 seconds, just after the 0.5 second exit tweens end, so the fade
		// completes first.
		DelayExecute.Perform(0.6f,() => { 
			gameObject.SetActive(false);
		});
	}
}
