/*
 * Runs the locally controlled runner: Start builds hidden skill and rank tip children and
 * deactivates the object until StartGame activates it and loads its stats, card model and skills
 * from UserData. Each Update first ticks the bullet and in-game tip handlers, then, if BaseUpdate
 * allows, applies gravity, snaps to terrain on landing and kills the player below yMinPos.
 * LateUpdate then moves the main camera to follow the final position. Trigger hits are routed by
 * tag, and benefit pickups by object name, into handlers that change shared fields such as speed,
 * jumpstate, flybuff and speedbuff.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerLogic : PlayerLogicBase
{
		/// <summary>
		/// Only y and z are read: z fixes the camera depth on every follow, and y is the height the
		/// camera snaps back to on death.
		/// </summary>
		private Vector3 cameraOriginPos = new Vector3 (0, -5.6f, -35);
		/// <summary>
		/// Assigned in Start, so it refers to whichever PlayerLogic started last.
		/// </summary>
		public static PlayerLogic instance;
		private GameObject tracedSkillTip = null;
		private GameObject rankTip = null;
		private bool onJumpPress = false;
		/// <summary>
		/// Grows by deltaTime on every ShakeCamera call and is reset only when a shake fires, so
		/// shakes are at least 0.4 s of landing frames apart.
		/// </summary>
		private float shaketime = 0f;
		/// <summary>
		/// -1 means no skill is shown in the traced skill tip, so the next AddTracedSkillTip always
		/// replays its scale tween.
		/// </summary>
		private int currentTracedSkill = -1;

		/// <summary>
		/// Horizontal lead of the camera over the player, used by both UpdateCamera and Dead.
		/// </summary>
		private float camerafollowdistance = 20f;
		/// <summary>
		/// SmoothDamp's running velocity, kept between frames so the horizontal follow stays
		/// smooth.
		/// </summary>
		private float velocity = 1f;
		private float smoothTime = 0.15f; 
		/// <summary>
		/// When set, it replaces UpdateCamera entirely and also stops Dead from snapping the
		/// camera.
		/// </summary>
		public Action customUpdateCamera = null;

		void Start ()
		{
				instance = this;
				// trail is a field of the base class; it is filled from this object's
				// TrailRenderer.
				trail = gameObject.GetComponent<TrailRenderer> ();

				// The skill tip sits above the player at local y 28 and the rank tip just below it
				// at y 24; both start hidden.
				tracedSkillTip = GameObject.Instantiate (AssetManager.instance.LoadAsset ("Objects/SkillTip"));
				GameObject_Hierarchy.ChangeParent (tracedSkillTip, gameObject, false);
				tracedSkillTip.transform.localPosition = new Vector3 (2, 28, 0);
				tracedSkillTip.SetActive (false);
				
				rankTip = GameObject.Instantiate (AssetManager.instance.LoadAsset ("Objects/RankTip"));
				GameObject_Hierarchy.ChangeParent (rankTip, gameObject, false);
				rankTip.transform.localPosition = new Vector3 (2, 24, 0);
				rankTip.SetActive (false);

				GameObject lc = GameObject.Instantiate (AssetManager.instance.LoadAsset ("Objects/LightCircle"));
				lc.name = "lightCircle";
				GameObject_Hierarchy.ChangeParent (lc, gameObject, false);
				lc.transform.localPosition = new Vector3 (-2, 1, 50);

				// Deactivating the object stops Update and LateUpdate from running until StartGame
				// calls SetActive(true).
				gameObject.SetActive (false);
		}

		void Awake ()
		{
		}

		void LateUpdate ()
		{ 
				// Running in LateUpdate means the camera reads the position after every Update of
				// this frame has moved the player.
				UpdateCamera ();		
		}

		// Update is called once per frame
		void Update ()
		{


      // These handlers are ticked before the BaseUpdate check, so they keep running on frames
      // where the movement below is skipped.
      BulletHandler.instance.Update();
      InGameTipHandler.instance.Update();

			if (!BaseUpdate ()) {

				return;
			}
			Vector3 oldpos = gameObject.transform.position;
			// A finished game ends the frame before any physics is applied.
			if (HandleGameFinish ()) {
				return;
			}

			// While rushing, no gravity or landing is applied here.
			if (bInRush == true) {
				return;
			}

			UpdateFlyBuff ();

			// Gravity is negative (StartGame sets -50), so adding it times deltaTime lowers
			// speed.y; at -50 and 0.02 s per frame speed.y drops by 1 each frame.
			float getgravity = isInElasticJump ? elasticGravity : gravity;
			if (!bInFly) {
				// While rising in a jump, only gravity acts; terrain is tested once the player is
				// on the ground or speed.y is no longer positive.
				if (IsJump () && speed.y > 0) {
					speed.y += getgravity * Time.deltaTime;
					// StartGame sets gravity to -50 with isFirstDown true; the first rise or
					// landing restores originGravity.
					if (isFirstDown) {
						isFirstDown = false;
						gravity = originGravity;
					}
				} else {
					Vector3 pos;
					// gotile is the terrain object hit and pos is the point on it the player snaps
					// to.
					GameObject gotile = IsHitTerrain (out pos);
					if (IsHitTerrain (out pos) != null) {
						// Landing needs speed.y <= 0 and a height above the hit point below
						// max(1.5 × this frame's fall, 2). Example: speed.y -100 at 0.02 s gives 3
						// units; speed.y -50 gives 1.5, so the floor of 2 applies.
						if (speed.y <= 0 && gameObject.transform.position.y - pos.y < Mathf.Max (-speed.y * Time.deltaTime *1.5f, 2.0f)) {
							ShakeCamera ();
							UpdateSpecialTerrainState ();
							// Special terrain takes over after the snap and returns early, leaving
							// jumpstate and speed.y for ColliderWithSpecialTerrain to handle.
							if (gotile.tag == ObjectName.Tag.SpecialTerrain.ToString ()) {
								gameObject.transform.position = pos;
								ColliderWithSpecialTerrain (gotile);
								return;
							}
							// Landing resets the jump chain so the next Jump is again a first
							// jump.
							jumpstate = 0;
							speed.y = 0;
							PlayAnimation (AnimationType.Run);
							gameObject.transform.position = pos;
							if (isFirstDown) {
								isFirstDown = false;
								gravity = originGravity;
							}
						} else {
							PlayAnimation (AnimationType.Fall);
							speed.y = speed.y + getgravity * Time.deltaTime;
						}
					} else {
						PlayAnimation (AnimationType.Fall);
						speed.y = speed.y + getgravity * Time.deltaTime;
					}
				}

				// This check sits inside the not-flying branch, so falling below yMinPos kills the
				// player only while not in flight.
				if (gameObject.transform.position.y < yMinPos) { 
						hp = 0; 
						Dead (false); 
				}
		}


		}

		/// <summary>
		/// Works on a single particle found by name under the UI camera, so repeated calls reuse it
		/// instead of creating copies.
		/// </summary>
		void UpdateSpeedParticle (bool forceRemove = false)
		{
				GameObject particle = GameObjectVisitor.FindChild (UICamera.mainCamera.gameObject, "Particle_Speed_Flash");
				// forceRemove takes effect only when the particle exists and is active; otherwise
				// the call falls through to the speed test below.
				if (particle != null && particle.activeSelf && forceRemove) {
						particle.SetActive (false);
				} else if (speed.x > 120) {
						if (particle == null) {
								particle = GameObject.Instantiate (AssetManager.instance.LoadAsset ("Objects/Particle_Speed_Flash"));
								particle.name = "Particle_Speed_Flash";
								GameObject_Hierarchy.ChangeParent (particle, UICamera.mainCamera.gameObject, false);
								particle.transform.localPosition = Vector3.zero;
								particle.transform.localScale = new Vector3 (5, 5, 1);
						} else if (!particle.activeSelf) {
								particle.SetActive (true);
						}
				} else if (particle != null && particle.activeSelf) {
						particle.SetActive (false);
				}
		}

		/// <summary>
		/// Called from Update on each landing frame; it shakes the camera only in the zoom-in state
		/// or in camel form.
		/// </summary>
		public void ShakeCamera ()
		{
				bool isok = false;
				UnitStateZoomIn zoominstate = HasState (UnitStateFactory.UnitStateID.ZoomIn) as UnitStateZoomIn;
				if (zoominstate != null) {
						isok = true;
				}
				UnitStateChangeToAnimal changetoanimal = HasState (UnitStateFactory.UnitStateID.ChangeToAnimal) as UnitStateChangeToAnimal;
				if (changetoanimal != null && changetoanimal.animaltype == UnitStateChangeToAnimal.AnimalType.Camel) {
						isok = true;
				}

				shaketime += Time.deltaTime;
				if (isok == true && shaketime > 0.4f) {
						CameraShakeY cs = Camera.main.gameObject.GetComponent<CameraShakeY> ();
						if (cs == null) {
								// CameraShakeY is added to the main camera the first time it is
								// needed and reused after that.
								cs = Camera.main.gameObject.AddComponent <CameraShakeY> ();
						}
						cs.DoShake ();
						shaketime = 0f;
				}
		}

		// 更新摄像机位置
		void UpdateCamera ()
		{


			if (customUpdateCamera != null) {
				customUpdateCamera();
				return;
			}


				// The camera stops following once the player has reached the end or play is not
				// running.
				if (GameManager.instance.IsArriveEnd (this)) {
						return;
				}
				if (!GameManager.instance.IsPlaying ()) {
						return;
				}

				// Half of dis, 25 units, is the vertical dead zone. Example: camera y 0 and player
				// y 40 gives 40 - 0 > 25, so the camera moves to y 15.
				int dis = 50;

				Vector3 v3pos = new Vector3 (); 
				float maincameraypos = Camera.main.transform.position.y; 
				v3pos.y = maincameraypos; 

				// Only these two battle types follow the player vertically; in the others the
				// camera keeps its current y.
				if (UserData.instance.battletype == UserData.BattleType.CoinTemple || 
						UserData.instance.battletype == UserData.BattleType.MagicSchool) { 
						float y = gameObject.transform.position.y; 
						if (y - maincameraypos > dis * 0.5f) { 
								v3pos.y = y - dis * 0.5f; 
						} else if (maincameraypos - y > dis * 0.5f) { 
								v3pos.y = y + dis * 0.5f; 
						} 
						// However low the player goes, the camera never follows below y -20.
						v3pos.y = Mathf.Max (-20f, v3pos.y);
				} 

				float cameradistance = Camera.main.transform.position.x;
				// The target x is 20 units ahead of the player but at least 35. Example: a player
				// at -100 (the RTPVP start) gives a target of 35.
				float _distance = Mathf.Max (gameObject.transform.position.x + camerafollowdistance, 35f);
				float res = Mathf.SmoothDamp (cameradistance, _distance, ref velocity, smoothTime);
				Camera.main.transform.position = new Vector3 (res, v3pos.y, cameraOriginPos.z);
		}

		// 当和碰撞物相交
		void OnTriggerEnter (Collider other)
		{
				// While dying, only colliders that carry TraceTarget are still handled.
				if (bInDeath && other.gameObject.GetComponent<TraceTarget> () == null) {
						return;
				}
				// Each tag goes to exactly one handler. Obstacles, Negatives and Portal are
				// handled by base-class methods.
				if (other.tag == ObjectName.Tag.Benefit.ToString ()) {
						ColliderWithBenefit (other, true);
						return;
				} else if (other.tag == ObjectName.Tag.Obstacles.ToString ()) {
						ColliderWithObstacles (other);
						return;
				} else if (other.tag == ObjectName.Tag.Negatives.ToString ()) {
						ColliderWithNegatives (other);
						return;
				} else if (other.tag == ObjectName.Tag.Portal.ToString ()) {
						ColliderWithPortal (other);
						return;
				} else if (other.tag == ObjectName.Tag.Others.ToString ()) {
						ColliderWithOthers (other);
				}
		}

		public override void Dead (bool firebomb = false)
		{
				// In these two modes death ends the level as a failure before the base death logic
				// runs.
				if (UserData.instance.battletype == UserData.BattleType.CoinTemple || UserData.instance.battletype == UserData.BattleType.MagicSchool) {
						GameManager.instance.EndLevel (false);
				}
				if (customUpdateCamera == null) {
					// Snaps the camera straight to its follow spot at the original height instead
					// of smoothing there.
					Camera.main.transform.position = new Vector3 (gameObject.transform.position.x + camerafollowdistance, cameraOriginPos.y, cameraOriginPos.z);
				}
				base.Dead (firebomb);
				GameManager.instance.stats_dietimes += 1;
				// A death clears the kill buff counter of the time trail.
				BattleTimeTrail.instance.killbuff_times = 0;
		}

		public override void SpeedUp ()
		{
				ah.PressRush ();
				GameManager.instance.stats_rushtimes += 1;
				// The indicator is a pooled object shown in front of the camera and returned to
				// the pool after 1.5 s.
				GameObject rushIndicator = HelperObjectPool.instance.GetObject ("RushIndicator");
				GameObject_Hierarchy.ChangeParent (rushIndicator, Camera.main.gameObject, false);
				rushIndicator.transform.localPosition = new Vector3 (40, 0, -50);

				DelayExecute.Perform (1.5f, () => {
						HelperObjectPool.instance.RecycleObject ("RushIndicator", rushIndicator);
				});
		}

		protected override void updateSpeedLevel (bool levelup)
		{
				base.updateSpeedLevel (levelup);
				// The level-up indicator appears only when the level rises, and goes back to the
				// pool after 1.5 s.
				if (levelup == true) {
						GameObject speedUpIndicator = HelperObjectPool.instance.GetObject ("SpeedUpIndicator");
						GameObject_Hierarchy.ChangeParent (speedUpIndicator, Camera.main.gameObject, false);
						speedUpIndicator.transform.localPosition = new Vector3 (40, 0, -50);

						DelayExecute.Perform (1.5f, () => {
								HelperObjectPool.instance.RecycleObject ("SpeedUpIndicator", speedUpIndicator);
						});
				}
		}

		public int GetSpeedLevel ()
		{
				return speedlevel;
		}

		public override void GameEnd ()
		{
				base.GameEnd ();
		}

		// 执行跳跃
		public void Jump ()
		{
				if (!CanJump ()) {
						return;
				}
				// jumpstate counts presses: 0 to 1 is a full jump and 1 to 2 is a double jump at
				// 80% power, e.g. jumpspeed 40 gives 32. Later presses try to fly.
				if (jumpstate == 0) {
						jumpstate = 1;
						speed.y = jumpspeed;
						PlayAnimation (AnimationType.Jump);
						NotificationCenter.PostNotification (this, "OnJump");
						SoundManager.Instance.PlayFX_jump1 ();
				} else if (jumpstate == 1) {
						jumpstate = 2;
						speed.y = jumpspeed * 0.8f;
						PlayAnimation (AnimationType.Jump2nd);
						NotificationCenter.PostNotification (this, "OnJump");
						SoundManager.Instance.PlayFX_jump2 ();
						// A double jump ends any elastic jump state.
						RemoveElasticState ();
				} else { // 飞行
						if (CanFly ()) {
								PlayAnimation (AnimationType.Fly);
								if (!bInFly) {
										bInFly = true;
								}
								
								// Each fly press costs a fifth of flybuffconsumeratio and sets the
								// vertical speed to flyspeed.
								flybuff -= flybuffconsumeratio * 0.2f;
								speed.y = flyspeed;
								SoundManager.Instance.PlayFX_fly ();
						}
				}
		}

		bool IsJump ()
		{
				return jumpstate != 0;
		}

		public void AutoFly ()
		{
				// Holding jump after a double jump sends Jump down its fly branch; otherwise the
				// fall animation plays.
				if (onJumpPress && jumpstate == 2) {
						Jump ();
				} else {
						PlayAnimation (AnimationType.Fall);
				}
		}

		public void SetJumpPress (bool bPress)
		{
				onJumpPress = bPress;
		}

		public override void StartGame (PELVELIALevelConfig config)
		{
				gameObject.SetActive (true);

				// RTPVP battles start at x -100; other battle types use xOriginPos.
				float _xOriginPos = UserData.instance.battletype == UserData.BattleType.RTPVP ? -100 : xOriginPos;

				gameObject.transform.position = new Vector3 (_xOriginPos, yOriginPos, zOriginPos);
				// 初始化数据
				UserData userData = UserData.instance;
				originspeedvalue = originspeedx = userData.GetBaseRunningSpeed ();
				jumpspeed = originjumpspeed = userData.GetJumpSpeed ();
				flyspeed = userData.GetFlySpeed ();
				level = userData.level;
				vip = userData.viplevel;

				maxhp = userData.GetHP ();
				flybuffconsumeratio = userData.GetFlyBuffConsumeSpeed ();
				flybuffincreaseratio = userData.GetFlyBuffIncreaseSpeed ();
				flybuffmax = userData.GetMaxFlyBuffValue ();
				speedbuffmax = userData.GetMaxSpeedBuffValue ();
				sprintspeedratio = userData.GetSprintSpeedRatio ();
				hpresumevalue = userData.GetHPResumeValue ();
				damageratio = userData.GetDamageRatio ();
				deathtime = userData.GetDeathTime ();
				speedleveldata = userData.GetSpeedLevelValue ();
				speedbuffaddratio = userData.GetSpeedBuffAddRatio ();

				stunvalue = userData.GetDefenseValue (SkillFactory.HitType.Stun);
				disturbvalue = userData.GetDefenseValue (SkillFactory.HitType.Disturb);
				transformvalue = userData.GetDefenseValue (SkillFactory.HitType.Transform);
				distancevalue = userData.GetDefenseValue (SkillFactory.HitType.Distance);

        BulletHandler.instance.Init(config);
        InGameTipHandler.instance.Init(config);

				// Start with a fixed gravity of -50; Update restores originGravity on the first
				// rise or landing because isFirstDown is set.
				gravity = -50;
				isFirstDown = true;

				PELVELIACardConfig cardconfig = ConfigManager.instance.GetCardConfigByID (userData.cardlist [userData.curcardindex]);
				cardid = cardconfig.id;
				advancedlevel = userData.advancedlevellist [userData.curcardindex];
				string path = cardconfig.animation;
				GameObject character = GameObject.Instantiate (AssetManager.instance.LoadAsset ("Character/" + path));
				character.name = path;
				Vector3 v3 = character.transform.localPosition;
				GameObject_Hierarchy.ChangeParent (character, gameObject, false);
				// The card model keeps its prefab's local x and y but sits at z 0 under the
				// player.
				character.transform.localPosition = new Vector3 (v3.x, v3.y, 0);

				List<int> tmpList = new List<int> ();
				List<int> levelList = new List<int> ();
				int idx = 0;
				// An initiative slot of 0 takes the next skill ticket, at the player's level.
				// Example: [5, 0, 0] becomes [5, ticket 0, ticket 1]; idx advances only on empty
				// slots.
				foreach (int item in userData.initiativeskill) {
						if (item == 0) {// 如果是空,则使用奖券
								tmpList.Add (userData.skillticketlist [idx]);
								levelList.Add (userData.level);
								idx++;
						} else {
								tmpList.Add (item);
								int skillLevel = userData.skill.GetLevelBySkillId (item);
								levelList.Add (skillLevel);
						}
				}
				// One minus the equipment's SkillCDReduce value, e.g. 0.2 gives 0.8; the same
				// value goes to initiative and passive skills.
				float skillCDReduce = 1 - userData.equipment.GetEffectValue (PELVELIAEquipConfig.Effecttype.SkillCDReduce);
				CreateSkillByID (tmpList, levelList, skillCDReduce);

				playerID = 0;
				name = userData.nickname;
				icon = ConfigManager.instance.GetCardConfigByID (userData.cardlist [userData.curcardindex]).headicon;
				characteranimation = origincharacteranimation = path;
				foreach (int item in userData.passiveskill) {
						int skillLevel = userData.skill.GetLevelBySkillId (item);
						AddPasstiveSkill (item, skillLevel, skillCDReduce);
				}

				// The base StartGame runs last, after every stat, skill and model above is in
				// place.
				base.StartGame (config);

		}

		void OnFlyHandle (Collider other, GameObject target, bool isForward = true)
		{
				// Turning the collider off keeps the object from triggering again while FlyTarget
				// moves it from its current local position toward the target.
				other.enabled = false;
				other.gameObject.SetActive (true);
				Vector3 v3pos = other.gameObject.transform.localPosition;
				FlyTarget ft = other.gameObject.GetComponent<FlyTarget> ();
				if (ft == null) {
						ft = other.gameObject.AddComponent<FlyTarget> ();
				} else {
						ft.enabled = true;
				}
				ft.target = target.transform;
				ft.StartPlay (v3pos, isForward);
		}

		public void ColliderWithBenefit (GameObject go, bool bshowExplore)
		{
				GameManager gameManager = GameManager.instance;
				SoundManager soundManager = SoundManager.Instance;
				// Every name containing the Coin name is handled here, and the exact name picks
				// the value. An unmatched coin name adds 0, and the default tint is
				// half-transparent grey.
				if (go.name.Contains (ObjectName.Benefit.Coin.ToString ())) {
						float coinnum = 0.0f;
						Color partilceColor = new Color (0.5f, 0.5f, 0.5f, 0.5f);
						if (go.name == ObjectName.Benefit.Coin.ToString ()) {
								coinnum = gameManager.COIN_ADD_VALUE;
						} else if (go.name == ObjectName.Benefit.GoldCoin.ToString ()) {
								coinnum = gameManager.GOLDCOIN_ADD_VALUE;
						} else if (go.name == ObjectName.Benefit.FlyGoldCoin.ToString ()) {
								coinnum = gameManager.FLYGOLDCOIN_ADD_VALUE;
						} else if (go.name == ObjectName.Benefit.FlySilverCoin.ToString ()) {
								partilceColor = new Color (0.7529412f, 1.0f, 1.0f, 139 / 255.0f);
								coinnum = gameManager.FLYSILVERCOIN_ADD_VALUE;
						} else if (go.name == ObjectName.Benefit.FlyCopperCoin.ToString ()) {
								partilceColor = new Color (0.7529412f, (79 / 255.0f), 0.0f, (139 / 255.0f));
								coinnum = gameManager.FLYCOPPERCOIN_ADD_VALUE;
						} else if (go.name == ObjectName.Benefit.SilverCoin.ToString ()) {
								partilceColor = new Color (0.7529412f, 1.0f, 1.0f, (139 / 255.0f));
								coinnum = gameManager.SILVERCOIN_ADD_VALUE;
						} else if (go.name == ObjectName.Benefit.CopperCoin.ToString ()) {
								partilceColor = new Color (0.7529412f, (79 / 255.0f), 0.0f, (139 / 255.0f));
								coinnum = gameManager.COPPERCOIN_ADD_VALUE;
						}
						gameManager.CoinGathered (coinnum);
						soundManager.PlayFX_coin ();

						if (bshowExplore) {
								GameObject particle = HelperObjectPool.instance.GetParticle ("CoinExplosionNew");
								particle.transform.position = go.transform.position;
								particle.renderer.material.SetColor ("_TintColor", partilceColor);
						}
				} else if (go.name == ObjectName.Benefit.FlyMagicBook.ToString ()) {
						float skillpointnum = gameManager.SKILLPOINT_ADD_VALUE_POTION;
						gameManager.SkillPointGathered (skillpointnum);
						soundManager.PlayFX_flymagicbook ();
				} else if (go.name == ObjectName.Benefit.Amethyste.ToString ()) {
						float skillpointnum = gameManager.SKILLPOINT_ADD_VALUE_POTION;
						gameManager.SkillPointGathered (skillpointnum);
						soundManager.PlayFX_amethyste ();
				} else if (go.name.StartsWith (ObjectName.Benefit.SkillPoint.ToString ())) {
						float skillpointnum = 0.0f;
						if (go.name.EndsWith (ObjectName.Benefit.Potion.ToString ())) {
								skillpointnum = gameManager.SKILLPOINT_ADD_VALUE_POTION;
						} else if (go.name.EndsWith (ObjectName.Benefit.Star.ToString ())) {
								skillpointnum = gameManager.SKILLPOINT_ADD_VALUE_STAR;
						}
						gameManager.SkillPointGathered (skillpointnum);
						if (bshowExplore) {
								GameObject particle = HelperObjectPool.instance.GetParticle ("CoinExplosionNew");
								particle.transform.position = go.transform.position;
						}
				} else if (go.name.StartsWith (ObjectName.Benefit.Speed.ToString ())) {
						float speednum = 0.0f;
						if (go.name.EndsWith (ObjectName.Benefit.Ruby.ToString ())) {
								// Ruby scales by speedbuffmax; the other kinds add a flat amount.
								speednum = speedbuffmax *gameManager.SPEEDBUFF_ADD_VALUE_RUBY;
								soundManager.PlayFX_ruby ();
						} else if (go.name.EndsWith (ObjectName.Benefit.Gem.ToString ())) {
								speednum = gameManager.SPEEDBUFF_ADD_VALUE_GEM;
						} else if (go.name.EndsWith (ObjectName.Benefit.Foot1.ToString ())) {
								speednum = gameManager.SPEEDBUFF_ADD_VALUE_FOOT1;
						} else if (go.name.EndsWith (ObjectName.Benefit.Foot2.ToString ())) {
								speednum = gameManager.SPEEDBUFF_ADD_VALUE_FOOT2;
						}
						// The gain is scaled by speedbuffaddratio and capped. Example: max 100,
						// current 90, gain 20 at ratio 1 gives min(100, 110) = 100.
						speedbuff = Mathf.Min(speedbuffmax, speedbuff + speednum * speedbuffaddratio);
						if (bshowExplore) {
								GameObject particle = HelperObjectPool.instance.GetParticle ("CoinExplosionNew");
								particle.transform.position = go.transform.position;
						}
				} else if (go.name == ObjectName.Benefit.Emerald.ToString ()) {
						GatherEmerald ();
						soundManager.PlayFX_emerald ();
				} else if (go.name.StartsWith (ObjectName.Benefit.Fly.ToString ())) {
						// 添加飞行是状态
						UnitStateChangeValue state = (UnitStateChangeValue)UnitStateBase.CreateState (UnitStateFactory.UnitStateID.ChangeValue);
						state.valuetype = UnitStateChangeValue.ValueType.FlyBuff;
						if (go.name.EndsWith (ObjectName.Benefit.Wing.ToString ())) {
								float flynum = gameManager.FLYBUFF_ADD_VALUE_WING;
								flybuff = Mathf.Min(flybuffmax, flybuff + flynum);
						} else if (go.name.EndsWith (ObjectName.Benefit.Pet.ToString ())) {
								flybuff = flybuffmax;
						}
						AddState (state);
				} else if (go.name == ObjectName.Benefit.HP_Square.ToString ()) {
						float hpnum = ConfigManager.instance.GetInGameConfigByKey (PELVELIAInGameConfig.HPBUFF_ADD_VALUE_SQUARE);
						IncreaseHP (hpnum);
						UnitStateEffect state = (UnitStateEffect)UnitStateBase.CreateState (UnitStateFactory.UnitStateID.Effect);
						state.effect = UnitStateEffect.EffectType.HPEffect;
						state.lasttime = 0.5f;
						AddState (state);
				} else if (go.name == ObjectName.Benefit.ImmuneBall.ToString ()) {
						UnitStateBase info = HasState (UnitStateFactory.UnitStateID.ImmuneBall);
						// A second immune ball while one is active returns early, so the ball is
						// not hidden and stays in the level.
						if (info != null) {
								return;
						}
						ah.EatImmuneBall ();
				} else if (go.name == ObjectName.Benefit.SpiritBall.ToString ()) {
						BenefitSpiritBall spiritBall = go.GetComponent<BenefitSpiritBall> ();
						ah.EatSpiritBall (spiritBall);
				} else if (go.name == ObjectName.Benefit.ZoomIn.ToString ()) {
						BenefitZoomIn zoomIn = go.GetComponent<BenefitZoomIn> ();
						ah.EatZoomIn (zoomIn);
				}
				// Every path except the immune-ball early return hides the pickup once it is
				// consumed.
				go.SetActive (false);
		}

		public void ColliderWithBenefit (Collider other, bool bshowExplore)
		{
				PackageBenefits  pb = other.gameObject.GetComponent<PackageBenefits> ();
				// A package of benefits is not consumed here; it is told to move toward the player
				// and is started.
				if (pb == null) {
						ColliderWithBenefit (other.gameObject, bshowExplore);
				} else {
						pb.target = gameObject.transform;
						pb.SetStart ();
				}
		}

		public void ColliderWithOthers (Collider other)
		{
				PackageMovementObjects pmo = other.gameObject.GetComponent<PackageMovementObjects > ();
				if (pmo != null) {
						pmo.Hit ();
				}
		}

		public void AddTracedSkillTip (int skillid)
		{
				PELVELIASkillConfig skillConfig = ConfigManager.instance.GetSkillConfigBySkillID (skillid);
				if (!tracedSkillTip.activeSelf) {
						tracedSkillTip.SetActive (true);
				} 
				// Calls for the skill already shown only keep the tip visible; a new skill swaps
				// the sprite to its icon plus "_circle" and replays the scale tween.
				if (currentTracedSkill != skillid) {
						tracedSkillTip.GetComponent<UISprite> ().spriteName = skillConfig.iconname + "_circle";
						currentTracedSkill = skillid;
						
						TweenScale ts = tracedSkillTip.GetComponent<TweenScale> ();
						ts.ResetToBeginning ();
						ts.enabled = true;
						ts.PlayForward ();

						// Skill 9 in world 1 also shows a skill hint.
						if (UserData.instance.currentworld == 1 && skillid == 9) {
							UIHandler.instance.ShowSkillHint(8);
						}
				}
		}

		public void RemoveTracedSkillTip (int skillid)
		{
				// Only the skill currently shown can hide the tip; resetting to -1 makes the next
				// add replay the tween.
				if (currentTracedSkill == skillid && tracedSkillTip.activeSelf) {
						TweenAlpha ta = tracedSkillTip.GetComponent<TweenAlpha> ();
						ta.enabled = false;
						tracedSkillTip.SetActive (false);
						currentTracedSkill = -1;
				}
		}

		public void PlayHitAnimation (List<UnitLogic> targets, List<UnitStateHitAnimation.EffectType> etypes, float lasttime = 2.0f)
		{
				UnitStateHitAnimation state = (UnitStateHitAnimation)UnitStateBase.CreateState (UnitStateFactory.UnitStateID.HitAnimation);
				state.lasttime = lasttime;
				state.SetHitTargets (targets, etypes);
				AddState (state);
		}

		public void RemoveOthers ()
		{
				tracedSkillTip.SetActive (false);
		}

		public override void UseSkill (int index)
		{
				ah.UseSkill (index);
		}

		protected override void ColliderWithSpecialTerrain (GameObject go)
		{
				base.ColliderWithSpecialTerrain (go);
				if (go.name.Contains (ObjectName.SpecialTerrain.Elasticity.ToString ())) {
						if (go.name.Contains (ObjectName.SpecialTerrain.Up.ToString ())) {
								SoundManager.Instance.PlayFX_elasticity_up();
						} else if (go.name.Contains (ObjectName.SpecialTerrain.Forward.ToString ())) {
								SoundManager.Instance.PlayFX_elasticity_forward();
						}
				}
		}

		public override void SetIndex (int index)
		{ 
				base.SetIndex (index);

				// The rank tip is shown only while the skill tip is hidden. The sprite uses a
				// one-based rank, so index 0 gives "rank_1".
				rankTip.SetActive (!tracedSkillTip.activeSelf);
				rankTip.GetComponent<UISprite> ().spriteName = "rank_" + (index + 1).ToString ();
		}
}
