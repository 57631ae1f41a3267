/*
 * Restarts every alpha, position, scale and rotation tween under this object whenever the object
 * is enabled, so an animated panel replays each time it is shown.
 */
using UnityEngine;

public class UIAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}

    void Update ()
    {
    }

    void OnEnable()
    {
        this.Reset();
    }

    public void Reset()
    {
        // GetComponentsInChildren includes this object itself but skips inactive children, so
        // tweens on hidden children are not restarted.
        TweenAlpha[] tweenAlphas = gameObject.GetComponentsInChildren<TweenAlpha>();
        foreach (TweenAlpha ta in tweenAlphas)
        {
            ta.ResetToBeginning();
            ta.PlayForward();
        }
        TweenPosition[] tweenPoss = gameObject.GetComponentsInChildren<TweenPosition>();
        foreach (TweenPosition tp in tweenPoss)
        {
            tp.ResetToBeginning();
            tp.PlayForward();
        }
        TweenScale[] tweenScales = gameObject.GetComponentsInChildren<TweenScale>();
        foreach (TweenScale ts in tweenScales)
        {
            ts.ResetToBeginning();
            ts.PlayForward();
        }
        TweenRotation[] tweenRotations = gameObject.GetComponentsInChildren<TweenRotation>();
        foreach (TweenRotation tr in tweenRotations)
        {
            tr.ResetToBeginning();
            tr.PlayForward();
        }
    }
}
