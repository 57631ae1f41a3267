/*
 * Harmless Skeleton variant: a player's side hit earns value1 coins instead of taking damage, and
 * a stamp or clear earns double. Non-player units trigger nothing.
 */
using UnityEngine;

public class MonsterRunningEgg : MonsterSkeleton
{
    void Awake()
    {
        monster = GameObjectVisitor.FindChild(this.gameObject, "RunningEgg");
        bomb = GameObjectVisitor.FindChild(this.gameObject, "pigbomb");

        monsterconfig = ConfigManager.instance.GetInGameConfigStringValue(PELVELIAInGameConfig.MONSTER_RUNNINGEGG);
        ParseValue(monsterconfig);
    }


    public override void Hit()
    {
        if (unit is PlayerLogic)
        {
            PlayAnimation();
            PlayHitSound();
            GameManager.instance.CoinGathered(value1);
            ShowEffectLabel(value1, 1.0f, 0);
        }
    }

    public override void Stamp()
    {
        Clear();
        // Unlike Skeleton.Stamp, only a player gets the bounce, set by SetJumpState(1) and value2
        // times jump speed.
        if (unit is PlayerLogic)
        {
            unit.SetJumpState(1);
            unit.speed.y = unit.jumpspeed * value2;
        }
    }

    public override void Clear()
    {
        if (unit is PlayerLogic)
        {
            PlayAnimation();
            PlayStampSound();
            // value1 5 gives 10 coins here, against 5 on a side hit.
            GameManager.instance.CoinGathered(value1 * 2);
            ShowEffectLabel(value1, 2.0f, 0);
        }
    }

    protected override void PlayHitSound()
    {
        SoundManager.Instance.PlayFX_monsterpigegg_hit();
    }
    
    protected override void PlayStampSound()
    {
        SoundManager.Instance.PlayFX_monsterpigegg_stamp();
    }
}
