/*
 * Drives the end-of-match screen. On start it wires the back and retry buttons to scene loads and
 * loads the current card's front animation into the Texture child. Each time it is enabled it
 * replays all child position, scale and alpha tweens from the beginning and decides whether retry
 * is allowed. Its two UpdateLabels overloads fill the screen from an arena result (rank, gains and
 * player list) or a dungeon result (rewards, sound and first item).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FTUEFinishPanel : MonoBehaviour
{
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "BackButton")).onClick = OnClickStartButton;	
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "AgainButton")).onClick = OnClickAgainButton;
				
		UserData userData = UserData.instance;
		// The card shown is the one at curcardindex in the player's card list.
		PELVELIACardConfig cardConfig = ConfigManager.instance.GetCardConfigByID(userData.cardlist[userData.curcardindex]);
		AssetManager.instance.LoadLWFCharacterAssets(cardConfig.frontanimation, GameObjectVisitor.FindChild(gameObject, "Texture"));
		Debug.Log("Here");
	}

	void OnClickAgainButton(GameObject go)
	{
		Application.LoadLevel("loading");
	}

	void OnClickStartButton(GameObject go)
	{
		Application.LoadLevel("ui");
	}

	void OnEnable()
	{
		// Resetting before PlayForward makes every enable restart the intro animations instead of
		// leaving them at their finished state.
		TweenPosition[] tpList = gameObject.GetComponentsInChildren<TweenPosition>();
		foreach(TweenPosition tp in tpList)
		{
			tp.ResetToBeginning();
			tp.PlayForward();
		}

		TweenScale[] tsList = gameObject.GetComponentsInChildren<TweenScale>();

		foreach(TweenScale ts in tsList)
		{
			ts.ResetToBeginning();
			ts.PlayForward();
		}

		TweenAlpha[] taList = gameObject.GetComponentsInChildren<TweenAlpha>();
		foreach(TweenAlpha ta in taList)
		{
			ta.ResetToBeginning();
			ta.PlayForward();
		}

		// Retry is disabled during the first-time tutorial and whenever CheckIfCanRestart(false)
		// fails.
		GameObjectVisitor.FindChild(gameObject, "AgainButton").GetComponent<UIButton>().isEnabled = !UserData.instance.IsInFTUE() 
																								&& UserData.instance.CheckIfCanRestart(false);

		   SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "BackButton").transform.localPosition);

	}
	
	public void UpdateLabels (JSCPVPResult result)	// arena
	{
		UserData userData = UserData.instance;
		
		//coin
		if(result.coin > 0)
		{
			// The shown value is the result total minus the player's current coin: 1500 against
			// 1200 shows 300. It is set only when the result reports a positive amount.
			GameObjectVisitor.FindChild(gameObject, "coinvalue").GetComponent<UILabel>().text = (result.coin - userData.coin).ToString();					
		}
		//skillpoint
		if(result.skillpoint > 0)
		{
			GameObjectVisitor.FindChild(gameObject, "skillpointvalue").GetComponent<UILabel>().text = (result.skillpoint - userData.skillpoint).ToString();					
		}
		
		//item
		for(int i = 1; i <= 5; ++i)
		{
			GameObjectVisitor.FindChild(gameObject, "item" + i.ToString()).SetActive(false);
		}

		// GetIndex is zero-based, so index 0 shows "No.1".
		string rankStr = "No." + (PlayerLogic.instance.GetIndex() + 1).ToString();
		GameObjectVisitor.FindChild(gameObject, "ResultLabel").GetComponent<UILabel>().text = rankStr;
		var characters = GameManager.instance.GetAllPlayers();
		for(int i = 0; i < characters.Count; ++i)
		{
			GameObjectVisitor.FindChild(gameObject, "IconNo" + (i+1).ToString()).GetComponent<UISprite>().spriteName = characters[i].icon;
			GameObjectVisitor.FindChild(gameObject, "NameNo" + (i+1).ToString()).GetComponent<UILabel>().text = characters[i].name;
		}

		// Four slots exist. With 2 players, slots 3 and 4 are hidden.
		for(int i = characters.Count; i < 4; ++i)
		{
			GameObjectVisitor.FindChild(gameObject, "IconNo" + (i+1).ToString()).SetActive(false);
			GameObjectVisitor.FindChild(gameObject, "NameNo" + (i+1).ToString()).SetActive(false);
		}
	}

	public void UpdateLabels(bool bSuccess, JSCPVEResult result)	//dungeon
	{
		// Dungeon rewards are shown directly as gains, unlike the arena overload, which subtracts
		// current totals.
		GameObjectVisitor.FindChild(gameObject, "coinvalue").GetComponent<UILabel>().text = result.coin.ToString();
		GameObjectVisitor.FindChild(gameObject, "skillpointvalue").GetComponent<UILabel>().text = result.skillpoint.ToString();
		GameObjectVisitor.FindChild(gameObject, "expvalue").GetComponent<UILabel>().text = result.exp.ToString();

		if(bSuccess == false)
		{
		  SoundManager.Instance.PlayFX_end_fail();
		}
		else
		{
		 SoundManager.Instance.PlayFX_end_flower();
		}
		if(result.itemlist != null)
		{
			GameObject item = GameObjectVisitor.FindChild(gameObject, "item");
			
			// Only the first item in the list is displayed. An empty list hides the item slot just
			// as a null list does.
			System.Collections.IEnumerator it = result.itemlist.GetEnumerator();
			bool hasItem = it.MoveNext();
			item.SetActive(hasItem);
			if(hasItem)
			{
				KeyValuePair<string, int> pair = (KeyValuePair<string, int>)(it.Current);
				
				PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(pair.Key);
				item.transform.GetChild(0).FindChild("Sprite").GetComponent<UISprite>().spriteName = config.icon;
			}
		}
		else
		{
			GameObjectVisitor.FindChild(gameObject, "item").SetActive(false);
		}
	}
}
