/*
 * Runs a callback after a delay on a single hidden runner that is created on first use and
 * persists across scenes. Destory cancels every pending callback at once.
 */
using UnityEngine;
using System.Collections;

public class DelayExecute : MonoBehaviour
{
    private static DelayExecute runner = null;

    public static void Perform(float seconds, System.Action fn)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("DelayExecute");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<DelayExecute>();
        }
        runner.StartCoroutine(runner.Run(seconds, fn));
    }

    public static void Destory()
    {
        if (runner != null)
            runner.StopAllCoroutines();
    }

    IEnumerator Run(float seconds, System.Action fn)
    {
        yield return new WaitForSeconds(seconds);
        // fn is called directly inside the coroutine, so an exception in it ends only this
        // coroutine.
        fn();
    }
}
