/*
 * Lets the player submit a redeem code. Cancel closes the panel. OK posts the typed code to the
 * server with a busy indicator shown, then shows a tooltip chosen by the returned status and
 * closes the panel on success.
 */
using UnityEngine;

public class ExchangeCodePanel : BasePanel
{

	// Use this for initialization
	void Start () {
	
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Cancel")).onClick = OnClickButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "OK")).onClick = OnClickButton;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Both buttons share this handler and are told apart by object name.
	/// </summary>
	void OnClickButton(GameObject button)
	{
		if(button.name == "Cancel")
		{
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ExchangeCodePanel, false);
			return;
		}

		string exchangecode = GameObjectVisitor.FindChild(gameObject, "Ecode").GetComponent<UIInput>().value;
		ActionParamUseExchangeCode param = new ActionParamUseExchangeCode();
		param.exchangecode = exchangecode;
		
		MainUIManager.instance.ShowIndicatorPanel(true);
		NetClient.instance.Post<int>(param, (status, code)=>
		{
			// The indicator is hidden before any branch, so it clears on both failure and success.
			MainUIManager.instance.ShowIndicatorPanel(false);
			if(status != 0)
			{
				// Status -33 shows the invalid-code message. Every other nonzero status shows the
				// limit message and keeps the panel open.
				if(status == -33)
				{
					MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("INVALID_EXCHANGECODE"));
				}
				else
				{
					MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("EXCHANGECODE_LIMIT"));
				}
				return;
			}
			//action code succeed
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("EXCHANGECODE_SUCCESS"));
			//close this panel
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ExchangeCodePanel, false);
		});
	}
}
