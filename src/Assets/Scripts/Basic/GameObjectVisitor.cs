/*
 * Extension helpers for GameObject hierarchies. They find a descendant by name, falling back to a
 * Transform path. They also remove or visit all children, fetch or add a component, forward calls
 * from a component to its GameObject, and reparent an object so that it takes the new parent's
 * layer.
 */
using UnityEngine;

public static class GameObjectVisitor
{
    public static GameObject FindChild(this GameObject root, string name)
    {
        // A null root gives null instead of throwing.
        if (root == null)
            return null;
        Transform found = Search(root.transform, name);
        // Search compares plain names only, so a path such as "Panel/Label" matches nothing there
        // and is resolved relative to root by Transform.Find.
        if (found == null)
            found = root.transform.Find(name);
        return found != null ? found.gameObject : null;
    }

    /// <summary>
    /// All direct children are checked before any subtree. If child A holds a grandchild "X" and a
    /// later child B is named "X", B is returned.
    /// </summary>
    static Transform Search(Transform root, string name)
    {
        foreach (Transform t in root)
        {
            if (t.name == name)
                return t;
        }
        foreach (Transform t in root)
        {
            Transform found = Search(t, name);
            if (found != null)
                return found;
        }
        return null;
    }

    public static void RemoveAllChildren(GameObject root)
    {
        foreach (Transform t in root.transform)
        {
            GameObject.Destroy(t.gameObject);
        }
        // Destroy takes effect only at the end of the frame. Detaching the children now means that
        // code running later in the same frame, such as LoadLWFCharacterAssets adding its new
        // child, already sees an empty parent.
        root.transform.DetachChildren();
    }

    public static void VisitChildren(this GameObject root, System.Action<GameObject> fn, int depth = 0)
    {
        // Pre-order walk: each child goes to fn, then its whole subtree does, then the next
        // sibling. The root itself is never passed to fn.
        foreach (Transform t in root.transform)
        {
            fn(t.gameObject);
            VisitChildren(t.gameObject, fn, depth + 1);
        }
    }

    public static T GetOrCreateComponent<T>(this GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }
}

public static class MonoBehaviourVisitor
{
    public static GameObject FindChild(this Component c, string name)
    {
        return GameObjectVisitor.FindChild(c.gameObject, name);
    }

    /// <summary>
    /// Lets code on a component add a sibling component directly to the same GameObject.
    /// </summary>
    public static T AddComponent<T>(this Component c) where T : Component
    {
        return c.gameObject.AddComponent<T>();
    }
}

public static class GameObject_Hierarchy
{
    public static void ChangeParent(this GameObject child, GameObject parent, bool keepWorldPosition = false)
    {
        Vector3 pos = child.transform.position;
        child.transform.parent = parent != null ? parent.transform : null;
        if (keepWorldPosition)
            child.transform.position = pos;
        // The child takes the parent's layer. A null parent moves the child to the scene root and
        // leaves its layer unchanged.
        child.layer = parent != null ? parent.layer : child.layer;
    }
}
