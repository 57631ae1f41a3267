/*
 * Runs a repeating zombie infection cycle over the units returned by GameManager.GetAllPlayers.
 * Init must be called first: it reads five comma-separated timings from the level config and
 * caches the unit list. Each Update advances one shared timer. Every loop_time seconds the timer
 * starts a UI countdown, and countdown_time seconds later the unit with the last index is
 * infected. Zombies then age until zstate_time, and those still alive are killed with Dead(false).
 * EnterZombieState and LeaveZombieState add and remove the same stored stat buffs and swap the
 * character sprite, and AddZombieTime lets a zombie's hits extend its own time.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleZombie
{
	private float countdown_time;
	private float loop_time;

	/// <summary>
	/// Zombie lifetime; UpdateZombieState kills a zombie at this age, and it is the denominator of
	/// GetLeftTimeRatio.
	/// </summary>
	private float zstate_time;
	/// <summary>
	/// Seconds taken off a zombie's zombieTime for each hit on a non-zombie; zstate_add_time2 is
	/// used for a hit on another zombie.
	/// </summary>
	private float zstate_add_time;
	private float zstate_add_time2;
	private float buff_ratio;

	private bool bStartInfect;
	private float base_time;

	private List<UnitLogic> unitlist;

	private static BattleZombie _inst = null;

	public BattleZombie ()
	{
	}

	public static BattleZombie instance
	{
		get
		{
			if(null == _inst)
			{
				_inst = new BattleZombie();
			}
			
			return _inst;
		}
	}

	public void Init(PELVELIALevelConfig levelconfig)
	{
		// Expects five values in order: countdown, loop, zombie lifetime, time per non-zombie hit,
		// time per zombie hit.
		string[] list = levelconfig.zombietime.Split(new char[]{','});
		countdown_time = float.Parse(list[0], System.Globalization.CultureInfo.InvariantCulture);
		loop_time = float.Parse(list[1], System.Globalization.CultureInfo.InvariantCulture);
		zstate_time = float.Parse(list[2], System.Globalization.CultureInfo.InvariantCulture);
		zstate_add_time = float.Parse(list[3], System.Globalization.CultureInfo.InvariantCulture);
		zstate_add_time2 = float.Parse(list[4], System.Globalization.CultureInfo.InvariantCulture);
		buff_ratio = levelconfig.zombiebuffratio;

		bStartInfect = false;
		base_time = 0;
		unitlist = GameManager.instance.GetAllPlayers();

	}

	public void Update(float deltaTime)
	{
		base_time += deltaTime;

		// Example with loop_time 30 and countdown_time 5: at 30 s the countdown starts and the
		// timer resets, and 5 s later the last unit is infected. Because this is an else-if,
		// infection only fires while base_time is below loop_time.
		if(base_time >= loop_time)
		{
			StartCountDown();
		}
		else if(base_time >= countdown_time && bStartInfect)
		{
			InfectLastOne();
		}

		UpdateZombieState(deltaTime);
	}

	private void StartCountDown()
	{
		base_time = 0;
		bStartInfect = true;
		UIHandler.instance.AddEndTimeCountDown((int)countdown_time);
		UIHandler.instance.ShowPredSkillName(ConfigManager.instance.GetMessageByKey("ZOMBIE_START"), 1.5f);
	}

	private void InfectLastOne()
	{
		bStartInfect = false;

		foreach(UnitLogic unit in unitlist)
		{
			// Only the unit whose GetIndex equals the count minus one is picked; if it is dead it
			// is only flagged with canEnterZombie.
			if(unit.GetIndex() == unitlist.Count - 1)
			{
				if(!unit.bInDeath)
				{
					EnterZombieState(unit);
				}
				else
				{
					unit.canEnterZombie = true;
				}
			}
		}
	}

	private void UpdateZombieState(float deltaTime)
	{
		foreach(UnitLogic item in unitlist)
		{
			if(item.isZombie)
			{
				item.zombieTime += deltaTime;

				// Killed here with Dead(false), and canLeaveZombie marks that the unit may be
				// turned back.
				if(item.zombieTime >= zstate_time)
				{
					item.canLeaveZombie = true;

					if(!item.bInDeath)
					{
						item.Dead(false);
					}
				}
			}
		}
	}

	public void EnterZombieState(UnitLogic unit)
	{
		// Cleared even for an existing zombie, so a pending infection flag is consumed either way.
		unit.canEnterZombie = false;

		if(unit.isZombie)
		{
			return;
		}

		// zombie trans effect
		GameObject object_trans_effect = HelperObjectPool.instance.GetObject("Transformation");
		object_trans_effect.ChangeParent(unit.effectContainer, false);
		object_trans_effect.transform.localPosition = new Vector3(0, 10, -50);
		object_trans_effect.transform.localScale = Vector3.one; 

		EffectAnimationObject animationObject = object_trans_effect.GetComponent<EffectAnimationObject>();
		animationObject.StartAnimation();
		
		DelayExecute.Perform(0.6f, delegate() { 
			HelperObjectPool.instance.RecycleObject("Transformation", object_trans_effect);
		});


		unit.isZombie = true;
		unit.zombieTime = 0;

		// Buffs are stored on the unit so LeaveZombieState subtracts the same amounts; maxhp 1000
		// at buff_ratio 0.5 gives 500 added to both maxhp and hp.
		unit.zombie_add_hp = unit.maxhp * buff_ratio;
		unit.zombie_add_speedbuff = unit.speedbuffmax * buff_ratio;
		unit.zombie_add_speed = unit.originspeedvalue * buff_ratio;
		unit.maxhp += (int)unit.zombie_add_hp;
		unit.hp += (int)unit.zombie_add_hp;
		unit.speedbuffmax += unit.zombie_add_speedbuff;
		unit.originspeedvalue += unit.zombie_add_speed;
		unit.CalOriginSpeedX();
		unit.CalSpeedX();
		
		UIHandler.instance.ShowPredSkillName(unit.name + ConfigManager.instance.GetMessageByKey("ZOMBIE_INFACT"), 1.5f);

		GameObject runChar = unit.gameObject.FindChild(unit.characteranimation);
		// The zombie sprite copies the current sprite's active state, so a hidden character stays
		// hidden.
		bool runCharState = runChar.activeSelf;
		
		GameObject zombieChar = unit.gameObject.FindChild("Character_Zombie");
		// A Character_Zombie child left from an earlier conversion is reused; otherwise one comes
		// from the pool.
		if(null == zombieChar)
		{
			zombieChar = HelperObjectPool.instance.GetObject("Character_Zombie");
			zombieChar.ChangeParent(unit.gameObject, false);

			if(unit is PlayerLogic)
			{
				zombieChar.transform.localPosition = new Vector3(-2, 7, 0);
			}
			else
			{
				zombieChar.transform.localPosition = new Vector3(-2, 7, 50);
			}
		}
		
		zombieChar.transform.localScale = Vector3.one;
		zombieChar.SetActive(true);

		unit.characteranimation = ObjectName.Character.zombie.ToString();		
		unit.spriteAnimation = zombieChar.GetComponentInChildren<CharacterAnimationObject>();

		zombieChar.SetActive(runCharState);
		runChar.SetActive(false);

		GameObject zombieParticle = unit.gameObject.FindChild("Particle_Zombie");
		if(null == zombieParticle)
		{
			zombieParticle = HelperObjectPool.instance.GetObject("Particle_Zombie");
			zombieParticle.name = "Particle_Zombie";
			zombieParticle.ChangeParent(unit.gameObject, false);

			zombieParticle.transform.localPosition = new Vector3(0, 7, zombieChar.transform.localPosition.z);
		}

		zombieParticle.transform.localScale = Vector3.one;
		zombieParticle.SetActive(true);
	}

	public void LeaveZombieState(UnitLogic unit)
	{
		unit.canLeaveZombie = false;
		unit.isZombie = false;
		unit.zombieTime = 0;

		unit.maxhp -= (int)unit.zombie_add_hp;
		// hp is only clamped, so damage taken as a zombie carries over: 1200 of 1500 becomes 1000
		// of 1000.
		unit.hp = Mathf.Min(unit.hp, unit.maxhp);
		unit.speedbuffmax -= unit.zombie_add_speedbuff;
		unit.originspeedvalue -= unit.zombie_add_speed;
		unit.CalOriginSpeedX();
		unit.CalSpeedX();

		UIHandler.instance.ShowPredSkillName(unit.name + ConfigManager.instance.GetMessageByKey("ZOMBIE_HEAL"), 1.5f);

		GameObject zombieChar = unit.gameObject.FindChild("Character_Zombie");
		bool zombieCharState = zombieChar.activeSelf;
		HelperObjectPool.instance.RecycleObject("Character_Zombie", zombieChar);

		GameObject runChar = unit.gameObject.FindChild(unit.origincharacteranimation);
		runChar.transform.localScale = Vector3.one;
		runChar.SetActive(true);

		unit.characteranimation = unit.origincharacteranimation;		
		unit.spriteAnimation = runChar.GetComponentInChildren<CharacterAnimationObject>();

		runChar.SetActive(zombieCharState);

		GameObject zombieParticle = unit.gameObject.FindChild("Particle_Zombie");
		HelperObjectPool.instance.RecycleObject("Particle_Zombie", zombieParticle);
	}

	public void AddZombieTime(UnitLogic source, UnitLogic target)
	{
		// Subtracting from zombieTime lengthens the source's zombie time; a non-zombie target is
		// also flagged to become one.
		if(source.isZombie)
		{
			float addValue = 0;

			if(target.isZombie)
			{
				addValue = zstate_add_time2;
			}
			else
			{
				addValue = zstate_add_time;
				target.canEnterZombie = true;
			}

			source.zombieTime -= addValue;

			if (source is PlayerLogic)
			{
				TweenEffectHelper.instance.PlayKillBuffEffect(PlayerLogic.instance.gameObject, 1);
				TweenEffectHelper.instance.PlayAddTimeEffect(PlayerLogic.instance.gameObject, addValue);
			}
		}
	}

	public float GetLeftTime(UnitLogic unit)
	{
		if(unit.isZombie)
		{
			// Exceeds zstate_time when zombieTime is negative: zstate_time 20 and zombieTime -5
			// give 25.
			return Mathf.Max(0, zstate_time - unit.zombieTime);
		}

		return 0;
	}

	public float GetLeftTimeRatio(UnitLogic unit)
	{
		// Clamped to 1 so an extended zombie shows a full ratio; non-zombies give 0.
		return System.Math.Min(1, GetLeftTime(unit) / zstate_time);
	}
}
