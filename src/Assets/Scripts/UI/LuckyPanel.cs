/*
 * Shows the items won from a treasure box and lets the player buy more. ShowTreasureItem takes the
 * server's item dictionary and the box field. It picks the one-, ten- or six-slot layout from the
 * item count, fills and hides each slot, then starts the box animation. After two seconds
 * TreasureAnimationFinished removes the box and starts the ItemAnimation coroutine, which reveals
 * the slots one by one and shows the buttons at the end. The Once and Ten buttons check the coin
 * or gem balance, post a purchase, update UserData from the reply and pass the new items back into
 * ShowTreasureItem, so every purchase repeats the same cycle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;


public class LuckyPanel : BasePanel
{
    /// <summary>
    /// Glow effect played behind a highlighted item; its finish callback, set in Start, hides it
    /// again.
    /// </summary>
    public EffectAnimationObject glow;
    /// <summary>
    /// Parent of the item slots; it stays hidden while the box animation plays and reappears when
    /// that animation finishes.
    /// </summary>
    public GameObject content;
    /// <summary>
    /// Once/Ten/Commit buttons; hidden during the whole reveal and shown again only after the last
    /// item has been revealed.
    /// </summary>
    public GameObject buttongroup;
    public GameObject lightanimation;
    
    /// <summary>
    /// Box type of the last shown result. ShowTreasureItem sets it, and both purchase buttons read
    /// it to choose price, currency and request, so ShowTreasureItem must run before the buttons
    /// mean anything.
    /// </summary>
    private ActionParamPurchaseTreasureBox.Field currentfield;
    /// <summary>
    /// Slots filled by FillUpItem, in reveal order; kept parallel to highlightlist, index for
    /// index.
    /// </summary>
    private List<GameObject> giftitemlist = new List<GameObject>();
    /// <summary>
    /// 1 where the slot at the same index in giftitemlist should get the rare reveal, otherwise 0.
    /// ItemAnimation sets an entry back to 0 once its glow has played.
    /// </summary>
    private List<int> highlightlist = new List<int>();  
    /// <summary>
    /// Scale a normal item is snapped to when it is revealed.
    /// </summary>
    private Vector3 finalscale = new Vector3(1.4f,1.4f,1.4f);
    private GameObject treasureani;
    /// <summary>
    /// Index of the slot ItemAnimation is revealing; only the normal branch advances it.
    /// </summary>
    private int curanistep;
    
    void Start()
    {
        // The Commit button only closes the panel.
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CommitButton")).onClick = OnClickCloseButton ;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "OnceButton")).onClick = onClickTreasureOnce;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TenButton")).onClick = onClickTreasureTentimes;
        // Hides the glow object when its animation ends, so the next highlighted item can turn it
        // on again.
        glow.finishcallback = GlowAnimationFinished;
    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnEnable()
    {   
		// Moves the simulated pointer to the Once button's local position every time the panel is
		// shown.
		SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "OnceButton").transform.localPosition);
	}
        
    private void PlayTreasureAnimation()
    {
        GameObject shadow = GameObjectVisitor.FindChild(gameObject,"Shadow");

        // The prefab path is built from the field's enum name, so each box field needs a matching
        // "UI/treasureani_" asset. The instance is parented under Shadow, and its render queue
        // follows the Shadow sprite.
        treasureani = GameObject.Instantiate( AssetManager.instance.LoadAsset ("UI/treasureani_"+currentfield.ToString()) );
        treasureani.GetComponent<RenderQueueManipulator>().reference = shadow.GetComponent<UISprite>();
        GameObject_Hierarchy.ChangeParent(treasureani,shadow,false);
        treasureani.transform.localPosition = Vector3.zero;
        treasureani.transform.localScale = 640f*Vector3.one;
        // Both delays start at the same moment: the light effect appears at 1.3 s, and the box is
        // removed and items begin revealing at 2.0 s.
        DelayExecute.Perform(2.0f, TreasureAnimationFinished);
        // Hides everything from the previous result while the box animation plays.
        glow.gameObject.SetActive(false);
        content.SetActive(false);
		buttongroup.SetActive(false);
        lightanimation.SetActive(false);
        DelayExecute.Perform(1.3f,() =>
        {
            lightanimation.SetActive(true);
            var lighttween = lightanimation.GetComponent<TweenScale>();
            // Rewinds the tween so the light scales up from its start value on every opening, not
            // just the first.
            lighttween.ResetToBeginning();
            lighttween.PlayForward();
        });
        
    }
    
    void TreasureAnimationFinished()
    {
        // The box instance is destroyed and the reference cleared, so the next
        // PlayTreasureAnimation creates a new one.
        GameObject.Destroy(treasureani);
        treasureani = null;
        content.SetActive(true);
        StartCoroutine(ItemAnimation());
    }

    IEnumerator ItemAnimation()
    {
        curanistep = 0;

        // Walks the slots in reveal order. A highlighted slot is visited twice: first for the glow
        // and scale tween (1.5 s), then, with its flag cleared, through the normal path. For
        // example, flags [0,1] take 0.3 + 1.5 + 0.3 = 2.1 s before the buttons appear.
        while(curanistep < giftitemlist.Count)
        {
            giftitemlist[curanistep].SetActive(true);
            if(highlightlist[curanistep] == 1)
            {
                glow.gameObject.SetActive(true);
                glow.StartAnimation();
                // Clearing the flag without advancing curanistep makes the next loop pass treat
                // this same slot as normal.
                highlightlist[curanistep] = 0;
                UIAudioManagement.Instance.PlayFX_getrare();
                
                var tween = giftitemlist[curanistep].GetComponent<TweenPosition>();
                tween.ResetToBeginning();
                // The position tween is rewound and disabled so only the scale tween moves the
                // item during the rare reveal.
                tween.enabled = false;
                
                var scale = giftitemlist[curanistep].GetComponent<TweenScale>();
                scale.ResetToBeginning();
                scale.enabled = true;
                
                yield return new WaitForSeconds(1.5f);
            }
            else
            {
                // Sets the final size directly and turns off the scale tween, so the position
                // tween alone animates the slot.
                giftitemlist[curanistep].transform.localScale = finalscale;
                UIAudioManagement.Instance.PlayFX_getnormal();

                var scale = giftitemlist[curanistep].GetComponent<TweenScale>();
                scale.enabled = false;
                var tween = giftitemlist[curanistep].GetComponent<TweenPosition>();
                tween.enabled = true;
                tween.ResetToBeginning();
                tween.PlayForward();
                curanistep += 1;                
                yield return new WaitForSeconds(0.3f);
                
            }
        }
        // Buttons return only after every slot has been revealed.
        buttongroup.SetActive(true);
    }
    
    void GlowAnimationFinished()
    {
        glow.gameObject.SetActive(false);
    }
    
	void OnClickCloseButton(GameObject button)
	{
		MainUIManager.instance.ShowPanel (MainUIManager.PanelName.LuckyPanel,false);
        UIAudioManagement.Instance.PlayFX_mainbutton();
	}
    
    /// <summary>
    /// Checks the single-open price for the current box. If the balance is short, it shows the
    /// matching buy prompt and closes this panel; otherwise it posts the purchase. On success the
    /// reply updates the balance and inventory, and its additionalvalue JSON becomes the new item
    /// dictionary shown by ShowTreasureItem.
    /// </summary>
    void onClickTreasureOnce(GameObject button)
    {
        UserData userdata = UserData.instance;
        if( currentfield == ActionParamPurchaseTreasureBox.Field.bronze)
        {
            // Sets the cost display to the single-open price before the request is sent.
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon").GetComponent<UISprite>().spriteName = "icon_coin";
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon"),"Label").GetComponent<UILabel>().text = "10000";
            
            var param = new ActionParamPurchaseTreasureBox();
            param.field = currentfield ;
            // Balance check before any request is sent: 10000 coins per bronze open.
            if(userdata.coin < 10000)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyCoin);    
				MainUIManager.instance.ShowPanel (MainUIManager.PanelName.LuckyPanel,false);
                return;
            }
            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post<PELVELIAUserBlob>(param,(status,ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                // The loading indicator is hidden first, so a failed request leaves the panel as
                // it was, with no change to data or display.
                if( status != 0)
                    return;
                userdata.UpdateData(UserData.UpdateType.Coin,ret.coin,true);
                userdata.UpdateData(UserData.UpdateType.Inventory,ret.inventory);
                var itemlist = JsonReader.Deserialize< Dictionary<string,int> >(ret.additionalvalue) ;
                ShowTreasureItem(itemlist,param.field);
            });
        }
        else if( currentfield == ActionParamPurchaseTreasureBox.Field.silver)
        {
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon").GetComponent<UISprite>().spriteName = "icon_gem";
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon"),"Label").GetComponent<UILabel>().text = "268";

            var param = new ActionParamPurchaseTreasureBox();
            param.field = currentfield ;
            // Silver costs 268 gems per single open.
            if(userdata.gem < 268)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem);
				MainUIManager.instance.ShowPanel (MainUIManager.PanelName.LuckyPanel,false);
                return;
            }
            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post<PELVELIAUserBlob>(param,(status,ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if( status != 0)
                    return;
                userdata.UpdateData(UserData.UpdateType.Gem,ret.gem,true);
                userdata.UpdateData(UserData.UpdateType.Inventory,ret.inventory);
                var itemlist = JsonReader.Deserialize< Dictionary<string,int> >(ret.additionalvalue) ;
                ShowTreasureItem(itemlist,param.field);
            });
        }
		else if( currentfield == ActionParamPurchaseTreasureBox.Field.golden)
		{
			// Golden boxes use a separate request type that carries no field. The callback passes
			// golden explicitly to ShowTreasureItem.
			var param = new ActionParamPurchaseGoldenBox();
			// A golden open costs 300 gems.
			if(userdata.gem < 300)
			{
				MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem);
				MainUIManager.instance.ShowPanel (MainUIManager.PanelName.LuckyPanel,false);
				return;
			}
			MainUIManager.instance.ShowIndicatorPanel(true);
			NetClient.instance.Post<PELVELIAUserBlob>(param,(status,ret) =>
			                                     {
				MainUIManager.instance.ShowIndicatorPanel(false);
				if( status != 0)
					return;
				userdata.UpdateData(UserData.UpdateType.Gem,ret.gem,true);
				userdata.UpdateData(UserData.UpdateType.Inventory,ret.inventory);
				var itemlist = JsonReader.Deserialize< Dictionary<string,int> >(ret.additionalvalue) ;
				ShowTreasureItem(itemlist,ActionParamPurchaseTreasureBox.Field.golden);
			});
		}
        // Played after a request is started, or after no branch matched; every early return above
        // skips it.
        UIAudioManagement.Instance.PlayFX_opentreasurebox();
    }
    
    /// <summary>
    /// Buys ten at once. Bronze needs 90000 coins and silver 2488 gems; no balance check runs for
    /// other fields. The request carries currentfield, and on success the reply's coin (bronze) or
    /// gem (anything else) balance is written back.
    /// </summary>
    void onClickTreasureTentimes(GameObject button)
    {
        
        var userdata = UserData.instance;
        if( currentfield == ActionParamPurchaseTreasureBox.Field.bronze)
        {
            if(userdata.coin < 90000)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyCoin);
				MainUIManager.instance.ShowPanel (MainUIManager.PanelName.LuckyPanel,false);
                return;
            }
        }
        else if( currentfield == ActionParamPurchaseTreasureBox.Field.silver)
        {
           if(userdata.gem < 2488)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem);
				MainUIManager.instance.ShowPanel (MainUIManager.PanelName.LuckyPanel,false);
                return;
            }
        }
        MainUIManager.instance.ShowIndicatorPanel(true);
        var param = new ActionParamPurchaseTreasureBoxTentimes();
        param.field = currentfield ;
        NetClient.instance.Post<PELVELIAUserBlob>(param,(status,ret) =>
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if( status != 0)
                return;
            if(param.field == ActionParamPurchaseTreasureBox.Field.bronze)
            {
                userdata.UpdateData(UserData.UpdateType.Coin,ret.coin,true);
            }
            else
                userdata.UpdateData(UserData.UpdateType.Gem,ret.gem,true);
            userdata.UpdateData(UserData.UpdateType.Inventory,ret.inventory);
            var itemlist = JsonReader.Deserialize< Dictionary<string,int> >(ret.additionalvalue) ;
            ShowTreasureItem(itemlist,param.field);
        });
        UIAudioManagement.Instance.PlayFX_opentreasurebox();
    }
    
    /// <summary>
    /// The item count selects the layout: 1 uses GroupOne and the Once button, 10 uses GroupTen and
    /// the Ten button, and 6 uses GroupGolden and the Once button. Any other count hides every
    /// group and both buy buttons.
    /// </summary>
    public void ShowTreasureItem(	Dictionary< string ,int > itemlist,ActionParamPurchaseTreasureBox.Field field )
    {
        currentfield = field;
        int count = itemlist.Count;
        
        GameObjectVisitor.FindChild(gameObject,"OnceButton").SetActive( count == 1 || count == 6 );   
        GameObjectVisitor.FindChild(gameObject,"TenButton").SetActive( count == 10 ); 
        
        GameObjectVisitor.FindChild(gameObject,"GroupOne").SetActive(count == 1);
		GameObjectVisitor.FindChild(gameObject,"GroupTen").SetActive(count == 10);
		GameObjectVisitor.FindChild(gameObject,"GroupGolden").SetActive(count == 6);
        
        GameObjectVisitor.FindChild(gameObject,"CostGroup").SetActive(true);
        // Shows the price of the next purchase: the ten-open price by default, replaced by the
        // single-open price when one item was shown. For example, bronze with count 1 shows 10000
        // and with count 10 shows 90000.
        if( currentfield == ActionParamPurchaseTreasureBox.Field.bronze)
        {
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon").GetComponent<UISprite>().spriteName = "icon_coin";
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon"),"Label").GetComponent<UILabel>().text = "90000";
            if( count == 1)
                GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon"),"Label").GetComponent<UILabel>().text = "10000";
        }
        else if( currentfield == ActionParamPurchaseTreasureBox.Field.silver)
        {
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon").GetComponent<UISprite>().spriteName = "icon_gem";
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon"),"Label").GetComponent<UILabel>().text = "2488";
            if( count == 1)
                GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon"),"Label").GetComponent<UILabel>().text = "268";
        }
		else if( currentfield == ActionParamPurchaseTreasureBox.Field.golden)
		{
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon").GetComponent<UISprite>().spriteName = "icon_gem";
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"CostGroup"),"CostIcon"),"Label").GetComponent<UILabel>().text = "300";
		}
        
        // Both lists are rebuilt from scratch for every result, so ItemAnimation reveals only the
        // current items.
        giftitemlist.Clear();
        highlightlist.Clear();
        if( count == 1)
        {
            var enumerator = itemlist.GetEnumerator();
            enumerator.MoveNext();
            var kvp = enumerator.Current;
            var gameobject = GameObjectVisitor.FindChild(gameObject,"GiftItem");
            // The single slot always shows 1 as its quantity, whatever value the dictionary holds.
            FillUpItem(gameobject,kvp.Key,1);
        }
        else if( count == 10)
        {
            int giftcount = 1;
            var keylist = new List<string>( itemlist.Keys );
            // Shuffling the keys places the results into slots GiftItem1 to GiftItem10 in random
            // order.
            ShuffleList(ref keylist);
            foreach(var key in keylist)
            {
                var gameobject = GameObjectVisitor.FindChild(gameObject,"GiftItem"+giftcount.ToString());
                FillUpItem(gameobject,key, itemlist[key] );
                giftcount += 1;
            }
        }
		else if( count == 6)
		{
			int giftcount = 1;
			var keylist = new List<string>( itemlist.Keys );
			ShuffleList(ref keylist);
			foreach(var key in keylist)
			{
				// Golden results fill slots GoldenItem1 to GoldenItem6.
				var gameobject = GameObjectVisitor.FindChild(gameObject,"GoldenItem"+giftcount.ToString());
				FillUpItem(gameobject,key, itemlist[key] );
				giftcount += 1;
			}
		}
        
        PlayTreasureAnimation();
    }
    
    /// <summary>
    /// Fills one slot from the item config and records it for the reveal. The slot is then hidden;
    /// ItemAnimation will show it.
    /// </summary>
    private void FillUpItem(GameObject giftitem,string itemid,int number)
    {
        var itemconfig = ConfigManager.instance.GetItemConfigByInventoryKey(itemid);
        
        var sprite = GameObjectVisitor.FindChild(giftitem,"icon");
        // The icon prefab is added only the first time a slot is used; later calls just update the
        // existing one.
        if( sprite.transform.childCount == 0 )
            UIHelper.AddIconPrefab(sprite, true);
        UIHelper.UpdateIconPrefab(sprite,itemconfig.icon, itemconfig.IsFragment(),itemconfig.IsSkillTicket(),itemconfig.quality);        
        GameObjectVisitor.FindChild(giftitem,"number").GetComponent<UILabel>().text = number.ToString();
        GameObjectVisitor.FindChild(giftitem,"Label").GetComponent<UILabel>().text = itemconfig.name.ToString();
        // An item whose config has playani equal to 1 gets the highlight and the rare reveal.
        bool playanimation = (itemconfig.playani==1);
        
        var highlight = GameObjectVisitor.FindChild(giftitem,"highlight");
        var highlighttween = highlight.GetComponent<TweenScale>();
        // The highlight tween is restarted before the highlight is shown or hidden, so a shown
        // highlight always plays from its start.
        highlighttween.ResetToBeginning();
        highlighttween.PlayForward();
        highlight.SetActive(playanimation);
        giftitem.SetActive(false);
        giftitemlist.Add(giftitem);
        highlightlist.Add(playanimation?1:0);
    }
    
    /// <summary>
    /// Shuffles in place by swapping each position i with a random index from i up to the last
    /// index; Unity's integer Random.Range excludes its upper bound. For 3 keys, i=0 picks from
    /// 0–2, i=1 from 1–2, and i=2 swaps with itself.
    /// </summary>
    private void ShuffleList(ref List<string> keys)
    {
       for(int i=0;i<keys.Count;++i)
        {
            string current = keys[i] ;
            
            int next = UnityEngine.Random.Range(i,keys.Count);
            keys[i] = keys[next];
            keys[next] = current;            
        }
    }
}
