/*
 * Base for monsters placed as terrain. It parses a three-number config, and gives default hooks
 * subclasses may override: Peak does what Hit does, while Stamp, Clear and the sound hooks do
 * nothing. It also provides a death animation that swaps the monster object for its bomb object,
 * and a floating label showing a coin or skill-point reward.
 */
using UnityEngine;

// 怪物基类: monsterconfig 为 "伤害,数值1,数值2"
public class MonsterBase : TerrainBase
{
    protected GameObject monster;
    protected GameObject bomb;
    protected string monsterconfig;
    protected float hp;
    protected float value1;
    protected float value2;

    protected void ParseValue(string config)
    {
        string[] values = config.Split(',');
        // Invariant culture makes "1.5" parse the same under any system locale. "20,1.5,3" gives
        // hp 20, value1 1.5 and value2 3. Fewer than three parts throws IndexOutOfRangeException,
        // and a part that is not a number throws FormatException.
        hp = float.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture);
        value1 = float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
        value2 = float.Parse(values[2], System.Globalization.CultureInfo.InvariantCulture);
    }

    public virtual void Peak()
    {
        Hit();
    }

    public virtual void Stamp()
    {
    }

    public virtual void Clear()
    {
    }

    protected virtual void PlayAnimation()
    {
        monster.SetActive(false);
        bomb.SetActive(true);
        // The collider is disabled at once, so a runner cannot trigger the monster again during
        // the 0.4 seconds before Reset runs and the object is hidden.
        gameObject.GetComponent<BoxCollider>().enabled = false;
        DelayExecute.Perform(0.4f, delegate()
        {
            Reset();
            this.gameObject.SetActive(false);
        });
    }

    protected virtual void PlayHitSound()
    {
    }

    protected virtual void PlayStampSound()
    {
    }

    // type 0 = coin, 1 = skill point
    protected void ShowEffectLabel(float value, float multiple, int type)
    {
        GameObject label = GameObjectVisitor.FindChild(gameObject, "EffectLabel");
        // The label is created once per monster and reused after that, placed at (0, 10, -20)
        // under the monster.
        if (label == null)
        {
            label = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/EffectLabel"));
            label.name = "EffectLabel";
            GameObject_Hierarchy.ChangeParent(label, gameObject, false);
            label.transform.localPosition = new Vector3(0, 10, -20);
        }
        label.SetActive(true);
        // value 10 with multiple 1.5 shows "+15". Mathf.RoundToInt sends halves to the even
        // number, so 5 × 0.5 shows "+2".
        label.GetComponent<UILabel>().text = "+" + Mathf.RoundToInt(value * multiple);
        GameObjectVisitor.FindChild(label, "icon").GetComponent<UISprite>().spriteName = type == 0 ? "coin" : "skillpoint";
        TweenPosition tween = label.GetComponent<TweenPosition>();
        // Rewinding the tween first makes each reward replay its movement from the start.
        tween.ResetToBeginning();
        tween.PlayForward();
        DelayExecute.Perform(1.0f, delegate()
        {
            label.SetActive(false);
        });
    }
}
