/*
 * Shop page that shows three character cards at a time, paged with the Left and Right buttons.
 * Card ids start at 2: slot i on page p shows card p*3 + i + 2, and slots past the total card
 * count are hidden. A buy button asks for confirmation, checks gems and posts a purchase. On
 * success it updates gems, the card list and the advanced level list, then marks the slot as
 * bought. Pressing a skill or clicking a character picture opens CharacterPanel at that card. In
 * each case the slot number is read from the last character of an object's name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

public class ShopCharacter : MonoBehaviour {
	
	int selcharacter;
	int curprice;
	
	int curpage;
	int maxpage;
	int maxid;
	
	AudioSource charactervoice;
	
	/// <summary>
	/// The three slot roots are filled in Start; UpdateCurPage returns early while slot 0 is unset,
	/// since OnEnable can run before Start.
	/// </summary>
	GameObject[] characteritemlist = new GameObject[3];

	// Use this for initialization
	void Start () {
		 UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Left")).onClick = OnClickLeft;
		 UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Right")).onClick = OnClickRight;
		 charactervoice = gameObject.GetComponent<AudioSource>();
		 
		 int cardcount = ConfigManager.instance.GetTotalCountOfCard();
		 maxid = cardcount;
		 // With 10 cards this gives ceil(9/3) = 3 pages; page 2 shows ids 8, 9 and 10. With 8
		 // cards page 2 still exists and only id 8 is shown.
		 maxpage = (int)Mathf.Ceil((cardcount-1)/3f);
		 for(int i=0;i<3;i++)
		 {
		 	GameObject item = GameObjectVisitor.FindChild(gameObject, "ShopCharacterItem"+i);
		 	GameObject itembuy = GameObjectVisitor.FindChild(item, "Button"+i);
		 	GameObject itemskill = GameObjectVisitor.FindChild(item, "Skill"+i);
		 	
		 	UIEventListener.Get(itemskill).onPress = OnPressSpecialSkill;
		 	UIEventListener.Get(itembuy).onClick = OnClickBuyCharacter;
		 	characteritemlist[i] = item;
		 }
		 
		 UpdateCurPage();
		
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void OnEnable()
	{
		UpdateCurPage();
	}
	
	void OnDisable()
	{
	}
	
	void OnPressSpecialSkill (GameObject button, bool ispress)
	{
		string name = button.name;
		int i = int.Parse(name.Substring(name.Length-1));
		// For example, Skill1 on page 2 maps to card 1 + 6 + 2 = 9.
		int cardid = i + curpage * 3 + 2;
		
		GameObject panel = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.CharacterPanel,true);
		panel.GetComponentInChildren<CharacterListHandler>().SetCard(cardid);
	}
	
	void OnClickBuyCharacter (GameObject button)
	{
		ConfigManager cfgmanager = ConfigManager.instance;
		string name = button.name;
		int i = int.Parse(name.Substring(name.Length-1));
		selcharacter = i + curpage * 3 + 2;
		PELVELIACardConfig iteminfo = cfgmanager.GetCardConfigByID(selcharacter);
		curprice = iteminfo.price;
		
		string message = string.Format(ConfigManager.instance.GetMessageByKey("IFBUYCHARACTER"), curprice);
		
		MainUIManager.instance.ShowCustomMessageBox(message,delegate {
			
			
			UserData userdata = UserData.instance;
			
			// The gem check runs only after confirmation, against the price captured when the
			// button was clicked.
			if(userdata.gem < curprice) {
				MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem);
				return;
			}
			
			ActionParamPurchaseCharacter param = new ActionParamPurchaseCharacter();
			param.character = selcharacter;
			
			NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret) {
				if (status != 0)
				{
					return;
				}
				userdata.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
				userdata.cardlist = new System.Collections.Generic.List<int>(JsonReader.Deserialize<int[]>(ret.cardlist));
				userdata.advancedlevellist = new System.Collections.Generic.List<int>(JsonReader.Deserialize<int[]>(ret.advancedlevellist));
				
				// Uses param.character because selcharacter is set to -1 right after posting. For
				// example, card 9 on page 2 maps to slot 9 - 2 - 6 = 1. If the page has changed so
				// that the card is not on it, the slot is left as is.
				int cindex = param.character -2- curpage*3;
				if(cindex < 0 || cindex >= characteritemlist.Length) {
					return;
				}
				GameObject item = GameObjectVisitor.FindChild(gameObject, "ShopCharacterItem"+cindex);
			 	GameObjectVisitor.FindChild(item, "Button"+cindex).SetActive(false);
			 	GameObjectVisitor.FindChild(item, "Buy"+cindex).SetActive(true);
				GameObjectVisitor.FindChild(item, "Button"+cindex).GetComponent<BoxCollider>().enabled = false;
			});
			selcharacter = -1;
		},string.Empty,true);
	}
	
	void UpdateCurPage()
	{
		if(characteritemlist[0] == null) {
			return;
		}
		
		for(int i=0;i<3;i++)
		{
			int index = curpage*3+i+2;
			// Ids above maxid have no card, so the slot is hidden.
			if(index > maxid) {
				characteritemlist[i].SetActive(false);
			}
			else
				UpdateItem(characteritemlist[i], index, i);
		}
	}
	
	void UpdateItem(GameObject item, int cardid, int index)
	{
		item.SetActive(true);
		ConfigManager cfgmanager = ConfigManager.instance;
		PELVELIACardConfig iteminfo = cfgmanager.GetCardConfigByID(cardid);
		GameObjectVisitor.FindChild(item, "CharacterStar").GetComponent<UISprite>().spriteName = "character_star_"+iteminfo.star;
		// Bought state comes from UserData.cardlist. A bought card hides its buy button, disables
		// its collider and shows the Buy marker instead.
		bool boughtstate = UserData.instance.cardlist.Contains(cardid);
		GameObject gobuy = GameObjectVisitor.FindChild(item, "Button"+index);
	 	gobuy.SetActive(!boughtstate);
	 	GameObjectVisitor.FindChild(item, "Buy"+index).SetActive(boughtstate);
	 	
		gobuy.GetComponent<BoxCollider>().enabled = (boughtstate==false);
		if(boughtstate==false)
		{
			GameObject labelprice = GameObjectVisitor.FindChild(gobuy, "Label");
			labelprice.SetActive(true);
			labelprice.GetComponent<UILabel>().text = iteminfo.price.ToString();
		}else{
			GameObjectVisitor.FindChild(gobuy, "Label").SetActive(false);
		}
		
		GameObjectVisitor.FindChild(item, "CharacterName").GetComponent<UILabel>().text = iteminfo.name;
		GameObject texture = GameObjectVisitor.FindChild(item, "Texture");
		AssetManager.instance.LoadLWFCharacterAssets(iteminfo.frontanimation, texture);
		
		UIEventListener.Get(texture).onClick = OnClickCharacter;
	}
	
	void OnClickLeft (GameObject button)
	{
		curpage--;
		// Clamps at the first page.
		if(curpage <= 0) {
			curpage = 0;
		}
		UpdateCurPage();
	} 
	
	void OnClickRight (GameObject button)
	{
		curpage++;
		// Clamps at the last page, maxpage - 1.
		if(curpage >= maxpage) {
			curpage = maxpage-1;
		}
		UpdateCurPage();
	}
	
	void OnClickCharacter (GameObject go)
	{
		
		// The texture sits under its slot root, so the slot number comes from the parent's name.
		string name = go.transform.parent.name;
		int i = int.Parse(name.Substring(name.Length-1));
		int cardid = i + curpage * 3 + 2;
		
		GameObject panel = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.CharacterPanel,true);
		panel.GetComponentInChildren<CharacterListHandler>().SetCard(cardid);
	}
	
}
