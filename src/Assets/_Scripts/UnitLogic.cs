/*
 * Runs one racing unit in a side-scrolling level. It holds the unit's horizontal and vertical
 * speed, HP, a list of timed state objects, its active and passive skills, and a speed level
 * raised by gathering emeralds, and it reacts to hazards and special terrain. A subclass's
 * per-frame loop calls BaseUpdate, which first runs UpdateState and UpdateSkill and then, unless
 * the unit is frozen, moves the transform by speed times deltaTime. Most effects are UnitStateBase
 * objects added through AddState, and checks such as HasState, bInImmuneState, CanJump and
 * ForbiddenRush scan that list to decide what the unit may do. CalSpeedX rebuilds speed.x from
 * those states and the ratio fields after anything that affects it changes. StartGame must run
 * before play, because it sets gravity, clears states and creates the stamp, run and speed-level
 * effect objects that PlayAnimation and updateSpeedLevel use.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class UnitLogic : MonoBehaviour
{
	/// <summary>
	/// Static, so one listener is shared by every unit; when it is set, StartGame takes gravity
	/// from it instead of from the level config.
	/// </summary>
	public	static UnitLogic.Listener			l;
	
	/// <summary>
	/// In StartRush this offsets the rush height as 20 - 15 * playerID, so player 0 rises to 20 and
	/// player 1 rises to 5.
	/// </summary>
	public int playerID { get; set; }
	/// <summary>
	/// Multiplies the base speed inside CalSpeedX together with the speed-level bonus; ResetStates
	/// sets it back to 1.
	/// </summary>
	public float speedupratio { get; set; }
	/// <summary>
	/// Applied after the speed-up term and the acceleration in CalSpeedX, so it scales both;
	/// ResetStates sets it back to 1.
	/// </summary>
	public float speeddownratio { get; set; }
	public float accelerate { get; set; }
	/// <summary>
	/// Base horizontal speed, rebuilt by CalOriginSpeedX as originspeedvalue plus the two passive
	/// speed values.
	/// </summary>
	public float originspeedx { get; set; }
	/// <summary>
	/// Only the FixSpeedChange branch of CalSpeedX adds this term.
	/// </summary>
	public float speeddeltax { get; set; }
    /// <summary>
    /// onElastic multiplies this by the terrain config's first value to get the launch vertical
    /// speed.
    /// </summary>
    public float originjumpspeed { get; set; }
	/// <summary>
	/// Rebound sets speed.y straight to this value.
	/// </summary>
	public float jumpspeed { get; set; }
	public float flyspeed { get; set; }
	/// <summary>
	/// Ranges from 0 to 5; GatherEmerald raises it, ReduceSpeedLevel lowers it with a floor of 0,
	/// and each level adds speedleveldata to the speed multiplier.
	/// </summary>
	public int speedlevel { get; set; }
	public int maxhp { get; set; }
    /// <summary>
    /// Ceiling for flybuff while it refills; StartGame starts a race at half of it.
    /// </summary>
    public float flybuffmax { get; set; }
    /// <summary>
    /// Flight energy: it drains while flying and refills on the ground, and CanFly needs at least 1
    /// of it.
    /// </summary>
    public float flybuff { get; set; }
    /// <summary>
    /// Refill rate per second for flybuff while not flying.
    /// </summary>
    public float flybuffincreaseratio { get; set; }
    /// <summary>
    /// Drain rate per second for flybuff while flying.
    /// </summary>
    public float flybuffconsumeratio { get; set; }
	/// <summary>
	/// Rush charge: DoSpeedUp only fires once it reaches speedbuffmax, turns it into the rush
	/// duration and then sets it to 0.
	/// </summary>
	public float speedbuff { get; set; }
	public float speedbuffmax { get; set; }
	public float speedbuffaddratio { get; set; }
    /// <summary>
    /// Added to speedupratio once per speed level in CalSpeedX, so 2 levels at 0.1 add 0.2 to the
    /// multiplier.
    /// </summary>
    public float speedleveldata { get; set; }
	/// <summary>
	/// Becomes the lasttime of the Death state that Dead adds.
	/// </summary>
	public float deathtime { get; set; }
	/// <summary>
	/// Multiplied with hpdefenseratio into every amount passed to ReduceHP.
	/// </summary>
	public float damageratio { get; set; }
    /// <summary>
    /// Value of the SpeedUpRatio ChangeValue state that a rush adds.
    /// </summary>
    public float sprintspeedratio { get; set; }
    /// <summary>
    /// HP that autoResumeHP restores once a second.
    /// </summary>
    public float hpresumevalue { get; set; }
    public int level { get; set; }
    public string icon { get; set; }
    public string characteranimation { get; set; }
    public string origincharacteranimation { get; set; }
    public int vip { get; set; }
    public bool isInBonusScene { get; set; }
    public int cardid { get; set; }
    public int advancedlevel { get; set; }

    /// <summary>
    /// StartGame resets this and the other zombie fields below before every race.
    /// </summary>
    public bool isZombie { get; set; }
    public float zombieTime { get; set; }
    public bool canEnterZombie { get; set; }
    public bool canLeaveZombie { get; set; }
    public float zombie_add_hp { get; set; }
    public float zombie_add_speedbuff { get; set; }
    public float zombie_add_speed { get; set; }

	/// <summary>
	/// Ceiling for y in BaseUpdate; StartGame loads it from config, a bonus scene raises it to 300
	/// and leaving the bonus scene sets it to 40.
	/// </summary>
	public float yMaxPos = 60;
	/// <summary>
	/// StartGame loads this floor from config.
	/// </summary>
	public float yMinPos = -50;
	/// <summary>
	/// Static start coordinates shared by all units; GameEnd moves the unit to xOriginPos and
	/// yOriginPos with z at 50.
	/// </summary>
	public static float xOriginPos = 0;
	public static float yOriginPos = -31.2f;
	public static float zOriginPos = 50;

	/// <summary>
	/// Units per second: x is forward motion and y is vertical, with negative y meaning falling.
	/// </summary>
	public Vector2					speed = Vector2.zero;
	/// <summary>
	/// Damage multiplier applied in ReduceHP together with damageratio.
	/// </summary>
	public float					hpdefenseratio = 1;

    /// <summary>
    /// Last animation passed to PlayAnimation; CharacterRunAction and DoUseSkill read it to pick
    /// follow-up visuals.
    /// </summary>
    protected UnitLogic.AnimationType curAni;
	/// <summary>
	/// Emeralds gathered toward the next speed level; the count goes back to 0 on each level-up and
	/// on ResetStates.
	/// </summary>
	protected int					emeraldnum;
	/// <summary>
	/// Progress from 0 to 1 toward the next speed level, exposed through GetEmeraldRatio.
	/// </summary>
	private float					emeraldRatio;
	protected bool					bInFly;
	/// <summary>
	/// 0 means on the ground, as set by ResetToRun and ResetStates; SetJumpState sets other values,
	/// and CanFly accepts only 2.
	/// </summary>
	protected int					jumpstate;
	/// <summary>
	/// When true, BaseUpdate still updates states and skills but skips movement.
	/// </summary>
	protected bool					bFreeze;
	/// <summary>
	/// Current gravity: set to 0 during a rush and restored from originGravity by ResumeGravity.
	/// </summary>
	protected float					gravity;
    protected float                 originGravity;
    /// <summary>
    /// onElastic stores the terrain config's third value here.
    /// </summary>
    protected float                 elasticGravity;
	/// <summary>
	/// Added to speed.x in every branch of CalSpeedX, including the fixed-speed ones.
	/// </summary>
	public float					windspeed;
	/// <summary>
	/// Summed with passivespeedvalue2 and originspeedvalue into originspeedx by CalOriginSpeedX.
	/// </summary>
	public float					passivespeedvalue1;
	public float					passivespeedvalue2;
	/// <summary>
	/// autoIncreaseSpeed raises this by 3 at a time, up to five times.
	/// </summary>
	public float					originspeedvalue;
	public float					passiveDefenseValue;
	public float					passiveHitValue;
	/// <summary>
	/// Current HP; IncreaseHP caps it at maxhp and ReduceHP floors it at 0.
	/// </summary>
	public float					hp;
	protected TrailRenderer			trail;
	/// <summary>
	/// Rank index set by SetIndex and passed on to passive skills.
	/// </summary>
	protected int					playerindex;
	/// <summary>
	/// True only while UpdateState walks the state list; AddState and ResetStates defer their work
	/// while it is set.
	/// </summary>
	private	bool					bInUpdate;
	/// <summary>
	/// Set when ResetStates is called during UpdateState, so the reset runs once that update
	/// finishes.
	/// </summary>
	private	bool					bResetAfterUpdate;
	/// <summary>
	/// Forward distance left in the bonus scene: it starts at 500 and shrinks by speed.x each
	/// frame.
	/// </summary>
	protected float					bonusdistance;
	/// <summary>
	/// Scales the base speed only in the default branch of CalSpeedX.
	/// </summary>
	protected float					speedAIRatio = 1;
	protected bool					isFirstDown;
	/// <summary>
	/// Level length taken from the config in StartGame.
	/// </summary>
	public float					maxdistance;
    /// <summary>
    /// While true, CalSpeedX takes the speed from the ElasticJump state; RemoveElasticState clears
    /// it and restores gravity.
    /// </summary>
    protected bool                  isInElasticJump;
    public float                    stunvalue;
    public float                    disturbvalue;
    public float                    transformvalue;
    public float                    distancevalue;
    /// <summary>
    /// Blocks rushing, jumping and HP regeneration; ResetStates clears it.
    /// </summary>
    public bool                     bInDeath;
    /// <summary>
    /// While set, damage gets through the immunity check in ReduceHP, and rushing and jumping are
    /// blocked.
    /// </summary>
    public bool                     bInCorpseFlower;
    public bool                     bInFog;
    /// <summary>
    /// Terrain last touched; BaseUpdate clears it again after each move.
    /// </summary>
    public GameObject               currentSpecialTerrain;
    /// <summary>
    /// Parent of per-unit effect objects, created in StartGame; HideAllEffects and ShowUnitProtrait
    /// toggle its direct children.
    /// </summary>
    public GameObject               effectContainer;
    /// <summary>
    /// Created in StartGame under the level root rather than under the unit, so PlayAnimation
    /// places it in world space on every call.
    /// </summary>
    private GameObject              characterStamp;
    private GameObject              characterRun;
    private GameObject              particle_speed_level;
    /// <summary>
    /// While true, BaseUpdate calls UpdateRushPos to drive the vertical rush motion.
    /// </summary>
    public bool bInRush;
    /// <summary>
    /// Position where the current rush tween started; the rise speed is based on it.
    /// </summary>
    private Vector3 rush_start_pos;
    /// <summary>
    /// True during the rise phase of a rush; UpdateRushPos clears it once the target height is
    /// reached.
    /// </summary>
    private bool rush_tween_start = false;
    /// <summary>
    /// Direction of the rush bobbing: true moves down and false moves up; BaseUpdate sets it back
    /// to true when not rushing.
    /// </summary>
    private bool rush_shake_down = true;
    /// <summary>
    /// Only StartRush clears this; once it is false, each DoSpeedUp sets the rush height back to
    /// 20.
    /// </summary>
    protected bool rush_first_time = true;
    protected float rush_target_position = 20;
    /// <summary>
    /// Counts calls to autoIncreaseSpeed, which cancels itself after the fifth.
    /// </summary>
    private int increaseSpeedTimes = 0; 

    /// <summary>
    /// 存放单位的状态
    /// </summary>
    protected List<UnitStateBase> unitstatelist = new List<UnitStateBase>();
    /// <summary>
    /// 更新状态时临时存放需要移除的状态
    /// </summary>
    protected List<UnitStateBase> tempremovelist = new List<UnitStateBase>();
    /// <summary>
    /// 更新状态时临时存放需要添加的状态
    /// </summary>
    protected List<UnitStateBase> tempaddlist = new List<UnitStateBase>();
    /// <summary>
    /// Every entry is cast to PassiveSkill wherever this list is read, so only passive skills may
    /// be added.
    /// </summary>
    public List<SkillBase> passiveskilllist = new List<SkillBase>();
    /// <summary>
    /// Filled while passive skills are triggered; CausePassiveSkillByUseSkill keeps one random
    /// entry active and then empties the list.
    /// </summary>
    public List<SkillBase> passiveRatiolist = new List<SkillBase>();
    /// <summary>
    /// 存放单位的技能
    /// </summary>
    protected List<SkillBase> skilllist = new List<SkillBase>();
    /// <summary>
    /// Offset from the unit's pivot to where the downward terrain ray starts, 6 units up.
    /// </summary>
    private Vector3 unitHeightVec = new Vector3(0, 6, 0);

    /// <summary>
    /// Stack of states that have hidden the unit's portrait; the last entry's helper object is the
    /// one kept visible.
    /// </summary>
    private List<UnitStateBase> singleffectlist = new List<UnitStateBase>();
	
    /// <summary>
    /// Reads the world x but writes localPosition, and fixes y at two units above the origin and z
    /// at 50.
    /// </summary>
    public void ResetPosition(float deltaX = 0)
    {
        gameObject.transform.localPosition = new Vector3(gameObject.transform.position.x + deltaX, yOriginPos + 2, 50);
    }

    /// <summary>
    /// Like ResetPosition, but with a y chosen by the caller, such as a height from
    /// IsHitTerrainForRevive.
    /// </summary>
    public void SetRevivePosition(float deltaX, float posY)
    {
        gameObject.transform.localPosition = new Vector3(gameObject.transform.position.x + deltaX, posY, 50);
    }

	#region Animation

    /// <summary>
    /// Extra ceiling height in CoinTemple and MagicSchool battles: 100 minus the configured
    /// maximum.
    /// </summary>
    public float deltaPos = 0f;

    public CharacterAnimationObject spriteAnimation;
    protected AnimalAnimationObject animalAnimation;

    public enum AnimationType
    {
        Run,
        Jump,
        Jump2nd,
        Fly,
        Attack,
        HitImpact,
        Idle,
        Win,
        Lose,
        Lose_loop,
        FlyAttack,
        Death,
        Fall,
    }

    /// <summary>
    /// Looks up the child component on first use and caches it in spriteAnimation.
    /// </summary>
    public CharacterAnimationObject GetSpriteAnimation()
    {
        if (spriteAnimation == null)
        {
            spriteAnimation = gameObject.GetComponentInChildren<CharacterAnimationObject>();
        }

        return spriteAnimation;
    }

    /// <summary>
    /// Does nothing if the animation component has not been looked up yet.
    /// </summary>
    public void StopAnimation()
    {
        if (spriteAnimation == null) return;
        GetSpriteAnimation().enabled = false;
    }

    public void StartAnimation()
    {
        GetSpriteAnimation().enabled = true;
    }

    /// <summary>
    /// Chains animations: a jump goes to falling, a second jump makes a player fly and anything
    /// else fall, a fly attack goes back to flying or falling, and every other finished clip goes
    /// back to running.
    /// </summary>
    private void OnAnimationFinished(CharacterAnimationObject.AniType ani)
    {
        switch (ani)
        {
            case CharacterAnimationObject.AniType.Jump:
                PlayAnimation(AnimationType.Fall);
                break;
            case CharacterAnimationObject.AniType.Jump2nd:
                if (this is PlayerLogic)
                {
                    ((this as PlayerLogic) as PlayerLogic).AutoFly();
                }
                else
                {
                    PlayAnimation(AnimationType.Fall);
                }
                break;
            case CharacterAnimationObject.AniType.FlyAttack:
                if (IsInFly())
                {
                    PlayAnimation(AnimationType.Fly);
                }
                else
                {
                    PlayAnimation(AnimationType.Fall);
                }
                break;
            default:
                PlayAnimation(AnimationType.Run);
                break;
        }
    }

    /// <summary>
    /// Needs StartGame to have run first, because characterStamp and characterRun are created
    /// there.
    /// </summary>
    public void PlayAnimation(AnimationType state)
    {
        curAni = state;
        GetSpriteAnimation().PlayAnimation(state, 30);
        // The callback is set again on each call, so OnAnimationFinished always follows the latest
        // clip.
        GetSpriteAnimation().Finishcallback = OnAnimationFinished;

        PlayOtherAnimation(state);

        // The stamp effect is placed 4 units behind and 4 above the unit's world position.
        Vector3 offset = new Vector3(-4, 4, 0);
        CharacterStampEffectObject csp = characterStamp.GetComponent<CharacterStampEffectObject>();
        if (state == AnimationType.Run)
        {
            csp.PlayAnimation(CharacterStampEffectObject.AniType.FallDown);
        }
        else if (state == AnimationType.Jump2nd)
        {
            csp.PlayAnimation(CharacterStampEffectObject.AniType.Jump2nd);
        }
        else if (state == AnimationType.Fall)
        {
            csp.PlayAnimation(CharacterStampEffectObject.AniType.Fall);
        }
        characterStamp.transform.position = transform.position + offset;
        characterStamp.transform.localScale = new Vector3(0.5f, 0.5f, 0);

        // The running dust only belongs to the Run animation, so any other state hides it.
        if (state != AnimationType.Run)
        {  
            if (characterRun.activeSelf)
            {
                characterRun.SetActive(false); 
            }
        }
    }

    /// <summary>
    /// Mirrors the animation onto extra visuals: the animal model while the unit has turned into a
    /// sheep, gold sheep, camel or crab, and the lock chain while that effect is active.
    /// </summary>
    private void PlayOtherAnimation(AnimationType state)
    {
        var effect = HasState(UnitStateFactory.UnitStateID.ChangeToAnimal) as UnitStateChangeToAnimal;
        if (effect != null)
        {
            if (effect.animaltype == UnitStateChangeToAnimal.AnimalType.Sheep || effect.animaltype == UnitStateChangeToAnimal.AnimalType.GoldSheep || effect.animaltype == UnitStateChangeToAnimal.AnimalType.Camel || effect.animaltype == UnitStateChangeToAnimal.AnimalType.Crab)
            {
                // Only movement animations are passed on to the animal models; attack, hit and
                // end-of-race animations are not.
                if (state == AnimationType.Run || state == AnimationType.Jump || state == AnimationType.Jump2nd || state == AnimationType.Fly || state == AnimationType.Fall)
                {
                    var list = gameObject.GetComponentsInChildren<AnimalAnimationObject>();
                    foreach (var v in list)
                    {
                        if (v != null)
                        {
                            v.PlayAnimation(state);
                        }
                    }
                }
            }
        }

        var effect1 = HasEffect(UnitStateEffect.EffectType.LockChain) as UnitStateEffect;
        if (effect1 != null)
        {
            var obj = gameObject.GetComponentInChildren<LockChainAnimationObject>();
            // The chain shows its floor pose while running or attacking and its sky pose in every
            // other state.
            if (state == AnimationType.Run || state == AnimationType.Attack)
            {
                obj.PlayAnimation(LockChainAnimationObject.AniType.Floor);
            }
            else
            {
                obj.PlayAnimation(LockChainAnimationObject.AniType.Sky);
            }
        }
    }

    /// <summary>
    /// StartGame schedules this every 3 seconds after a 5-second delay; while running and not
    /// frozen, the dust effect has a 50% chance to show each time.
    /// </summary>
    private void CharacterRunAction()
    {
        if (curAni == AnimationType.Run)
        {
            float num = UnityEngine.Random.Range(0f, 1f);
            if (num < 0.5f && !bFreeze)
            {
                characterRun.SetActive(true);
                characterRun.GetComponent<EffectAnimationObject>().StartAnimation();
            }
            else
            {
                characterRun.SetActive(false);
            }
        }
    }
	
	#endregion
	
	#region Attribute
    /// <summary>
    /// Order of checks: scaling, immunity, portal, immune ball, invisibility, shield, already dead,
    /// then the HP change and any death.
    /// </summary>
    public void ReduceHP(float reduce, UnitLogic source = null, bool bforce = false, bool firebomb = false)
    {	
		// For example, 100 damage with hpdefenseratio 0.8 and damageratio 1.5 becomes 120.
		reduce *= hpdefenseratio * damageratio;
		// Immunity is ignored while bInCorpseFlower is set.
		if (bInImmuneState() && !bInCorpseFlower)
		{
            return;
		}
		
        // portal
        if (HasState(UnitStateFactory.UnitStateID.Portal) != null)
        {
            return;
        }

    	// An immune ball absorbs the whole hit, uses one charge and returns before any other
    	// check.
    	var immuneball = (UnitStateImmuneBall)HasState(UnitStateFactory.UnitStateID.ImmuneBall);
    	if (immuneball != null)
    	{
    	   immuneball.UseOnce();
    	   return;
    	}
    	
    	// Invisibility blocks damage unless bforce is set.
    	if (HasState(UnitStateFactory.UnitStateID.Invisible) != null && !bforce)
        {
            return;
        }
        
        //护盾吸收伤害。
        var shield = (UnitStateShield)HasState(UnitStateFactory.UnitStateID.Shield);
        if (shield != null)
        {
            shield.UseOnce();
            reduce -= shield.value;
            if (reduce <= 0)
            {
                TweenEffectHelper.instance.PlayReduceHPEffect(gameObject, 0);
                return;
            }
        }
        
        // A unit already at 0 HP takes no further damage and cannot die twice.
        if (hp <= 0)
        {
            return;
        }

        hp -= reduce;
        TweenEffectHelper.instance.PlayReduceHPEffect(gameObject, reduce);

        if (this is PlayerLogic)
        {
            UIManager.instance.hud.GetComponent<UIHandler>().PlayScreenHPEffect();
        }
     
        // Any HP below 1 counts as death: 0.6 is set to 0, a kill buff is credited to the source
        // and Dead runs.
        if (hp < 1)
        {
            hp = 0;
            AddKillBuff(source);
	        Dead(firebomb);
        }

        // Passives get true here for a loss; IncreaseHP sends false for a gain.
        foreach (SkillBase skill in passiveskilllist)
        {
            (skill as PassiveSkill).HPVlaueChange(true);
        }
    }

    /// <summary>
    /// Credits a kill only when the source is another unit: in TimeTrail and Ladder only a player
    /// source adds time, and in Zombie mode the zombie timer is updated.
    /// </summary>
    private void AddKillBuff(UnitLogic source)
    {
        if (source == null || source == this)
        {
            return;
        }

        UserData userdata = UserData.instance;
        switch (userdata.battletype)
        {
            case UserData.BattleType.TimeTrail:
            case UserData.BattleType.Ladder:
                if (source is PlayerLogic)
                {
                    BattleTimeTrail.instance.AddKillBuffTime();
                }
                break;
            case UserData.BattleType.Zombie:
                BattleZombie.instance.AddZombieTime(source, this);
                break;
        }
    }

	/// <summary>
	/// Adds the timed Death state; a fire-bomb kill also adds a 1.6-second bomb visual, unless a
	/// BombTrap state is already present.
	/// </summary>
	public virtual void Dead(bool firebomb = false)
	{
        if (firebomb && HasState(UnitStateFactory.UnitStateID.BombTrap) == null)
        {
            UnitStateBombCharacter BombCharacterState = (UnitStateBombCharacter)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.BombCharacter);
            BombCharacterState.lasttime = 1.6f;
            BombCharacterState.deltaPosition = new Vector3(9, 2, 0);
            AddState(BombCharacterState);
        }

        UnitStateBase state = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Death);
		state.lasttime = deathtime;
		AddState(state);
	}

    /// <summary>
    /// Casts down from above the unit and returns the Terrain-layer object hit, with hitpos set to
    /// the hit point or to the unit's position when nothing is hit.
    /// </summary>
    protected GameObject IsHitTerrain(out Vector3 hitpos)
    {
        RaycastHit hit;
        
        Vector3 HeightVec = unitHeightVec;
        // When falling, the ray start is raised by this frame's fall distance so a fast fall
        // cannot skip past a floor: at speed.y -200 and deltaTime 0.02 the start is 6 + 4 = 10
        // units up.
        if (speed.y < 0)
        {
            HeightVec.y += -speed.y * Time.deltaTime;
        }
        
        // The ray has no length limit and only tests the Terrain layer; on a miss, hit stays at
        // its default and its collider is null.
        Physics.Raycast(gameObject.transform.position + HeightVec, Vector3.down, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Terrain"));
        if (hit.collider)
        {
            hitpos = hit.point;
            return hit.collider.gameObject;
        }
        else
        {
            hitpos = gameObject.transform.position;
            return null;
        }
    }

    /// <summary>
    /// Probes the ground under any x,y from 5 units above at z 0; moving terrain counts as a miss,
    /// and hitypos is 0 when nothing valid is hit.
    /// </summary>
    public GameObject IsHitTerrain(float xpos, float ypos, out float hitypos)
    {
        Vector3 pos = new Vector3(xpos, ypos + 5, 0);
        RaycastHit hit;
        Physics.Raycast(pos, Vector3.down, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Terrain"));
        if (hit.collider && hit.collider.gameObject.GetComponent<MovementObject>() == null)
        {
            hitypos = hit.point.y;
            return hit.collider.gameObject;
        }
        else
        {
            hitypos = 0;
            return null;
        }
    }

    /// <summary>
    /// Finds revive ground by casting up or down at z 50; only box colliders count, and elastic or
    /// broken terrain is rejected so a unit does not revive on it.
    /// </summary>
    public GameObject IsHitTerrainForRevive(float xpos, float ypos, bool up, out float hitypos)
    {
        Vector3 pos = new Vector3(xpos, ypos + 5, 50);
        RaycastHit hit;
        Vector3 dir = up ? Vector3.up : Vector3.down;
        Physics.Raycast(pos, dir, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Terrain"));
        hitypos = 0;
        if (hit.collider && hit.collider.gameObject.GetComponent<BoxCollider>() != null)
        {
            string goname = hit.collider.gameObject.name;
            if (goname.Contains(ObjectName.SpecialTerrain.Elasticity.ToString()) || goname.Contains(ObjectName.SpecialTerrain.Broken.ToString()))
            {
                return null;
            }
            hitypos = hit.point.y;
            return hit.collider.gameObject;
        }
        return null;
    }
	
	/// <summary>
	/// Leaves every state, then restores full HP, ground movement, ratios and buffs; when called
	/// during UpdateState it only sets a flag and runs after the update.
	/// </summary>
	public void ResetStates(bool death = false)
	{
		if (bInUpdate)
        {
			bResetAfterUpdate = true;
			return;
		}
		// The states are copied into tempremovelist first so each one can be removed and left
		// without changing the list being walked.
		foreach (var item in unitstatelist)
        {
			tempremovelist.Add(item);
		}
		
		for (int i = 0; i < tempremovelist.Count; i++)
		{
			UnitStateBase state = tempremovelist[i];
			unitstatelist.Remove(state);
			state.LeaveState();
            state = null;
		}
		
		tempremovelist.Clear();
		
		unitstatelist.Clear();
		jumpstate = 0;
		bInFly = false;
		// IncreaseHP caps at maxhp, so adding maxhp always brings HP to full.
		IncreaseHP(maxhp);
		speed.y = 0.0f;
		speedlevel = 0;
		speeddownratio = 1.0f;
		speedupratio = 1.0f;
		accelerate = 0;
		bFreeze = false;
        bInDeath = false;
        bInCorpseFlower = false;

        // A config value of 0 means a reset also clears the rush charge; any other value keeps it.
        float sb_death_trigger = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SPEEDBUFF_DEATH_TRIGGER);
        if (sb_death_trigger == 0)
        {
            speedbuff = 0;
        }
        // A reset after death starts with 50 flight energy; otherwise it starts with none.
        flybuff = death ? 50 : 0;
		emeraldnum = 0;
		emeraldRatio = 0;
		// Speed and trail are rebuilt because the ratios, speed level and state list have just
		// changed.
		CalSpeedX();
		ChangeSpeedLevelTrail();
    }
	
	/// <summary>
	/// Caps the sum at maxhp, so 90 HP plus 30 with maxhp 100 gives 100; a negative amount lowers
	/// HP without a floor.
	/// </summary>
	public void IncreaseHP(float increase)
	{
		hp = Mathf.Min(increase + hp, maxhp);

        foreach (SkillBase skill in passiveskilllist)
        {
            (skill as PassiveSkill).HPVlaueChange(false);
        }
	}

	/// <summary>
	/// HP as a fraction of maxhp, for example 25 of 100 gives 0.25.
	/// </summary>
	public float HPValue()
	{
		return hp / (float)maxhp;
	}
	
	public float HP()
	{
		return hp;
	}
	
	#endregion
	
	#region State
	/// <summary>
	/// Adds a state unless it is redirected by a soul chain or vetoed by an existing state; states
	/// it replaces are removed first, and a state transform copies it to linked units.
	/// </summary>
	public void AddState(UnitStateBase state)
	{
		// While UpdateState is running the state is queued and added after the update.
		if (bInUpdate)
		{
			tempaddlist.Add(state);
			return;
		}

        // A soul chain passes the whole state to the linked unit and uses one charge; this unit
        // gets nothing.
        var soulchain = (UnitStateSoulChain)HasState(UnitStateFactory.UnitStateID.SoulChain);
        if (soulchain != null)
        {
            soulchain.otherplayer.AddState(state);
            soulchain.UseOnce();
            return;
        }
		
		state.unitlogic = this;
		// Any existing state can veto the new one through CanEnterOtherState.
		foreach (var otherstate in unitstatelist)
		{
			if (otherstate.CanEnterOtherState(state) == false)
			{
				return;
			}
		}
		int num = unitstatelist.Count;
		// Walks backwards so removing entries does not skip any; hit-animation states are never
		// replaced this way.
		for (int i = num - 1; i >= 0; i--)
		{
			UnitStateBase otherstate = unitstatelist[i];
			if (state.NeedRemoveOtherState(otherstate) && otherstate is UnitStateHitAnimation == false)
			{
                unitstatelist.Remove(otherstate);
                otherstate.LeaveState();
                otherstate = null;
			}
		}

		unitstatelist.Add(state);
		// Each new state is entered and then has HideEffect called on it.
		state.EnterState();
        state.HideEffect();

        //状态转移
        UnitStateStateTransform st = (UnitStateStateTransform)HasState(UnitStateFactory.UnitStateID.StateTransform);
        if (st != null)
        {
            foreach (var item in st.otherlist)
            {
                item.AddState(state.Copy());
            }
        }
	}

    /// <summary>
    /// Ends an elastic jump: the ElasticJump state is left and removed, and gravity is restored if
    /// the elastic flag was set.
    /// </summary>
    public void RemoveElasticState()
    {
        UnitStateElasticJump ejump = HasState(UnitStateFactory.UnitStateID.ElasticJump) as UnitStateElasticJump;
        if (ejump != null)
        {
            unitstatelist.Remove(ejump);
            ejump.LeaveState();
            ejump = null;
        }
        if (isInElasticJump)
        {
            isInElasticJump = false;
            ResumeGravity();
        }
    }

    /// <summary>
    /// Removes every FixSpeedChange state, freezes movement if a stun or paralyze state is present,
    /// and ends any elastic jump.
    /// </summary>
    public void UpdateSpecialTerrainState()
    {
        //向前弹跳 持续至落地
        //减速板 持续至落地
        //静止头晕 持续性全程
        //麻痹球 持续至离开

        int count = unitstatelist.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            UnitStateBase otherstate = unitstatelist[i];
            if (otherstate is UnitStateFixSpeedChange)
            {
                unitstatelist.Remove(otherstate);
                otherstate.LeaveState();
                otherstate = null;
                continue;
            }

            if (otherstate is UnitStateStun || otherstate is UnitStateParalyze)
            {
                FreezeUnitMove(true);
            }
        }
        RemoveElasticState();
    }

	/// <summary>
	/// Only takes the state out of the list; LeaveState is not called here.
	/// </summary>
	public void RemoveState(UnitStateBase state)
	{
        unitstatelist.Remove(state);
	}

	/// <summary>
	/// Advances every state by this frame's deltaTime, leaves and removes the finished ones, then
	/// applies any AddState or ResetStates calls deferred during the loop.
	/// </summary>
	public void UpdateState()
	{
		float deltatime = Time.deltaTime;
		
		bInUpdate = true;
		foreach(var state in unitstatelist)
		{
			state.Update(deltatime);
			if (state.IsFinished())
			{
				// Finished states are collected and removed after the loop, because the list
				// cannot change while foreach walks it.
				tempremovelist.Add(state);
				continue;
			}
		}
		
		for (int i = 0; i < tempremovelist.Count; i++)
		{
			UnitStateBase state = tempremovelist[i];
			unitstatelist.Remove(state);
			state.LeaveState();
            state = null;
		}
		tempremovelist.Clear();
		
		// The flag is cleared before the queued states are replayed, so AddState applies them at
		// once instead of queuing them again.
		bInUpdate = false;
		foreach (var state in tempaddlist)
		{
			AddState(state);
		}
		tempaddlist.Clear();
		if (bResetAfterUpdate)
		{
			bResetAfterUpdate = false;
			ResetStates();
		}
	}
	
	/// <summary>
	/// Ticks active skills and then passive skills by this frame's deltaTime.
	/// </summary>
	public virtual void UpdateSkill()
	{
		float deltatime = Time.deltaTime;
		foreach (var skill in skilllist)
		{
			skill.UpdateSkill(deltatime);
		}
        foreach (PassiveSkill passiveSkill in passiveskilllist)
        {
            passiveSkill.Update(deltatime);
        }
	}

	/// <summary>
	/// Picks the horizontal speed: an elastic jump wins first; otherwise the first
	/// ForbiddenSpeedUp, FixSpeed, DragonFly or FixSpeedChange state in list order decides;
	/// otherwise the normal formula applies.
	/// </summary>
	public void CalSpeedX()
	{
        if (isInElasticJump)
        {
            UnitStateElasticJump ejump = (UnitStateElasticJump)HasState(UnitStateFactory.UnitStateID.ElasticJump);
            if (ejump != null)
            {
                speed.x = ejump.value + windspeed;
                speed.x = System.Math.Max(speed.x, 0);
                return;
            }
        }

        foreach (var state in unitstatelist)
		{
			switch (state.type)
			{
                case UnitStateFactory.UnitStateID.ForbiddenSpeedUp:
				// Forbidding speed-up drops all ratios and levels, leaving only the base speed
				// plus wind, floored at 0.
				speed.x = originspeedx + windspeed;
				speed.x = System.Math.Max(speed.x, 0);
				return;
			
                case UnitStateFactory.UnitStateID.FixSpeed:
                case UnitStateFactory.UnitStateID.DragonFly:
				// Fixed speed uses the state's own value plus wind, with no cap and no floor.
				speed.x = state.value + windspeed;
				return;
			
                case UnitStateFactory.UnitStateID.FixSpeedChange:
				// Same as the normal formula but without speedAIRatio and with speeddeltax added
				// before the 300 cap.
				speed.x = Math.Min((originspeedx * (speedupratio + speedlevel * speedleveldata) + accelerate) * speeddownratio + speeddeltax + windspeed, 300f);
				speed.x = System.Math.Max(speed.x, 0);
				return;
			}
		}
		// For example, originspeedx 100, speedAIRatio 1, speedupratio 1, speedlevel 2 with
		// speedleveldata 0.1, accelerate 0, speeddownratio 1 and wind 5 give 100 * 1.2 + 5 = 125,
		// then capped at 300 and floored at 0.
		speed.x = Math.Min((originspeedx * speedAIRatio * (speedupratio + speedlevel * speedleveldata) + accelerate) * speeddownratio + windspeed, 300f);
		speed.x = System.Math.Max(speed.x, 0);
	}

    public void CalOriginSpeedX()
    {
        originspeedx = originspeedvalue + passivespeedvalue1 + passivespeedvalue2;
    }

	/// <summary>
	/// Always plays the Jump animation, whatever state number is passed.
	/// </summary>
	public void SetJumpState(int state)
	{
		jumpstate = state;
		PlayAnimation(AnimationType.Jump);
	}

	public void FreezeUnitMove(bool bValue)
	{
        bFreeze = bValue;
	}
	
    /// <summary>
    /// Floors at 0, so 1 minus 3 gives 0, then rebuilds speed and trail.
    /// </summary>
    protected void ReduceSpeedLevel(int delta)
	{
		speedlevel = Mathf.Max(speedlevel - delta, 0);
		CalSpeedX();
		ChangeSpeedLevelTrail();
	}
	
    /// <summary>
    /// Death, stun and forbidden speed-up or slow-down states turn the trail off and skip the
    /// speed-level visuals; otherwise the speed-level visuals are updated.
    /// </summary>
    public void ChangeSpeedLevelTrail(bool levelup = false)
	{
        if (trail == null) return;
		
		foreach (var state in unitstatelist)
		{
			switch (state.type)
			{
                case UnitStateFactory.UnitStateID.Death:
                case UnitStateFactory.UnitStateID.Stun:
                    case UnitStateFactory.UnitStateID.ForbiddenSpeedUp:
				case UnitStateFactory.UnitStateID.ForbiddenSlowDown:
					trail.enabled = false;
					return;
			}
		}
        updateSpeedLevel(levelup);
	}

    /// <summary>
    /// Shows the particle root only above level 0 and turns on just the child named sudu_ plus the
    /// level, such as sudu_3 at level 3.
    /// </summary>
    protected virtual void updateSpeedLevel(bool levelup)
    {
        if (particle_speed_level == null) return;
		
        if (speedlevel > 0)
        {
            particle_speed_level.SetActive(true);
            //再根据速度等级控制具体的动画Action.
			
            foreach (Transform trans in particle_speed_level.transform)
            {
                if (trans.name == "sudu_" + speedlevel)
                {
                    trans.gameObject.SetActive(true);
                }
                else
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            particle_speed_level.SetActive(false);
        }
    }

	/// <summary>
	/// Stores the rank and tells every passive skill about the new rank.
	/// </summary>
	public virtual void SetIndex(int index)
	{
		playerindex = index;
        foreach (SkillBase skill in passiveskilllist)
        {
            (skill as PassiveSkill).RankChange(index);
        }
	}

	public int GetIndex()
	{
		return playerindex;
	}

	/// <summary>
	/// Enters a portal unless the unit is riding a dragonfly, zoomed in or rushing.
	/// </summary>
	protected void ColliderWithPortal(Collider other)
	{
        if (HasState(UnitStateFactory.UnitStateID.DragonFly) != null)
        {
            return;
        }

        if (HasState(UnitStateFactory.UnitStateID.ZoomIn) != null)
        {
            return;
        }

        if (bInRush)
        {
            return;
        }

		Portal p = other.gameObject.GetComponent<Portal>();
		p.unit = this;
        p.Hit();
	}

	/// <summary>
	/// Looks at the hazard's name: rhinoceros stuns, bullets damage, monsters resolve stomps and
	/// bumps, and the other hazards apply config-driven damage, slowdown or stun; nothing happens
	/// while in a portal.
	/// </summary>
	protected void ColliderWithNegatives(Collider other)
	{
		if (HasState(UnitStateFactory.UnitStateID.Portal) != null)
		{
			return;
		}

        if (other.transform.name == ObjectName.Negatives.Rhinoceros.ToString())
		{
            // A ready Lincoln passive uses one charge and cancels the rhinoceros hit.
            if (PassiveLincolnCaused())
            {
                return;
            }
	
            var change = HasState(UnitStateFactory.UnitStateID.ChangeToAnimal) as UnitStateChangeToAnimal;
            if (change != null && change.animaltype == UnitStateChangeToAnimal.AnimalType.Rhinoceros)
            {
                return;
            }
  
            // The rhinoceros object stays active and the unit is stunned for 0.5 seconds.
            other.gameObject.SetActive(true);
            UnitStateStun state = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun; 
            state.lasttime = 0.5f;
            AddState(state);
		}
		else if (other.transform.name == ObjectName.Negatives.Bullet.ToString())
        {
            if (PassiveLincolnCaused())
            {
                return;
            }
            // Bullets are ignored while immune; otherwise the bullet's hp is dealt as damage and a
            // 1-second hit effect is added.
            if (bInImmuneState())
			{
				return;
			}
			Bullet b = other.gameObject.GetComponent<Bullet>();
			ReduceHP(b.hp);
			b.ForceDestroy();

            UnitStateEffect state = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
            state.effect = UnitStateEffect.EffectType.TrackBomb_Hit;
            state.lasttime = 1.0f;
            AddState(state);
		}
        else if (other.transform.name.Contains(ObjectName.Negatives.Monster.ToString()))
        {
            MonsterBase b = other.gameObject.GetComponent<MonsterBase>();

            b.unit = this;
            Vector3 thispos = gameObject.transform.position;
            Vector3 thisscale = gameObject.transform.localScale;
            BoxCollider thisbox = gameObject.GetComponent<BoxCollider>();

            Vector3 otherpos = other.gameObject.transform.position;
            Vector3 otherscale = other.gameObject.transform.localScale;
            BoxCollider otherbox = other.gameObject.GetComponent<BoxCollider>();

            // Edge height is position plus or minus half the scaled box height plus the box
            // center; for example y 10, size 8, scale 1, center 0 gives a top of 14 and a bottom
            // of 6.
            float thisup = thispos.y + thisbox.size.y * 0.5f * thisscale.y + thisbox.center.y;
            float otherup = otherpos.y + otherbox.size.y * 0.5f * otherscale.y + otherbox.center.y;
            float thisdown = thispos.y - thisbox.size.y * 0.5f * thisscale.y + thisbox.center.y;
            float otherdown = otherpos.y - otherbox.size.y * 0.5f * otherscale.y + otherbox.center.y;

            // For example, with scale 1 a falling unit whose bottom is less than 6 below the
            // monster's top counts as a stomp.
            float delta = 6f * thisscale.y;
            if (speed.y < 0 && otherup - thisdown < delta)
            {
                b.Stamp();
            }
            else if (speed.y > 0 && thisup - otherdown < delta)
            {
                b.Peak();
            }
            else
            {
                b.Hit();
            }
        }
		else
		{
            // For the remaining hazards a Lincoln charge cancels the effect and still hides the
            // hazard.
            if (PassiveLincolnCaused())
            {
                other.gameObject.SetActive(false);
                return;
            }

			float value;
			if (other.transform.name == ObjectName.Negatives.ReduceHP.ToString())
			{
                value = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.REDUCE_HP_VALUE);
                ReduceHP(value);
			 }
			else if (other.transform.name == ObjectName.Negatives.SlowDown.ToString())
			{
                value = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SLOW_DOWN_VALUE);
                float lasttime = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SLOW_DOWN_TIME);

				UnitStateChangeValue state = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
				state.lasttime = lasttime;
				state.valuetype = UnitStateChangeValue.ValueType.SlowDownRatio;
				// The slowdown is stored as a ratio: value 20 at speed.x 80 gives -0.25, and a
				// unit already slower than the value gets -0.99 instead.
				if (speed.x < value)
				{
					state.value = -0.99f;
				}
				else
				{
					state.value = - value / speed.x;
				}
				AddState(state);
			}
			else if (other.transform.name == ObjectName.Negatives.Stun2.ToString())
			{
				UnitStateStun state = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun;
                value = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.STUN_VALUE);
				state.lasttime = value;
				AddState(state);
			}
            else if (other.transform.name == ObjectName.Negatives.Transparent.ToString())
            {
                return;
            }
            other.gameObject.SetActive(false);

		}
	}
	
	/// <summary>
	/// Returns true and uses one charge when a Lincoln passive is present and active.
	/// </summary>
	public bool PassiveLincolnCaused()
	{
        SkillPassiveLincoln passiveLincoln = (SkillPassiveLincoln)HasPassiveSkill(SkillFactory.SkillID.PassiveLincoln);
        if (passiveLincoln != null)
        {
            if (passiveLincoln.IsActive())
            {
                passiveLincoln.UseOnce();
                Debug.Log("here");
                return true;
            }
        }
        return false;
	}

	/// <summary>
	/// While invisible or in a portal, tracing targets and fly bombs are removed from the game and
	/// other obstacles are ignored; otherwise the obstacle applies its own damage.
	/// </summary>
	public void ColliderWithObstacles(Collider other)
	{
        if (HasState(UnitStateFactory.UnitStateID.Invisible) != null || HasState(UnitStateFactory.UnitStateID.Portal) != null)
        {
            if (other.gameObject.GetComponent<TraceTarget>() != null || other.gameObject.GetComponent<FlyBomb>() != null)
            {
                GameManager.instance.RemoveObstacle(other.gameObject.name);
            }
            return;
        }

        Obstacle ob = other.gameObject.GetComponent<Obstacle>();
        ob.Damage(this);
        
	}

    //主要是为了计算碰上之后的驱动力和阻力
    protected virtual void ColliderWithSpecialTerrain(GameObject go)
    {
        currentSpecialTerrain = go;
        if (go.name.Contains(ObjectName.SpecialTerrain.Elasticity.ToString()))
        {
            // Elastic terrain unfreezes the unit; Up, Fountain and Mushroom launch upward, while
            // Seal and any other elastic piece launch forward.
            FreezeUnitMove(false);
            if (go.name.Contains(ObjectName.SpecialTerrain.Up.ToString()))
            {
                onElastic(true);
            }
            else if (go.name.Contains(ObjectName.SpecialTerrain.Fountain.ToString()))
            {
                onElastic(true);
                go.GetComponent<TerrainElastic>().Hit();
                if (this is PlayerLogic)
                {
                    SoundManager.Instance.PlayFX_fountain_stamp();
                }
            }
            else if (go.name.Contains(ObjectName.SpecialTerrain.Mushroom.ToString()))
            {
                onElastic(true);
                go.GetComponent<TerrainMushroom>().Hit();
                if (this is PlayerLogic)
                {
                    SoundManager.Instance.PlayFX_bounce();
                }
            }
            else if (go.name.Contains(ObjectName.SpecialTerrain.Seal.ToString()))
            {
                onElastic(false);
                go.GetComponent<TerrainElastic>().Hit();
                if (this is PlayerLogic)
                {
                    SoundManager.Instance.PlayFX_seal_stamp();
                }
            }
            else
            {
                onElastic(false);
            }
        }
        else if (go.name.Contains(ObjectName.SpecialTerrain.Fire.ToString()))
        {
            // An active burn is not stacked or refreshed; the unit only goes back to running.
            if (HasState(UnitStateFactory.UnitStateID.ReduceHPByTime) != null)
            {
                ResetToRun();
                return;
            }

            PELVELIASpecialTerrain config;
            if (go.name.Contains(ObjectName.SpecialTerrain.Weak.ToString()))
            {
                config = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_FIRE_WEAK);
            }
            else
            {
                config = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_FIRE_STRONG);
            }
            UnitStateReduceHPByTime state = (UnitStateReduceHPByTime)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ReduceHPByTime);
            // Burn damage scales with max HP: value1 0.1 with maxhp 200 gives 20, lasting value2
            // seconds.
            state.value = config.value1 * maxhp;
            state.lasttime = config.value2;
            AddState(state);
            ResetToRun();
        }
        else if (go.name.Contains(ObjectName.SpecialTerrain.PowerGrid.ToString()))
        {
            // Power grids do nothing to a unit already stunned, invisible or immune; otherwise
            // they stun and make it immune for the configured time.
            if (HasState(UnitStateFactory.UnitStateID.StunAndImmune) != null ||
                HasState(UnitStateFactory.UnitStateID.Invisible) != null ||
                bInImmuneState())
            {
                ResetToRun();
                return;
            }

            PELVELIASpecialTerrain config = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_POWER_GRID);
            UnitStateStunAndImmune state = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.StunAndImmune) as UnitStateStunAndImmune;
            state.lasttime = config.value1;
            AddState(state);
            ResetToRun();
        }
        else if (go.name.Contains(ObjectName.SpecialTerrain.Broken.ToString()))
        {
            // Broken Up and Forward pieces vanish and launch the unit; crystals launch it upward
            // and stay; desert pieces handle the unit themselves; any other broken piece vanishes
            // 0.3 seconds later.
            if (go.name.Contains(ObjectName.SpecialTerrain.Up.ToString()))
            {
                go.SetActive(false);
                onElastic(true);
            }
            else if (go.name.Contains(ObjectName.SpecialTerrain.Forward.ToString()))
            {
                go.SetActive(false);
                onElastic(false);
            }
            else if (go.name.Contains(ObjectName.SpecialTerrain.Crystal.ToString()))
            {
                onElastic(true);
                go.GetComponent<TerrainCrystal>().Hit();
            }
            else if (go.name.Contains(ObjectName.SpecialTerrain.Desert.ToString()))
            {
                go.GetComponent<TerrainBrokenDesert>().unit = this;
                go.GetComponent<TerrainBrokenDesert>().Hit();
                ResetToRun();
            }
            else
            {
                DelayExecute.Perform(0.3f, () => {
                    go.SetActive(false);
                });
                ResetToRun();
            }
        }
        else if (go.name.Contains(ObjectName.SpecialTerrain.Speed.ToString()))
        {
            // Speed pads do not stack while a FixSpeedChange state is active.
            if (HasState(UnitStateFactory.UnitStateID.FixSpeedChange) != null)
            {
                ResetToRun();
                return;
            }
            // Stays 0 when the name holds neither Up nor Down.
            float value = 0;
            UnitStateFixSpeedChange state = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.FixSpeedChange) as UnitStateFixSpeedChange;
            if (go.name.Contains(ObjectName.SpecialTerrain.Up.ToString()))
            {
                value = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_SPEEDUP).value1;
                state.changeType = UnitStateFixSpeedChange.ChangeType.Up;
            }
            else if (go.name.Contains(ObjectName.SpecialTerrain.Down.ToString()))
            {
                value = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_SLOWDOWN).value1;
                state.changeType = UnitStateFixSpeedChange.ChangeType.Down;
            }
            state.value = value;
            AddState(state);
            ResetToRun();
            // On slow pads and sink terrain an NPC also gets its random jump chance.
            if (go.name.Contains(ObjectName.SpecialTerrain.Down.ToString()) && this is NPCLogic)
            {
                (this as NPCLogic).RatioJump();
            }
        }
        else if (go.name.Contains(ObjectName.SpecialTerrain.Sink.ToString()))
        {
            ResetToRun();
            if (this is NPCLogic)
            {
                (this as NPCLogic).RatioJump();
            }
        }
    }
	
    /// <summary>
    /// Launches from an elastic surface using three config values: value1 scales the jump speed,
    /// value2 becomes the fixed forward speed held in the ElasticJump state, and value3 is stored
    /// as elasticGravity.
    /// </summary>
    private void onElastic(bool up = true)
    {
        float value1;
        float value2;
        float value3;

        if (up)
        {
            value1 = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_ELASTIC_UP).value1;
            value2 = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_ELASTIC_UP).value2;
            value3 = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_ELASTIC_UP).value3;
        }
        else
        {
            value1 = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_ELASTIC_FORWARD).value1;
            value2 = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_ELASTIC_FORWARD).value2;
            value3 = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_ELASTIC_FORWARD).value3;
        }

        // SetJumpState must come before the state is added because it plays the Jump animation.
        SetJumpState(1);
        speed.y = originjumpspeed * value1;
        UnitStateElasticJump state = (UnitStateElasticJump)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ElasticJump);
        state.value = value2;
        AddState(state);
        elasticGravity = value3;
        isInElasticJump = true;
        // With isInElasticJump set, CalSpeedX takes the ElasticJump branch: speed.x becomes value2
        // plus wind, floored at 0.
        CalSpeedX();
    }

    /// <summary>
    /// Puts the unit back on the ground: not jumping, not flying, no vertical speed, running
    /// animation.
    /// </summary>
    public void ResetToRun()
    {
        jumpstate = 0;
        speed.y = 0;
        bInFly = false;
        PlayAnimation(AnimationType.Run);
    }

    /// <summary>
    /// True means a rush may not start: either rushing is blocked or the charge is not yet full.
    /// </summary>
    public bool ForbiddenSpeedup()
    {
        if (ForbiddenRush())
            return true;

        if (speedbuff < speedbuffmax)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Blocked during death or corpse flower, or while any of the listed disabling states is
    /// present.
    /// </summary>
    public bool ForbiddenRush()
    {
        //加速态的时候不能继续使用喷火.
        if (bInDeath)
        {
            return true;
        }

        if (bInCorpseFlower)
        {
            return true;
        }
        
        if (HasState(UnitStateFactory.UnitStateID.ForbiddenSpeedUp) != null ||
            HasState(UnitStateFactory.UnitStateID.Stun) != null ||
            HasState(UnitStateFactory.UnitStateID.DragonFly) != null ||
            HasState(UnitStateFactory.UnitStateID.Portal) != null ||
            HasState(UnitStateFactory.UnitStateID.ChangeToAnimal) != null ||
            HasState(UnitStateFactory.UnitStateID.ZoomIn) != null ||
            HasState(UnitStateFactory.UnitStateID.Sleep) != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Virtual entry point so subclasses can wrap the rush; the base class goes straight to
    /// DoSpeedUp.
    /// </summary>
    public virtual void SpeedUp()
    {
        DoSpeedUp();
    }

    /// <summary>
    /// Starts a rush from a full charge: the elastic jump ends, the unit moves straight, and the
    /// speed-up, effect and protection states all last speedbuff * 1.2 / 200 seconds.
    /// </summary>
    public void DoSpeedUp()
    {
		if (ForbiddenSpeedup())
        {
			return;
		}

        RemoveElasticState();
        // Gravity and vertical speed go to 0 and the rise tween starts from the current position.
        gravity = 0;
        speed.y = 0;
        rush_tween_start = true;
        rush_start_pos = gameObject.transform.position;

        if (!rush_first_time)
        {
            rush_target_position = 20;
        }
              
		// For example, a charge of 100 gives a 0.6-second rush and 200 gives 1.2 seconds.
		float lasttime = speedbuff * 1.2f / 200;
        UnitStateChangeValue state = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
		state.valuetype = UnitStateChangeValue.ValueType.SpeedUpRatio;
		state.lasttime = lasttime;
		state.value = sprintspeedratio;
		AddState(state);
		
        UnitStateEffect estate = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
        // The rush effect depends on the character model name, and any model not listed gets the
        // tiantian effect.
        if (origincharacteranimation == ObjectName.Character.mihuazhu.ToString())
        {
            estate.effect = UnitStateEffect.EffectType.Speedbuff_mihuazhu;
        }
        else if (origincharacteranimation == ObjectName.Character.mihua.ToString())
        {
            estate.effect = UnitStateEffect.EffectType.Speedbuff_mihua;
        }
        else if (origincharacteranimation == ObjectName.Character.meinan.ToString())
        {
            estate.effect = UnitStateEffect.EffectType.Speedbuff_meinan;
        }
        else if (origincharacteranimation == ObjectName.Character.liminkao.ToString())
        {
            estate.effect = UnitStateEffect.EffectType.Speedbuff_liminkao;
        }
        else  
        {
            estate.effect = UnitStateEffect.EffectType.Speedbuff_tiantian;
        }   

        estate.lasttime = lasttime;
		AddState(estate);
		
		PlayAnimation(AnimationType.Fly);

		// The handler runs before the charge is cleared, using the duration computed above.
		OnSpeedbuffHandler(lasttime);
        speedbuff = 0;

    }
	
	/// <summary>
	/// For the rush duration a player gets a hidden magnet, and every unit becomes immune and
	/// cannot jump, fly or use skills.
	/// </summary>
	private void OnSpeedbuffHandler(float lasttime)
	{
        if (this is PlayerLogic)
        {
            AddMagnet(lasttime, false);
           
        }

        UnitStateImmune state2 = (UnitStateImmune)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Immune);
        state2.lasttime = lasttime;
        state2.immunetype = UnitStateImmune.ImmuneType.Rush;
		AddState(state2);

		UnitStateForbiddenJump state4 = (UnitStateForbiddenJump)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenJump);
		state4.lasttime = lasttime;
		AddState(state4);
		UnitStateForbiddenFly state5 = (UnitStateForbiddenFly)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenFly);
		state5.lasttime = lasttime;
		state5.bshow = false;
		AddState(state5);
		UnitStateForbiddenUseSkill state6 = (UnitStateForbiddenUseSkill)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenUseSkill);
		state6.lasttime = lasttime;
		AddState(state6);
	}

    /// <summary>
    /// Destroys the first Magnet found under the unit, if there is one.
    /// </summary>
    public void RemoveMagnet()
    {
        Magnet mag = GetComponentInChildren<Magnet>();
        if (mag != null)
        {
            mag.ForceDestroy();
        }
    }

    /// <summary>
    /// Replaces any current magnet with a fresh one that follows the unit and destroys itself after
    /// lasttime; show controls its visible mag child.
    /// </summary>
    public void AddMagnet(float lasttime, bool show = true)
    {
        RemoveMagnet();

        GameObject obj = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Magnet"));
        obj.name = "magnet";
        GameObject_Hierarchy.ChangeParent(obj, gameObject, false);
        obj.GetComponent<Magnet>().target = gameObject.transform;
        obj.GetComponent<DelayDestroy>().delay = lasttime;
        if (!show)
        {
            GameObjectVisitor.FindChild(obj, "mag").SetActive(false);
        }
        else
        {
            GameObjectVisitor.FindChild(obj, "mag").SetActive(true); 
        }

    }
	
	public void ResumeGravity()
	{
		gravity = originGravity;
	}
	
    /// <summary>
    /// False during death or corpse flower, or while stunned, paralyzed or forbidden to jump.
    /// </summary>
    protected bool CanJump()
    {
        if (bInCorpseFlower || bInDeath)
        {
            return false;
        }

		foreach (UnitStateBase state in unitstatelist)
		{
			if (state.type == UnitStateFactory.UnitStateID.Stun)
			{
				return false;
			}
			
			if (state.type == UnitStateFactory.UnitStateID.ForbiddenJump)
			{
				return false;
			}
			
			if (state.type == UnitStateFactory.UnitStateID.Paralyze)
			{
				return false;
			}
		}
		
		return true;
	}
	
    /// <summary>
    /// Flying needs no ForbiddenFly state, jumpstate 2 and at least 1 unit of flight energy.
    /// </summary>
    public virtual bool CanFly()
    {
        foreach (UnitStateBase state in unitstatelist)
        {
            if (state.type == UnitStateFactory.UnitStateID.ForbiddenFly)
            {
                return false;
            }
        }
        
        return jumpstate == 2 && flybuff >= 1;
    }

    public void FlyFinish()
    {
        if (bInFly)
        {
            bInFly = false;
            PlayAnimation(AnimationType.Fall);
        }
    }
	
	/// <summary>
	/// Drains flight energy while flying, for example 20 per second over a 0.05-second frame uses
	/// 1, and ends the flight when it runs out or flying is forbidden; on the ground it refills up
	/// to flybuffmax.
	/// </summary>
	public void UpdateFlyBuff()
	{
        if (bInFly)
        {
			flybuff -= Time.deltaTime * flybuffconsumeratio;
                
            if (flybuff < 0 || HasState(UnitStateFactory.UnitStateID.ForbiddenFly) != null)
            {
                flybuff = 0;
				FlyFinish();
            }
        }
        else
        {
			flybuff = Mathf.Min(flybuff + Time.deltaTime * flybuffincreaseratio, flybuffmax);
        }
	}

    public bool IsInFly()
    {
        return bInFly;
    }

	/// <summary>
	/// Prepares the unit for a race: limits, trail, states, gravity, wind and the effect objects;
	/// it must run before PlayAnimation or BaseUpdate are used.
	/// </summary>
	public virtual void StartGame(PELVELIALevelConfig config)
	{
		maxdistance = config.distance;
		yMaxPos = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.POSITION_Y_MAX);

        // CoinTemple and MagicSchool raise the ceiling to 100 and keep the extra height in
        // deltaPos.
        if(UserData.instance.battletype == UserData.BattleType.CoinTemple || UserData.instance.battletype == UserData.BattleType.MagicSchool)
		{
             yMaxPos = 100f;
             deltaPos = yMaxPos - ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.POSITION_Y_MAX);
		}

		yMinPos = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.POSITION_Y_MIN);
		
		// A TrailRenderer child is required here, and it starts disabled.
		trail = gameObject.GetComponentInChildren<TrailRenderer>();
		trail.enabled = false;
		
		// ResetStates sets flybuff to 0, so the half-tank start has to come after it.
		ResetStates();
		flybuff = flybuffmax / 2.0f;

        GetSpriteAnimation();
        StartAnimation();

        if (l != null)
		{
			// The listener's gravity, when there is one, overrides the level config's.
			originGravity = gravity = l.GetGravity();
		}
        else
        {
            originGravity = gravity = config.gravity;
        }
		windspeed = config.windspeed;
        isInBonusScene = false;
        isInElasticJump = false;

        isZombie = false;
        zombieTime = 0;
        canEnterZombie = false;
        canLeaveZombie = false;
        zombie_add_hp = 0;
        zombie_add_speedbuff = 0;
        zombie_add_speed = 0;
        // Called after windspeed is assigned so the first speed already includes wind.
        CalSpeedX();

        // Parented to the level root so the stamp stays where it is placed instead of moving with
        // the unit.
        characterStamp = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/StampEffect"));
        GameObject_Hierarchy.ChangeParent(characterStamp, LevelManager.instance.defaultroot, false);

        characterRun = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/RunEffect"));
        GameObject_Hierarchy.ChangeParent(characterRun, gameObject, false);
        characterRun.transform.localPosition = new Vector3(-6, 10, -10);
        characterRun.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        // The run dust hides itself as soon as its animation has loaded.
        characterRun.GetComponent<EffectAnimationObject>().loadcallback = delegate
        {
            characterRun.SetActive(false);
        };

        effectContainer = new GameObject("effect");
        GameObject_Hierarchy.ChangeParent(effectContainer, gameObject, false);

        // The effect container takes the character model's z so effects draw at the model's depth.
        GameObject charModel = GameObjectVisitor.FindChild(this.gameObject, characteranimation);
        if (charModel != null)
        {
            effectContainer.transform.localPosition = new Vector3(0, 0, charModel.transform.localPosition.z);
        }
        else
        {
            effectContainer.transform.localPosition = Vector3.zero;
        }

        particle_speed_level = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/SpeedLevel"));
        GameObject_Hierarchy.ChangeParent(particle_speed_level, gameObject, false);
        particle_speed_level.transform.localPosition = new Vector3(-2f, 5, 50);
        particle_speed_level.transform.localScale = Vector3.one;
        particle_speed_level.SetActive(false);

        // Starts the random running-dust toggle: first after 5 seconds, then every 3.
        InvokeRepeating("CharacterRunAction", 5, 3);
	}

    /// <summary>
    /// Only in RTPVP battles: fills the charge, sets the per-player rush height and fires a rush at
    /// once.
    /// </summary>
    public void StartRush()
    {
        if (UserData.instance.battletype == UserData.BattleType.RTPVP)
        {
            rush_target_position = 20 - 15 * playerID;
            speedbuff = speedbuffmax;
            SpeedUp();
            rush_first_time = false;
        }
    }

    public virtual void UseSkill(int index)
    {
        DoUseSkill(index);
    }

    /// <summary>
    /// Fires the skill at index unless a ForbiddenUseSkill or Stun state is present or the skill is
    /// disabled, then plays an attack animation, adds a 2.1-second cast effect and triggers
    /// passives.
    /// </summary>
    public void DoUseSkill(int index)
    {
        foreach (UnitStateBase state in unitstatelist)
        {
            if (state.type == UnitStateFactory.UnitStateID.ForbiddenUseSkill || state.type == UnitStateFactory.UnitStateID.Stun)
			{
				return;
			}
		}
        SkillBase skill = skilllist[index];
        if (!skill.bEnable)
        {
            return;
		}

		skill.Fire();
		// Only Run switches to Attack and only Fly switches to FlyAttack; other animations keep
		// playing.
		if (curAni == AnimationType.Run)
		{
			PlayAnimation(AnimationType.Attack);
		}
		else if (curAni == AnimationType.Fly)
		{
			PlayAnimation(AnimationType.FlyAttack);
		}

        UnitStateEffect effect = (UnitStateEffect) UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
        effect.effect = UnitStateEffect.EffectType.Cast;
        effect.lasttime = 2.1f;
        AddState(effect);
        CausePassiveSkillByUseSkill(skill);
    }

    /// <summary>
    /// Asks every passive to roll its trigger; if more than one landed in passiveRatiolist, one is
    /// kept at random and the rest are turned off, and then every passive still on fires while the
    /// turned-off ones are switched back on for the next cast.
    /// </summary>
    private void CausePassiveSkillByUseSkill(SkillBase skill)
    {
        foreach (SkillBase randomSkill in passiveskilllist)
        {
            (randomSkill as PassiveSkill).TriggerRatio();
        }

        int lastIndex = passiveRatiolist.Count;
        if (lastIndex > 1)
        {
            // For example, with 3 candidates and a roll of 1, entries 0 and 2 are turned off for
            // this cast only.
            int finalIndex = UnityEngine.Random.Range(0, lastIndex);
            for (int i = 0; i < lastIndex; i++)
            {
                if (finalIndex != i)
                {
                    (passiveRatiolist[i] as PassiveSkill).bPositive = false;
                }
            }
        }

        passiveRatiolist.Clear();

        foreach (SkillBase passiveSkill in passiveskilllist)
        {
            PassiveSkill passive = passiveSkill as PassiveSkill;
            if (passive.bPositive)
            {
                passive.TriggerPositiveSkill(skill);
            }
            else
            {
                passive.bPositive = true;
            }
        }
    }

	/// <summary>
	/// skills and skilllevels are read in parallel, so skilllevels must have at least as many
	/// entries as skills.
	/// </summary>
	public void CreateSkillByID(List<int> skills, List<int> skilllevels, float cdratio)
	{
		int count = skills.Count;
		for (int i = 0; i < count; i++)
		{
			skilllist.Add(SkillBase.CreateSkill((SkillFactory.SkillID)skills[i], this, skilllevels[i], cdratio));
		}
	}

	public int GetSkillCount()
	{
		return skilllist.Count;
	}

	public SkillBase GetSkill(int index)
	{
		return skilllist[index];
	}

	/// <summary>
	/// True if any skill with the given id reports a hit on the target.
	/// </summary>
	public bool SkillHit(int skillid, UnitLogic target)
	{
		foreach (var skill in skilllist)
		{
			if (skill.skillid == skillid && skill.bHit(target, true))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Interrupts every skill's preparation unless the unit is immune; force skips that check.
	/// </summary>
	public void BreakSkillPrepare(bool force = false)
	{
        if (!force && bInImmuneState())
        {
			return;
		}
		
		foreach (var skill in skilllist)
		{
			skill.BreakPrepare();
		}
	}
	
	public bool HasSkillInPrepare()
	{
		foreach (var skill in skilllist)
		{
			if (skill.InPrepare())
			{
				return true;
			}
		}
		return false;
	}
	
    /// <summary>
    /// Clears all effect children, the magnet and, for players, whatever RemoveOthers removes.
    /// </summary>
    public void RemoveVisuals()
    {
        GameObjectVisitor.RemoveAllChildren(effectContainer);
        RemoveMagnet();
        if (this is PlayerLogic) {
            (this as PlayerLogic).RemoveOthers();
        }
    }
	
	/// <summary>
	/// Only acts while some state is hiding the portrait: it hides every active effect child except
	/// gobj, which defaults to the top stack entry's helper object.
	/// </summary>
	public void HideAllEffects(GameObject gobj = null)
	{
        bool bfind = false;
        if (singleffectlist.Count > 0)
        {
            bfind = true;
            if (gobj == null)
            {
                gobj = singleffectlist[singleffectlist.Count-1].helperObj;
            }
        }

        if (bfind)
        {
            GameObjectVisitor.VisitChildren(effectContainer, (GameObject go) =>
            {
                if (go.activeSelf && gobj != go)
                {
                    go.SetActive(false);
                }
            }, 0);
        }
	}

    /// <summary>
    /// Showing pops the given state; if others still hide the portrait, only the top helper is
    /// shown again, otherwise all effects are shown and the sprite comes back unless the unit is an
    /// animal, on a dragonfly or in a corpse flower. Hiding pushes the state and hides the sprite.
    /// </summary>
    public void ShowUnitProtrait(bool show, UnitStateBase state = null)
    {
        if (show)
        {
            //如果是显示，需要清除之前的add的状态。
            if (state != null && singleffectlist.Contains(state))
            {
                singleffectlist.Remove(state);
            }

            if (singleffectlist.Count > 0)
            {
                singleffectlist[singleffectlist.Count-1].helperObj.SetActive(true);
                return;
            }

            GameObjectVisitor.VisitChildren(effectContainer, (GameObject go) =>
            {
                go.SetActive(true);
            }, 0);

            //隐藏并且还有影响
            if (HasState(UnitStateFactory.UnitStateID.ChangeToAnimal) != null || 
                HasState(UnitStateFactory.UnitStateID.DragonFly) != null || bInCorpseFlower)
            {
                return;
            }
        }
        else
        {
            if (state != null && singleffectlist.Contains(state) == false)
            {
                singleffectlist.Add(state);
            }
        }


        // Toggles the sprite's parent object, so everything under it shows or hides together.
        spriteAnimation.gameObject.transform.parent.gameObject.SetActive(show);
    }
	
	/// <summary>
	/// Per-frame step used by subclasses: it returns false without moving when the game is not
	/// playing, the unit is removed or the unit is frozen, and true after moving.
	/// </summary>
	protected bool BaseUpdate()
	{
        if (!GameManager.instance.IsPlaying())
        {
			return false;
		}
        if (bRemoved)
        {
			return false;
		}
		
		//更新各个状态.
        UpdateState();

		//更新技能.
		UpdateSkill();

        if (bFreeze)
        {
			return false;
		}

        Vector3 pos = gameObject.transform.position;

        float deltatime = Time.deltaTime;
        float x = pos.x + speed.x * deltatime;
        // Only the top is clamped here: y never goes above yMaxPos.
        float y = Mathf.Min(pos.y + speed.y * deltatime, yMaxPos);
        // Takes the world position, adds speed times deltaTime and writes it as localPosition with
        // z fixed at 50.
        gameObject.transform.localPosition = new Vector3(x, y, 50);

        if (isInBonusScene)
        {
            // The bonus scene ends once the unit has covered bonusdistance horizontally, 500 units
            // from its start.
            bonusdistance -= speed.x * Time.deltaTime;
            if (bonusdistance < 0)
            {
                EndBonusScene();
            }
        }

        if (currentSpecialTerrain != null)
			currentSpecialTerrain = null;

        if (bInRush)
        {
            UpdateRushPos();
        }
        else
        {
            rush_shake_down = true;
        }

        return true;
	}

    /// <summary>
    /// Rush height: a rise to rush_target_position that spans the start gap in 0.2 seconds, then a
    /// bob between the target and 10 below it at 20 units per second.
    /// </summary>
    private void UpdateRushPos()
    {
        float total_time = 0.2f;
        float delta = 10;
        float delta_time = 0.5f;
        Vector3 pos = gameObject.transform.position;
        float y;
        if (rush_tween_start)
        {
            // For example, from y -30 to target 20 the rise runs at 50 / 0.2 = 250 units per
            // second and stops at the target.
            y = pos.y + (rush_target_position - rush_start_pos.y) / total_time * Time.deltaTime;
            if (y > rush_target_position)
            {
                y = rush_target_position;
                rush_tween_start = false;
            }
        }
        else
        {
            if (rush_shake_down)
            {
                y = pos.y - delta / delta_time * Time.deltaTime;
                if (y <= rush_target_position - delta)
                {
                    y = rush_target_position - delta;
                    rush_shake_down = false;
                }
            }
            else
            {
                y = pos.y + delta / delta_time * Time.deltaTime;
                if (y >= rush_target_position)
                {
                    y = rush_target_position;
                    rush_shake_down = true;
                }
            }
        }
        gameObject.transform.position = new Vector3(pos.x, y, pos.z);
    }

    /// <summary>
    /// Clears states and skills, stops coroutines, zeroes speed and buffs, moves the unit back to
    /// the origin and stops its animation.
    /// </summary>
    public virtual void GameEnd()
    {
		ResetStates();
        passiveskilllist.Clear();
        skilllist.Clear();

		StopAllCoroutines();
        speed = Vector2.zero;
        
        flybuff = 0;
        speedbuff = 0;
        speedlevel = 0;
		transform.position = new Vector3(xOriginPos, yOriginPos, 50);

		StopAnimation();
    }

    /// <summary>
    /// Lifts the unit to y 200, loads the bonus scene at its x, and allows heights up to 300 for
    /// the next 500 units.
    /// </summary>
    public virtual void StartBonusScene(float time)
    {
        Vector3 pos = gameObject.transform.position;
        gameObject.transform.position = new Vector3(pos.x, 200f, pos.z);

        LevelManager.instance.LoadBonusScene(gameObject.transform.position.x);

        bonusdistance = 500;
        isInBonusScene = true;
        yMaxPos = 300f;
    }

    /// <summary>
    /// Drops the ceiling to 40 and places the unit at that height.
    /// </summary>
    public virtual void EndBonusScene()
    {
        isInBonusScene = false;
        yMaxPos = 40f;
        Vector3 pos = gameObject.transform.position;
        gameObject.transform.position = new Vector3(pos.x, yMaxPos, pos.z);
    }
	
	/// <summary>
	/// True when the unit is above posy + height and falling, as for landing on top of something.
	/// </summary>
	public bool IsStamp(float posy, float height)
	{
		return gameObject.transform.position.y > posy + height && speed.y < 0;
	}
	
	/// <summary>
	/// True when the unit is below posy - height and rising, as for hitting something from
	/// underneath.
	/// </summary>
	public bool IsPushOut(float posy, float height)
	{
		return gameObject.transform.position.y < posy - height && speed.y > 0;
	}
	
	public void Rebound()
	{
		speed.y = jumpspeed;
	}

	public Vector2 GetSpeed()
	{
		return speed;
	}

    /// <summary>
    /// Passes the position change on to every active state.
    /// </summary>
    public void UpdateEffectPositon(Vector3 delta)
    {
        foreach (var state in unitstatelist)
        {
            state.UpdatePosition(delta);
        }
    }

    /// <summary>
    /// Returns the first Effect state of the given effect type, or null.
    /// </summary>
    public UnitStateBase HasEffect(UnitStateEffect.EffectType etype)
	{
		foreach (var state in unitstatelist)
		{
			if (state.type == UnitStateFactory.UnitStateID.Effect)
			{
                UnitStateEffect estate = state as UnitStateEffect;
                if (estate.effect == etype)
                {
                    return state;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first state of the given id, or null; most gating checks in this class go
    /// through it.
    /// </summary>
    public UnitStateBase HasState(UnitStateFactory.UnitStateID stateid)
	{
		foreach (var state in unitstatelist)
		{
			if (state.type == stateid)
            {
                return state;
            }
		}
        return null;
    }
	
	/// <summary>
	/// Returns the first passive skill with the given id, or null.
	/// </summary>
	public PassiveSkill HasPassiveSkill(SkillFactory.SkillID skillid)
	{
        foreach (PassiveSkill item in passiveskilllist)
        {
			if (item.skillid == (int)skillid)
			{
                return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Adds an emerald toward the next speed level; the thresholds are 20, 30, 50, 50 and 70 for
	/// levels 0 to 4, and level 5 takes no more.
	/// </summary>
	public void GatherEmerald()
	{
        if (!GameManager.instance.IsPlaying())
        {
			return;
		}
		
		if (speedlevel == 5)
		{
			return;
		}

        ++emeraldnum;
		int maxemeraldnum = 0;
		switch (speedlevel)
		{
			case 0:
				maxemeraldnum = 20;
				break;
			case 1:
				maxemeraldnum = 30;
				break;
			case 2:
				maxemeraldnum = 50;
				break;
			case 3:
				maxemeraldnum = 50;
				break;
			case 4:
				maxemeraldnum = 70;
				break;
		}
		
		// A speed level outside 0 to 4 has no threshold, so only the count goes up.
		if (maxemeraldnum == 0)
		{
			return ;
		}
		
		// For example, 15 emeralds at level 1 gives 15 / 30 = 0.5; the 30th emerald raises the
		// level to 2 and resets the count.
		emeraldRatio = Mathf.Min((float)emeraldnum / (float)maxemeraldnum, 1);
		
        if (emeraldnum >= maxemeraldnum)
        {
            speedlevel = Mathf.Min(speedlevel + 1, 5);
            emeraldnum = 0;
			emeraldRatio = 0;
			CalSpeedX();
			
			ChangeSpeedLevelTrail(true);
        }
	}
	
	public float GetEmeraldRatio()
	{
		return emeraldRatio;
	}

	/// <summary>
	/// Creates the passive skill, adds it to passiveskilllist and runs its start-of-game trigger at
	/// once.
	/// </summary>
	public void AddPasstiveSkill(int passiveskill, int skilllevel, float cdratio)
	{
		PassiveSkill skill = (PassiveSkill)SkillBase.CreateSkill((SkillFactory.SkillID)passiveskill, this, skilllevel, cdratio);
		passiveskilllist.Add(skill);
		skill.TriggerStartGame();
	}
	
	/// <summary>
	/// True while an Immune, DragonFly or ZoomIn state is present.
	/// </summary>
	public bool bInImmuneState()
	{
		if (HasState(UnitStateFactory.UnitStateID.Immune) != null)
		{
			return true;
		}
		
		if (HasState(UnitStateFactory.UnitStateID.DragonFly) != null)
		{
			return true;
		}

        if (HasState(UnitStateFactory.UnitStateID.ZoomIn) != null)
        {
            return true;
        }

		return false;
	}

    /// <summary>
    /// Starts HP regeneration every second after 1 second and a speed increase every 25 seconds
    /// after 25.
    /// </summary>
    public void StartInvokeValue()
    {
        InvokeRepeating("autoResumeHP", 1, 1);
        InvokeRepeating("autoIncreaseSpeed", 25, 25);
    }

    /// <summary>
    /// Skipped while not playing or dead; otherwise adds hpresumevalue, capped at maxhp.
    /// </summary>
    private void autoResumeHP()
    {
        if (!GameManager.instance.IsPlaying())
        {
            return;
        }

        if (bInDeath)
        {
            return;
        }

        IncreaseHP(hpresumevalue);

    }

    /// <summary>
    /// Adds 3 to the base speed and rebuilds both speeds; after five calls it cancels itself, for a
    /// total of +15 after 125 seconds.
    /// </summary>
    private void autoIncreaseSpeed()
    {
        if (!GameManager.instance.IsPlaying())
        {
            return;
        }

        originspeedvalue += 3;
        CalOriginSpeedX();
        CalSpeedX();
        ++increaseSpeedTimes;

        if (increaseSpeedTimes >= 5)
        {
            CancelInvoke("autoIncreaseSpeed");
        }
    }

	private bool bRemoved;
	/// <summary>
	/// Once set, BaseUpdate stops moving the unit.
	/// </summary>
	public bool UnitRemoved
    {
		get
        {
			return bRemoved;
		}
		set
        {
			// Each assignment, true or false, also spawns a connection-lost tip above the unit and
			// clears skill traces.
			bRemoved = value;
            GameObject obj = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/ConnectionLostTip"));
            GameObject_Hierarchy.ChangeParent(obj, gameObject, false);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(2, 24, 0);
            obj.SetActive(true);
            RemoveSkillTrace();
		}
	}

    /// <summary>
    /// Removes the trace of every skill still in preparation.
    /// </summary>
    public void RemoveSkillTrace()
    {
        for (int i = 0; i < GetSkillCount(); i++)
        {
            var cSkill = GetSkill(i);
            if (cSkill.InPrepare())
            {
                cSkill.RemoveSkillTrace();
            }
        }
    }

    /// <summary>
    /// Turns every skill on or off; DoUseSkill skips disabled skills.
    /// </summary>
    public void ToggleAllSkills(bool toggle)
    {
        for (int i = 0; i < GetSkillCount(); i++)
        {
            var cSkill = GetSkill(i);
            cSkill.bEnable = toggle;
        }
    }
    
	#endregion

	/// <summary>
	/// Supplies the gravity that StartGame uses when the static listener is set.
	/// </summary>
	public interface Listener
	{
		int GetGravity();
	}

}
