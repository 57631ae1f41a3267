/*
 * Shows one guild member's details in a popup and offers chat or prayer actions toward that
 * member. SetData caches the member's id, name and level and fills the labels. The button handlers
 * later read only those cached fields, so SetData must run before any button is used. Chat and
 * pray both close this popup before opening their target panel.
 */
using UnityEngine;

public class GuildChatPanel : MonoBehaviour
{
	/// <summary>
	/// Copied from the member in SetData. They are read later by OnChatToOthers (name) and
	/// OnPrayOthers (level and id).
	/// </summary>
	int         targetid;
	string      targetname;
	int         targetlevel;

	void Start ()
	{
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "CloseBtn")).onClick = OnChatToOthersClose;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "GotoChat")).onClick = OnChatToOthers;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "PrayBtn")).onClick = OnPrayOthers;
	}

	void Update ()
	{
	}

	public void SetData (PELVELIAGuildMember member)
	{
		targetid = member.userid;
		targetname = member.name;
		targetlevel = member.level;

		GameObjectVisitor.FindChild (gameObject, "Name").GetComponent<UILabel> ().text = targetname;
		GameObjectVisitor.FindChild (gameObject, "Lv").GetComponent<UILabel> ().text = member.level.ToString ();
		// Formatting of the last-login value is shared with GuildPanelInGuild so both views show
		// it the same way.
		GameObjectVisitor.FindChild (gameObject, "LastLogin").GetComponent<UILabel> ().text = GuildPanelInGuild.LastLoginToString (member.lastlogin);
		var _iconName = ConfigManager.instance.GetCardConfigByID (member.icon).headicon;
		GameObjectVisitor.FindChild (gameObject, "Icon").GetComponent<UISprite> ().spriteName = _iconName;
		// The message key is built from the identity number. For example, identity 2 looks up
		// GUILD_IDENTITY_2.
		GameObjectVisitor.FindChild (gameObject, "Identity").GetComponent<UILabel> ().text = ConfigManager.instance.GetMessageByKey ("GUILD_IDENTITY_" + member.identity);
	}

	void OnChatToOthers (GameObject go)
	{
		// Reuses the close handler, passing null because it ignores its argument.
		OnChatToOthersClose (null);

		MainUIManager.instance.ShowPanel (MainUIManager.PanelName.ChatPanel, true);
		var _chatpanel = MainUIManager.instance.GetPanel (MainUIManager.PanelName.ChatPanel, true).GetComponent<ChatPanel> ();
		_chatpanel.PlayAnimation ();
		// The private chat starts only after ChatPanel.animationtime has passed, once the opening
		// animation has had time to play. The lambda reads the targetname field when it runs, not
		// when it is queued.
		DelayExecute.Perform (ChatPanel.animationtime, () => {
			_chatpanel.PrivateChatByName (targetname);
		});
	}

	void OnPrayOthers (GameObject go)
	{
		// Three checks run in order, and the first that fails shows its tooltip and stops. They
		// are: own level at or above the target's level, any "worship" entry in purchasecount
		// whatever its count, and energy above 500.
		if (UserData.instance.level >= targetlevel) {
			MainUIManager.instance.ShowToolTip (ConfigManager.instance.GetMessageByKey ("ADMIRE_LEVELUPONLY"));
			return;
		}

		if (UserData.instance.purchasecount.ContainsKey ("worship")) {
			MainUIManager.instance.ShowToolTip (ConfigManager.instance.GetMessageByKey ("GUILD_WORSHIP_COUNT_LIMIT"));
			return;
		}

		if (UserData.instance.energy > 500) {
			MainUIManager.instance.ShowToolTip (ConfigManager.instance.GetMessageByKey ("ENERGY_MAX"));
			return;
		}

		// Reached only when all three checks pass.
		OnChatToOthersClose (null);

		var _panel = MainUIManager.instance.ShowPanel (MainUIManager.PanelName.GuildPrayOthersPanel, true);
		_panel.GetComponent<GuildPrayOthersPanel> ().SetTarget (targetid, UserData.instance.guildid);
	}

	void OnChatToOthersClose (GameObject go)
	{
		MainUIManager.instance.ShowPanel (MainUIManager.PanelName.GuildChatPanel, false);
	}
}
