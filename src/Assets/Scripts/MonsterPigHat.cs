/*
 * PigCoin variant using the pighat child and the MONSTER_PIGHAT config; it pays skill points
 * instead of coins, and only when the unit is a player.
 */
using UnityEngine;

public class MonsterPigHat : MonsterPigCoin
{
    void Awake()
    {
        monster = GameObjectVisitor.FindChild(this.gameObject, "pighat");
        bomb = GameObjectVisitor.FindChild(this.gameObject, "pigbomb");

        monsterconfig = ConfigManager.instance.GetInGameConfigStringValue(PELVELIAInGameConfig.MONSTER_PIGHAT);
        ParseValue(monsterconfig);
    }

    public override void Hit()
    {
        if (unit is PlayerLogic)
        {
            PlayAnimation();
            PlayHitSound();
            GameManager.instance.SkillPointGathered(value1);
            ShowEffectLabel(value1, 1.0f, 1);
        }
    }

    public override void Clear()
    {
        if (unit is PlayerLogic)
        {
            PlayAnimation();
            PlayStampSound();
            // Clearing pays double the hit reward: value1 3 yields 6 skill points.
            GameManager.instance.SkillPointGathered(value1 * 2);
            ShowEffectLabel(value1, 2.0f, 1);
        }
    }
}
