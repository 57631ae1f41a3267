/*
 * Switches between the in-guild and not-in-guild views whenever the panel is enabled. A guildid of
 * -1 means the player has no guild. The static HandleGuildStatus turns guild error codes into
 * tooltips.
 */
using UnityEngine;

public class GuildPanel : MonoBehaviour
{
	void Start ()
	{
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "CloseButton")).onClick = OnCloseButton;
	}

	void Update ()
	{
	}

	void OnEnable ()
	{
		UpdateGuildState ();
	}

	public void UpdateGuildState ()
	{
		// Exactly one of the two children is active at any time.
		GameObjectVisitor.FindChild (gameObject, "InGuild").SetActive (UserData.instance.guildid != -1);
		GameObjectVisitor.FindChild (gameObject, "NotInGuild").SetActive (UserData.instance.guildid == -1);

		// The menu is shown only when not in a guild. It is set after a 0.1 second delay, and
		// guildid is read when the delay ends.
		DelayExecute.Perform (0.1f, () => {
			MainUIManager.instance.ShowMenu (UserData.instance.guildid == -1);			
		});
	}

	public void OnCloseButton (GameObject button)
	{
		MainUIManager.instance.SetActivePanel (MainUIManager.PanelName.MainPanel, true);
	}

	/// <summary>
	/// Five codes each map to a message key. For example, ERROR_GUILD_EXISTED shows the
	/// GUILD_EXISTED text. Any other code leaves the message empty, so no tooltip is shown.
	/// </summary>
	public static void HandleGuildStatus (NetResultCode status)
	{
		string _errorMessage = string.Empty;

		if (status == NetResultCode.ERROR_GUILD_WAITTING_REVIEW) {
			_errorMessage = ConfigManager.instance.GetMessageByKey ("GUILD_WAITTING_REVIEW");
		}
		if (status == NetResultCode.ERROR_GUILD_CANNOT_JOIN) {
			_errorMessage = ConfigManager.instance.GetMessageByKey ("GUILD_CANNOT_JOIN");
		}
		if (status == NetResultCode.ERROR_GUILD_EXISTED) {
			_errorMessage = ConfigManager.instance.GetMessageByKey ("GUILD_EXISTED");
		}
		if (status == NetResultCode.ERROR_GUILD_CREATE_FAILED) {
			_errorMessage = ConfigManager.instance.GetMessageByKey ("GUILD_CREATE_FAILED");
		}
		if (status == NetResultCode.ERROR_GUILD_NONE_MATCH) {
			_errorMessage = ConfigManager.instance.GetMessageByKey ("GUILD_NONE_MATCH");
		}

		if (_errorMessage != string.Empty) {
			MainUIManager.instance.ShowToolTip (_errorMessage);
		}
	}
}
