/*
 * A typed publish-subscribe hub. Each notification type T derives from Subject<T>, and its
 * handlers live in one static list per T. GlobalNC adds and removes handlers in that list and
 * creates fresh notification objects. Broadcast on a notification sends it to each handler
 * subscribed at that moment, in subscription order.
 */
using System.Collections.Generic;

public interface INotificationHandler<T>
{
    void OnNotify(T notification);
}

/// <summary>
/// The self-referencing constraint gives every notification type its own static handler list and
/// lets Broadcast cast this to T.
/// </summary>
public class Subject<T> where T : Subject<T>
{
    internal static List<INotificationHandler<T>> handlers = new List<INotificationHandler<T>>();

    public void Broadcast()
    {
        // The loop runs over a copy, so subscribing or unsubscribing inside OnNotify is safe for
        // the loop and takes effect from the next Broadcast.
        foreach (INotificationHandler<T> handler in handlers.ToArray())
        {
            handler.OnNotify((T)this);
        }
    }
}

public class GlobalNC
{
    public static readonly GlobalNC instance = new GlobalNC();

    public T Notification<T>() where T : Subject<T>, new()
    {
        return new T();
    }

    public void Subscribe<T>(INotificationHandler<T> handler) where T : Subject<T>
    {
        // Duplicates are not checked: a handler subscribed twice gets each broadcast twice, and
        // each Remove takes out one copy.
        Subject<T>.handlers.Add(handler);
    }

    public void Unsubscribe<T>(INotificationHandler<T> handler) where T : Subject<T>
    {
        Subject<T>.handlers.Remove(handler);
    }
}
