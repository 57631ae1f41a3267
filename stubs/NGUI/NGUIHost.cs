// Stand-in for NGUI 3.6: UICamera's event dispatch, as the host's typed commands drive it (click, press, key, type).
using UnityEngine;

public static partial class NGUIHost
{
	// A click as UICamera sends it: blocked like a raycast when the object's collider or UIButton is disabled; then
	// OnClick to every component of the object (UIEventListener.onClick, each UIButton's onClick, UIToggle flips, game scripts).
	public static void Click (GameObject go)
	{
		if (go == null || !go.activeInHierarchy || !IsEnabled(go)) return;
		Begin();
		try
		{
			UICamera.hoveredObject = go;
			UICamera.selectedObject = go;
			UICamera.Notify(go, "OnClick", null);
		}
		finally { End(); }
	}

	public static void Press (GameObject go, bool pressed)
	{
		if (go == null || !go.activeInHierarchy || !IsEnabled(go)) return;
		Begin();
		try
		{
			UICamera.hoveredObject = go;
			UICamera.Notify(go, "OnPress", pressed);
		}
		finally { End(); }
	}

	public static void Key (KeyCode key)
	{
		UICamera.currentKey = key;
		UICamera.current = UICamera.eventHandler;
		UICamera.currentCamera = UICamera.mainCamera;
		try
		{
			if (UICamera.selectedObject != null) UICamera.Notify(UICamera.selectedObject, "OnKey", key);
		}
		finally { UICamera.current = null; }
		EngineHost.PressKey(key);
	}

	// Sets UIInput.value (its onChange runs) and submits it (onSubmit); with no UIInput, the text goes to the UILabel.
	public static void Type (GameObject go, string text)
	{
		if (go == null) return;
		UIInput input = go.GetComponentInChildren<UIInput>();
		if (input == null)
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null) label.text = text;
			return;
		}
		Begin();
		try
		{
			UICamera.selectedObject = input.gameObject;
			input.value = text;
			input.Submit();
		}
		finally { End(); }
	}

	// A key name for `key`: a UICamera remote key (KEYCODE_BACK, DPAD_CENTER, MiGu_OK ...), a KeyCode name or a number.
	public static KeyCode ParseKey (string name)
	{
		System.Reflection.FieldInfo f = typeof(UICamera).GetField(name);
		if (f != null && f.FieldType == typeof(KeyCode)) return (KeyCode)f.GetValue(null);
		return (KeyCode)System.Enum.Parse(typeof(KeyCode), name, true);
	}

	static bool IsEnabled (GameObject go)
	{
		foreach (Collider c in go.GetComponents<Collider>()) if (!c.enabled) return false;
		foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.isEnabled) return false;
		return true;
	}

	static void Begin ()
	{
		UICamera.current = UICamera.eventHandler;
		UICamera.currentCamera = UICamera.mainCamera;
		UICamera.currentTouchID = -1;
		UICamera.currentKey = KeyCode.None;
	}

	static void End () { UICamera.current = null; }
}
