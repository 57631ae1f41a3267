/*
 * NGUI tween that blends the SpriteRenderer's color from from to to by the tweener's factor and
 * calls oncomplete on the finishing update; Restart rewinds it and plays it forward again.
 */
using UnityEngine;

// SpriteRenderer 的颜色渐变
public class TweenSpriteColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    public System.Action oncomplete;
    private SpriteRenderer sprite;

    public void Restart()
    {
        ResetToBeginning();
        PlayForward();
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (sprite == null)
        {
            sprite = GetComponent<SpriteRenderer>();
        }
        sprite.color = Color.Lerp(from, to, factor);
        if (isFinished && oncomplete != null)
        {
            oncomplete();
        }
    }
}
