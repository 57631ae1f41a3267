/*
 * Runs a looping preview of one skill effect between an attacker character and a defender object,
 * both placed under this component's GameObject. SetSkillID is the entry point. It builds the
 * skill table once, rebuilds the attack and defend effect objects from that skill's entry, and
 * schedules AttackAnimation and EffectAnimation to repeat every 5 seconds, offset by 1 second.
 * AttackAnimation resets positions and hides both effects. EffectAnimation then runs
 * skill-specific steps and hands completion to playAttack and playDefend. Their finish handlers
 * hide the effects or move the characters, using the shared position fields set in Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillEffectShow : MonoBehaviour {
	/// <summary>
	/// Animation component found under the attacker in Awake; Run and Attack animations are played
	/// through it on each loop.
	/// </summary>
	private CharacterAnimationObject attackerAni;
	/// <summary>
	/// Attack effect instance for the current skill. SetSkillID destroys and replaces it whenever
	/// the id has a table entry.
	/// </summary>
	private GameObject attackeffect;
	/// <summary>
	/// Defend effect instance. It stays null for skills whose table entry has no defendname, so
	/// callers that may run without one check for null first.
	/// </summary>
	private GameObject defendeffect;
	private GameObject attacker;
	private GameObject defender;
	/// <summary>
	/// Current skill id as an int. It is cast to SkillFactory.SkillID for table lookups and
	/// compared with int literals in the switch statements.
	/// </summary>
	private int skillid;
	/// <summary>
	/// Skill id to SkillInfo table, filled once by InitLWFDict. Entries give effect asset names,
	/// positions, scale and person count.
	/// </summary>
	private Dictionary<SkillFactory.SkillID, SkillInfo> lwfdict = new Dictionary<SkillFactory.SkillID, SkillInfo>();

	/// <summary>
	/// Horizontal offset added to every x position used here, so shifting it moves the whole scene.
	/// Changing it after Awake does not move the cached origin vectors.
	/// </summary>
	private float dealtX = 10;
	/// <summary>
	/// Never assigned, so it keeps the default 0 and adds nothing to the y positions that include
	/// it.
	/// </summary>
	private float dealtY;
	/// <summary>
	/// Local positions cached in Awake. With dealtX = 10 they are attacker (15, -18, 50), defender
	/// (50, -16, 50) and attacker center (29, -18, 50).
	/// </summary>
	private Vector3 originAttackerPos;
	private Vector3 originDefenderPos;
	private Vector3 originAttackerCenterPos;
	/// <summary>
	/// Vertical gap between defender and attacker origins, (0, 2, 0). Adding or subtracting it lets
	/// the two swap places while keeping their own heights: originDefenderPos - deltaPos = (50,
	/// -18, 50).
	/// </summary>
	private Vector3 deltaPos;
	/// <summary>
	/// Number of characters shown for the current skill. 1 shows only the attacker, 2 shows both,
	/// and any other value hides both. SetSkillID sets it to 0 before the table lookup.
	/// </summary>
	private int personnum;

	// Use this for initialization
	void Awake () {
		// These must be computed before any other method runs, because the reset, swap and follow
		// logic all read them.
		originAttackerPos = new Vector3(5 + dealtX, -18 + dealtY, 50);
		originDefenderPos = new Vector3(40 + dealtX, -16 + dealtY, 50);
		originAttackerCenterPos = new Vector3(19 + dealtX, -18 + dealtY, 50);
		// Worked value: -16 - (-18) = 2, so deltaPos = (0, 2, 0).
		deltaPos = new Vector3(0, originDefenderPos.y - originAttackerPos.y, 0);
		
		// The attacker is loaded from an asset, while the defender must already exist as a child
		// named "defender". Awake relies on both being present.
		attacker = GameObject.Instantiate(AssetManager.instance.LoadAsset("Character/mihuazhu")) as GameObject;
		attacker.name = "mihuazhu";
		attacker.ChangeParent(gameObject, false);
		attacker.transform.localPosition = originAttackerPos;
		attacker.transform.localScale = new Vector3(10, 10, 0.01f);
		attackerAni = attacker.GetComponentInChildren<CharacterAnimationObject>();
		
		// FindChild looks up an existing child; the defender is not created here.
		defender = gameObject.FindChild("defender");
		defender.transform.localPosition = originDefenderPos;
		defender.transform.localScale = new Vector3(8, 8, 1);
	}

	void OnDisable() {
		// Stops the repeating AttackAnimation and EffectAnimation calls when the component is
		// disabled. Work queued through DelayExecute is not touched here.
		CancelInvoke();
	}

	/// <summary>
	/// Filters which children of the attack effect are visible. For example, with str "phoenix", a
	/// child named "mihua_wing" stays on, "mihuazhu" turns off unless its name also contains
	/// "phoenix", and "phoenix_fx" turns on.
	/// </summary>
	private void ShowCharacterEffect(string str) {
		attackeffect.VisitChildren((go) => {
			if ((go.name.Contains("mihua") && !go.name.Contains("mihuazhu")) || go.name.Contains(str))
			{
				go.SetActive(true);
			}
			else {
				go.SetActive(false);
			}
		}, 0);
	}
	
	/// <summary>
	/// Plays the transform animation.
	/// </summary>
	/// <param name="go">Go.</param>
	private void PlayTransformAnimation(GameObject go) {
		// Hides the given object for 1.5 seconds. It then shows the object again and hides the
		// attack effect, so the attack effect is visible only during that gap.
		go.SetActive(false);

		DelayExecute.Perform(1.5f, () => {
			go.SetActive(true);
			attackeffect.SetActive(false);
		});
	}

	/// <summary>
	/// Sends the attack effect toward the defender. The defaults place it at (20, -15, 0) with
	/// dealtX = 10. defendtime is passed to playDefend after 0.4 seconds; -1 means the defend
	/// effect ends through its animation callbacks instead of a timer.
	/// </summary>
	private void PlayTraceAnimation(float defendtime = -1, float xpos = 10, float ypos = -15) {
		defendeffect.SetActive(false);
		// The z value is 0 regardless of the skill table entry. AttackAnimation restores
		// info.attackpos at the start of the next loop.
		attackeffect.gameObject.transform.localPosition = new Vector3(xpos + dealtX, ypos + dealtY, 0);
		TraceTargetSkillShow tweentrace = attackeffect.GetComponent<TraceTargetSkillShow>();
		// The tracking component is reused across loops rather than added again each time.
		if (tweentrace == null) {
			tweentrace = attackeffect.AddComponent<TraceTargetSkillShow>();
		}
		tweentrace.target = defender.transform;
		tweentrace.minspeed = 100f;
		tweentrace.deltapos = Vector3.zero;
		// The 0.4 second delay is the window for the trace to reach the defender before the attack
		// effect is hidden and the hit is shown.
		DelayExecute.Perform(0.4f, () => {
			attackeffect.SetActive(false);
			playDefend(defendtime);
		});
	}

	private void PlayStunAnimation() {
		// The Stun child is created once under the defender and reused later. ClearTweenObj
		// destroys all defender children, so it is rebuilt after a skill change.
		GameObject stun = defender.FindChild("Stun");
		if (stun == null) {
			stun = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Stun")) as GameObject;
			stun.name = "Stun";
			stun.ChangeParent(defender, false);
			stun.transform.localPosition = new Vector3(0.25f, 2.3f, 0);
			stun.transform.localScale = new Vector3(2f, 2f, 1);
		}

		stun.SetActive(true);
		// The stun marker is shown for 1 second per loop.
		DelayExecute.Perform(1.0f, () => {
			stun.SetActive(false);
		});
	}

	/// <summary>
	/// Spawns six crows under the attacker and destroys them after 2 seconds. The list is captured
	/// by the delayed callback, so each call cleans up only its own crows.
	/// </summary>
	private void PlayCrowAnimation() {
		List<GameObject> crowlist = new List<GameObject>();
		// Worked positions: x runs 5, 6, ... 10. Even indices get y = 2 and start downward, odd
		// indices get y = 0.5 and start upward. For i = 3 that gives (8, 0.5, -5) with begindown
		// false.
		for (int i = 0; i < 6; i++) {
			float xpos = 5 + i * 1f;
			int srole = i % 2;
			float ypos = (srole == 0) ? 2 : 0.5f;
			// zpos copies ypos and is used as the local y coordinate; the local z is fixed at -5.
			float zpos = ypos;
			GameObject go = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Crow")) as GameObject;
			go.ChangeParent(attacker, false);
			go.transform.localPosition = new Vector3(xpos, zpos, -5);
			go.transform.localScale = Vector3.one;
			bool begindown = (srole == 0) ? true : false;
			// The Crow asset must already carry MoveObjectEx, because GetComponent is used here
			// without a null check.
			MoveObjectEx movecrow = go.GetComponent<MoveObjectEx>();
			movecrow.maxYDistance = 1.5f;
			movecrow.speed = new Vector3(-3, 0, 0);
			movecrow.accelerate = 20f;
			movecrow.Init(begindown, ypos);
			crowlist.Add(go);
		}

		DelayExecute.Perform(2.0f, () => {
			foreach (GameObject go in crowlist) {
				GameObject.Destroy(go);
			}
			crowlist.Clear();
		});
	}

	/// <summary>
	/// Moves the split copy and the attack effect together toward the spot beside the defender. The
	/// copy targets (50, -18, 40).
	/// </summary>
	private void TrackMove(GameObject go) {
		FollowMove followmove = go.AddComponent<FollowMove>();
		followmove.target = (originDefenderPos - deltaPos) - new Vector3(0, 0, 10);
		followmove.speed = new Vector3(2, 0, -0.1f);
		FollowMove defenderfollow = attackeffect.AddComponent<FollowMove>();
		// The effect is given the same displacement that takes the attacker origin to the spot
		// beside the defender, (35, 0, 0) here, added to its current local position. This keeps it
		// in the same place relative to the copy.
		defenderfollow.target = (originDefenderPos - deltaPos) - originAttackerPos + attackeffect.transform.localPosition;
		defenderfollow.speed = new Vector3(2, 0, 0);
	}

	/// <summary>
	/// Spawns a tinted second attacker named "divideplayer". AttackAnimation destroys it by that
	/// name at the start of the next loop.
	/// </summary>
	private void DivideToTwo() {
		GameObject divideplayer = GameObject.Instantiate(AssetManager.instance.LoadAsset("Character/mihuazhu")) as GameObject;
		divideplayer.name = "divideplayer";
		divideplayer.ChangeParent(gameObject, false);
		divideplayer.transform.localPosition = originAttackerPos;
		divideplayer.transform.localScale = new Vector3(10, 10, 0.01f);
		CharacterAnimationObject ani = divideplayer.GetComponentInChildren<CharacterAnimationObject>();
		// The tint, the Run animation and the movement are set inside loadcallback, so they start
		// from that callback rather than immediately.
		ani.loadcallback = () => {
			// Alpha of about 0.57 makes the copy partly transparent.
			ani.gameObject.renderer.material.color = new Color(0.3019608f, 0.21568628f, 1, 0.5686275f);
			ani.PlayAnimation(UnitLogic.AnimationType.Run, 30);
			TrackMove(divideplayer);
		};
	}
	
	/// <summary>
	/// Runs one second after each AttackAnimation and dispatches on skillid. Each case either sets
	/// waitdelay for a timed attack finish, or leaves it at -1 so playAttack waits for the effect
	/// animations' finish callbacks.
	/// </summary>
	private void EffectAnimation() {
		attackerAni.PlayAnimation(UnitLogic.AnimationType.Run, 30);
		// -1 is the "no timer" marker checked by playAttack and playDefend, which test delay > -1.
		float waitdelay = -1;
		// AttackAnimation hid the effect one second earlier; it is shown again here before any
		// case hides or repositions parts of it.
		attackeffect.SetActive(true);
		switch(skillid)
		{
		case 61:
			ShowCharacterEffect("normal");
			PlayTransformAnimation(defender);
			break;
		case 28:
			ShowCharacterEffect("phoenix");
			PlayTransformAnimation(attacker);
			break;
		case 3:
		case 65:
		case 66:
		case 67:
		case 75:
			// The defend effect starts in callback mode and is scaled after it is shown; the
			// defender is hidden for 1.5 seconds meanwhile.
			playDefend(-1);
			defendeffect.transform.localScale = new Vector3(10, 10, 1);
			PlayTransformAnimation(defender);
			break;
		case 39:
			PlayTraceAnimation(-1, 10, -15);
			break;
		case 9:
		case 10:
		case 68:
		case 76:
		case 77:
		case 80:
			// Uses the default start (20, -15, 0) and hides the defend effect 1 second after it
			// appears.
			PlayTraceAnimation(1f);
			break;
		case 79:
			PlayTraceAnimation(1f, 30, -15);
			break;
		case 5:
			LockChainAnimationObject animationobj = attackeffect.GetComponentInChildren<LockChainAnimationObject>();
			animationobj.gotofloor = true;
			animationobj.PlayAnimation(LockChainAnimationObject.AniType.Start);
			break;
		case 21:
		case 63:
		case 73:
			// The attack and defend effects both end by timer 2 seconds after this point, rather
			// than through animation callbacks.
			waitdelay = 2.0f;
			playDefend(waitdelay);
			break;
		case 58:
			waitdelay = 2.0f;
			playDefend(waitdelay);
			TweenEffectHelper.instance.PlayWarCrushEffect(attacker, new Vector3(0, 0, 100));
			break;
		case 40:
			attackeffect.FindChild("Mark").transform.localScale = new Vector3(10, 10, 1);
			break;
		case 13:
		case 78:
			attackeffect.FindChild("SlowDown_Start").transform.localScale = new Vector3(10, 10, 1);
			break;
		case 37:
			attackeffect.FindChild("HitBack_up1").transform.localScale = new Vector3(10, 10, 1);
			attackeffect.FindChild("HitBack_up2").transform.localScale = new Vector3(10, 10, 1);
			break;
		case 59:
			waitdelay = 1.0f;
			playDefend(waitdelay);
			PlayStunAnimation();
			break;
		case 27:
			TweenEffectHelper.instance.PlaySilenceTipEffect(defender, Vector3.zero);
			break;
		case 19:
		case 62:
			waitdelay = 1.0f;
			break;
		case 60:
			waitdelay = 2;
			playDefend(-1);
			defendeffect.transform.localScale = new Vector3(10, 10, 1);
			break;
		case 12:
		case 35:
        case 71:
        case 72:
			waitdelay = 2.0f;
			break;
		case 7:
			attackeffect.FindChild("StoneDrop").SetActive(false);
			break;
		case 41:
			updateAttackerColor(new Color(0.7f, 0.7f, 0.7f, 0.55f));
			break;
		case 24:
		case 74:
			// waitdelay is still -1 here, so the defend effect runs in callback mode.
			playDefend(waitdelay);
			break;
		case 25:
			DivideToTwo();
			break;
		case 38:
			// Moves the attacker next to the defender at (50, -18, 50) with no tween.
			attacker.transform.localPosition = originDefenderPos - deltaPos;
			break;

		// Drops the attack effect from (50, 50, 50) to (50, -25, 50) over 0.5 seconds. The defend
		// effect starts as it lands and lasts 1 second, and the attack side finishes by timer at
		// 0.5 seconds.
		case 36:
			waitdelay = 0.5f;
			TweenPosition updown = attackeffect.GetComponent<TweenPosition>();
			updown.from = new Vector3(40 + dealtX, 50 + dealtY, 50);
			updown.to = new Vector3(40 + dealtX, -25 + dealtY, 50);
			updown.duration = waitdelay;
			// ResetToBeginning is needed each loop so the tween replays from its start position
			// instead of staying at its end.
			updown.ResetToBeginning();
			updown.PlayForward();
			DelayExecute.Perform(waitdelay, () => {
				playDefend(1f);
			});
			break;
		case 22:
			attackeffect.SetActive(false);
			// The attack effect is hidden before playAttack runs. Any finish callbacks then come
			// only from effects that still play while inactive.
			PlayCrowAnimation();
			break;
		case 17:
			waitdelay = 0.6f;
			// Takes the first TweenPosition found under the effect. The defend effect starts after
			// the same 0.6 seconds that ends the attack side.
			TweenPosition jade = attackeffect.GetComponentInChildren<TweenPosition>();
			jade.ResetToBeginning();
			jade.PlayForward();

			DelayExecute.Perform(waitdelay, () => {
				playDefend(1f);
			});
			break;
		}
		// Runs for every skill, including ids with no case here, so each loop ends its attack
		// phase either by timer or by callbacks.
		playAttack(waitdelay);
	}

	/// <summary>
	/// Ends the attack phase. Any delay above -1, including 0, schedules onAttackFinished after
	/// that many seconds. Otherwise every EffectAnimationObject under the attack effect is started
	/// and reports back to onAttackFinished.
	/// </summary>
	private void playAttack(float delay = -1) {
		if (delay > -1) {
			DelayExecute.Perform(delay, onAttackFinished);
		}
		else {
			EffectAnimationObject[] attackobjs = attackeffect.GetComponentsInChildren<EffectAnimationObject>();
			
			foreach (EffectAnimationObject obj in attackobjs) {
				obj.StartAnimation();
				// With several animation objects, onAttackFinished can run once per object, so its
				// cases must be harmless when repeated.
				obj.finishcallback = onAttackFinished;
			}
		}
	}

	/// <summary>
	/// Shows the defend effect, then ends it either after delay seconds or when each of its
	/// EffectAnimationObject children finishes. Either path reaches onDefendFinished, which hides
	/// it again.
	/// </summary>
	private void playDefend(float delay = -1) {
		defendeffect.SetActive(true);
		if (delay > -1) {
			DelayExecute.Perform(delay, onDefendFinished);
		}
		else {
			EffectAnimationObject[] defendobjs = defendeffect.GetComponentsInChildren<EffectAnimationObject>();
			
			foreach (EffectAnimationObject obj in defendobjs) {
				obj.StartAnimation();
				obj.finishcallback = onDefendFinished;
			}
		}
	}

	/// <summary>
	/// Applies the end-of-attack state for skills that need one. The default case leaves the attack
	/// effect visible until the next AttackAnimation hides it.
	/// </summary>
	private void onAttackFinished() {
		switch(skillid)
		{
		// Swaps the pair: attacker to (50, -18, 50) and defender to (15, -16, 50), each keeping
		// its own height.
		case 21:
		case 63:
			attacker.transform.localPosition = originDefenderPos - deltaPos;
			defender.transform.localPosition = originAttackerPos + deltaPos;
			attackeffect.SetActive(false);
			break;
		case 18:
			attacker.transform.localPosition = originDefenderPos - deltaPos;
			attackeffect.SetActive(false);
			break;
		case 17:
		case 19:
		case 59:
		case 60:
		case 35:
		case 36:
		case 38:
        case 11:
			attackeffect.SetActive(false);
			break;
		// Moves the attacker to the center (29, -18, 50) and the defender just above it at (29,
		// -16, 50).
		case 62:
			attackeffect.SetActive(false);
			attacker.transform.localPosition = originAttackerCenterPos;
			defender.transform.localPosition = originAttackerCenterPos + deltaPos;
			break;
		default:
			break;
		}
	}

	private void onDefendFinished() {
		defendeffect.SetActive(false);
	}

	/// <summary>
	/// First step of each 5 second loop. It puts the scene back to the skill's starting state
	/// before EffectAnimation runs one second later.
	/// </summary>
	void AttackAnimation() {
		ResetPosition();
		attackerAni.PlayAnimation(UnitLogic.AnimationType.Attack, 30);
		// The indexer throws if skillid has no entry. SetSkillID starts this loop only after
		// checking the key.
		SkillInfo info = lwfdict[(SkillFactory.SkillID)skillid];
		attackeffect.transform.localPosition = info.attackpos;
		attackeffect.SetActive(false);
		if (defendeffect != null) {
			defendeffect.SetActive(false);
		}
		// Only a FollowMove on the attacker is removed here. The copy that TrackMove moves is
		// destroyed as a whole below.
		FollowMove followmove = attacker.GetComponent<FollowMove>();
		if (followmove != null) {
			GameObject.Destroy(followmove);
		}
		GameObject obj = gameObject.FindChild("divideplayer");
		if (obj != null) {
			GameObject.Destroy(obj);
		}
	}

	/// <summary>
	/// Builds the skill table once per component; the Count check returns early on later calls.
	/// Dictionary.Add throws on a repeated key, so each SkillID can appear only once.
	/// </summary>
	private void InitLWFDict() {
		if (lwfdict.Count != 0) {
			return;
		}
		// Positions include dealtX and dealtY, so this entry's attack position is (20, -15, 0) and
		// its defend position is (50, -15, 50). SetSkillID creates a defend effect only for
		// entries whose defendname is non-null.
		SkillInfo info = new SkillInfo(2, "FireBomb", new Vector3(10 + dealtX, -15 + dealtY, 0), 1);
		info.defendname = "Bomb";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.FireBomb, info);
		
		info = new SkillInfo(2, "IceBlade", new Vector3(10 + dealtX, -15 + dealtY, 0), 2);
		info.defendname = "Freeze";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.IceBlade, info);
		
		info = new SkillInfo(2, "HookStart", new Vector3(10 + dealtX, -15 + dealtY, 0), 1);
		info.scale = new Vector3(10, 10, 1);
		info.defendname = "HookFinish";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 0);
		lwfdict.Add(SkillFactory.SkillID.Hook, info);
		
		info = new SkillInfo(2, "ArcaneBomb", new Vector3(10 + dealtX, -15 + dealtY, 0), 1);
		info.defendname = "ArcaneBomb_Hit";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.ArcaneBomb, info);
		
		info = new SkillInfo(2, "DriftBomb", new Vector3(30 + dealtX, -15 + dealtY, 0), 1);
		info.defendname = "DriftBomb_Hit";
		info.defendpos = new Vector3(5 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.DriftBomb, info);

		info = new SkillInfo(2, "TrackBomb", new Vector3(10 + dealtX, -15 + dealtY, 0), 1);
		info.defendname = "TrackBomb_Hit";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.TrackBomb, info);

		info = new SkillInfo(2, "FlyBomb", new Vector3(10 + dealtX, -15 + dealtY, 0), 1);
		info.defendname = "TrackBomb_Hit";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.FlyBomb, info);
		
		info = new SkillInfo(2, "MagicArrow", new Vector3(10 + dealtX, -15 + dealtY, 0), 2);
		info.defendname = "MagicArrow_Hit";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.MagicArrow, info);
		
		info = new SkillInfo(1, "Teleport", new Vector3(7 + dealtX, -15 + dealtY, 0), 1);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.Teleport, info);

		info = new SkillInfo(2, "TransformPosition", new Vector3(5 + dealtX, -15 + dealtY, 50), 2);
		info.defendname = "TransformPosition_Hit";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.TransformPosition, info);
		
		info = new SkillInfo(2, "ForbiddenFly", new Vector3(-2 + dealtX, -20 + dealtY, 0), 2);
		info.scale = new Vector3(12, 12, 1);
		lwfdict.Add(SkillFactory.SkillID.ForbiddenFly, info);
		
		info = new SkillInfo(1, "Immune", new Vector3(25 + dealtX, -18 + dealtY, 0), 2);
		info.scale = new Vector3(12, 12, 1);
		lwfdict.Add(SkillFactory.SkillID.Immune, info);
		
		info = new SkillInfo(1, "Flywing", new Vector3(20 + dealtX, -12 + dealtY, 50), 1);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.Fly, info);

		info = new SkillInfo(1, "HPBuff", new Vector3(20 + dealtX, -15 + dealtY, 50), 2);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.Heal, info);

		info = new SkillInfo(2, "Meteorite", new Vector3(40 + dealtX, -15 + dealtY, 50), 2);
		info.defendname = "Meteorite_Hit";
		info.defendpos = new Vector3(40 + dealtX, -27 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.Meteorite, info);

		info = new SkillInfo(2, "Thunder", new Vector3(43 + dealtX, -3 + dealtY, 10), 2);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.Thunder, info);

		info = new SkillInfo(1, "Stone", new Vector3(45 + dealtX, 5 + dealtY, 10), 2);
		info.scale = new Vector3(12, 12, 1);
		lwfdict.Add(SkillFactory.SkillID.StoneWall, info);

		info = new SkillInfo(1, "Speedup", new Vector3(22 + dealtX, -15 + dealtY, 50), 3);
		info.scale = new Vector3(8, 8, 1);
		lwfdict.Add(SkillFactory.SkillID.SpeedUp, info);

		info = new SkillInfo(2, "Sheep", new Vector3(40 + dealtX, -20 + dealtY, 50), 2);
		info.scale = new Vector3(20, 20, 1);
		info.defendname = "Transformation";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 0);
		lwfdict.Add(SkillFactory.SkillID.ChangeAnimal, info);

		info = new SkillInfo(2, "GoldSheep", new Vector3(40 + dealtX, -20 + dealtY, 50), 2);
		info.scale = new Vector3(20, 20, 1);
		info.defendname = "Transformation";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 0);
		lwfdict.Add(SkillFactory.SkillID.ChangeSheep, info);

		info = new SkillInfo(2, "Bloodlust", new Vector3(45 + dealtX, -20 + dealtY, 0), 2);
		info.scale = new Vector3(8, 8, 1);
		lwfdict.Add(SkillFactory.SkillID.HPDebuff, info);

		info = new SkillInfo(2, "StoneChange", new Vector3(44 + dealtX, -16 + dealtY, 50), 3);
		info.scale = new Vector3(12, 12, 1);
		lwfdict.Add(SkillFactory.SkillID.StoneChange, info);

		info = new SkillInfo(2, "Fox", new Vector3(35 + dealtX, -18 + dealtY, 50), 1);
		info.scale = new Vector3(7.5f, 7.5f, 1);
		info.defendname = "Transformation";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 0);
		lwfdict.Add(SkillFactory.SkillID.Fox, info);

		info = new SkillInfo(2, "Frog", new Vector3(60 + dealtX, -13 + dealtY, 0), 1);
		info.scale = new Vector3(8, 8, 1);
		info.defendname = "Transformation";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 0);
		lwfdict.Add(SkillFactory.SkillID.FrogChange, info);

		info = new SkillInfo(2, "Rhinoceros", new Vector3(40 + dealtX, -22 + dealtY, 50), 3);
		info.scale = new Vector3(10, 10, 1);
		info.defendname = "Transformation";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 0);
		lwfdict.Add(SkillFactory.SkillID.Rhinoceros, info);

		info = new SkillInfo(1, "phoenix", new Vector3(30 + dealtX, -5 + dealtY, 50), 2);
		info.scale = new Vector3(8, 8, 1);
		lwfdict.Add(SkillFactory.SkillID.SummonDragon, info);

		info = new SkillInfo(1, "shield", new Vector3(22 + dealtX, -18 + dealtY, 50), 1);
		lwfdict.Add(SkillFactory.SkillID.ShieldDefense, info);

		info = new SkillInfo(2, "Transmit", new Vector3(8 + dealtX, -15 + dealtY, 120), 1);
		info.defendname = "Transmit";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 120);
		lwfdict.Add(SkillFactory.SkillID.Transmit, info);

		info = new SkillInfo(2, "LockChain", new Vector3(45 + dealtX, -2 + dealtY, 0), 3);
		info.scale = new Vector3(12, 12, 1);
		lwfdict.Add(SkillFactory.SkillID.LockChain, info);

		info = new SkillInfo(1, "FireBarrier", new Vector3(40 + dealtX, -5 + dealtY, 50), 1);
		lwfdict.Add(SkillFactory.SkillID.FireBarrier, info);

		info = new SkillInfo(2, "MarkShow", new Vector3(50 + dealtX, -5 + dealtY, 0), 2);
		lwfdict.Add(SkillFactory.SkillID.Mark, info);

		info = new SkillInfo(2, "SlowDown_Hit", new Vector3(38 + dealtX, -22 + dealtY, 0), 3);
		lwfdict.Add(SkillFactory.SkillID.SlowDown, info);

		info = new SkillInfo(2, "ChampionCurse_Hit", new Vector3(38 + dealtX, -22 + dealtY, 0), 3);
		lwfdict.Add(SkillFactory.SkillID.ChampionCurse, info);

		info = new SkillInfo(1, "SlowDownTrap", new Vector3(-55 + dealtX, -210 + dealtY, 0), 1);
		info.scale = new Vector3(12, 12, 1);
		lwfdict.Add(SkillFactory.SkillID.Trap, info);

		info = new SkillInfo(1, "BombTrap", new Vector3(345 + dealtX, -20 + dealtY, 0), 2);
		info.scale = new Vector3(12, 12, 1);
		lwfdict.Add(SkillFactory.SkillID.BombTrap, info);

		info = new SkillInfo(1, "GravityTrap", new Vector3(250 + dealtX, -144 + dealtY, 0), 2);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.GravityTrap, info);

		info = new SkillInfo(1, "ThunderBarrier", new Vector3(140 + dealtX, 30 + dealtY, 0), 2);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.ThunderBarrier, info);

		info = new SkillInfo(2, "Silence_Attack", new Vector3(7 + dealtX, -20 + dealtY, 50), 3);
		lwfdict.Add(SkillFactory.SkillID.Silence, info);

		info = new SkillInfo(2, "MagicBomb_Attack", new Vector3(7 + dealtX, -15 + dealtY, 50), 1);
		info.defendname = "MagicBomb_Hit";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.MagicBomb, info);

		info = new SkillInfo(2, "SpaceChange_Attack", new Vector3(6 + dealtX, -15 + dealtY, 50), 1);
		lwfdict.Add(SkillFactory.SkillID.SpaceChange, info);

		info = new SkillInfo(2, "SeeStun_Hit", new Vector3(10 + dealtX, -25 + dealtY, 50), 1);
		info.defendname = "SeeStun";
		info.defendpos = new Vector3(20 + dealtX, 0 + dealtY, 0);
		lwfdict.Add(SkillFactory.SkillID.SeeStun, info);

		info = new SkillInfo(1, "Invisible_Hit", new Vector3(20 + dealtX, -15 + dealtY, 50), 3);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.Invisible, info);

		info = new SkillInfo(1, "Clean_Attack", new Vector3(20 + dealtX, -18 + dealtY, 50), 2);
		lwfdict.Add(SkillFactory.SkillID.Clean, info);

		info = new SkillInfo(2, "Warcrush_Attack", new Vector3(7 + dealtX, -15 + dealtY, 50), 3);
		info.scale = new Vector3(15, 15, 1);
		info.defendname = "Stun";
		info.defendpos = new Vector3(42 + dealtX, 3 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.WarCrush, info);

		info = new SkillInfo(2, "Track_Attack", new Vector3(20 + dealtX, -3 + dealtY, 0), 3);
		info.scale = new Vector3(10, 10, 1);
		info.defendname = "Track_Hit";
		info.defendpos = new Vector3(50 + dealtX, 0 + dealtY, 0);
		lwfdict.Add(SkillFactory.SkillID.Track, info);
        // The same SkillInfo instance is registered under two skill ids, so both ids show the same
        // effects.
        lwfdict.Add(SkillFactory.SkillID.GravityMagneticField, info);
        
		info = new SkillInfo(1, "DivideToTwo_Hit", new Vector3(5 + dealtX, -15 + dealtY, 50), 1);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.DivideToTwo, info);
		
		info = new SkillInfo(1, "HitBack", new Vector3(32 + dealtX, 0 + dealtY, 50), 1);
		lwfdict.Add(SkillFactory.SkillID.HitBack, info);

		info = new SkillInfo(2, "LightChain_Hit", new Vector3(52 + dealtX, -5 + dealtY, 0), 1);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.LightChain, info);

		info = new SkillInfo(2, "GetSoul_Hit", new Vector3(40 + dealtX, -15 + dealtY, 50), 1);
		lwfdict.Add(SkillFactory.SkillID.GetSoul, info);
		
		info = new SkillInfo(1, "EnergyPress", new Vector3(55 + dealtX, -5 + dealtY, 50), 1);
		info.scale = new Vector3(10, 10, 1);
		lwfdict.Add(SkillFactory.SkillID.EnergyPress, info);
		
		info = new SkillInfo(2, "StoneRain_Hit", new Vector3(40 + dealtX, -3 + dealtY, 50), 1);
		info.defendname = "MagicBomb_Hit";
		info.defendpos = new Vector3(40 + dealtX, -15 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.StoneRain, info);

		info = new SkillInfo(2, "Stun", new Vector3(7 + dealtX, -20 + dealtY, 50), 3);
		lwfdict.Add(SkillFactory.SkillID.SummonCrow, info);

		info = new SkillInfo(1, "MagnetShow", new Vector3(20 + dealtX, -10 + dealtY, 50), 3);
		lwfdict.Add(SkillFactory.SkillID.Magnet, info);

		info = new SkillInfo(2, "Sleep_Attack", new Vector3(5 + dealtX, 0 + dealtY, 50), 3);
		info.defendname = "Sleep_Hit";
		info.defendpos = new Vector3(35 + dealtX, -5 + dealtY, 50);
		lwfdict.Add(SkillFactory.SkillID.SongOfTheSiren, info);

		info = new SkillInfo(2, "FogShow", new Vector3(19 + dealtX, 0 + dealtY, 50), 3);
		lwfdict.Add(SkillFactory.SkillID.DenseFog, info);
		info.scale = new Vector3(13, 13, 1);

		info = new SkillInfo(1, "CollisionShield", new Vector3(30 + dealtX, -17 + dealtY, 50), 3);
		lwfdict.Add(SkillFactory.SkillID.CollisionShield, info);
	}

	/// <summary>
	/// Shows or hides the two characters according to personnum and puts them at their starting
	/// spots for the current skill. It then resets the attacker tint.
	/// </summary>
	private void ResetPosition() {
		// Single-character skills listed in the switch start at the left origin (15, -18, 50); any
		// other id starts at the center (29, -18, 50).
		if (personnum == 1) {
			attacker.SetActive(true);
			defender.SetActive(false);
			switch(skillid)
			{
			case 25:
			case 26:
			case 29:
			case 30:
			case 31:
			case 32:
			case 38:
			case 7:
			case 18:
				attacker.transform.localPosition = originAttackerPos;
				break;
			default:
				attacker.transform.localPosition = originAttackerCenterPos;
				break;
			}
			
		}
		else if (personnum == 2) {
			attacker.SetActive(true);
			defender.SetActive(true);
			// For these ids the pair starts swapped: attacker at (50, -18, 50) and defender at
			// (15, -16, 50).
			if (skillid == 79 || skillid == 60) {
				attacker.transform.localPosition = originDefenderPos - deltaPos;
				defender.transform.localPosition = originAttackerPos + deltaPos;
			}
			else {
				attacker.transform.localPosition = originAttackerPos;
				defender.transform.localPosition = originDefenderPos;
			}
		}
		else {
			attacker.SetActive(false);
			defender.SetActive(false);
		}

		// Restores white so a tint from a previous loop does not carry over.
		updateAttackerColor(Color.white);
	}

	/// <summary>
	/// Tints the attacker's drawn mesh. The material color is changed only when that object has a
	/// renderer.
	/// </summary>
	private void updateAttackerColor(Color color) {
		GameObject drawmesh = attacker.GetComponentInChildren<CharacterAnimationObject>().gameObject;
		if (drawmesh.renderer != null) {
			drawmesh.renderer.material.color = color;
		}
	}
	
	/// <summary>
	/// Destroys helper objects attached under the characters, such as crows under the attacker or
	/// the stun marker under the defender. The attacker child named "mihuazhu" is kept.
	/// </summary>
	private void ClearTweenObj() {
		Transform parenttrans = attacker.GetComponent<Transform>();
		foreach (Transform trans in parenttrans) {
			if (trans.gameObject.name != "mihuazhu") {
				GameObject.Destroy(trans.gameObject);
			}
		}
		Transform parenttrans2 = defender.GetComponent<Transform>();
		foreach (Transform trans in parenttrans2) {
			GameObject.Destroy(trans.gameObject);
		}
	}

	/// <summary>
	/// Switches the preview to another skill. If the id is not in the table, only personnum is
	/// reset to 0; the effects and the existing repeat schedule stay as they were.
	/// </summary>
	public void SetSkillID(int skillid) {
		this.skillid = skillid;
		InitLWFDict();
		personnum = 0;
		if (lwfdict.ContainsKey((SkillFactory.SkillID)skillid)) {
			SkillInfo info = lwfdict[(SkillFactory.SkillID)skillid];
			personnum = info.personnum;
			// Old helper objects are cleared and positions reset before the new effects are built.
			ClearTweenObj();
			ResetPosition();
			GameObject go = attackeffect;
			GameObject.Destroy(go);
			// The asset path is "Objects/" plus the entry's attack name, for example
			// "Objects/FireBomb".
			attackeffect = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/" + info.attackname)) as GameObject;
			attackeffect.name = info.attackname;
			attackeffect.ChangeParent(gameObject, false);
			attackeffect.transform.localPosition = info.attackpos;
			attackeffect.transform.localScale = info.scale;

			// The previous defend effect is destroyed whether or not the new skill has one.
			go = defendeffect;
			if (go != null) {
				GameObject.Destroy(go);
			}
			if (info.defendname != null) {
				defendeffect = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/" + info.defendname)) as GameObject;
				defendeffect.name = info.defendname;
				defendeffect.ChangeParent(gameObject, false);
				defendeffect.transform.localPosition = info.defendpos;
				// The defend effect uses the same scale as the attack effect from the skill entry.
				defendeffect.transform.localScale = info.scale;
			}
			else {
				defendeffect = null;
			}
			// Pending delayed actions and earlier InvokeRepeating schedules are cleared first;
			// otherwise two loops would run at the same time.
			DelayExecute.Destory();
			CancelInvoke();
			// Attack reset at 0 seconds and effect at 1 second, both repeating every 5 seconds.
			// This gives each skill a 4 second window before the next reset.
			InvokeRepeating("AttackAnimation", 0f, 5f);
			InvokeRepeating("EffectAnimation", 1f, 5f);
		}
	}
}
