/*
 * A name-keyed observer hub. Components register for a notification name, and posting that name
 * sends a Notification to each one through SendMessage, which calls the method whose name matches
 * the notification name. The shared center is created lazily, survives scene loads, and records
 * whether it has been destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Notification
{
    public object sender;
    public string name;
    public Hashtable data;

    public Notification(object sender, string name, Hashtable data)
    {
        this.sender = sender;
        this.name = name;
        this.data = data;
    }
}

public class NotificationCenter : MonoBehaviour
{
    private static NotificationCenter defaultCenter = null;
    private static bool destroyed = false;
    private Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    private static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null)
            {
                GameObject go = new GameObject("Default Notification Center");
                DontDestroyOnLoad(go);
                defaultCenter = go.AddComponent<NotificationCenter>();
                destroyed = false;
            }
            return defaultCenter;
        }
    }

    public static void AddObserver(Component observer, string name)
    {
        List<Component> list;
        if (!DefaultCenter.observers.TryGetValue(name, out list))
        {
            list = new List<Component>();
            DefaultCenter.observers[name] = list;
        }
        // Duplicates are ignored, so a component receives each post at most once per name.
        if (!list.Contains(observer))
            list.Add(observer);
    }

    public static void RemoveObserver(Component observer, string name)
    {
        List<Component> list;
        if (DefaultCenter.observers.TryGetValue(name, out list))
            list.Remove(observer);
    }

    public static void PostNotification(object sender, string name, Hashtable data = null)
    {
        List<Component> list;
        // A name with no registered list returns before any Notification is built.
        if (!DefaultCenter.observers.TryGetValue(name, out list))
            return;
        Notification notification = new Notification(sender, name, data);
        // Iterates over a copy so that observers can be removed from the list here, or inside a
        // handler, without breaking the loop. Under Unity's rules, destroyed components compare
        // equal to null and are pruned here.
        foreach (Component observer in list.ToArray())
        {
            if (observer == null)
                list.Remove(observer);
            else
                observer.SendMessage(name, notification, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static bool IsDestroy()
    {
        return destroyed;
    }

    void OnDestroy()
    {
        destroyed = true;
    }
}
