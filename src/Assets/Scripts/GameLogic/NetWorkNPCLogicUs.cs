/*
 * Drives a network-controlled opponent. Horizontal motion follows position reports from the
 * server, and vertical motion is simulated locally. UpdatePosition projects each report forward by
 * its age and sets speed.x so the NPC converges on that point, snapping it when it is far from the
 * camera. UpdateNetworkSpeed falls back to a fixed speed when reports stop. Update applies
 * gravity, landing and random jumps over gaps, while trigger hits may cause random jumps set by
 * avoidobstacleratio. Jump steps through first jump, second jump and flight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetworkNPCLogicUs : PlayerLogicBase {

    /// <summary>
    /// Caps extrapolation in UpdatePosition, so an old report is projected at most 0.5 s forward.
    /// </summary>
    private const float maxPredictionTime = 0.5f;

    public static float flyratio=0.1f;
    /// <summary>
    /// Chance from 0 to 1, rolled in Update, that the NPC jumps instead of falling when it has not
    /// landed.
    /// </summary>
    public static float avoidgapratio = 0.7f;
    /// <summary>
    /// Holds two jump chances for RatioJump: the first for obstacles and the second for other hits.
    /// If only one value is given, it serves both.
    /// </summary>
    public string avoidobstacleratio = "1, 1";
    /// <summary>
    /// Jump reads only the second value, and a value of 1000 or more turns jumping off.
    /// </summary>
    public string jumptime = "4, 5";
    public float ratio = 10f;
    private float jumpminpos;

    public float clacedSpeed;

    private float jumpinvoketime = 3.0f;
    
    /// <summary>
    /// Stays at -1 until the first report arrives, which keeps the fallback in UpdateNetworkSpeed
    /// off.
    /// </summary>
    private float receivedSpeed = -1f;
    private float lastReceivedSpeedTime = 0f;

    public void UpdateInitiativeSkill(string initiativeskills, String initiativeskilllevels, float cdratio) {
        // Both strings are JSON int arrays, for example ids "[101,102]" with levels "[1,3]".
        List<int> initiativeskillids = new List<int>(JsonFx.Json.JsonReader.Deserialize<int[]>(initiativeskills));
        List<int> initiativeskilllevelint = new List<int>(JsonFx.Json.JsonReader.Deserialize<int[]>(initiativeskilllevels));
        this.CreateSkillByID(initiativeskillids, initiativeskilllevelint, cdratio);
    }
    public void UpdatePassiveSkill(string passiveskills, String passiveskilllevels, float cdratio) {
        List<int> passiveskillids = new List<int>(JsonFx.Json.JsonReader.Deserialize<int[]>(passiveskills));
        List<int> passiveskilllevelint = new List<int>(JsonFx.Json.JsonReader.Deserialize<int[]>(passiveskilllevels));
        // Levels are paired with ids by index, so the level array must be at least as long as the
        // id array.
        for(int i = 0; i < passiveskillids.Count; i++) {
            this.AddPasstiveSkill(passiveskillids[i], passiveskilllevelint[i], cdratio);
        }
    }
    private float gamePast {
        get { return PvPGame.instance.gamePast; }
    }

    private void SetPositionX(float newx) {
        gameObject.transform.position = new Vector3(newx, gameObject.transform.position.y, gameObject.transform.position.z);
    }       
    
    public void UpdatePosition(float gamePast, float xpos, float ypos, float xspeed, float yspeed, float hp) {
        float cameraxpos = Camera.main.transform.position.x; 
        // The parameter gamePast is the report's time, while this.gamePast is the local PvPGame
        // clock. Their difference is the age of the report, clamped to 0 to 0.5 s.
        float timepass = this.gamePast - gamePast;
        if (timepass < 0) {//无视过去时间，除了网络延迟，还有 新服务器next，只能忽略此特性
            timepass = 0;
        }
        if (timepass > maxPredictionTime) {
            timepass =maxPredictionTime;
        }
        
        float predictxpos = timepass * xspeed + xpos; //暂时无位置修正，直接根据速度预估
        

        // Example: report at 10.0, local clock 10.2, xpos 500, xspeed 100 gives a 0.2 s age and a
        // predicted x of 520.
        float currentxpos = gameObject.transform.position.x;

        float curoffsetdiff = currentxpos - predictxpos;
        float maxoffsetdiff = 100; //正常情况最大值
        
        float cameradiff = Math.Abs(cameraxpos - currentxpos);
        float predictdiff = Math.Abs(cameraxpos - predictxpos);

        // When both the current and the predicted spots are more than 100 units from the camera,
        // the NPC snaps straight to the prediction.
        if (predictdiff > maxoffsetdiff && cameradiff > maxoffsetdiff) {
            //直接修正
            SetPositionX(predictxpos);
            curoffsetdiff = 0.0f;
        } else if (cameradiff > maxoffsetdiff) {//摄像机已跑远，修改节奏
            // Example: camera 1000, current 800, predicted 950 gives an offset of -150. The
            // candidate 900 is only 50 from the prediction, so the NPC moves to 900. A candidate
            // is used only when it is closer to the prediction.
            if (currentxpos < cameraxpos) {//左侧
                float newdiff = Math.Abs(cameraxpos - 100 - predictxpos);
                if (newdiff < Math.Abs(curoffsetdiff)) {
                        SetPositionX(cameraxpos - 100);
                }
            }
            if (currentxpos > cameraxpos) {//右侧
                 float newdiff = Math.Abs(cameraxpos + 100 - predictxpos);
                if (newdiff < Math.Abs(curoffsetdiff)) {
                        SetPositionX(cameraxpos + 100);
                }
            }
            
            curoffsetdiff = gameObject.transform.position.x - predictxpos;
        }

        // Near the end of the course, speed is set so the NPC reaches maxdistance exactly when
        // predicted. Example: maxdistance 2000, xpos 1950, xspeed 100, report 10.0, local 10.2
        // gives neartime 0.5 and 0.3 s left; from x 1960 that sets a speed of 40/0.3 ≈ 133. If no
        // time is left, the normal path below is used.
        if (xspeed > 0 && (maxdistance - predictxpos) < maxoffsetdiff) {
            float neartime = (maxdistance - xpos) / xspeed;
            float nearfuturepast = gamePast + neartime - this.gamePast;
            if (nearfuturepast > 0) {
                speed.x = (maxdistance - gameObject.transform.position.x) / nearfuturepast;
                receivedSpeed = xspeed;
                lastReceivedSpeedTime = Time.time;
                // A reported hp of 0 leaves hp unchanged.
                if(hp !=0)
                    this.hp = hp;
                return;
            }
        }
        
        // Aims at where the prediction will be in one second. Example: predicted 520, speed 100
        // and current 510 give a target of 620 and a speed of 110. The clamp to 20..400 keeps the
        // NPC moving forward.
        float finaltime = 1.0f;//修改完成时间为1000ms
        float finalxpos = predictxpos + xspeed * 1.0f;//修改完成的目标点
        float newspeed = (finalxpos - gameObject.transform.position.x) / finaltime;

        if(newspeed<20)
            newspeed = 20;
        if(newspeed > 400)
            newspeed = 400;
        speed.x = newspeed;
        receivedSpeed = xspeed;
        lastReceivedSpeedTime = Time.time;
        if(hp !=0)
            this.hp = hp;
    }

    void UpdateNetworkSpeed() {
        // After more than a second with no report, speed.x is set to 90% of base speed every frame
        // until UpdatePosition runs again.
        if (Time.time > lastReceivedSpeedTime + 1.0f && receivedSpeed > 0) {//网络被阻塞，
            //由于此super速度较大  会导致误差较大  此处为合适速度90%  可以保证某种程度上前后端基本同步
            speed.x =originspeedx * 0.9f;
        }
    }
    public void UpdateProperties(string equipstr) {    
        int level = this.level;
        Equipment equip = new Equipment();
        // A string of 2 characters or fewer, such as "[]", skips parsing and leaves equip.items as
        // Equipment sets it.
        if(equipstr.Length > 2)
        {
            int[] equipids = JsonFx.Json.JsonReader.Deserialize<int[]>(equipstr);
            equip.items = new List<int>(equipids);
        }
        // Level data is looked up with level - 1, so level 1 reads entry 0.
        PELVELIACharacterUpgradeStruct leveldata = UserData.instance.characterconfigs[level-1];
        PELVELIACharacterAdvancedStruct advanceddata = UserData.instance.GetCharacterAdvancedStructByLevel(cardid, advancedlevel);

        maxhp             = CalculateBattleConfig.GetHP(leveldata, equip, advanceddata);
        originjumpspeed   = jumpspeed = CalculateBattleConfig.GetJumpSpeed(equip);
        originspeedx      = CalculateBattleConfig.GetBaseRunningSpeed(leveldata, equip, advanceddata);
        originspeedvalue  = originspeedx;
        flyspeed          = CalculateBattleConfig.GetFlySpeed(equip);
        flybuffmax        = CalculateBattleConfig.GetMaxFlyBuffValue(leveldata, equip, advanceddata);
        flybuffconsumeratio    = CalculateBattleConfig.GetFlyBuffConsumeSpeed(equip);
        flybuffincreaseratio   = CalculateBattleConfig.GetFlyBuffIncreaseSpeed();
        speedbuffmax      = CalculateBattleConfig.GetMaxSpeedBuffValue(leveldata, equip, advanceddata);
        sprintspeedratio  = CalculateBattleConfig.GetSprintSpeedRatio(equip);
        hpresumevalue     = CalculateBattleConfig.GetHPResumeValue(equip);
        damageratio       = CalculateBattleConfig.GetDamageRatio(equip);
        deathtime         = CalculateBattleConfig.GetDeathTime(equip);
        speedleveldata    = CalculateBattleConfig.GetSpeedLevelValue(equip);
        stunvalue         = CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Stun, leveldata, equip);
        disturbvalue      = CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Disturb, leveldata, equip);
        transformvalue    = CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Transform, leveldata, equip);
        distancevalue     = CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Distance, leveldata, equip);

    }
	
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        // Runs before BaseUpdate, so the stale-speed fallback still applies on frames where
        // BaseUpdate stops.
        UpdateNetworkSpeed();
        
        if (!BaseUpdate()) {
            return;
        }
        
        if (HandleGameFinish()) {//游戏已结束
            return;
        }

        if (bInRush == true) {
            return;
        }
        
        UpdateFlyBuff();
            
        float curGravity = (isInElasticJump ? elasticGravity : gravity);

        if (!bInFly) {
            // Outside flight, fly buff regains flybuffincreaseratio per second, up to flybuffmax.
            flybuff = Mathf.Min(flybuff + Time.deltaTime * flybuffincreaseratio, flybuffmax);
            
            if (jumpstate != 0 && speed.y > 0) {	//上升状态
                speed.y += curGravity * Time.deltaTime; 
            } else {
                Vector3 out2;
                GameObject t = IsHitTerrain(out out2);
                if (t != null) {    //敌人只能落在地块上
                    bool landed = false;
                    // The NPC lands only when falling or level and within a tolerance of max(1.5 ×
                    // this frame's fall, 2). Example: speed.y -300 at dt 0.02 allows 9 units,
                    // while -50 allows 2.
                    if (speed.y < 0.01f) {
                        if ((gameObject.transform.position.y - out2.y) < Mathf.Max(-speed.y * Time.deltaTime * 1.5f, 2f)) {
                            UpdateSpecialTerrainState();
                            // Special terrain snaps the NPC onto the hit point and hands it to
                            // ColliderWithSpecialTerrain, skipping the rest of this frame.
                            if (t.tag == ObjectName.Tag.SpecialTerrain.ToString()) {
                                this.gameObject.transform.position = out2;
                                ColliderWithSpecialTerrain(t);
                                return;
                            }
                            jumpstate = 0;
                            speed.y = 0;
                            PlayAnimation(AnimationType.Run);
                            this.gameObject.transform.position = out2;
                            landed = true;
                        }
                    }
                    if (!landed) {
                        // This is rolled again every frame without a landing. After a double jump
                        // (jumpstate 2), the NPC falls with plain gravity, not elastic gravity.
                        if (UnityEngine.Random.Range(0.0f, 1.0f) < avoidgapratio && jumpstate != 2) {
                            Jump();
                        } else {
                            PlayAnimation(AnimationType.Fall);
                            speed.y += gravity * Time.deltaTime;
                        }
                    }
                } else {
                    float nowx = gameObject.transform.position.x;
                    // Past either end of the terrain there is nothing to land on, so vertical
                    // speed is held at zero instead of falling.
                    if (nowx > LevelManager.instance.GetMaxTerrainDistance() || nowx < LevelManager.instance.GetMinTerrainDistance()) {
                        speed.y = 0;
                    } else if (UnityEngine.Random.Range(0.0f, 1.0f) < avoidgapratio && jumpstate != 2) {
                        Jump();
                    } else {
                        PlayAnimation(AnimationType.Fall);
                        speed.y += gravity * Time.deltaTime;
                    }
                }
            }

            // Resetting jumpstate makes Jump start a fresh first jump, even after a double jump.
            if (gameObject.transform.position.y < jumpminpos) {
                jumpstate = 0;//跳的下面低于一定高度，跳回地面
                Jump();
            }

            if (gameObject.transform.position.y < yMinPos) {
                hp = 0;
                Dead();
            }
        }
    }

    public override void Dead(bool firebomb = false) {
        base.Dead(firebomb);
        // speedlevel is cleared after the base death handling has run.
        speedlevel = 0;
    }

    public override void StartGame(PELVELIALevelConfig config) {
        base.StartGame(config);
        
        jumpminpos = config.jumpminpos;
    }

    /// <summary>
    /// Parses "min, max" with the invariant culture and returns a random value between them. For
    /// example, "4, 5" gives a value from 4 to 5.
    /// </summary>
    float getInvoketime(String timeRange) {
        String[] aa = timeRange.Split(new Char[] {','});
        float min = float.Parse(aa[0], System.Globalization.CultureInfo.InvariantCulture);
        float max = float.Parse(aa[1], System.Globalization.CultureInfo.InvariantCulture);
        float time = UnityEngine.Random.Range(min, max);
        return time;
    }

    public override void GameEnd() {
        base.GameEnd();

        // Also cancels any pending Invoke calls on this component.
        base.CancelInvoke();
    }

    void OnTriggerEnter(Collider other) {
        // While dead, only objects carrying TraceTarget get through.
        if (bInDeath && (other.gameObject.GetComponent<TraceTarget>() == null)) {
            return;
        }
        if (other.tag == ObjectName.Tag.Obstacles.ToString()) {
            bool other2 = true;
            // Obstacles with TraceTarget or FlyBomb set other2 to false, so RatioJump never dodges
            // them and the hit always applies.
            if ((other.gameObject.GetComponent<TraceTarget>() != null) || (other.gameObject.GetComponent<FlyBomb>() != null)) {
                other2 = false;
            }
            if (RatioJump(other2, true)) {
                return;
            }
            ColliderWithObstacles(other);
        } else {
            if (other.tag == ObjectName.Tag.Negatives.ToString()) {
                // Negatives use the second ratio, because RatioJump is called here with obstacle
                // set to false.
                if (RatioJump()) {
                    return;
                }
                ColliderWithNegatives(other);
            } else {
                if (other.tag == ObjectName.Tag.Portal.ToString()) {
                    ColliderWithPortal(other);
                }
            }
        }
    }

    public bool RatioJump(bool other = true, bool obstacle = false) {
        // Returns true when the NPC jumps, which tells the caller to skip the collision. An empty
        // ratio string never jumps.
        if (avoidobstacleratio == null || avoidobstacleratio == string.Empty) {
            return false;
        }
        string[] aa = avoidobstacleratio.Split(',');
        float ratio = float.Parse(aa[0], System.Globalization.CultureInfo.InvariantCulture);
        float ratio2 = float.Parse(aa[0], System.Globalization.CultureInfo.InvariantCulture);
        if (aa.Length > 1) {
            ratio2 = float.Parse(aa[1], System.Globalization.CultureInfo.InvariantCulture);
        }
        float newration = obstacle ? ratio : ratio2;
        if (Mathf.Max((float)UnityEngine.Random.Range(0.0f, 1.0f), 0f) < newration && CanJump() && other) {
            // During a double jump, 50 fly buff is added (capped at flybuffmax), so the Jump that
            // follows can reach the 30 that CanFly requires.
            if (jumpstate == 2) {
                flybuff = Mathf.Min(flybuff + 50f, flybuffmax);
            }
            Jump();
            return true;
        }
        return false;
    }

    public void Jump() 
    {
        string[] aa = jumptime.Split(',');
        // With the default "4, 5" this reads 5, so jumping stays on.
        float rate = float.Parse(aa[1], System.Globalization.CultureInfo.InvariantCulture);
        if(rate >=1000)
        {
            return;
        }
        if (CanJump() == false) {
            return;
        }
        // jumpstate goes from 0 to 1 with full jumpspeed, then from 1 to 2 at 80% of it. From 2
        // the NPC tries to fly instead.
        if (jumpstate == 0) {
            speed.y = jumpspeed;
            jumpstate = 1;
            PlayAnimation(AnimationType.Jump);
            NotificationCenter.PostNotification(this, "OnJump");
        } else if (jumpstate == 1) {
            speed.y = jumpspeed * 0.8f;
            jumpstate = 2;
            PlayAnimation(AnimationType.Jump2nd);
            NotificationCenter.PostNotification(this, "OnJump");
            RemoveElasticState();
        } else {
            if (!CanFly()) {
                return;
            }
            PlayAnimation(AnimationType.Fly);
            bInFly = true;
            speed.y = flyspeed;
        }
    }

    public override bool CanFly() {
        // Flying needs the base check to pass plus at least 30 fly buff.
        if (base.CanFly() && flybuff >= 30)
            return true;
        else
            return false;
    }
}
