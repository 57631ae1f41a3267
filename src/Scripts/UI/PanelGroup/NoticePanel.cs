/*
 * Provides one popup that works either as a short tooltip or as a confirm dialog. Each Show method
 * records a message type and sets the shared label's text. It also chooses which child group is
 * visible: "MessageDialog" for dialogs or "Tips" for tooltips. The OK handler later switches on
 * that stored type to open a follow-up panel or to run the stored callback. A tooltip hides itself
 * after two seconds through a named Invoke, and the backdrop or Cancel can stop that timer. A Show
 * method must run before any button click, because msgtype and infoText are only set there.
 */
using UnityEngine;
using System;

public class NoticePanel : MonoBehaviour 
{
    public enum MessageType
    { 
        /// <summary>
        /// Custom is numbered apart from the purchase types. It marks dialogs whose OK button just
        /// runs the caller's callback.
        /// </summary>
        ToolTip = 0,
		BuyGem = 1, 
		BuyCoin = 2,
		BuySkillPoint = 3,
		BuyEnergy = 4,
		BuySoulStone = 5,
        BuyLadderCount = 6,
        BuyMagicSchoolCount = 7,
        BuyCoinTempleCount = 8,
        BuySkillFragment = 9,
        BuyLevelCount = 10,
        GAMEOVER = 11,
		
		Custom = 100,
    }
    
    private UILabel infoText;
    private MessageType msgtype;
    /// <summary>
    /// The OK handler reads this only for BuyLevelCount and Custom. For every other type the
    /// callback is stored but never called.
    /// </summary>
    private Action callback;

    void Start ()
	{
		
	}

    void Awake()
    { 
        // Handlers are attached once in Awake, so the same panel instance can be shown again and
        // again.
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "BoxCollider")).onClick = OnClickBack;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "OKBtn")).onClick = OnClickOK;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "CancelBtn")).onClick = OnClickCancel;
    }

    void Update ()
    { 
	}
    
    void OnEnable()
    {
        
    }
    
    void OnDisable()
    {
        
    }

	/// <summary>
	/// customok is a message key, not display text; an empty string falls back to the "BUTTON_OK"
	/// key. When Cancel is hidden, the OK button moves to x 0 to centre it; otherwise it sits at x
	/// 261 next to Cancel.
	/// </summary>
	public void ShowCustomMessageDialog(string msg, Action cb, string customok, bool bShowCancle)
	{
		infoText = GameObjectVisitor.FindChild(this.gameObject, "Label").GetComponent<UILabel>();
		infoText.text = msg;
		this.msgtype = MessageType.Custom;
		
		GameObjectVisitor.FindChild(this.gameObject, "MessageDialog").SetActive(true);
		GameObjectVisitor.FindChild(this.gameObject, "Tips").SetActive(false);
        infoText.transform.localPosition = new Vector3(0, 42, 0);
        string okstr = customok.Length == 0 ? "BUTTON_OK" : customok;
        GameObjectVisitor.FindChild(this.gameObject, "OKLabel").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey(okstr);
		if (bShowCancle)
		{
			GameObjectVisitor.FindChild(this.gameObject, "CancelBtn").SetActive(true);
			GameObjectVisitor.FindChild(this.gameObject, "OKBtn").transform.localPosition = new Vector3(261, -253, 0);
		}
		else
		{
			GameObjectVisitor.FindChild(this.gameObject, "CancelBtn").SetActive(false);
			GameObjectVisitor.FindChild(this.gameObject, "OKBtn").transform.localPosition = new Vector3(0, -253, 0);
		}

		this.callback = cb; 
	}

    /// <summary>
    /// Unlike the custom dialog, this leaves CancelBtn visibility and the OK button position as the
    /// last call set them. The type picks a message key, and each branch passes a button position
    /// to SimulatedMouse.setZuoBiao.
    /// </summary>
    public void ShowMessageDialog(MessageType type, Action cb)
    {  
        infoText = GameObjectVisitor.FindChild(this.gameObject, "Label").GetComponent<UILabel>();

        this.msgtype = type;
		GameObjectVisitor.FindChild(this.gameObject, "OKLabel").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("BUTTON_OK");
        string str = string.Empty;
        ConfigManager cfgManager = ConfigManager.instance;
        switch (this.msgtype)
        {
            case MessageType.BuyGem:
                str = cfgManager.GetMessageByKey("IFBUYGEM"); 
                SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject,"OKBtn").transform.position);
                break;
            case MessageType.BuyCoin:
                str = cfgManager.GetMessageByKey("IFBUYCOIN");
                SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject,"OKBtn").transform.position);
                break;
            case MessageType.BuyEnergy:
                str = cfgManager.GetMessageByKey("IFBUYENERGY");
                SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject,"OKBtn").transform.position);
                break;
            case MessageType.BuySkillPoint:
                str = cfgManager.GetMessageByKey("IFBUYSKILLPOINT");
                SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject,"OKBtn").transform.position);
                break;
            case MessageType.BuySoulStone:
                str = cfgManager.GetMessageByKey("IFBUYSOULSTO");
                SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject,"OKBtn").transform.position);
                break;
            case MessageType.BuySkillFragment:
                str = cfgManager.GetMessageByKey("IFBUYSKILLSTO");
                SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject,"OKBtn").transform.position);
                break;
            // These four count-purchase types share one prompt. Only BuyLevelCount goes on to run
            // the callback when OK is pressed.
            case MessageType.BuyLadderCount:
            case MessageType.BuyMagicSchoolCount:
            case MessageType.BuyCoinTempleCount:
            case MessageType.BuyLevelCount:
                str = cfgManager.GetMessageByKey("IFBUYCHANCE");
                SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject,"OKBtn").transform.position);
                break;
            case MessageType.GAMEOVER:
                str = cfgManager.GetMessageByKey("GAMEOVER");
                // GAMEOVER passes the Cancel button's position instead of OK's.
                SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject,"CancelBtn").transform.position);
                break;
            // ToolTip and Custom fall through here, so str stays empty and the label is cleared.
            default:
                break;
        }
        this.infoText.text = str;
		GameObjectVisitor.FindChild(this.gameObject, "MessageDialog").SetActive(true);
		GameObjectVisitor.FindChild(this.gameObject, "Tips").SetActive(false);
        // Dialog layouts raise the label to y 42 to make room for the buttons; tooltips centre it
        // at 0.
        this.infoText.transform.localPosition = new Vector3(0, 42, 0);

        this.callback = cb;
    }

    public void ShowToolTip(string str)
    {
        this.msgtype = MessageType.ToolTip;
        this.infoText = GameObjectVisitor.FindChild(this.gameObject, "Label").GetComponent<UILabel>();
        this.infoText.text = str;

		GameObjectVisitor.FindChild(this.gameObject, "MessageDialog").SetActive(false);
		GameObjectVisitor.FindChild(this.gameObject, "Tips").SetActive(true);
        this.infoText.transform.localPosition = new Vector3(0, 0, 0); 

		// The timer finds SetDeactive by its name as a string, so renaming that method would
		// silently stop the auto-hide.
		Invoke("SetDeactive", 2.0f);
    }
    
    /// <summary>
    /// The type is set to ToolTip, but the dialog layout is shown and no timer is started. The
    /// popup stays up until the backdrop is clicked or OK or Cancel is pressed.
    /// </summary>
    public void ShowLogoutToolTip()
    { 
        this.msgtype = MessageType.ToolTip;
        this.infoText = GameObjectVisitor.FindChild(this.gameObject, "Label").GetComponent<UILabel>();
        this.infoText.text = ConfigManager.instance.GetMessageByKey("ERROR_NEED_LOGOUT");
        
        GameObjectVisitor.FindChild(this.gameObject, "MessageDialog").SetActive(true);
        GameObjectVisitor.FindChild(this.gameObject, "Tips").SetActive(false);
        this.infoText.transform.localPosition = new Vector3(0, 42, 0);
    }

	private void SetDeactive()
	{
		// This relies on Unity's object-to-bool test. If there is no manager, the panel just
		// deactivates its own GameObject.
		if (MainUIManager.instance)
		{
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.NoticePanel, false);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

    private void OnClickBack(GameObject go)
    {
        // Dialogs ignore backdrop clicks, so they can only be closed with OK or Cancel.
        if (this.msgtype != MessageType.ToolTip)
            return;

        CancelInvoke();
        this.SetDeactive();
    }

    private void OnClickCancel(GameObject go)
    {
        // This cancels any pending auto-hide so it can't fire after the panel has been closed this
        // way.
        CancelInvoke();
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.NoticePanel, false);
    }

    private void OnClickOK(GameObject go)
    {
        MainUIManager mainUI = MainUIManager.instance;
        // The notice is hidden first, so a panel opened in the switch below appears after the
        // notice is gone.
        mainUI.ShowPanel(MainUIManager.PanelName.NoticePanel, false);
        switch (this.msgtype)
        { 
            case MessageType.BuyCoin:
                mainUI.ShowPanel(MainUIManager.PanelName.PurchaseCoinPanel, true);
                break;
            case MessageType.BuySkillPoint:
                mainUI.ShowPanel(MainUIManager.PanelName.PurchaseSkillPointPanel, true);
                break;
            case MessageType.BuyEnergy:
			{
                GameObject from = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, true);
				from.GetComponent<PurchasePanel>().PurchaseEnergy();
				break;
			}
			case MessageType.BuyGem:
			{
                mainUI.ShowPanel(MainUIManager.PanelName.PayPanel, true);
				break;
			}
            case MessageType.BuySoulStone:
            {
                // Opens the skill panel and switches it straight to its Decompose slot type.
                GameObject from = mainUI.SetActivePanel(MainUIManager.PanelName.SkillPanel, true);
                from.GetComponent<SkillPanelHandler>().SetSlotType(SkillPanelHandler.SlotType.Decompose);
			    break;
            }
            case MessageType.BuySkillFragment:
            {
                mainUI.SetActivePanel(MainUIManager.PanelName.ShopPanel, true);
                break;
            }
            case MessageType.BuyLevelCount:
                this.callback();
                break;
            case MessageType.Custom:
                this.callback();
                break;
            case MessageType.GAMEOVER:
                // When the platform login flag is set, DCAgent is told before Application.Quit is
                // called.
                if (PlatformInfo.instance.bUse360PlatformLogin)
                {
                    DCAgent.onKillProcessOrExit();
                }
                Application.Quit();
                break;
            default:
                break;
        } 
    } 
}
