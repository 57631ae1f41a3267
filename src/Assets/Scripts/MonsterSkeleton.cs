/*
 * Basic enemy: a side hit damages the unit by hp, while a stamp destroys it, bounces the stamping
 * unit and pays a player value1 coins. Awake ensures a single burst particle child and removes the
 * built-in skeleton_bomb. Reset restores the body, hides the burst and re-enables the BoxCollider.
 */
using UnityEngine;

public class MonsterSkeleton : MonsterBase
{
    void Awake()
    {
        monster = GameObjectVisitor.FindChild(this.gameObject, "skeleton");


		// Reuse the named burst child, or instantiate it at the local origin.
		bomb = GameObjectVisitor.FindChild(this.gameObject, "Particle_Monster_Bomb");
		
		if (bomb == null)
		{
			bomb = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Particle_Monster_Bomb"));
			bomb.transform.parent = this.gameObject.transform;
			bomb.transform.localScale = Vector3.one;
			bomb.transform.localPosition = Vector3.zero;
			bomb.name = "Particle_Monster_Bomb";
		}



		bomb.SetActive(false);

		GameObject originbomb = GameObjectVisitor.FindChild(this.gameObject, "skeleton_bomb");
		
		if (originbomb != null)
		{
			GameObject.Destroy(originbomb);
		}


        monsterconfig = ConfigManager.instance.GetInGameConfigStringValue(PELVELIAInGameConfig.MONSTER_SKELETON);
        ParseValue(monsterconfig);
    }

    public override void Reset()
    {
        monster.SetActive(true);
        bomb.SetActive(false);
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    public override void Hit()
    {
        // When PassiveLincolnCaused returns true, the skeleton just vanishes and deals no damage.
        if(unit.PassiveLincolnCaused())
        {
            gameObject.SetActive(false);
            return;
        }

        PlayAnimation();
		
		unit.ReduceHP(hp, null, false, false);
    }


    public override void Stamp()
    {
        // Clear runs first, so the reward and animation happen before the bounce; the bounce
        // applies to any unit.
        Clear();

        unit.SetJumpState(1);
        unit.speed.y = unit.jumpspeed * value2;
    }

    public override void Clear()
    {
        PlayAnimation();



        if (unit is PlayerLogic)
        {
            PlayStampSound();
            GameManager.instance.CoinGathered(value1);
            ShowEffectLabel(value1, 1.0f, 0);
            SoundManager.Instance.PlayFX_coin();
        }

    }

    protected override void PlayStampSound()
    {
        SoundManager.Instance.PlayFX_monsterSkeleton_stamp();
    }
}
