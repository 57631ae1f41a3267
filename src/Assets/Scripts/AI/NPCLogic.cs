/*
 * Drives an AI opponent. Each frame it advances emerald speed levels first; then, unless rushing
 * or past maxdistance, it applies gravity, lands on terrain found by IsHitTerrain, may jump over
 * gaps, and dies below yMinPos. StartInvokeAI starts repeating timers for rushes, skills, jumps
 * and optional spirit balls. Each timer callback cancels and re-registers itself with a fresh
 * random interval from its "from,to" string, so periods vary between firings. Obstacle and
 * negative triggers can be dodged by RatioJump, and GameEnd cancels every timer.
 */
using UnityEngine;

public class NPCLogic : UnitLogic
{
    /// <summary>
    /// Pairs of first-skill delay bounds in seconds: playerID 1 uses 5–6, 2 uses 8–10, and 3 uses
    /// 11–12, so playerID must be 1 to 3.
    /// </summary>
    public static float[] skillfirsttimelist = new float[] {5.0f, 6.0f, 8.0f, 10.0f, 11.0f, 12.0f};
    public static float speedratiorate = 20.0f;
    public static float rushratio = 1.0f;
    public static float jumpratio = 0.4f;
    /// <summary>
    /// Chance, per JumpAction firing when flying is possible, that the NPC starts to fly.
    /// </summary>
    public static float flyratio = 0.1f;
    /// <summary>
    /// Chance, on each frame spent over a gap or not yet close enough to land, that the NPC jumps
    /// instead of falling.
    /// </summary>
    public static float avoidgapratio = 0.1f;
	
    private float emeraldinvoketime = 0;
    private float spiritballinvoketime = 0;

    private float skillinvoketime = 3.0f;
    /// <summary>
    /// Either "from,to" or a single value: from is the dodge chance for obstacles and to for
    /// negatives, and one value serves both.
    /// </summary>
    public string avoidobstacleratio;
    public string speeduptime;
    public string skilltime;
    //jump时间范围
    public string jumptime;
    //emerald加速时间范围
    public string emeraldtime;
    //随机放spiritball
    public string spiritball;
    /// <summary>
    /// These defaults are replaced by random draws when StartInvokeAI runs.
    /// </summary>
    private float rushinvoketime = 3.0f;
    private float jumpinvoketime = 3.0f;
    /// <summary>
    /// Filled from spiritball, whose format is "type,a,b;from,to".
    /// </summary>
    private string spiritballtime = string.Empty;
    private string spiritballparam = string.Empty;
	
	/// <summary>
	/// Seconds spent at the current speedlevel, reset on each level-up and on death.
	/// </summary>
	private float baseemeraldtime;
	private float jumpminpos;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Runs before the BaseUpdate check, so emerald progress is not skipped when BaseUpdate
        // returns false.
        UpdateEmerald();
        if(!BaseUpdate())
            return;
        if(this.bInRush)
            return;

        Vector3 curpos = this.gameObject.transform.position;
        // Past maxdistance, all four AI timers are stopped and movement is no longer updated here.
        if(curpos.x > this.maxdistance) {
            CancelInvokeRepeating("JumpAction");
            CancelInvokeRepeating("RushAction");
            CancelInvokeRepeating("SkillAction");
            CancelInvokeRepeating("SpiritBallAction");
            return;
        }
        
        UpdateFlyBuff();
        float curgravity = isInElasticJump ? this.elasticGravity : this.gravity;
        if(!bInFly)
        {
            // While rising in a jump, only gravity applies, and terrain is not tested.
            if(this.jumpstate != 0 && speed.y > 0.0f){
                speed.y = speed.y + curgravity * Time.deltaTime;
            } else {
                Vector3 hitPoint;
                GameObject top = this.IsHitTerrain(out hitPoint);
                if(null != top) {
                    // A landing needs near-zero or downward speed and a height above hitPoint
                    // under the larger of 1.5 frames of fall and 2; at speed.y -100 and dt 0.02,
                    // that is within 3 units.
                    if( this.speed.y < 0.01f && (this.gameObject.transform.position.y - hitPoint.y < Mathf.Max(-this.speed.y * Time.deltaTime * 1.5f, 2.0f)))
                    {
						UpdateSpecialTerrainState();
                        // Special terrain takes over from here, returning before the low-height
                        // checks and the speed ratio update.
                        if(top.tag == ObjectName.Tag.SpecialTerrain.ToString()){
                            gameObject.transform.position = hitPoint;
                            this.ColliderWithSpecialTerrain(top);
                            return;
                        }
                        this.jumpstate = 0;
                        this.speed.y = 0.0f;
                        this.PlayAnimation(AnimationType.Run);
                        this.gameObject.transform.position = hitPoint;
                    }
                    else
                    {
                        // Above terrain but not yet landing, the NPC may jump, except after a
                        // double jump, where it keeps falling.
                        if(Random.Range(0.0f,1.0f) < avoidgapratio && this.jumpstate != 2) {
                            this.Jump();
                        }else{
                            PlayAnimation(UnitLogic.AnimationType.Fall);
                            speed.y = speed.y + curgravity * Time.deltaTime;
                        }
                    }
                }else{
                    float xpos = this.gameObject.transform.position.x;
                    // Outside LevelManager's loaded range there is no terrain to hit, so vertical
                    // speed is held at 0 instead of falling.
                    if(xpos > LevelManager.instance.GetMaxTerrainDistance() || xpos < LevelManager.instance.GetMinTerrainDistance()) {
                        speed.y = 0.0f;
                    }else if(Random.Range(0.0f,1.0f) < avoidgapratio && this.jumpstate != 2) {
                        this.Jump();
                    }else{
                        PlayAnimation(UnitLogic.AnimationType.Fall);
                        speed.y = speed.y + curgravity * Time.deltaTime;
                    }
                }
            }
            // Below jumpminpos, a jump is attempted every frame, and Jump itself decides by
            // jumpstate whether to jump, double jump or fly.
            if(gameObject.transform.position.y < jumpminpos && !this.bInFly) {
                this.Jump();
            }
            if(this.gameObject.transform.position.y < this.yMinPos)
            {
                this.hp = 0.0f;
                this.Dead();
            }
        }
		// speedAIRatio drops 0.05 per full 100 units ahead of the player, because the int cast
		// truncates: 250 ahead gives 0.9, 150 behind gives 1.05, and within 100 either way gives
		// 1.0.
		UpdateSpeedAIRatio();
	}
	
	private void UpdateSpeedAIRatio() {
		float delta = gameObject.transform.position.x - PlayerLogic.instance.transform.position.x;
		speedAIRatio = 1.0f - (int)(delta / 100) * 0.05f;
	}
        
    /// <summary>
    /// Resetting speedlevel and the emerald timer restarts the speed-level progression after death.
    /// </summary>
    public override void Dead(bool firebomb = false) {
        base.Dead(firebomb);
        this.speedlevel = 0;
        this.baseemeraldtime = 0;
    }

    public override void StartGame(PELVELIALevelConfig config)
    {
        base.StartGame(config);
        jumpminpos = config.jumpminpos;
    }

    /// <summary>
    /// Every timer first fires after one interval; skills also wait a per-player delay drawn from
    /// skillfirsttimelist.
    /// </summary>
    public void StartInvokeAI()
    {
        this.rushinvoketime = getInvoketime(this.speeduptime);
        InvokeRepeating("RushAction", rushinvoketime, rushinvoketime);

        float firsttimefrom = NPCLogic.skillfirsttimelist[this.playerID * 2 - 2];
        float firsttimeto = NPCLogic.skillfirsttimelist[this.playerID * 2 - 1];
        float firsttime = Random.Range(firsttimefrom, firsttimeto);
        this.skillinvoketime = getInvoketime(this.skilltime);
        InvokeRepeating("SkillAction", this.skillinvoketime + firsttime, this.skillinvoketime);

        this.jumpinvoketime = getInvoketime(this.jumptime);
        InvokeRepeating("JumpAction", jumpinvoketime, jumpinvoketime);
        
        // A non-empty spiritball string must contain a ';' with both parts, or indexing arr[1]
        // throws.
        if(this.spiritball != null && this.spiritball != string.Empty) {
            string[] arr = this.spiritball.Split(new char[]{';'});
            this.spiritballparam = arr[0];
            this.spiritballtime = arr[1];
            this.spiritballinvoketime = getInvoketime(this.spiritballtime);
            InvokeRepeating("SpiritBallAction", this.spiritballinvoketime, this.spiritballinvoketime);
        }
    }
    
    /// <summary>
    /// Returns a uniform random value between the two numbers of a "from,to" string parsed with
    /// invariant culture, so "3,5" gives 3 to 5 seconds; an empty string gives 10.
    /// </summary>
    private float getInvoketime(string timeRange) {
        if(timeRange == string.Empty)
            return 10.0f;
        string[] arr = timeRange.Split(new char[]{','});
        float timefrom = float.Parse(arr[0], System.Globalization.CultureInfo.InvariantCulture);
        float timeto = float.Parse(arr[1], System.Globalization.CultureInfo.InvariantCulture);
        float result = Random.Range(timefrom, timeto);
        return result;
    }
	
    private void UpdateEmerald()
    {
        if(!GameManager.instance.IsPlaying())
            return;
		// emeraldtime lists seconds per speed level, and it needs a comma, so a single value
		// disables this. With "5,8", level 0 rises after 5 s and level 1 after 8 s, then stops
		// because speedlevel 2 is not below the 2 entries.
		if(this.emeraldtime == null || this.emeraldtime == string.Empty || this.emeraldtime.IndexOf(",") < 0)
			return;
		string[] emeraldtimearr = this.emeraldtime.Split(new char[]{','});
		if(this.speedlevel >= emeraldtimearr.Length)
			return;
		this.emeraldinvoketime = float.Parse(emeraldtimearr[this.speedlevel], System.Globalization.CultureInfo.InvariantCulture);
		
		this.baseemeraldtime += Time.deltaTime;
		if(this.baseemeraldtime > this.emeraldinvoketime)
		{
			this.speedlevel += 1;
			this.CalSpeedX();
            this.ChangeSpeedLevelTrail(false);
			this.baseemeraldtime = 0;
		}
    }

    public override void GameEnd()
    {
        base.GameEnd();
        CancelInvoke();
    }

    void OnTriggerEnter(Collider other) {
        // A dead NPC reacts only to objects carrying TraceTarget.
        if(bInDeath && other.gameObject.GetComponent<TraceTarget>() == null)
            return;
        if(other.tag == ObjectName.Tag.Obstacles.ToString()) {
            bool other_bool = true;
            // TraceTarget and FlyBomb obstacles pass false, so RatioJump never dodges them, and
            // the collision always applies.
            if(other.gameObject.GetComponent<TraceTarget>() != null || other.gameObject.GetComponent<FlyBomb>() != null) {
                other_bool = false;
            }
            if(RatioJump(other_bool, true))
                return;
            ColliderWithObstacles(other);
        }
        else if(other.tag == ObjectName.Tag.Negatives.ToString()) {
            if(RatioJump())
                return;
            ColliderWithNegatives(other);
        }
        else if(other.tag == ObjectName.Tag.Portal.ToString()) {
            ColliderWithPortal(other);
        }
    }

    /// <summary>
    /// Returns true when it calls Jump, which tells the trigger handler to skip the collision. Fog
    /// halves the chance, so with "0.3,0.6" an obstacle dodge drops from 0.3 to 0.15.
    /// </summary>
    public bool RatioJump(bool other = true, bool obstacle = false)
    {
        if(avoidobstacleratio == null || avoidobstacleratio == string.Empty)
            return false;
        string[] rangelist = avoidobstacleratio.Split(new char[]{','});
        float rangefrom = float.Parse(rangelist[0], System.Globalization.CultureInfo.InvariantCulture);
        float rangeto = float.Parse(rangelist[0], System.Globalization.CultureInfo.InvariantCulture);
        if(rangelist.Length > 1)
            rangeto = float.Parse(rangelist[1], System.Globalization.CultureInfo.InvariantCulture);

        float ratio = obstacle ? rangefrom : rangeto;

        if(bInFog) {
            ratio = ratio * 1.0f / 2.0f;
        }

        if(Random.Range(0.0f, 1.0f) < ratio && CanJump() && other)
        {
            // Dodging from a double jump adds 50 flybuff, capped at flybuffmax, which can satisfy
            // CanFly's threshold of 30.
            if(jumpstate == 2)
                flybuff = Mathf.Min(flybuff + 50.0f, flybuffmax);
            this.Jump();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Steps up one stage per call: from the ground it jumps, from a first jump it double-jumps at
    /// 0.8 speed, and from a double jump it flies if CanFly allows. An empty jumptime, or an upper
    /// bound of 1000 or more, disables jumping.
    /// </summary>
    public void Jump()
    {
        if(jumptime == string.Empty)
            return;
        string[] arr = jumptime.Split(new char[]{','});
        float val = float.Parse(arr[1], System.Globalization.CultureInfo.InvariantCulture);
        if(val >= 1000)
            return;
        if(!CanJump())
            return;
        if(jumpstate == 0)
        {
            this.speed.y = this.jumpspeed;
            this.jumpstate = 1;
            PlayAnimation(UnitLogic.AnimationType.Jump);
            NotificationCenter.PostNotification(this, "OnJump");
        }
        else if(jumpstate == 1)
        {
            this.speed.y = this.jumpspeed * 0.8f;
            this.jumpstate = 2;
            PlayAnimation(UnitLogic.AnimationType.Jump2nd);
            NotificationCenter.PostNotification(this, "OnJump");
            RemoveElasticState();
        }
        else
        {
            if(!CanFly())
                return;
            PlayAnimation(UnitLogic.AnimationType.Fly);
            bInFly = true;
            this.speed.y = this.flyspeed;
        }
    }

    void JumpAction()
    {
        if(!GameManager.instance.IsPlaying())
            return;
        // The timer is re-registered before the fly checks, so it keeps running even when this
        // firing does nothing.
        CancelInvokeRepeating("JumpAction");
        this.jumpinvoketime = getInvoketime(this.jumptime);
        InvokeRepeating("JumpAction", jumpinvoketime, jumpinvoketime);
        if (bInFly)
            return;
        
        if(CanFly())
        {
            // When flying is possible, only a flyratio fraction of firings starts flight; the rest
            // neither fly nor jump.
            if(Random.Range(0.0f,1.0f) > NPCLogic.flyratio)
                return;
            bInFly = true;
            PlayAnimation(UnitLogic.AnimationType.Fly);
            speed.y = flyspeed;
        }
        else
        {
            Jump();
        }
    }
    
	void RushAction()
	{
        if(!GameManager.instance.IsPlaying())
            return;
        CancelInvokeRepeating("RushAction");
        rushinvoketime = getInvoketime(speeduptime);
        InvokeRepeating("RushAction", rushinvoketime, rushinvoketime);
        // speedbuff is filled to its maximum before SpeedUp is triggered.
        this.speedbuff = this.speedbuffmax;
        SpeedUp();
	}

	void SkillAction()
	{
        if(!GameManager.instance.IsPlaying())
            return;
        CancelInvokeRepeating("SkillAction");
        skillinvoketime = getInvoketime(this.skilltime);
        InvokeRepeating("SkillAction", skillinvoketime, skillinvoketime);
        // At most one skill fires per call: the first in list order that passes all three checks.
        for(int i = 0; i < this.skilllist.Count; i++)
        {
            SkillBase skillitem = skilllist[i];
            if(skillitem.CanFire() && skillitem.CheckCondition() && skillitem.CanFireForNPCAI())
            {                
                this.UseSkill(i);
                break;
            }
        }
	}
	
	void SpiritBallAction()
	{
        if(!GameManager.instance.IsPlaying())
            return;
        // Returning here skips re-registration, so the existing timer keeps firing at its old
        // interval while the NPC is dead.
        if(this.bInDeath)
            return;
        CancelInvokeRepeating("SpiritBallAction");
        spiritballinvoketime = getInvoketime(this.spiritballtime);
        InvokeRepeating("SpiritBallAction", spiritballinvoketime, spiritballinvoketime);
        // The ball is taken from the pool, typed and configured from "type,a,b", applied at once
        // through Hit, and returned to the pool in the same call.
        string[] arr = this.spiritballparam.Split(new char[]{','});
        
        GameObject spiritball = HelperObjectPool.instance.GetObject("SpiritBall");
        BenefitSpiritBall spiritballbenefit = spiritball.GetComponent<BenefitSpiritBall>();
        spiritballbenefit.unit = this;
        spiritballbenefit.sType = (BenefitSpiritBall.SpiritType)(int.Parse(arr[0]));

        spiritballbenefit.SetParamForNPC(float.Parse(arr[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(arr[2], System.Globalization.CultureInfo.InvariantCulture));
        spiritballbenefit.Hit();
        HelperObjectPool.instance.RecycleObject("SpiritBall", spiritball);
	}
    
    void CancelInvokeRepeating(string method) {
        // The IsInvoking check means cancelling a timer that is not running does nothing.
        if(IsInvoking(method))
            CancelInvoke(method);
    }

    public override bool CanFly() {
        // Beyond the base checks, flying needs at least 30 flybuff.
        if(base.CanFly() && flybuff >= 30.0f)
            return true;
        return false;
    }
}
