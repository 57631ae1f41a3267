/*
 * Lists the player's inventory for one category in a scrolling grid, shows the selected item's
 * details and drives the sale, use and fragment-compose flows. UpdateItem rebuilds itemDict from
 * UserData and reuses the grid cells already built. When more cells are needed, CreateNewItems
 * spawns one per timer tick. Each cell is named by its inventory key, so the selection can find it
 * again. currentItem ties the grid, the detail pane and both confirm dialogs together, and after
 * each sale, use or compose the callbacks rebuild the grid and keep the selection or fall back to
 * the first item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class InventoryPanel : BasePanel {
	
	/// <summary>
	/// Maps inventory key to count for curCate and is rebuilt by UpdateItemDict; grid cell i shows
	/// the entry at ElementAt(i), so cell order follows this dictionary's enumeration order.
	/// </summary>
	protected Dictionary<string, int> itemDict = new Dictionary<string, int>();
	protected PELVELIAItemConfig.Category curCate = PELVELIAItemConfig.Category.All;
	protected UIGrid grid;
	protected UIScrollView scrollView;
	protected string prefabName = "UI/InventoryItem";		//default Prefab

	private GameObject introIcon;
	private UILabel introTitle;
	private UILabel introDesc;
	private UILabel saleCost;
	private UILabel itemAmount;
	private UILabel saleConfirmEquipAmount;
	private UILabel saleConfirmTitle;
	private UILabel saleConfirmSinglePrice;
	private UILabel saleConfirmSaleAmount;
	private UILabel useConfirmTitle;
	private UILabel useConfirmEquipAmount;
	private UILabel useConfirmUseAmount;

	
	private GameObject saleButton;
	private GameObject useButton;
	
	private GameObject inventorySaleConfirm;
		private GameObject inventoryUseConfirm;
	private GameObject shallow;
	private GameObject maxButton;
	private GameObject confirmSaleButton;
	private GameObject plusButton;
	private GameObject minusButton;
	private GameObject closeButton;
	
	private GameObject itemIntro;
	
	private GameObject ushallow;
	private GameObject confirmUseButton;
	private GameObject uPlusButton;
	private GameObject uMinusButton;

	/// <summary>
	/// Number of cells created in the grid so far; UpdateItem reuses up to this many before
	/// CreateNewItems adds more.
	/// </summary>
	protected int totalItems;
	/// <summary>
	/// Index of the next cell CreateNewItems will instantiate.
	/// </summary>
	protected int curcreateIndex;
	
	/// <summary>
	/// Inventory key of the selected item, or null for no selection; it also equals the name of
	/// that item's grid cell.
	/// </summary>
	protected string currentItem;
	
	/// <summary>
	/// Time.time when any of the four plus/minus buttons went down; on release it is compared
	/// against a 2 second hold.
	/// </summary>
	protected float startTime;
	

	private UIToggle[] togglelist;


	/// <summary>
	/// Amounts chosen in the two confirm dialogs; 0 means not chosen yet and becomes the full owned
	/// count when the dialog refreshes.
	/// </summary>
	private int saleAmount = 0;
	private int useAmount = 0;

	/// <summary>
	/// Counts refreshItem calls since the last UpdateItem or disable, i.e. cells filled;
	/// scrollviewXia uses it to bound downward steps.
	/// </summary>
	private int ciShu = 0;
	/// <summary>
	/// Scroll step of the grid: 0 at the top, negative after steps down, 280 units per step.
	/// </summary>
	private int _index;
	void Awake(){
        scrollView = GameObjectVisitor.FindChild(this.gameObject,"ScrollView").GetComponent<UIScrollView>();
        grid = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(this.gameObject, "TabContent"), "Grid").GetComponent<UIGrid>();
		
		closeButton = GameObjectVisitor.FindChild(this.gameObject,"CloseBtn");
		UIEventListener.Get(closeButton).onClick = onCloseButtonClick;
		
		itemIntro = GameObjectVisitor.FindChild(this.gameObject,"ItemIntro");
		introIcon = GameObjectVisitor.FindChild(itemIntro,"Sprite");
		UIHelper.AddIconPrefab(introIcon, true);
		introTitle = GameObjectVisitor.FindChild(itemIntro,"ItemName").GetComponent<UILabel>();
		introDesc = GameObjectVisitor.FindChild(itemIntro,"Desc").GetComponent<UILabel>();
		saleCost = GameObjectVisitor.FindChild(itemIntro,"Cost").GetComponent<UILabel>();
		itemAmount = GameObjectVisitor.FindChild(itemIntro,"Number").GetComponent<UILabel>();
		
		//button
		saleButton = GameObjectVisitor.FindChild(itemIntro,"Sale");
		UIEventListener.Get(saleButton).onClick = onSaleClick;
		useButton = GameObjectVisitor.FindChild(itemIntro,"Use");
		UIEventListener.Get(useButton).onClick = onUseClick;
		
		//saleConfirm
		inventorySaleConfirm = GameObjectVisitor.FindChild(this.gameObject,"InventorySaleConfirmPanel");
		saleConfirmTitle = GameObjectVisitor.FindChild(inventorySaleConfirm,"ISC_Str_title").GetComponent<UILabel>();
		saleConfirmSinglePrice = GameObjectVisitor.FindChild(inventorySaleConfirm,"ISC_Str_SinglePrice").GetComponent<UILabel>();
		saleConfirmEquipAmount = GameObjectVisitor.FindChild(inventorySaleConfirm,"ISC_Str_equipAmount").GetComponent<UILabel>();
		saleConfirmSaleAmount = GameObjectVisitor.FindChild(inventorySaleConfirm,"ISC_Str_saleAmount").GetComponent<UILabel>();
			
		inventoryUseConfirm = GameObjectVisitor.FindChild (this.gameObject, "InventoryUseConfirmPanel");
		useConfirmTitle = GameObjectVisitor.FindChild (inventoryUseConfirm, "IUC_Str_title").GetComponent<UILabel>();
		useConfirmEquipAmount = GameObjectVisitor.FindChild (inventoryUseConfirm, "IUC_Str_equipAmount").GetComponent<UILabel>();
		useConfirmUseAmount = GameObjectVisitor.FindChild (inventoryUseConfirm, "IUC_Str_useAmount").GetComponent<UILabel>();
		shallow = GameObjectVisitor.FindChild(inventorySaleConfirm,"Shallow");
		UIEventListener.Get(shallow).onClick = OnCloseSaleConfirmPanel;
		confirmSaleButton = GameObjectVisitor.FindChild(inventorySaleConfirm,"SaleBtn");
		UIEventListener.Get(confirmSaleButton).onClick = onConfirmSaleClick;
		plusButton = GameObjectVisitor.FindChild(inventorySaleConfirm,"PlusBtn");
		UIEventListener.Get(plusButton).onPress = onPlusPress;
		minusButton = GameObjectVisitor.FindChild (inventorySaleConfirm, "MinusBtn");
		UIEventListener.Get (minusButton).onPress = onMinusPress;
			
		ushallow = GameObjectVisitor.FindChild (inventoryUseConfirm, "Shallow");
		UIEventListener.Get (ushallow).onClick = OnCloseUseConfirmPanel;
		confirmUseButton = GameObjectVisitor.FindChild (inventoryUseConfirm, "UseBtn");
		UIEventListener.Get (confirmUseButton).onClick = onConfirmUseClick;
		uPlusButton = GameObjectVisitor.FindChild (inventoryUseConfirm, "UPlusBtn");
		UIEventListener.Get (uPlusButton).onPress = onUPlusPress;
		uMinusButton = GameObjectVisitor.FindChild (inventoryUseConfirm, "UMinusBtn");
		UIEventListener.Get (uMinusButton).onPress = onUMinusPress;
		
		togglelist = this.gameObject.GetComponentsInChildren<UIToggle>();
		// Toggles may be all off until OnEnable selects the first tab.
		foreach(UIToggle t in togglelist){
			t.optionCanBeNone = true;
		}
		UIEventListener.Get (GameObjectVisitor.FindChild (this.gameObject, "Btn_shang").gameObject).onClick 			= scrollviewShang;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Btn_xia").gameObject).onClick = scrollviewXia;
	}
	
	/// <summary>
	/// Steps one position back toward the top and does nothing at 0. The spring target y is -_index
	/// * 280 + 16, so step -1 goes to 296 and step 0 goes to 16.
	/// </summary>
	private void scrollviewShang(GameObject go){
		if(_index >= 0)return;
		_index++;
		SpringPanel.Begin(scrollView.gameObject, new Vector3(-43f, -_index * 280 + 16 , 0) ,5f);
	}
	
	private void scrollviewXia(GameObject go){
		// Stops when ciShu is 3 or less, or when _index is already below 3 - ciShu / 5 (integer
		// division). With 20 cells the bound is -1, so _index goes 0, -1, -2 and the check then
		// returns at -2.
		if((_index < -((ciShu/5) - 3)) || (ciShu <= 3))return;
		_index--;
		SpringPanel.Begin(scrollView.gameObject, new Vector3(-43f, -_index * 280 + 16 , 0) ,5f);
	}
	
	void Update() {
		// Escape or the back key closes the panel, except while UserData.IsInFTUE is true.
		if  (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp (UICamera.KEYCODE_BACK))
		{
			if(UserData.instance.IsInFTUE())	return;
			onCloseButtonClick(null);
		}
	}
	
	void OnEnable () {
		// Rebuilds the grid first, then turns on the first toggle and forbids all-off so one
		// category tab stays selected.
		UpdateItem();
		
		if(togglelist != null)
			togglelist[0].value=true;
		foreach(UIToggle t in togglelist){
			t.optionCanBeNone = false;
		}
					
	}
	
	void OnDisable () {
		// Allows all-off before switching every toggle off, so none is left on for the next
		// enable.
		if(togglelist != null){
			foreach(UIToggle t in togglelist){
				t.optionCanBeNone = true;
				t.value = false;
			}
		}
		ciShu = 0;
	}
	
	/// <summary>
	/// Fills the detail pane for currentItem from its config and inventory count, and highlights
	/// its cell; with no selection it only hides the pane.
	/// </summary>
	virtual protected void updateItemInfo() {
		if (currentItem == null) {
			itemIntro.SetActive(false);
			return;
		}
		
		// set cell to selected color
		GameObject obj = MonoBehaviourVisitor.FindChild(grid, currentItem);
		if(obj){
			GameObjectVisitor.FindChild(obj,"select").SetActive(true);
			GameObjectVisitor.FindChild(obj,"BG").GetComponent<UISprite>().spriteName = "back_board22";
		}
		
		itemIntro.SetActive(true);
		
		PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByInventoryKey(currentItem);
		UIHelper.UpdateIconPrefab(introIcon, itemConfig.icon, itemConfig.IsFragment(), itemConfig.IsSkillTicket(),itemConfig.quality);
		introTitle.text = itemConfig.name;
		introDesc.text = itemConfig.desc;
		saleCost.text = itemConfig.recivecost.ToString();
		int count = UserData.instance.inventory.GetItemCount(currentItem);
		itemAmount.text = count.ToString();

		// Items with useable 0 or less hide the Use button and move Sale to x 40; otherwise both
		// buttons show and Sale sits at x -78.
		UIButton button = useButton.GetComponent<UIButton>();
		button.isEnabled = (itemConfig.useable>0)?true:false;
		if(itemConfig.useable <= 0){
			useButton.SetActive(false);
			saleButton.transform.localPosition = new Vector3(40, -500 , 0);
		} else {
			useButton.SetActive(true);
			saleButton.transform.localPosition = new Vector3(-78, -500 , 0);
			
			// Fragments get the compose label, and the button stays disabled until the count
			// reaches fragnum: 3 owned with fragnum 5 keeps it greyed out. onUseClick later picks
			// its path by comparing this label text.
			string key = itemConfig.IsFragment()?"ITEM_COMPOSE":"ITEM_USE";
			if(key == "ITEM_COMPOSE"&& count < itemConfig.fragnum){
				button.isEnabled = false;
			}
			UILabel label = useButton.transform.GetChild(0).GetComponent<UILabel>();
			label.text = ConfigManager.instance.GetMessageByKey(key);
		}
	}
	virtual protected void onItemClick(GameObject go){
		//pre selected
		GameObject previous = MonoBehaviourVisitor.FindChild(grid, currentItem);
		GameObjectVisitor.FindChild(previous,"select").SetActive(false);
		GameObjectVisitor.FindChild(previous,"BG").GetComponent<UISprite>().spriteName = "back_board6";
		
		currentItem = go.name;
		updateItemInfo();
	}
	private void onSaleClick(GameObject go){
		// The dialog is shown and then refreshed, which turns a saleAmount of 0 into the full
		// owned count.
		inventorySaleConfirm.SetActive(true);
		UpdateSaleConfirmInfo();
	}
	private void onConfirmSaleClick(GameObject go){
		// Does nothing without a selection or stock. saleAmount is passed to DoSale before being
		// reset to 0. The callback rebuilds the grid and keeps the selection unless the item ran
		// out, in which case the first item is selected.
		if(currentItem == null || UserData.instance.inventory.GetItemCount(currentItem)<1)
			return;
	
		inventorySaleConfirm.SetActive(false);
		InventoryManager.instance.DoSale(currentItem,saleAmount,() => {
			UpdateItem();
			if(UserData.instance.inventory.GetItemCount(currentItem)==0){
				currentItem = null;
				setDefaultSelectItem();
			} else {
				updateItemInfo();
			}
		});
		saleAmount = 0;
	}
	
	void UpdateSaleAmountAdd ()
		
	{		
		// Runs repeatedly while plus is held and caps the amount at the owned count.
		saleAmount = Mathf.Min (saleAmount + 1, UserData.instance.inventory.GetItemCount (currentItem));
		UpdateSaleConfirmInfo ();
	}

	void UpdateSaleAmountMinus ()
	{
		// Holding minus never goes below 1.
		if (saleAmount == 1) {
			UpdateSaleConfirmInfo ();
			return;
		}
		saleAmount = Mathf.Min (saleAmount - 1, UserData.instance.inventory.GetItemCount (currentItem));
		UpdateSaleConfirmInfo ();
	}
	
	public void onPlusPress(GameObject go, bool isPress) {		
		// Repeat interval is 1 / owned count seconds with a floor of 0.03: 10 owned gives 0.1 s,
		// while 100 owned gives 0.03 s instead of 0.01.
		float time = Mathf.Max(1.0f / UserData.instance.inventory.GetItemCount(currentItem),0.03f);
		if (isPress) {			
			InvokeRepeating ("UpdateSaleAmountAdd", 0.2f, time);
			startTime = Time.time;
		} else {			
			CancelInvoke ("UpdateSaleAmountAdd");
			float holdTime = Time.time - startTime;
			// On release, a hold over 2 seconds jumps to the full count. A shorter press adds one,
			// and UpdateSaleConfirmInfo pulls any overshoot back to the owned count.
			if (holdTime > 2.0f) {
				saleAmount  = UserData.instance.inventory.GetItemCount (currentItem);
			} else {
				++saleAmount;
			}
			UpdateSaleConfirmInfo ();							
		}
	}
	
	public void onMinusPress(GameObject go, bool isPress){		
		float time = Mathf.Max(1.0f / UserData.instance.inventory.GetItemCount(currentItem),0.03f);
		if (isPress) {			
			InvokeRepeating ("UpdateSaleAmountMinus", 0.2f, time);
			startTime = Time.time;
		} else {			
			CancelInvoke ("UpdateSaleAmountMinus");
			float holdTime = Time.time - startTime;
			// A hold over 2 seconds drops straight to 1. A short press subtracts one; at 1 or
			// below it returns without redrawing.
			if (holdTime > 2.0f) {
				saleAmount = 1;
			} else {
				if(saleAmount <=1)return;
				saleAmount--;
			}
			UpdateSaleConfirmInfo ();						
		}
	}
	/// <summary>
	/// Redraws the sale dialog: icon (its prefab is added on first use), name, unit price, owned
	/// count, chosen amount and total payout.
	/// </summary>
	void UpdateSaleConfirmInfo() {
		if(currentItem == null){
			inventorySaleConfirm.SetActive(false);
			UpdateItem();
		}
		PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByInventoryKey(currentItem);
		GameObject obj = GameObjectVisitor.FindChild(this.gameObject,"ISC_EquipIcon");
		if(obj.transform.childCount == 0)
			UIHelper.AddIconPrefab(obj, true);
		UIHelper.UpdateIconPrefab(obj, itemConfig.icon, itemConfig.IsFragment(), itemConfig.IsSkillTicket(),itemConfig.quality);
		saleConfirmTitle.text = itemConfig.name;
		saleConfirmSinglePrice.text = itemConfig.recivecost.ToString();
		
		int allCountN = UserData.instance.inventory.GetItemCount(currentItem);
		saleConfirmEquipAmount.text = allCountN.ToString();
		// An amount of 0 or above the stock becomes the full stock: with 7 owned and saleAmount 0,
		// the label reads "7 / 7" and the payout is 7 * recivecost.
		if(saleAmount > allCountN || saleAmount == 0){
			saleAmount = allCountN;
		}
		saleConfirmSaleAmount.text = saleAmount + " / " + allCountN;

		int amount = saleAmount * itemConfig.recivecost;
		GameObjectVisitor.FindChild(this.gameObject,"ISC_Str_GetWhenSold").GetComponent<UILabel>().text = amount.ToString();
		
		
	}	
	private void onUseClick(GameObject go){
		// Chooses between compose and use by the button's label text, as set in updateItemInfo.
		if(GameObjectVisitor.FindChild(go, "Label").GetComponent<UILabel>().text == ConfigManager.instance.GetMessageByKey("ITEM_COMPOSE")){
			if(currentItem == null){
				UpdateItem();
			}
			// Shared by both compose paths: rebuild the grid, then keep the selection, or select
			// the first item once none of this one is left.
			Action callback = () => {
				UpdateItem();						
				int count = UserData.instance.inventory.GetItemCount(currentItem);
				if(count == 0){
					currentItem = null;
					setDefaultSelectItem();
				} else { 
					updateItemInfo();
				}
			};
			PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByInventoryKey(currentItem);
			if (itemConfig.type == PELVELIAItemConfig.Type.EquipFragment) {
				// Equipment fragments compose through EquipManager with the fragment's id plus
				// one.
				EquipManager.instance.Composite (itemConfig.id + 1, callback);
			}
			if (itemConfig.type == PELVELIAItemConfig.Type.SkillFragment) {
				// Skill fragments are used in a batch of exactly fragnum.
				InventoryManager.instance.DoUse(currentItem, itemConfig.fragnum, callback);			
			}
		} else {
		// Other items open the use dialog, which starts at the full owned count.
		inventoryUseConfirm.SetActive (true);
		UpdateUseConfirmInfo ();				
		}
	}

	
	void UpdateUseAmountAdd ()
		
	{		
		// Runs repeatedly while the use-dialog plus is held and caps the amount at the owned
		// count.
		useAmount = Mathf.Min (useAmount + 1, UserData.instance.inventory.GetItemCount (currentItem));
		UpdateUseConfirmInfo ();
	}
	
	void UpdateUseAmountMinus ()
	{
		if (useAmount == 1) {
			UpdateUseConfirmInfo ();
			return;
		}
		useAmount = Mathf.Min (useAmount - 1, UserData.instance.inventory.GetItemCount (currentItem));
		UpdateUseConfirmInfo ();
	}
	
	/// <summary>
	/// Uses the same hold-to-repeat interval and 2 second release rules as the sale buttons,
	/// applied to useAmount.
	/// </summary>
	public void onUPlusPress(GameObject go, bool isPress) {		
		float time = Mathf.Max(1.0f / UserData.instance.inventory.GetItemCount(currentItem),0.03f);
		if (isPress) {			
			InvokeRepeating ("UpdateUseAmountAdd", 0.2f, time);
			startTime = Time.time;
		} else {			
			CancelInvoke ("UpdateUseAmountAdd");
			float holdTime = Time.time - startTime;
			if (holdTime > 2.0f) {
				useAmount  = UserData.instance.inventory.GetItemCount (currentItem);
			} else {
				++useAmount;
			}
			UpdateUseConfirmInfo ();							
		}
	}
	
	public void onUMinusPress(GameObject go, bool isPress){		
		float time = Mathf.Max(1.0f / UserData.instance.inventory.GetItemCount(currentItem),0.03f);
		if (isPress) {			
			InvokeRepeating ("UpdateUseAmountMinus", 0.2f, time);
			startTime = Time.time;
		} else {			
			CancelInvoke ("UpdateUseAmountMinus");
			float holdTime = Time.time - startTime;
			if (holdTime > 2.0f) {
				useAmount = 1;
			} else {
				if(useAmount <=1)return;
				useAmount--;
			}
			UpdateUseConfirmInfo ();						
		}
	}
	
	/// <summary>
	/// Passes useAmount to DoUse. The callback refreshes the grid and pane, and closes the use
	/// dialog in both outcomes, which resets useAmount to 0.
	/// </summary>
	private void onConfirmUseClick(GameObject go){
		Debug.Log ("item : " + currentItem + " use : " + useAmount);
		if(currentItem == null){
			return;
		}
		Action callback = () => {
			UpdateItem();						
			int count = UserData.instance.inventory.GetItemCount(currentItem);
			if(count == 0){
				currentItem = null;
				setDefaultSelectItem();
				OnCloseUseConfirmPanel(go);
			} else { 
				UpdateUseConfirmInfo();
				updateItemInfo();
				OnCloseUseConfirmPanel(go);
			}
		};
		PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByInventoryKey(currentItem);
		InventoryManager.instance.DoUse (currentItem, useAmount, callback);
	}
	
	private void OnCloseUseConfirmPanel(GameObject go){		
		inventoryUseConfirm.SetActive(false);
		useAmount = 0;
	}
	
	/// <summary>
	/// Redraws the use dialog like UpdateSaleConfirmInfo, without prices; an amount of 0 or more
	/// than the stock becomes the full stock.
	/// </summary>
	void UpdateUseConfirmInfo() {
		if(currentItem == null){
			inventoryUseConfirm.SetActive(false);
			UpdateItem();
		}
		PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByInventoryKey(currentItem);
		GameObject obj = GameObjectVisitor.FindChild(this.gameObject,"IUC_EquipIcon");
		if(obj.transform.childCount == 0)
			UIHelper.AddIconPrefab(obj, true);
		UIHelper.UpdateIconPrefab(obj, itemConfig.icon, itemConfig.IsFragment(), itemConfig.IsSkillTicket(),itemConfig.quality);
		useConfirmTitle.text = itemConfig.name;
		
		int allCountN = UserData.instance.inventory.GetItemCount(currentItem);
		useConfirmEquipAmount.text = allCountN.ToString();
		if(useAmount > allCountN || useAmount == 0){
			useAmount = allCountN;
		}
		useConfirmUseAmount.text = useAmount + " / " + allCountN;
	}
	private void OnCloseSaleConfirmPanel(GameObject go){		
		inventorySaleConfirm.SetActive(false);
		saleAmount = 0;
	}
	
	private void	onCloseButtonClick(GameObject go) {
        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
	}
	/// <summary>
	/// Shows or hides cell index. A new cell is instantiated from prefabName, gets an icon prefab
	/// under the child its prefab type uses, and is inserted at index. Otherwise the existing grid
	/// child at index is reactivated. Disabling only hides that child, so grid child order must
	/// match cell index.
	/// </summary>
	protected virtual void activeItem(int index, bool enable, bool isNew=false){
		GameObject item;
		if(enable){
			if(isNew){
				item = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefabName));
				if(prefabName == "UI/InventoryItem"){
					UIHelper.AddIconPrefab(GameObjectVisitor.FindChild(item, "Sprite"), true);
				} else if(prefabName == "UI/SmithyItem"){
					UIHelper.AddIconPrefab(GameObjectVisitor.FindChild(item, "EquipIcon"), true);
				} else if(prefabName == "UI/EquipmentItem"){
					UIHelper.AddIconPrefab(GameObjectVisitor.FindChild(item, "Icon"), true);
				}
				
				grid.AddChild(item.transform, index);
				item.transform.localScale = new Vector3(1,1,1);
			} else {
				item = grid.transform.GetChild(index).gameObject;
				item.SetActive(true);
			}
			refreshItem(item, index);
		} else {
			item = grid.transform.GetChild(index).gameObject;
			item.SetActive(false);
		}
	}
	/// <summary>
	/// Binds a cell to the itemDict entry at index. It renames the cell to the key, sets the
	/// highlight, icon and count, shows the level for equipment, and routes clicks to onItemClick.
	/// Each call adds to ciShu and puts the scroll step back to 0.
	/// </summary>
	virtual protected void refreshItem(GameObject go, int index){
		string key = itemDict.ElementAt(index).Key;
		ciShu ++;
		if(_index != 0)
			_index = 0;
		
		go.name = key.ToString();
		PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByInventoryKey(key);
		int count = UserData.instance.inventory.GetItemCount(key);
		bool selected = key == currentItem;
		
		GameObjectVisitor.FindChild(go,"select").SetActive(selected);
		GameObjectVisitor.FindChild(go,"BG").GetComponent<UISprite>().spriteName = selected?"back_board22":"back_board6";
		UIHelper.UpdateIconPrefab(go, itemConfig.icon, itemConfig.IsFragment(), itemConfig.IsSkillTicket(),itemConfig.quality);
		
		GameObject amount = GameObjectVisitor.FindChild(go,"Amount");
		amount.SetActive(true);
		amount.GetComponent<UILabel>().text = count.ToString();
		if(itemConfig.type == PELVELIAItemConfig.Type.Equip){
			GameObjectVisitor.FindChild(go,"LvGroup").SetActive(true);
			GameObjectVisitor.FindChild(go,"Lv").GetComponent<UILabel>().text = ConfigManager.instance.GetEquipConfigByInventoryKey(key).level.ToString();
		} else {
			GameObjectVisitor.FindChild(go,"LvGroup").SetActive(false);
		}
		UIEventListener.Get(go).onClick = onItemClick;
	}

	/// <summary>
	/// Keeps an existing selection and takes the first entry only when there is none; with an empty
	/// dictionary currentItem stays null and the pane hides.
	/// </summary>
	virtual protected void setDefaultSelectItem(){
		if(currentItem == null && itemDict.Count > 0)
			currentItem = itemDict.ElementAt(0).Key;
		updateItemInfo();
	}
	
	/// <summary>
	/// Resets the scroll counters, then takes one of two paths. With more items than cells, it
	/// refreshes every existing cell and schedules CreateNewItems every 0.06 s. Otherwise it stops
	/// any creation in progress, hides all cells and shows the first itemDict.Count of them.
	/// </summary>
	virtual protected void UpdateItem(){
		UpdateItemDict();
		ciShu = 0;
		_index = 0;
		// For example, with 10 built cells and 13 items, cells 0 to 9 are refreshed and three
		// ticks create cells 10, 11 and 12.
		if ( itemDict.Count > totalItems){
			for(int i = 0; i<totalItems; i++){
				activeItem(i,true,false);
			}
			CancelInvoke("CreateNewItems");
			InvokeRepeating("CreateNewItems", 0.06f, 0.06f);
			this.curcreateIndex = totalItems;
		}else {
			CancelInvoke("CreateNewItems");
			for(int i = 0; i<totalItems; i++){
				activeItem(i,false,false);
			}
			for(int i = 0; i<itemDict.Count; i++){
				activeItem(i,true,false);
			}
		}
		setDefaultSelectItem();
	}
	
	virtual protected void UpdateItemDict(){
		// Subclasses can override this to supply another key set; here it reads the current
		// category from the inventory.
		itemDict = UserData.instance.inventory.GetItemsByCategory(curCate);
	}
	
	private void CreateNewItems(){
		// Adds at most one cell per tick and skips ticks while the scroll view is being dragged.
		if(scrollView.isDragging)
			return;
		
		totalItems = this.curcreateIndex + 1;
		
		for (; this.curcreateIndex < totalItems && this.curcreateIndex < itemDict.Count; ++this.curcreateIndex){
			activeItem(this.curcreateIndex, true, true);
		}
		
		this.curcreateIndex = totalItems;
		// Once the last item has a cell, the timer stops and the grid is laid out and scrolled
		// back to the start in one pass.
		if(totalItems >= itemDict.Count){
			totalItems = itemDict.Count;			
			CancelInvoke("CreateNewItems");
			grid.Reposition ();
			scrollView.ResetPosition();
			Debug.Log("CreateNewItem, Reposition");
		}
	}

	/// <summary>
	/// Handler for the category toggles that acts only on the toggle being switched on. The number
	/// after the first three characters of its name is cast to a category, so a name like ABC2
	/// selects category value 2. Clearing currentItem lets UpdateItem select the first item of the
	/// new category.
	/// </summary>
	virtual public void OnCategorySelected(){
		if(UIToggle.current.value){
			int cate = int.Parse(UIToggle.current.name.Substring(3));
			curCate = (PELVELIAItemConfig.Category)cate;
			currentItem = null;
			scrollView.ResetPosition();
			UpdateItem();
		}
	}
}
