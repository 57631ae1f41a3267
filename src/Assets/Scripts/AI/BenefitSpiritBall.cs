/*
 * Applies one area effect from a caster to each unit that GameManager.GetOtherPlayers returns for
 * it, keeping only those whose x position lies within SkillBase.samescreendistance. Fire removes a
 * share of each target's maxhp, water adds a stun state with the Freeze effect, and land adds a
 * paralyze state. RunSpiritBall takes a ball from the object pool, fills in caster, type and
 * parameters, runs Hit at once and returns the object to the pool in the same call. The pooled
 * instance therefore does its work only inside that one call.
 */
using UnityEngine;

// 造影球: 火球伤害, 冰球冰冻, 雷球麻痹同屏的其他角色
public class BenefitSpiritBall : MonoBehaviour
{
    public enum SpiritType
    {
        Fire,
        Water,
        Land,
    }

    /// <summary>
    /// Default fraction of maxhp removed by a fire ball, and default lasttime given to the stun and
    /// paralyze states.
    /// </summary>
    private const float HPRATIO = 0.1f;
    private const float LASTTIME = 2.0f;

    [HideInInspector]
    public UnitLogic unit;
    public SpiritType sType;
    public float hpratio = HPRATIO;
    public float lasttime = LASTTIME;

    public void SetParamForNPC(float hpratio, float lasttime)
    {
        this.hpratio = hpratio;
        this.lasttime = lasttime;
    }

    public void Hit()
    {
        float mypos = unit.transform.position.x;
        foreach (UnitLogic other in GameManager.instance.GetOtherPlayers(unit))
        {
            // Distance is checked on x only, so a difference in height never excludes a target.
            if (Mathf.Abs(other.transform.position.x - mypos) > SkillBase.samescreendistance)
            {
                continue;
            }
            switch (sType)
            {
                case SpiritType.Fire:
                    other.ReduceHP(hpratio * other.maxhp, unit, false, true);
                    break;
                case SpiritType.Water:
                    UnitStateStun stun = (UnitStateStun)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun);
                    stun.effect = UnitStateStun.EffectType.Freeze;
                    stun.lasttime = lasttime;
                    other.AddState(stun);
                    break;
                case SpiritType.Land:
                    UnitStateBase paralyze = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Paralyze);
                    paralyze.lasttime = lasttime;
                    other.AddState(paralyze);
                    break;
            }
        }
    }

    // hpratio in percent; -1 takes the default
    public static void RunSpiritBall(SpiritType type, PlayerLogicBase logic, int hpratio, int lasttime)
    {
        GameObject go = HelperObjectPool.instance.GetObject("SpiritBall");
        BenefitSpiritBall ball = go.GetComponent<BenefitSpiritBall>();
        ball.unit = logic;
        ball.sType = type;
        // Example: hpratio 25 becomes 0.25, so fire takes 25% of each target's maxhp. Any negative
        // hpratio falls back to 0.1 and any negative lasttime to 2.
        ball.SetParamForNPC(hpratio < 0 ? HPRATIO : hpratio * 0.01f, lasttime < 0 ? LASTTIME : lasttime);
        ball.Hit();
        HelperObjectPool.instance.RecycleObject("SpiritBall", go);
    }
}
