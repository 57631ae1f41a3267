/*
 * Edits the guild notice. SetData puts the current text in the Input label and stores the
 * callback. OK posts the label text with the player's guild id, showing the indicator while
 * waiting. When the reply arrives it closes the panel and hands the new text to the callback.
 * Cancel only closes.
 */
using UnityEngine;

public class GuildNoticeResetPanel : MonoBehaviour
{
	System.Action<string> confirmcallback;

	void Start ()
	{
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "CancelBtn")).onClick = OnGuildNoticeResetClose;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "OkBtn")).onClick = OnGuildNoticeReset;
	}

	void Update ()
	{
	}

	public void SetData (string curnotice, System.Action<string> callback)
	{
		GameObjectVisitor.FindChild (gameObject, "Input").GetComponent<UILabel> ().text = curnotice;
		confirmcallback = callback;
	}

	void OnGuildNoticeReset (GameObject go)
	{
		string _notice = GameObjectVisitor.FindChild (gameObject, "Input").GetComponent<UILabel> ().text;

		var _action = new ActionParamGuildUpdateNotice ();
		_action.notice = _notice;
		_action.id = UserData.instance.guildid;

		MainUIManager.instance.ShowIndicatorPanel (true);

		// The handler runs the same way for any reply, without checking the status or the return
		// value. _notice is captured before the post, so the callback gets the text that was sent.
		NetClient.instance.Post<string> (_action, (int satus, string ret) => {	
			MainUIManager.instance.ShowIndicatorPanel (false);

			OnGuildNoticeResetClose (null);
			confirmcallback (_notice);
		});
	}

	void OnGuildNoticeResetClose (GameObject go)
	{
		MainUIManager.instance.ShowPanel (MainUIManager.PanelName.GuildNoticeResetPanel, false);
	}
}
