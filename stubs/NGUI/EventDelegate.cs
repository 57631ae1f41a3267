// Stand-in for NGUI 3.6: EventDelegate and BetterList<T>, the event lists and the list type of the kit.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback ();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot = false;
	Callback mCallback;

	public EventDelegate () { }
	public EventDelegate (Callback call) { Set(call); }
	public EventDelegate (MonoBehaviour target, string methodName) { Set(target, methodName); }

	public bool isValid { get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

	public void Set (Callback call) { mCallback = call; target = null; methodName = null; }
	public void Set (MonoBehaviour target, string methodName) { mCallback = null; this.target = target; this.methodName = methodName; }

	public bool Execute ()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		MethodInfo mi = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
		if (mi == null) return false;
		mi.Invoke(target, null);
		return true;
	}

	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	static public bool IsValid (List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}

	static public EventDelegate Set (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	static public void Set (List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	static public EventDelegate Add (List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	static public EventDelegate Add (List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.mCallback == callback) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	static public void Add (List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	static public void Add (List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || list.Contains(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	static public bool Remove (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].mCallback == callback) { list.RemoveAt(i); return true; }
		return false;
	}
}

public class BetterList<T> : IEnumerable<T>
{
	public delegate int CompareFunc (T left, T right);

	/// <summary>
	/// buffer starts as an empty array here; in NGUI it starts as null, so code reading buffer
	/// before the first Add sees length 0 instead of null.
	/// </summary>
	public T[] buffer = new T[0];
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public IEnumerator<T> GetEnumerator () { for (int i = 0; i < size; ++i) yield return buffer[i]; }
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () { return GetEnumerator(); }

	void Grow () { if (size == buffer.Length) System.Array.Resize(ref buffer, System.Math.Max(buffer.Length << 1, 32)); }

	public void Add (T item) { Grow(); buffer[size++] = item; }


	public int IndexOf (T item) { return size == 0 ? -1 : System.Array.IndexOf(buffer, item, 0, size); }
	public bool Contains (T item) { return IndexOf(item) >= 0; }

	public bool Remove (T item)
	{
		int i = IndexOf(item);
		if (i < 0) return false;
		RemoveAt(i);
		return true;
	}

	public void RemoveAt (int index)
	{
		if (index < 0 || index >= size) return;
		--size;
		System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public T[] ToArray () { T[] a = new T[size]; System.Array.Copy(buffer, a, size); return a; }
	/// <summary>
	/// Clear also blanks the whole buffer here; NGUI's Clear only sets size to 0 and leaves the old
	/// items in buffer.
	/// </summary>
	public void Clear () { System.Array.Clear(buffer, 0, buffer.Length); size = 0; }

	// NGUI's sort: swaps neighbours out of order until none is (a comparer that is not a strict order does not make it fail)
	public void Sort (CompareFunc comparer)
	{
		for (bool changed = true; changed; )
		{
			changed = false;
			for (int i = 0; i + 1 < size; ++i)
			{
				if (comparer(buffer[i], buffer[i + 1]) > 0)
				{
					T temp = buffer[i];
					buffer[i] = buffer[i + 1];
					buffer[i + 1] = temp;
					changed = true;
				}
			}
		}
	}
}
