/*
 * RunningEgg variant bound to the pigcoin child and the MONSTER_PIGCOIN config; it keeps the coin
 * rewards but plays the pig stamp sound for both hits and stamps.
 */
using UnityEngine;

public class MonsterPigCoin : MonsterRunningEgg
{
    void Awake()
    {
        monster = GameObjectVisitor.FindChild(this.gameObject, "pigcoin");
        bomb = GameObjectVisitor.FindChild(this.gameObject, "pigbomb");

        monsterconfig = ConfigManager.instance.GetInGameConfigStringValue(PELVELIAInGameConfig.MONSTER_PIGCOIN);
        ParseValue(monsterconfig);
    }

    protected override void PlayHitSound()
    {
        SoundManager.Instance.PlayFX_monsterpig_stamp();
    }

    protected override void PlayStampSound()
    {
        SoundManager.Instance.PlayFX_monsterpig_stamp();
    }
}
