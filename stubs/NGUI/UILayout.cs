// Stand-in for NGUI 3.6: layout and scrolling (UIGrid, UIScrollView, SpringPanel, NGUIMath.SpringLerp).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public System.Comparison<Transform> onCustomSort;

	bool mReposition = false;
	bool mStarted = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	// The active children in child order, sorted as `sorting` says.
	public BetterList<Transform> GetChildList ()
	{
		Transform myTrans = transform;
		BetterList<Transform> list = new BetterList<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
		else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
		else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort((a, b) => onCustomSort(a, b));
		return list;
	}

	public Transform GetChild (int index)
	{
		BetterList<Transform> list = GetChildList();
		return (index >= 0 && index < list.size) ? list[index] : null;
	}

	public int GetIndex (Transform trans) { return GetChildList().IndexOf(trans); }

	public void AddChild (Transform trans) { AddChild(trans, -1); }

	public void AddChild (Transform trans, int index)
	{
		if (trans == null) return;
		BetterList<Transform> list = GetChildList();
		trans.parent = transform;
		if (index >= 0 && index < transform.childCount) trans.SetSiblingIndex(index);
		list.Add(trans);
		ResetPosition(list);
		repositionNow = true;
	}

	static public int SortByName (Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	static public int SortHorizontal (Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	static public int SortVertical (Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	void Start ()
	{
		mStarted = true;
		Reposition();
		enabled = false;
	}

	void Update ()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	public void Reposition ()
	{
		if (!mStarted && gameObject.activeInHierarchy) { mReposition = true; return; }
		ResetPosition(GetChildList());
	}

	void ResetPosition (BetterList<Transform> list)
	{
		mReposition = false;
		int x = 0, y = 0;
		for (int i = 0; i < list.size; ++i)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	bool mInit = false;
	Vector3 mStartPos;
	Vector2 mStartClip;

	/// <summary>
	/// Always false in this stub; NGUI's UIScrollView reports true here while the user is pressing
	/// on the view and has started dragging it.
	/// </summary>
	public bool isDragging { get { return false; } }

	UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void Awake () { Init(); }

	void Init ()
	{
		if (mInit) return;
		mInit = true;
		mStartPos = transform.localPosition;
		UIPanel p = panel;
		if (p != null) mStartClip = p.clipOffset;
	}

	public void MoveRelative (Vector3 relative)
	{
		Init();
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	// Back to where the view started (NGUI: the top-left of its content).
	public void ResetPosition ()
	{
		Init();
		foreach (SpringPanel sp in GetComponents<SpringPanel>()) sp.enabled = false;
		transform.localPosition = mStartPos;
		UIPanel p = panel;
		if (p != null) p.clipOffset = mStartClip;
	}

	/// <summary>
	/// Both overloads do nothing in this stub; NGUI's UIScrollView uses them to update the
	/// positions and sizes of its attached scroll bars from the content bounds.
	/// </summary>
	public void UpdateScrollbars () { }
	public void UpdateScrollbars (bool recalculateBounds) { }
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished ();
	static public SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update ()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
		bool trigger = false;
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; trigger = true; }
		transform.localPosition = after;
		Vector3 offset = after - before;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - offset.x, p.clipOffset.y - offset.y);
		if (trigger && onFinished != null)
		{
			current = this;
			try { onFinished(); }
			finally { current = null; }
		}
	}

	static public SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

static public class NGUIMath
{
	static public float SpringLerp (float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
		return cumulative;
	}

	static public Vector3 SpringLerp (Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
	}
}
