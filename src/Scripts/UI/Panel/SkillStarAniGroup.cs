/*
 * Replays the scale tweens of all child stars on a repeating timer with random timing, making them
 * twinkle while the object is enabled and stop when it is disabled.
 */
using System;
using UnityEngine;

public class SkillStarAniGroup : MonoBehaviour {

    private TweenScale[] tweenscalelist;

    void Start()
    {
        tweenscalelist = gameObject.GetComponentsInChildren<TweenScale>();
    }

    void Update()
    {
    }

    void OnEnable()
    {
        float firstTime = UnityEngine.Random.Range(0.2f, 0.6f);
        float repeatTime = UnityEngine.Random.Range(1.8f, 2.1f);
        InvokeRepeating("ResetStar", firstTime, repeatTime);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void ResetStar()
    {
        foreach (TweenScale ts in tweenscalelist)
        {
            // Each star gets its own random delay of 0.1 to 1.2 seconds every round.
            ts.delay = UnityEngine.Random.Range(0.1f, 1.2f);
            ts.ResetToBeginning();
            ts.PlayForward();
        }
    }

}
