/*
 * Breakable stone monster where each contact plays one short animation, then a particle burst,
 * then hides the object. A side hit damages the unit, while Stamp and Peak reward a player with
 * value1 coins and push the unit up or down by value2 times its jump speed. PlayAnimation disables
 * the BoxCollider for the whole sequence, and Clear checks it, so a triggered stone pays only
 * once. Reset restores idle and the collider before deactivation, so the stone is ready when
 * reactivated.
 */
using UnityEngine;


public class MonsterMagicStone : MonsterBase
{
    public enum AnimationType
    {
        Hit,
        Stamp,
        Peak,
    }

    private GameObject hit;
    private GameObject idle;
    private GameObject stamp;
    private GameObject peak;

    private EffectAnimationObject hitEffect;
    private EffectAnimationObject idleEffect;
    private EffectAnimationObject stampEffect;
    private EffectAnimationObject peakEffect;

    void Awake()
    {
        hit = GameObjectVisitor.FindChild(this.gameObject, "MagicStone_hit");
        idle = GameObjectVisitor.FindChild(this.gameObject, "MagicStone_idle");
        stamp = GameObjectVisitor.FindChild(this.gameObject, "MagicStone_stamp");
        peak = GameObjectVisitor.FindChild(this.gameObject, "MagicStone_peak");

        hitEffect = hit.GetComponent<EffectAnimationObject>();
        idleEffect = idle.GetComponent<EffectAnimationObject>();
        stampEffect = stamp.GetComponent<EffectAnimationObject>();
        peakEffect = peak.GetComponent<EffectAnimationObject>();

		// Reuse an existing burst particle child, or instantiate one from the asset and parent it
		// at the stone's origin; the name set here matches the lookup above.
		bomb = GameObjectVisitor.FindChild(this.gameObject, "Particle_Monster_Bomb");

		if (bomb == null)
		{
			bomb = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Particle_Monster_Bomb"));
			bomb.transform.parent = this.gameObject.transform;
			bomb.transform.localScale = Vector3.one;
			bomb.transform.localPosition = Vector3.zero;
			bomb.name = "Particle_Monster_Bomb";
		}


		// The burst stays hidden until PlayAnimation shows it; show() needs bomb assigned, so this
		// must come before Reset.
		bomb.SetActive(false);

		// Any built-in MagicStone_bomb child is removed, leaving the shared particle as the only
		// burst.
		GameObject originbomb = GameObjectVisitor.FindChild(this.gameObject, "MagicStone_bomb");

		if (originbomb != null)
		{
			GameObject.Destroy(originbomb);
		}


        monsterconfig = ConfigManager.instance.GetInGameConfigStringValue(PELVELIAInGameConfig.MONSTER_MAGICSTONE);
        ParseValue(monsterconfig);

        Reset();
    }

    public override void Reset()
    {
        show(idle);
        idleEffect.StartAnimation();
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    public override void Hit()
    {
        if (unit is PlayerLogic)
        {
            SoundManager.Instance.PlayFX_cube();
        }

        if(unit.PassiveLincolnCaused())
        {
            gameObject.SetActive(false);
            return;
        }

        PlayAnimation(AnimationType.Hit);
        unit.ReduceHP(hp, null, false, false);
    }

    public override void Peak()
    {
        if (unit is PlayerLogic)
        {
            SoundManager.Instance.PlayFX_cube();
            GameManager.instance.CoinGathered(value1);
            ShowEffectLabel(value1, 1.0f, 0);
        }

        PlayAnimation(AnimationType.Peak);
        // A negative vertical speed sends the unit downward, scaled by value2.
        unit.speed.y = -unit.jumpspeed * value2;
    }

    public override void Stamp()
    {
        if (unit is PlayerLogic)
        {
            SoundManager.Instance.PlayFX_bounce();
            GameManager.instance.CoinGathered(value1);
            ShowEffectLabel(value1, 1.0f, 0);
        }
        PlayAnimation(AnimationType.Stamp);
        unit.SetJumpState(1);
        // SetJumpState(1) plus a positive speed bounces the unit; jumpspeed 10 with value2 1.5
        // gives 15 upward.
        unit.speed.y = unit.jumpspeed * value2;
    }

    public override void Clear()
    {
        // An enabled collider means no animation is running, so Clear acts only once per stone
        // life.
        if (gameObject.GetComponent<BoxCollider>().enabled)
        {
            PlayAnimation(AnimationType.Hit);
            if (unit is PlayerLogic)
            {
                SoundManager.Instance.PlayFX_bounce();
                GameManager.instance.CoinGathered(value1);
                ShowEffectLabel(value1, 1.0f, 0);
            }
        }
    }

    private void PlayAnimation(AnimationType t)
    {
        float animationtime = 0;
        switch (t)
        {
            case AnimationType.Hit:
                {
                    show(hit);
                    hitEffect.StartAnimation();
                    animationtime = 0.2f;
                }
                break;
            case AnimationType.Peak:
                {
                    show(peak);
                    peakEffect.StartAnimation();
                    animationtime = 0.4f;
                }
                break;
            case AnimationType.Stamp:
                {
                    show(stamp);
                    stampEffect.StartAnimation();
                    animationtime = 0.4f;
                }
                break;
        }
        // Timing: a Hit shows its frame for 0.2 s, then the burst for 0.4 s, so the stone
        // disappears after 0.6 s; Stamp and Peak take 0.8 s.
        gameObject.GetComponent<BoxCollider>().enabled = false;
        DelayExecute.Perform(animationtime, delegate()
        {
            show(bomb);
            DelayExecute.Perform(0.4f, delegate()
            {
                Reset();
                this.gameObject.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Hides every state child, including the burst, then shows only the requested one.
    /// </summary>
    private void show(GameObject go)
    {
        idle.SetActive(false);
        hit.SetActive(false);
        stamp.SetActive(false);
        peak.SetActive(false);
        bomb.SetActive(false);

        go.SetActive(true);
    }
}
