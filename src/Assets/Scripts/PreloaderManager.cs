/*
 * Collects the names of effect prefabs to preload into a de-duplicated list, then instantiates
 * each one and hands it to the object pool before starting the level. AppendBySkillID and
 * AppendByCharacter add names for the chosen skills and characters, so they must run before
 * LoadAssets. LoadAssets walks the list once and then calls GameManager.LoadLevel. Each entry is
 * an EffectType member name, and that name serves as the prefab path suffix under "Objects/", the
 * instance name and the pool key.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreloaderManager : MonoBehaviour {
	
	/// <summary>
	/// Member names double as prefab and pool names, so renaming a member changes which asset is
	/// loaded and which pool key other code must use.
	/// </summary>
	public enum EffectType{
		Thunder,
		Flywing,
		HPBuff,
		Bloodlust,
		Bomb,
		FireBomb,
		Freeze,
		IceBlade,
		Meteorite,
		Meteorite_Hit,		// new
		Cast,
		Speedup,
		Speedbuff_mihuazhu,
		Speedbuff_mihua,
		Speedbuff_meinan,
		Speedbuff_liminkao,
		Speedbuff_tiantian,
		HookStart,
		HookFinish,
		Teleport,
		TransformPosition,
 		TransformPosition_Hit,		// new
		Immune,
		Immune_Attack,		// new
		ForbiddenFly,
		Sheep,
		GoldSheep,
		Fox,
		Frog,
		PortalMan,
		Spirit,
		BombTrap,
		BombTrapBomb,
		StoneChange,
		Rhinoceros,
		Shield,
		Shield_Hit,		// new
		Death,
		DeadTouch,
		SlowDownTrap,
		SlowDown_Hit,		// new
		Track_Attack,
		Track_Hit,			// new
		DivideToTwo_Hit,		// new
		LockChain,
		FireBarrier,
		OnFire_Hit,	// new
		Mark,
		SeeStun_Hit,		// new
		MagicBomb_Attack,		// new
		MagicBomb_Hit,		// new
		WarCrush_Attack,	// new
		Invisible_Hit,		// new
		Clean_Attack,	// new
		HitBack,	
		Stun,
		LightChain_Hit,		// new
		GetSoul_Hit,	// new
		EnergyPress,	
		ThunderBarrier,		
		ThunderBarrier_Hit,	// new
		Paralyze,
		FlyBomb,
		FlyStone,
		FlyStoneTip,
		MagicArrow_Hit,		// new
		Sleep_Attack,		// new
		Sleep_Hit,		// new
		ArcaneBomb,
		ArcaneBomb_Hit,		// new
		DriftBomb,
		DriftBomb_Hit,		// new
		TrackBomb,
		TrackBomb_Hit,

		ChampionCurse_Hit,
		Fog,
		CollisionShield,
		Particle_Zombie,
		Character_Zombie,
	}

	/// <summary>
	/// Set in Awake, so it is null for any caller running before this component wakes.
	/// </summary>
	public static PreloaderManager instance;
	/// <summary>
	/// Holds each name at most once, because additions go through addToList.
	/// </summary>
	List<string> assetlist = new List<string>();

	void Awake () {
		instance = this;
	}
	
	public void LoadAssets() {
		// These four effects are always preloaded, whatever skills or characters are in play.
		addToList (EffectType.PortalMan.ToString ());
		addToList (EffectType.Spirit.ToString ());
		addToList (EffectType.Cast.ToString ());
		addToList (EffectType.Death.ToString ());

		// for zombie mode
		if (UserData.instance.battletype == UserData.BattleType.Zombie) {
			addToList (EffectType.Character_Zombie.ToString ());
			addToList (EffectType.Particle_Zombie.ToString ());
		}

		// Every template is placed at x -200, the same point for all.
		Vector3 vPos = new Vector3 (-200, 0, 0);
		foreach (string effectName in assetlist) {
			// One copy per name is made here and given to HelperObjectPool.Init under that name as
			// the pool key.
			GameObject effectEntity = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/" + effectName.ToString()));
			effectEntity.name = effectName.ToString();
			effectEntity.transform.localPosition = vPos;

			HelperObjectPool.instance.Init (effectName.ToString (), effectEntity);
		}

		// The level loads only after every listed effect has been registered.
		GameManager.instance.LoadLevel ();
	}

	public void AppendBySkillID (int skillid) {
		// The int is cast straight to SkillID; a value with no case here, including one outside
		// the enum, falls to default and adds nothing.
		SkillFactory.SkillID skillEnumID = (SkillFactory.SkillID)skillid;
		switch (skillEnumID) {
		case SkillFactory.SkillID.Fly:
			addToList(EffectType.Flywing.ToString());
			break;
		case SkillFactory.SkillID.Heal:
			addToList(EffectType.HPBuff.ToString());
			break;
		case SkillFactory.SkillID.HPDebuff:
			addToList(EffectType.Bloodlust.ToString());
			break;
		// BombTrapBomb is also added by BombTrap, and Stun by Meteorite, WarCrush and MagicArrow;
		// addToList keeps a single entry for each.
		case SkillFactory.SkillID.FireBomb:
			addToList(EffectType.FireBomb.ToString());
			addToList(EffectType.Bomb.ToString());
			addToList(EffectType.BombTrapBomb.ToString());
			break;
		case SkillFactory.SkillID.SpeedUp:
			addToList(EffectType.Speedup.ToString());
			break;
		case SkillFactory.SkillID.Meteorite:
			addToList(EffectType.Stun.ToString());
			addToList(EffectType.Meteorite.ToString());
			addToList(EffectType.Meteorite_Hit.ToString());
			break;
		case SkillFactory.SkillID.Hook:
			addToList(EffectType.HookStart.ToString());
			addToList(EffectType.HookFinish.ToString());
			break;
		case SkillFactory.SkillID.Teleport:
			addToList(EffectType.Teleport.ToString());
			break;
		case SkillFactory.SkillID.TransformPosition:
			addToList(EffectType.TransformPosition.ToString());
			addToList(EffectType.TransformPosition_Hit.ToString());
			break;
		case SkillFactory.SkillID.Immune:
			addToList(EffectType.Immune.ToString());
			addToList(EffectType.Immune_Attack.ToString());
			break;
		case SkillFactory.SkillID.ShieldDefense:
			addToList(EffectType.Shield.ToString());
			addToList(EffectType.Shield_Hit.ToString());
			break;
		case SkillFactory.SkillID.ForbiddenFly:
			addToList(EffectType.ForbiddenFly.ToString());
			break;
		case SkillFactory.SkillID.ChangeAnimal:
			addToList(EffectType.Sheep.ToString());
			break;
		case SkillFactory.SkillID.Fox:
			addToList(EffectType.Fox.ToString());
			break;
		case SkillFactory.SkillID.FrogChange:
			addToList(EffectType.Frog.ToString());
			break;
		case SkillFactory.SkillID.BombTrap:
			addToList(EffectType.BombTrap.ToString());
			addToList(EffectType.BombTrapBomb.ToString());
			break;
		case SkillFactory.SkillID.PassiveDeadTouch:
			addToList(EffectType.DeadTouch.ToString());
			break;
		case SkillFactory.SkillID.Trap:
			addToList(EffectType.SlowDownTrap.ToString());
			addToList(EffectType.SlowDown_Hit.ToString());
			break;
		case SkillFactory.SkillID.SlowDown:
			addToList(EffectType.SlowDown_Hit.ToString());
			break;
		case SkillFactory.SkillID.FireBarrier:
			addToList(EffectType.FireBarrier.ToString());
			addToList(EffectType.OnFire_Hit.ToString());
			break;
		case SkillFactory.SkillID.Mark:
			addToList(EffectType.Mark.ToString());
			break;
		case SkillFactory.SkillID.WarCrush:
			addToList(EffectType.Stun.ToString());
			addToList(EffectType.WarCrush_Attack.ToString());
			break;
		case SkillFactory.SkillID.Invisible:
			addToList(EffectType.Invisible_Hit.ToString());
			break;
		case SkillFactory.SkillID.Clean:
			addToList(EffectType.Clean_Attack.ToString());
			break;
		case SkillFactory.SkillID.HitBack:
			addToList(EffectType.HitBack.ToString());
			break;
		case SkillFactory.SkillID.GetSoul:
			addToList(EffectType.GetSoul_Hit.ToString());
			break;
		case SkillFactory.SkillID.FlyBomb:
			addToList(EffectType.FlyBomb.ToString());
			addToList(EffectType.TrackBomb_Hit.ToString());
			break;
		case SkillFactory.SkillID.FlyStone:
			addToList(EffectType.FlyStone.ToString());
			addToList(EffectType.FlyStoneTip.ToString());
			break;
		case SkillFactory.SkillID.MagicArrow:
			addToList(EffectType.Stun.ToString());
			addToList(EffectType.MagicArrow_Hit.ToString());
			break;
		case SkillFactory.SkillID.ArcaneBomb:
			addToList(EffectType.ArcaneBomb.ToString());
			addToList(EffectType.ArcaneBomb_Hit.ToString());
			break;
		case SkillFactory.SkillID.DriftBomb:
			addToList(EffectType.DriftBomb.ToString());
			addToList(EffectType.DriftBomb_Hit.ToString());
			break;
		case SkillFactory.SkillID.ChampionCurse:
			addToList(EffectType.ChampionCurse_Hit.ToString());
			break;
		default:
			break;
		}
	}
	
	// preload character skills
	public void AppendByCharacter(string animation) {
		// Enum.Parse is case-sensitive and throws ArgumentException when the name is not a
		// Character member, so an unknown name stops this call before anything is added.
		ObjectName.Character enumCharacter = (ObjectName.Character)System.Enum.Parse (typeof(ObjectName.Character), animation);
		switch (enumCharacter) {
		case ObjectName.Character.liminkao:
			addToList(EffectType.Speedbuff_liminkao.ToString());
			
			break;
		case ObjectName.Character.meinan:
			addToList(EffectType.Speedbuff_meinan.ToString());			
			break;
		case ObjectName.Character.mihua:
			addToList(EffectType.Speedbuff_mihua.ToString());
			
			break;
		case ObjectName.Character.mihuazhu:
			addToList(EffectType.Speedbuff_mihuazhu.ToString());
			break;
		// Characters without their own case use the tiantian speed buff effect.
		default:
			addToList(EffectType.Speedbuff_tiantian.ToString());
			break;
		}
	}
	
	/// <summary>
	/// The check uses a linear Contains, so repeated requests for the same effect do not create a
	/// second instance in LoadAssets.
	/// </summary>
	void addToList(string id) {
		if (!assetlist.Contains (id)) {
			assetlist.Add(id);
		}
	}
}
