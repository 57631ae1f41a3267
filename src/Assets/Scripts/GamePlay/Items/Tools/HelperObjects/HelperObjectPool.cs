/*
 * Pool of GameObjects keyed by name. Templates come from Init or are loaded from "Objects/<name>"
 * the first time they are needed, and each name keeps a list of parked, inactive instances.
 * GetObject reuses the most recently recycled live instance before cloning the template.
 * RecycleObject deactivates, unparents and stores an instance, and GetParticle hands out an object
 * that recycles itself a second later. ClearAllObjects destroys every parked instance and forgets
 * the templates, so later requests load them again from Resources.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperObjectPool
{
    public static HelperObjectPool instance = new HelperObjectPool();

    private Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
    private Dictionary<string, List<GameObject>> objects = new Dictionary<string, List<GameObject>>();

    public void Init(string name, GameObject template)
    {
        // The template is kept inactive so it takes no part in the scene. Clones copy that state,
        // which is why GetObject activates them.
        template.SetActive(false);
        templates[name] = template;
    }

    public GameObject GetObject(string name)
    {
        List<GameObject> list;
        if (objects.TryGetValue(name, out list))
        {
            // Instances are taken last-in first-out. Entries destroyed while parked compare equal
            // to null and are dropped along the way.
            while (list.Count > 0)
            {
                GameObject old = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                if (old != null)
                {
                    old.SetActive(true);
                    return old;
                }
            }
        }

        GameObject template;
        // A template destroyed since it was registered also triggers a reload from Resources.
        if (!templates.TryGetValue(name, out template) || template == null)
        {
            template = AssetManager.instance.LoadAsset("Objects/" + name);
            templates[name] = template;
        }
        GameObject go = GameObject.Instantiate(template);
        go.name = name;
        go.SetActive(true);
        return go;
    }

    public GameObject GetParticle(string name)
    {
        GameObject go = GetObject(name);
        // The name goes into the closure so the instance returns to its own list.
        DelayExecute.Perform(1.0f, () => { RecycleObject(name, go); });
        return go;
    }

    public void RecycleObject(string name, GameObject go)
    {
        if (go == null)
        {
            return;
        }
        go.SetActive(false);
        // Unparenting keeps a parked instance from being destroyed along with its former parent.
        go.transform.parent = null;

        List<GameObject> list;
        if (!objects.TryGetValue(name, out list))
        {
            list = new List<GameObject>();
            objects.Add(name, list);
        }
        // Recycling the same object twice adds it only once, so two later GetObject calls cannot
        // hand out the same instance.
        if (!list.Contains(go))
        {
            list.Add(go);
        }
    }

    /// <summary>
    /// Only parked instances are destroyed; objects currently handed out are left alone.
    /// </summary>
    public void ClearAllObjects()
    {
        foreach (List<GameObject> list in objects.Values)
        {
            foreach (GameObject go in list)
            {
                if (go != null)
                {
                    Object.Destroy(go);
                }
            }
        }
        objects.Clear();
        templates.Clear();
    }
}
