// Stand-in for NGUI 3.6: the input side (UICamera with the TV-remote key codes, UIEventListener, UIButton, UIButtonMessage, UIToggle, UIToggledObjects, UIInput, UIProgressBar, UISlider).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// The TV-box remote keys of this game's NGUI: Android key codes where one exists (BACK 4, DPAD_CENTER 23,
	// ENTER 66, MENU 82), else a code of our own above Unity's range.
	public const KeyCode KEYCODE_BACK = (KeyCode)4;
	public const KeyCode DPAD_CENTER = (KeyCode)23;
	public const KeyCode MiGu_OK = (KeyCode)1001;
	public const KeyCode TongFang_OK = (KeyCode)1002;
	public const KeyCode TongFang_OK_66 = (KeyCode)66;
	public const KeyCode LormeRo_OK = (KeyCode)1003;
	public const KeyCode LormeRo_CaiDan = (KeyCode)82;
	public const KeyCode IxdaZa_OK = (KeyCode)1004;
	public const KeyCode IxdaZa_OK_66 = (KeyCode)66;
	public const KeyCode IxdaZa_CaiDan = (KeyCode)82;

	static public BetterList<UICamera> list = new BetterList<UICamera>();
	static public UICamera current;
	static public Camera currentCamera;
	static public KeyCode currentKey = KeyCode.None;
	static public int currentTouchID = -1;
	static public bool isDragging = false;
	static public GameObject hoveredObject;
	static GameObject mSelected;

	public bool useMouse = true;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }
	static public UICamera eventHandler { get { foreach (UICamera c in list) if (c != null && c.enabled) return c; return null; } }
	static public Camera mainCamera { get { UICamera h = eventHandler; return h != null ? h.cachedCamera : Camera.main; } }

	static public GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			if (mSelected != null) Notify(mSelected, "OnSelect", false);
			mSelected = value;
			if (mSelected != null) Notify(mSelected, "OnSelect", true);
		}
	}

	static public void Notify (GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The list keeps Awake order here; NGUI sorts it by camera depth, so eventHandler here is the
	/// first enabled camera added, not the deepest.
	/// </summary>
	void Awake () { if (!list.Contains(this)) list.Add(this); }
	void OnDestroy () { list.Remove(this); }
}

/// <summary>
/// Only click, press, select and key are forwarded here; NGUI's listener also has onSubmit,
/// onHover, onDrag, onDrop, onScroll, onDoubleClick and onTooltip.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);
	public delegate void BoolDelegate (GameObject go, bool state);
	public delegate void KeyCodeDelegate (GameObject go, KeyCode key);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public KeyCodeDelegate onKey;

	void OnClick () { if (onClick != null) onClick(gameObject); }
	void OnPress (bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect (bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnKey (KeyCode key) { if (onKey != null) onKey(gameObject, key); }

	static public UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIButton : MonoBehaviour
{
	static public UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// With no collider, isEnabled is true here and the setter toggles the component instead;
	/// NGUI's UIButton reports false when it has no enabled collider.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			foreach (Collider c in GetComponents<Collider>()) if (!c.enabled) return false;
			return true;
		}
		set
		{
			Collider[] cols = GetComponents<Collider>();
			if (cols.Length > 0) foreach (Collider c in cols) c.enabled = value;
			else enabled = value;
		}
	}

	void OnClick ()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick ()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIToggle : MonoBehaviour
{
	static public BetterList<UIToggle> list = new BetterList<UIToggle>();
	static public UIToggle current;

	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }

	void Start ()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick () { if (enabled) value = !value; }

	void Set (bool state)
	{
		if (!mStarted) { mIsActive = state; startsActive = state; return; }
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			for (int i = 0, imax = list.size; i < imax; )
			{
				UIToggle cb = list[i];
				if (cb != this && cb.group == group) cb.Set(false);
				if (list.size != imax) { imax = list.size; i = 0; }
				else ++i;
			}
		}
		mIsActive = state;
		if (current == null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

// Turns the objects a toggle shows on and off with it (the prefabs' tab contents).
public class UIToggledObjects : MonoBehaviour
{
	/// <summary>
	/// Only an activate list exists here; NGUI's UIToggledObjects also has a deactivate list that
	/// it sets to the opposite state.
	/// </summary>
	public List<GameObject> activate = new List<GameObject>();

	void Awake () { EventDelegate.Add(GetComponent<UIToggle>().onChange, Toggle); }

	public void Toggle ()
	{
		bool val = UIToggle.current.value;
		if (!enabled) return;
		foreach (GameObject go in activate) if (go != null) go.SetActive(val);
	}
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

	static public UIInput current;

	public InputType inputType = InputType.Standard;
	public Validation validation = Validation.None;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[HideInInspector][SerializeField] UILabel mLabel;
	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText;

	// NGUI's inspector points this at the child "Label"; here it is found once, by that name or else the first UILabel below.
	public UILabel label { get { return FindLabel(); } set { mLabel = value; } }

	UILabel FindLabel ()
	{
		if (mLabel == null)
		{
			Transform t = transform.Find("Label");
			if (t != null) mLabel = t.GetComponent<UILabel>();
			if (mLabel == null) { UILabel[] all = GetComponentsInChildren<UILabel>(true); if (all.Length > 0) mLabel = all[0]; }
			if (mLabel != null && mDefaultText == null) mDefaultText = mLabel.text;
		}
		return mLabel;
	}

	public string value
	{
		get { return mValue; }
		set
		{
			value = Validate(value ?? "");
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			UIInput last = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = last; }
		}
	}

	public string Validate (string val)
	{
		if (validation == Validation.None) return val;
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (char c in val)
		{
			bool ok;
			switch (validation)
			{
				case Validation.Integer: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0); break;
				case Validation.Float: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && sb.ToString().IndexOf('.') < 0); break;
				case Validation.Alphanumeric: ok = char.IsLetterOrDigit(c); break;
				case Validation.Username: ok = char.IsLetterOrDigit(c) || c == '_' || c == '-'; break;
				default: ok = char.IsLetter(c) || c == ' ' || c == '\''; break;
			}
			if (ok) sb.Append(validation == Validation.Username ? char.ToLowerInvariant(c) : c);
		}
		return sb.ToString();
	}

	public void Submit ()
	{
		UIInput last = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = last; }
	}

	void UpdateLabel ()
	{
		UILabel l = label;
		if (l == null) return;
		if (string.IsNullOrEmpty(mValue)) l.text = mDefaultText ?? "";
		else l.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
	}
}

/// <summary>
/// Setting value only clamps it and fires onChange here; NGUI also redraws the bar's foreground and
/// thumb.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	static public UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			UIProgressBar last = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = last; }
		}
	}
}

public class UISlider : UIProgressBar { }
