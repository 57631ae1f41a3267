/*
 * Drives the in-race HUD. Start wires button and press callbacks, caches child widgets and picks
 * the layout for the battle type. The first Update fills the starting labels, and each later
 * Update, while the game is playing, copies player state (coins, HP, distance, speed level, fly
 * and speed buffs) into widgets, slides head icons along the progress bar and fires skills
 * automatically. Skill slots exist only after the first UpdateSkillInfo call fills skilllist and,
 * through initAuto, autoskilllist, so the automatic loops do nothing before then. Other game code
 * reaches this handler through the static instance to set racer lists, show hints, flash the
 * damage overlay and run the end countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHandler : MonoBehaviour {

    /// <summary>
    /// Skill slot objects taken from switchskill's children, in the same order as the skill indices
    /// passed to PlayerLogic.UseSkill. The list stays empty until the first UpdateSkillInfo call.
    /// </summary>
    private List<GameObject> skilllist = new List<GameObject>();
    /// <summary>
    /// Skill indices that the automatic loops try, in this order. setAutolist refills it with 0 to
    /// skilllist.Count-1 each time the auto mode is applied.
    /// </summary>
    private List<int> autoskilllist = new List<int>();

    /// <summary>
    /// Assigned in Start. Callers that use it before Start has run see no handler.
    /// </summary>
    public static UIHandler instance;

    public GameObject speedup;
    public GameObject switchskill;
    public GameObject coin;
    public GameObject skillpoint;
    public UILabel distance;
    public UILabel namelabel;
    public GameObject speedLevel;
    public UILabel playerspeed;
    public UIProgressBar flybuff;
    public UIProgressBar hpbar;
    public UISprite jumpsprite;
    public GameObject torpedoinfo;
    public UISlider distanceIndicator;
    public GameObject SuperSkill;
    public GameObject HPFullScreen;
    public GameObject auto;
    public GameObject timebar;
    /// <summary>
    /// One icon per racer slot. SetPlayerList pairs racer i with icon i and hides the unused icons.
    /// </summary>
    public HeadIconHandler[] headiconlist;
    public UISlider sliderHPBuff;
    /// <summary>
    /// HP fraction before the latest change. hpratio is the fraction after it. sliderHPBuff is
    /// animated from the first toward the second.
    /// </summary>
    private float originslidervalue;
    private float hpratio;
    /// <summary>
    /// Seconds spent in the current buff-slider animation. breduce stays true while that animation
    /// runs.
    /// </summary>
    private float basetime = 0.0f;
    private bool breduce = false;
    /// <summary>
    /// Maps each racer to its head icon. GameEnd sets it to null, and UpdateSkillState and
    /// BreakPrepare check for that.
    /// </summary>
    private Dictionary<UnitLogic, HeadIconHandler> playerlist = new Dictionary<UnitLogic, HeadIconHandler>();
    /// <summary>
    /// Defers InitUIData to the first frame, after Start has cached the labels it writes.
    /// </summary>
    private bool bFirstUpdate = true;

    private UILabel coinlabel;
    private UILabel skillpointlabel;
    private UILabel hplabel;
    private UILabel flybufflabel;
    private UISprite speedlevelsprite;
    private UISprite speedlevelbar;
    /// <summary>
    /// Scale from world x units to the meters shown. Start sets it to 1.
    /// </summary>
    private float ratio;
    private GameObject speedupReady;
    private GameObject speedupPrepare;
    private GameObject speedupForbidden;

    public float screenHPTime = 0.5f;
    private bool bInScreenHP = false;
    /// <summary>
    /// An icon's x is headiconStartX + barDistance * progress, so it runs from -162 at the start to
    /// 356 at the finish.
    /// </summary>
    private float headiconStartX = -162f;
    private float barDistance = 518f;

    public List<string> skillnames = new List<string>();

    /// <summary>
    /// When true, AutoUseSkill may fire any ready skill and the speed-up button is ignored. When
    /// false, only QuanZiDongSkill runs, from index 3 up. initAuto overwrites this starting value
    /// unless the user's level is below 3.
    /// </summary>
    private bool bAuto = true;

    private GameObject leftPlayer;
    private GameObject rightPlayer;

    private GameObject endTimeCountDown;
    /// <summary>
    /// Number currently shown on the end countdown label.
    /// </summary>
    private int countdown;

    private GameObject timeTrailPoint;
    private GameObject pastDistance;

    private UILabel timelabel;
    private UISlider timeslider;

    void Start () {
        instance = this;

        // All buttons share ButtonClick, which tells them apart by GameObject name.
        UIEventListener.Get(auto).onClick = this.ButtonClick;
        UIEventListener.Get(speedup).onClick = this.ButtonClick;
        // Expects switchskill to have at least five children. Each child's name must parse as a
        // slot number in ButtonClick's skill branch.
        for (int i = 0; i < 5; ++i) {
            GameObject gobutton = switchskill.transform.GetChild(i).gameObject;
            UIEventListener.Get(gobutton).onClick = this.ButtonClick;
        }

        GameObject gopause = GameObjectVisitor.FindChild(this.gameObject, "Pause");
        // Pause is hidden while IsInFTUE is true and in RTPVP battles. A hidden Pause gets no
        // click handler.
        gopause.SetActive(!UserData.instance.IsInFTUE() && UserData.instance.battletype != UserData.BattleType.RTPVP);
        if (gopause.activeSelf)
        {
            UIEventListener.Get(gopause).onClick = this.ButtonClick;
        }
        // The Ping widget is kept only in RTPVP.
        if (UserData.instance.battletype != UserData.BattleType.RTPVP)
        {
            GameObject goPing = GameObjectVisitor.FindChild(this.gameObject, "Ping");
            goPing.SetActive(false);
        }

        // Uses onPress rather than onClick so that both press and release reach OnPressItem, for
        // jump and fly-finish.
        UIEventListener.Get(jumpsprite.gameObject).onPress = this.OnPressItem;

        namelabel.text = UserData.instance.nickname;

        coinlabel = GameObjectVisitor.FindChild(coin, "CoinLabel").GetComponent<UILabel>();
        skillpointlabel = GameObjectVisitor.FindChild(skillpoint, "SkillpointLabel").GetComponent<UILabel>();
        hplabel = GameObjectVisitor.FindChild(hpbar.gameObject, "Label").GetComponent<UILabel>();
        flybufflabel = GameObjectVisitor.FindChild(flybuff.gameObject, "Label").GetComponent<UILabel>();

        speedlevelsprite = GameObjectVisitor.FindChild(speedLevel, "speednumber").GetComponent<UISprite>();
        speedlevelbar = GameObjectVisitor.FindChild(speedLevel, "SpeedLevelBar").GetComponent<UISprite>();

        ratio = 1;
        speedupReady = GameObjectVisitor.FindChild(speedup, "Ready");
        speedupPrepare = GameObjectVisitor.FindChild(speedup, "Prepare");
        speedupForbidden = GameObjectVisitor.FindChild(speedup, "forbiden");

        // Calls Reset on every SkillCoolDown under the HUD, including inactive ones never listed
        // in skilllist.
        Reset();
        // Ladder hides the distance label and head icons and adds both the checkpoint markers and
        // the travelled-distance label. TimeTrail adds only the markers. Zombie keeps the timebar
        // without markers. Every other type hides the timebar.
        if (UserData.instance.battletype == UserData.BattleType.Ladder)
        {
            distance.gameObject.SetActive(false);
            GameObjectVisitor.FindChild(this.gameObject, "HeadIcons").SetActive(false);
            this.addTimeIndicator();
            this.addDistanceIndicator();
        }
        else if (UserData.instance.battletype == UserData.BattleType.TimeTrail)
        {
            this.addTimeIndicator();
        }
        else if (UserData.instance.battletype == UserData.BattleType.Zombie)
        {
        }
        else
        {
            timebar.SetActive(false);
        }

        // The neighbour panels stay hidden until updateNPCDistance finds a racer ahead or behind.
        leftPlayer = GameObjectVisitor.FindChild(this.gameObject, "LeftPlayer");
        rightPlayer = GameObjectVisitor.FindChild(this.gameObject, "RightPlayer");
        leftPlayer.SetActive(false);
        rightPlayer.SetActive(false);

        timelabel = GameObjectVisitor.FindChild(timebar, "TimeLabel").GetComponent<UILabel>();
        timeslider = timebar.GetComponent<UISlider>();
        // The time label's colour tween stays off until updateGameTime turns it on in the last
        // five seconds.
        TweenColor tweencolor = timelabel.GetComponent<TweenColor>();
        tweencolor.enabled = false;

        GameObject govip = GameObjectVisitor.FindChild(this.gameObject, "Vip");
        // The VIP badge is shown only from level 1. Level 3, for example, uses the sprite "vip3".
        if (UserData.instance.viplevel < 1)
        {
            govip.SetActive(false);
        }
        else
        {
            govip.GetComponent<UISprite>().spriteName = "vip" + UserData.instance.viplevel;
        }
	}

    void Update()
    {
        // Runs once. InitUIData reads PlayerLogic.instance and the level config, which may not be
        // ready during Start.
        if (bFirstUpdate)
        {
            bFirstUpdate = false;
            this.InitUIData();
        }

        // Escape or back pauses the game unless IsInFTUE is true or the SimulatedMousePanel is
        // open.
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK)) 
        {
            if (UserData.instance.IsInFTUE())
            {
                return;
            }
            
            if (!UIManager.instance.SimulatedMousePanel.activeSelf)
            {
                GameManager.instance.PauseGame();
                SoundManager.Instance.PlayFX_pause();
            }
        }

        // The timers are refreshed before the IsPlaying check, so they keep updating while the
        // game is paused or finished.
        if (UserData.instance.battletype == UserData.BattleType.TimeTrail || UserData.instance.battletype == UserData.BattleType.Ladder)
        {
            this.updateGameTime();
            this.updateTimetrailPoint();
            this.updatePastDistance();
        }
        else if (UserData.instance.battletype == UserData.BattleType.Zombie)
        {
            this.updateGameTime();
        }

        GameManager gm = GameManager.instance;

        if (!gm.IsPlaying())
        {
            return;
        }

        this.coinlabel.text = gm.Coins().ToString();
        this.skillpointlabel.text = gm.Skillpoints().ToString();

        PlayerLogic player = PlayerLogic.instance;
        // On any HP change, the main bar jumps at once to the new fraction and the buff slider
        // starts following from the old one.
        if (player.HPValue() != this.hpbar.value)
        {
            originslidervalue = this.hpbar.value;
            hpratio = player.HPValue();
            breduce = true;
            this.hpbar.value = player.HPValue();
            //0.4秒之内显示buff血条进行缩小
        }
        int showhp = (int)Mathf.Max(0.0f, player.HP());
        this.hplabel.text = showhp.ToString();

        // Example: for HP going from 1.0 to 0.6, the slider moves by -0.4 per second for 0.4 s,
        // about -0.16 in total, then snaps to 0.6. A second change during the animation does not
        // restart basetime, so the snap comes 0.4 s after the first change.
        if (breduce)
        {
            basetime += Time.deltaTime;
            if (basetime > 0.4f)
            {
                basetime = 0f;
                sliderHPBuff.value = hpratio;
                breduce = false;
            }
            else
            {
                sliderHPBuff.value += (hpratio - originslidervalue) * Time.deltaTime;
            }
        }

        // Remaining distance is (level distance - player x) * ratio, clamped at 0 and truncated.
        // For a 1000 level with x at 250.7, that is 749.3, shown as "749M".
        float leveldistance = GameManager.instance.GetLevelConfig().distance;
        this.distance.text = ((int)Mathf.Max(0f, (leveldistance - player.gameObject.transform.position.x) * this.ratio)).ToString() + "M";
        // The level is capped at 5, so the sprite name never goes past number_speedlevel_5.
        int speedlevel = Mathf.Min(player.GetSpeedLevel(), 5);
        speedlevelsprite.spriteName = "number_speedlevel_" + speedlevel;
        speedlevelbar.fillAmount = player.GetEmeraldRatio();

        this.flybuff.value = player.flybuff / player.flybuffmax;
        int showflybuff = (int)player.flybuff;
        this.flybufflabel.text = showflybuff.ToString();

        // The speed-up button has three exclusive looks: forbidden, ready when the speed buff is
        // full, and preparing while it fills.
        if (player.ForbiddenRush())
        {
            speedupForbidden.SetActive(true);
            speedupReady.SetActive(false);
            speedupPrepare.SetActive(false);
        }
        else
        {
            speedupForbidden.SetActive(false);
            float ratio = player.speedbuff / player.speedbuffmax;

            // The activeSelf check makes the ready switch, and the world-1 sprint hint, happen
            // only on the frame the buff first becomes full, not every frame after.
            if (ratio >= 1.0d && !speedupReady.activeSelf)
            {
                speedupReady.SetActive(true);
                speedupPrepare.SetActive(false);

                if (UserData.instance.currentworld == 1)
                {
                    ShowSprintHint();
                }
            }
            else if (ratio < 1.0d)
            {
                speedupReady.SetActive(false);
                speedupPrepare.SetActive(true);

                RemoveSprintHint();
            }

            // The preparing ring fills by the buff ratio, clamped to 0..1. A ratio of 0.25 fills a
            // quarter.
            speedupPrepare.GetComponent<UISprite>().fillAmount = Mathf.Clamp(ratio, 0f, 1f);
        }

        // Progress is x / level distance, capped at 1. For x = 500 on a 1000 level, ratio is 0.5
        // and the icon sits at -162 + 259 = 97. The local player's ratio also drives
        // distanceIndicator.
        foreach (KeyValuePair<UnitLogic, HeadIconHandler> kvp in this.playerlist)
        {
            UnitLogic unitlogic = kvp.Key;
            HeadIconHandler hiconhandler = kvp.Value;

            float ratio = Mathf.Min(unitlogic.gameObject.transform.position.x / leveldistance, 1f);
            float localpos = headiconStartX + this.barDistance * ratio;

            float y_localpos = hiconhandler.gameObject.transform.localPosition.y;
            hiconhandler.gameObject.transform.localPosition = new Vector3(localpos, y_localpos, 0f);

            if (unitlogic is PlayerLogic)
            {
                this.distanceIndicator.value = ratio;
            }

            hiconhandler.SetHPValue(unitlogic.HPValue());
        }

        // The jump button shows the fly sprite whenever the player can fly.
        if (PlayerLogic.instance.CanFly())
        {
            jumpsprite.spriteName = "btn_fly";
        }
        else {
            jumpsprite.spriteName = "btn_jump";
        }

        // The neighbour panels are filled only when more than one head icon slot exists. The next
        // racer goes into leftPlayer and the previous one into rightPlayer.
        if (headiconlist.Length > 1)
        {
            UnitLogic unitlogic;
            string distance;
            gm.GetNextPlayerPos(PlayerLogic.instance, out unitlogic, out distance);
            this.updateNPCDistance(leftPlayer, unitlogic, distance);

            gm.GetPrePlayerPos(PlayerLogic.instance, out unitlogic, out distance);
            this.updateNPCDistance(rightPlayer, unitlogic, distance);
        }

        // Shows speed x, speedupratio, speeddownratio and accelerate to one decimal. With the
        // "#.#" format, a value of 0 prints as an empty string.
        this.playerspeed.text = player.GetSpeed().x.ToString("#.#") + "," + player.speedupratio.ToString("#.#") + "," + player.speeddownratio.ToString("#.#") + "," + player.accelerate.ToString("#.#");

        ShortcutsHelper.instance.UpdateInputMessage();

        // bAuto does not change between these two checks, so exactly one automatic loop runs per
        // frame.
        if (bAuto)
        {
            this.AutoUseSkill();
        }

        if (!bAuto)
        {
            this.QuanZiDongSkill();
        }
    }

    private void addDistanceIndicator()
    {
        // Adds the travelled-distance label, anchored to the HUD. updatePastDistance keeps its
        // text current.
        this.pastDistance = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/PastDistance"));
        pastDistance.name = "PastDistance";
        GameObject_Hierarchy.ChangeParent(this.pastDistance, this.gameObject, false);
        this.pastDistance.transform.localScale = Vector3.one;
        this.pastDistance.GetComponent<UIAnchor>().container = this.gameObject;
    }

    private void addTimeIndicator()
    {
        // Places one marker per checkpoint distance on distanceIndicator's bar, with the bar
        // centred on 0. For a 400-wide bar, distance 250 on a 1000 level gives ratio 0.25 and x =
        // -100.
        List<float> timedistance = BattleTimeTrail.instance.GetTimeDistanceList();
        int barwidth = MonoBehaviourVisitor.FindChild(distanceIndicator, "bar").GetComponent<UISprite>().width;
        foreach (float distance in timedistance)
        {
            float ratio = distance / GameManager.instance.GetLevelConfig().distance;
            float xlocalpos = barwidth * (ratio - 0.5f);
            GameObject go = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/TimeIndicator"));
            GameObject_Hierarchy.ChangeParent(go, distanceIndicator.gameObject, false);
            go.transform.localPosition = new Vector3(xlocalpos, -17, 0);
            go.transform.localScale = Vector3.one;
        }

        // Adds the label that shows the distance to the next checkpoint. updateTimetrailPoint
        // refreshes it and destroys it after the last round.
        this.timeTrailPoint = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/TimeTrailPoint"));
        this.timeTrailPoint.name = "TimeTrailPoint";
        GameObject_Hierarchy.ChangeParent(this.timeTrailPoint, this.gameObject, false);
        this.timeTrailPoint.transform.localScale = Vector3.one;
        this.timeTrailPoint.GetComponent<UIAnchor>().container = this.gameObject;
    }

    private void updateNPCDistance(GameObject container, UnitLogic unitlogic, string distance)
    {
        // These battle types hide the neighbour panels' updates altogether, so the panels keep
        // whatever state Start gave them.
        if (UserData.instance.battletype == UserData.BattleType.TimeTrail || UserData.instance.battletype == UserData.BattleType.Ladder)
        {
            return;
        }

        // Hides the panel when there is no racer on that side, or once the local player has
        // reached the end.
        if ((unitlogic == null) || GameManager.instance.IsArriveEnd(PlayerLogic.instance))
        {
            container.SetActive(false);
        }
        else
        {
            container.SetActive(true);
            GameObjectVisitor.FindChild(container, "DistanceLabel").GetComponent<UILabel>().text = distance;
            GameObjectVisitor.FindChild(container, "NameLabel").GetComponent<UILabel>().text = unitlogic.name;
            // The portrait comes from "head_" followed by the racer's characteranimation value.
            container.GetComponent<UISprite>().spriteName = "head_" + unitlogic.characteranimation;
        }
    }

    private void updatePastDistance()
    {
        if (this.pastDistance == null)
        {
            return;
        }

        float distance = PlayerLogic.instance.gameObject.transform.position.x;
        // Rounds down to a multiple of 10, so 237.9 shows as "230M".
        int showdistance = (int)(distance / 10) * 10;
        GameObjectVisitor.FindChild(this.pastDistance, "DistanceLabel").GetComponent<UILabel>().text = showdistance.ToString() + "M";
    }

    private void updateTimetrailPoint()
    {
        if (this.timeTrailPoint == null)
        {
            return;
        }

        List<float> timedistance = BattleTimeTrail.instance.GetTimeDistanceList();
        int index = BattleTimeTrail.instance.GetTimeTrailRound();
        // Once the round index passes the last checkpoint, the label is destroyed and the null
        // field stops further updates.
        if (index >= timedistance.Count)
        {
            GameObject.Destroy(this.timeTrailPoint);
            this.timeTrailPoint = null;
            return;
        }
        // Distance left to the current checkpoint, clamped at 0 once the player is past it.
        float distance = Mathf.Max(0f, timedistance[index] - PlayerLogic.instance.gameObject.transform.position.x);
        int showdistance = (int)(distance / 10) * 10;
        GameObjectVisitor.FindChild(this.timeTrailPoint, "DistanceLabel").GetComponent<UILabel>().text = showdistance.ToString() + "M";
    }

    private void updateGameTime()
    {
        // Time comes from BattleTimeTrail by default. In Zombie battles it is replaced by
        // BattleZombie's per-player values.
        float lefttime = BattleTimeTrail.instance.GetLeftTime();
        float ratio = BattleTimeTrail.instance.GetLeftTimeRatio();
        if (UserData.instance.battletype == UserData.BattleType.Zombie)
        {
            lefttime = BattleZombie.instance.GetLeftTime(PlayerLogic.instance);
            ratio = BattleZombie.instance.GetLeftTimeRatio(PlayerLogic.instance);
        }

        this.timeslider.value = ratio;
        this.timelabel.text = this.formatTimeString(lefttime);

        TweenColor tweencolor = timelabel.GetComponent<TweenColor>();
        // The warning tween starts once when time drops to 5 s or below. If time rises above 5 s
        // again, the tween stops and the label returns to white.
        if (lefttime <= 5.0f && !tweencolor.enabled)
        {
            tweencolor.enabled = true;
            tweencolor.ResetToBeginning();
            tweencolor.PlayForward();
        }
        else if (lefttime > 5.0f && tweencolor.enabled)
        {
            tweencolor.enabled = false;
            timelabel.color = Color.white;
        }
    }

    /// <summary>
    /// Formats time as minutes:seconds:tenths. For 75.36, minute is 1, second is 15 and tick is 3,
    /// giving "01:15:3". Tenths are a single digit and are not padded.
    /// </summary>
    private string formatTimeString(float time)
    {
        int minute = (int)(time / 60.0f);
        int second = (int)(time - minute * 60);
        int tick = (int)((time - minute * 60 - second) * 10);
        string minutestr = minute >= 10 ? minute.ToString() : "0" + minute.ToString();
        string secondstr = second >= 10 ? second.ToString() : "0" + second.ToString();
        string tickstr = tick.ToString();
        return minutestr + ":" + secondstr + ":" + tickstr;
    }

    private void InitUIData()
    {
        PlayerLogic player = PlayerLogic.instance;
        // The starting distance here is not clamped at 0, unlike the per-frame update.
        this.hplabel.text = player.HP().ToString();
        float leveldistance = GameManager.instance.GetLevelConfig().distance;
        this.distance.text = ((int)((leveldistance - player.gameObject.transform.position.x) * ratio)).ToString() + "M";
        this.flybufflabel.text = "0";
        GameObject gocharacterheadicon = GameObjectVisitor.FindChild(this.gameObject, "CharacterHeadIcon");
        GameObject goheadicon = GameObjectVisitor.FindChild(gocharacterheadicon, "Headicon");
        // The portrait is the headicon of the card config for the card at curcardindex in the
        // user's card list.
        goheadicon.GetComponent<UISprite>().spriteName = ConfigManager.instance.GetCardConfigByID(UserData.instance.cardlist[UserData.instance.curcardindex]).headicon;
    }

    /// <summary>
    /// Uses ForbiddenSpeedup as its gate. This is a separate check from the ForbiddenRush call that
    /// picks the button's look in Update.
    /// </summary>
    public void AutoUseRush()
    {
        if (PlayerLogic.instance.ForbiddenSpeedup())
        {
            return;
        }

        SoundManager.Instance.PlayFX_speedup();
        PlayerLogic.instance.SpeedUp();

        TweenScale tween = speedup.GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.enabled = true;
        tween.PlayForward();
    }

    private void AutoUseSkill()
    {
        // Tries skills in list order. The first one that fires ends the loop, so at most one skill
        // fires per frame and lower indices win.
        for (int i = 0; i < autoskilllist.Count; ++i)
        {
            if (UserSkill(autoskilllist[i]))
            {
                break;
            }
        }
    }

    private void QuanZiDongSkill()
    {
        // Same as AutoUseSkill but starts at index 3, leaving slots 0 to 2 to the player. With
        // four or fewer skills it can fire at most index 3, or nothing.
        for (int i = 3; i < autoskilllist.Count; ++i)
        {
            if (QunZiDongShiFa(autoskilllist[i]))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Takes a 1-based slot. Slot 1 maps to child 0 and UseSkill(0). It does not check IsPlaying.
    /// </summary>
    public void shouDongShiFa(int _index)
    {
        int index = _index;
        GameObject go = switchskill.transform.GetChild(index - 1).gameObject;
        SkillCoolDown skill = go.GetComponent<SkillCoolDown>();
        if (!skill.IsAvailable())
            return;
        skill.Reset();

        PlayerLogic.instance.UseSkill(index - 1);

        TweenScale tween = switchskill.transform.GetChild(index - 1).gameObject.GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.enabled = true;
        tween.PlayForward();
    }

    /// <summary>
    /// Returns true only when the skill was used, which stops the caller's loop. In auto mode the
    /// skill must also pass CanFireForAutoSkillAI.
    /// </summary>
    public bool UserSkill(int index)
    {
        GameObject go = skilllist[index];
        SkillCoolDown skill = go.GetComponent<SkillCoolDown>();

        if (!skill.IsAvailable())
            return false;

        if (this.bAuto)
        {
            if (!skill.skill.CanFireForAutoSkillAI())
                return false;
        }

        skill.Reset();

        PlayerLogic.instance.UseSkill(index);
        return true;
    }

    /// <summary>
    /// Like UserSkill, but CanFireForAutoSkillAI is always required, whatever bAuto is.
    /// </summary>
    public bool QunZiDongShiFa(int index)
    {
        GameObject go = skilllist[index];
        SkillCoolDown skill = go.GetComponent<SkillCoolDown>();

        if (!skill.IsAvailable())
            return false;

        if (!skill.skill.CanFireForAutoSkillAI())
            return false;

        skill.Reset();

        PlayerLogic.instance.UseSkill(index);
        return true;
    }

    public void Reset()
    {
        SkillCoolDown[] sc = this.gameObject.GetComponentsInChildren<SkillCoolDown>();
        for (int i = 0; i < sc.Length; ++i)
        {
            sc[i].Reset();
        }
    }

    public void GameEnd()
    {
        // After this, playerlist is null: UpdateSkillState and BreakPrepare return early.
        this.playerlist.Clear();
        this.playerlist = null;
    }

    public void OnPressItem(GameObject go, bool bPress)
    {
        // Input is ignored when not playing or while the player has the DragonFly state.
        if (!GameManager.instance.IsPlaying())
        {
            return;
        }

        if (PlayerLogic.instance.HasState(UnitStateFactory.UnitStateID.DragonFly) != null)
        {
            return;
        }

        // Press jumps and marks the button held. Release ends flying and clears the flag. The
        // button tween plays forward on press and in reverse on release.
        if (bPress)
        {
            PlayerLogic.instance.Jump();
            PlayerLogic.instance.SetJumpPress(true);

            TweenScale tween = go.GetComponent<TweenScale>();
            tween.ResetToBeginning();
            tween.enabled = true;
            tween.PlayForward();
        }
        else
        {
            PlayerLogic.instance.FlyFinish();
            PlayerLogic.instance.SetJumpPress(false);

            TweenScale tween = go.GetComponent<TweenScale>();
            tween.ResetToBeginning();
            tween.enabled = true;
            tween.PlayReverse();
        }
    }

    private void initAuto()
    {
        // Below level 3 the auto button is hidden and bAuto keeps its starting value of true, so
        // AutoUseSkill runs.
        if (UserData.instance.level < 3)
        {
            auto.SetActive(false);
            return;
        }

        // With no saved setting, auto starts off. The saved value is bool.ToString output ("True"
        // or "False"), which bool.Parse reads back.
        if (!PlayerPrefs.HasKey("GameAutoSkill"))
        {
            bAuto = false;
        }
        else
        {
            bAuto = bool.Parse(PlayerPrefs.GetString("GameAutoSkill"));
        }
        this.onAutoHandler();

        this.ShowAutoArrowHint();
    }

    /// <summary>
    /// Rebuilds the skill list in both modes. It shows the "auto" child when auto is off and
    /// "cancel" when it is on, then saves the mode for later runs.
    /// </summary>
    private void onAutoHandler()
    {
        if (!bAuto)
        {
            this.setAutolist();

            GameObjectVisitor.FindChild(auto, "auto").SetActive(true);
            GameObjectVisitor.FindChild(auto, "cancel").SetActive(false);
        }
        else
        {
            this.setAutolist();

            GameObjectVisitor.FindChild(auto, "auto").SetActive(false);
            GameObjectVisitor.FindChild(auto, "cancel").SetActive(true);
        }

        PlayerPrefs.SetString("GameAutoSkill", bAuto.ToString());
    }

    private void setAutolist()
    {
        // With five skills, for example, the list becomes 0,1,2,3,4.
        autoskilllist.Clear();
        int count = skilllist.Count;
        for (int i = 0; i < count; ++i)
        {
            autoskilllist.Add(i);
        }
    }

    private void ButtonClick(GameObject button)
    {
        // Every button is ignored when the game is not playing.
        if (!GameManager.instance.IsPlaying())
        {
            return;
        }

        if (button.name == "SpeedUp")
        {
            // In auto mode the speed-up button does nothing.
            if (!bAuto)
            {
                this.AutoUseRush();
            }
        }
        else if (button.name == "Pause")
        {
            GameManager.instance.PauseGame();
            SoundManager.Instance.PlayFX_pause();
        }
        else if (button.name == "AutoButton")
        {
            bAuto = !bAuto;
            this.onAutoHandler();

            //remove arrow hint
            this.RemoveAutoArrowHint();
        }
        else
        {
            // Any other button is treated as a skill slot. The characters after the first five are
            // parsed as a 1-based slot, so a five-character prefix followed by "3" uses skill 2. A
            // name without a number there makes int.Parse throw.
            int index = int.Parse(button.name.Substring(5));
            
            SkillCoolDown skill = button.GetComponent<SkillCoolDown>();
            if (!skill.IsAvailable())
                return;
            skill.Reset();

            PlayerLogic.instance.UseSkill(index - 1);

            TweenScale tween = button.GetComponent<TweenScale>();
            tween.ResetToBeginning();
            tween.enabled = true;
            tween.PlayForward();
        }
    }

    /// <summary>
    /// Same toggle as the AutoButton click, but it skips the IsPlaying check.
    /// </summary>
    public void setBAute()
    {
        bAuto = !bAuto;
        this.onAutoHandler();

        //remove arrow hint
        this.RemoveAutoArrowHint();
    }

    public void ShowTorpedoinfo(float ypos)
    {
        torpedoinfo.SetActive(true);
        // Converts the world y offset from the camera into UI units at 320/34 per unit. An offset
        // of 3.4, for example, gives 32. The info hides again after 1 second.
        float localpos = (ypos - Camera.main.transform.position.y) * 320f / 34f;
        torpedoinfo.transform.localPosition = new Vector3(torpedoinfo.transform.localPosition.x, localpos, 0);
        torpedoinfo.SetActive(true);
        DelayExecute.Perform(1.0f, ()=> {
            torpedoinfo.SetActive(false);
        });
    }

    #region
    /// <summary>
    /// unitlist must not be longer than headiconlist. Dictionary.Add throws if a unit is already in
    /// playerlist, so call this once per race.
    /// </summary>
    public void SetPlayerList(List<UnitLogic> unitlist)
    {
        int i = 0;
        for (; i < unitlist.Count; ++i)
        {
            UnitLogic unit = unitlist[i];

            playerlist.Add(unit, this.headiconlist[i]);
            if (unit is PlayerLogic)
            {
                this.headiconlist[i].SetPlayer(true);
            }
            else
            {
                this.headiconlist[i].SetPlayer(false);
            }

            float y_localpos = this.headiconlist[i].gameObject.transform.localPosition.y;
            this.headiconlist[i].gameObject.transform.localPosition = new Vector3(this.headiconStartX, y_localpos, 0f);
        }

        for (int j = i; j < this.headiconlist.Length; ++j)
        {
            this.headiconlist[j].gameObject.SetActive(false);
        }

        // Hides the coin, skill point and speed level panels that the level's benefit type does
        // not use. The two skill-only layouts move the skill point panel's anchor to x = -360.
        PELVELIALevelConfig levelconfig = GameManager.instance.GetLevelConfig();
        switch (levelconfig.benifittype)
        {
            case PELVELIALevelConfig.Benifittype.None:
                {
                    coin.SetActive(false);
                    skillpoint.SetActive(false);
                    speedLevel.SetActive(false);
                }
                break;
            case PELVELIALevelConfig.Benifittype.Coin:
                {
                    skillpoint.SetActive(false);
                    speedLevel.SetActive(false);
                }
                break;
            case PELVELIALevelConfig.Benifittype.Skill:
                {
                    coin.SetActive(false);
                    speedLevel.SetActive(false);
                    skillpoint.GetComponent<UIAnchor>().pixelOffset.x = -360f;
                }
                break;
            case PELVELIALevelConfig.Benifittype.Gem:
                {
                    coin.SetActive(false);
                    skillpoint.SetActive(false);
                }
                break;
            case PELVELIALevelConfig.Benifittype.CoinAndSkill:
                {
                    speedLevel.SetActive(false);
                }
                break;
            case PELVELIALevelConfig.Benifittype.CoinAndGem:
                {
                    skillpoint.SetActive(false);
                }
                break;
            case PELVELIALevelConfig.Benifittype.SkillAndGem:
                {
                    coin.SetActive(false);
                    skillpoint.GetComponent<UIAnchor>().pixelOffset.x = -360f;
                }
                break;
        }
    }

    public void UpdateSkillInfo(int index, SkillBase skill)
    {
        // The first call builds skilllist from the first GetSkillCount children and sets up auto
        // mode. Every index passed in must be below that count.
        if (skilllist.Count == 0)
        {
            int count = PlayerLogic.instance.GetSkillCount();
            for (int i = 0; i < count; ++i)
            {
                GameObject sc = switchskill.transform.GetChild(i).gameObject;
                skilllist.Add(sc);
            }
            this.initAuto();
        }

        SkillCoolDown sc2 = skilllist[index].GetComponent<SkillCoolDown>();
        sc2.SetSkill(skill);
        sc2.Reset();
    }

    public void UpdateSkillState(UnitLogic player, float preparetime, string iconname)
    {
        if (playerlist == null)
        {
            return;
        }
        // The indexer throws if player has no head icon. BreakPrepare checks ContainsKey for this
        // case.
        HeadIconHandler icon = this.playerlist[player];
        icon.SkillPrepare(iconname, preparetime);
    }

    public void BreakPrepare(UnitLogic player)
    {
        if (playerlist == null)
        {
            return;
        }

        if (!playerlist.ContainsKey(player))
        {
            return;
        }

        HeadIconHandler icon = playerlist[player];
        icon.ResetIcon();
    }

    public void PlayScreenHPEffect()
    {
        // A hit during the effect only restarts the screenHPTime timer, extending the overlay
        // without replaying the fade. The first hit also shows it and plays the fade.
        if (bInScreenHP)
        {
            if (IsInvoking("endAction"))
            {
                CancelInvoke("endAction");
            }
            Invoke("endAction", screenHPTime);
        }
        else
        {
            this.HPFullScreen.SetActive(true);
            TweenAlpha tweenAlpha = HPFullScreen.GetComponent<TweenAlpha>();
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
            bInScreenHP = true;

            if (IsInvoking("endAction"))
            {
                CancelInvoke("endAction");
            }
            Invoke("endAction", screenHPTime);
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the timer in PlayScreenHPEffect.
    /// </summary>
    private void endAction()
    {
        this.HPFullScreen.SetActive(false);
        bInScreenHP = false;
    }

    public void ShowPredSkillName(string sname, float cdtime = 1.5f)
    {
        // A name already in skillnames shows no new label. Each label gets its skill name and
        // cdtime from this call.
        if (!skillnames.Contains(sname))
        {
            UIHandler.instance.skillnames.Add(sname);
            GameObject go = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/SkillPrepareLabel"));
            go.name = "SkillPrepareLabel";
            GameObject_Hierarchy.ChangeParent(go, this.gameObject, false);
            go.transform.localScale = Vector3.one;
            SkillPrePareLabel label = go.GetComponent<SkillPrePareLabel>();
            label.curskill = sname;
            label.cdtime = cdtime;
        }
    }

    /// <summary>
    /// Returns the local position of the first slot with this skill id that can fire, or
    /// Vector3.zero if none can. A slot placed exactly at the origin is treated the same as no
    /// slot.
    /// </summary>
    private Vector3 getSkillHintPos(int skillid)
    {
        int count = skilllist.Count;
        for (int i = 0; i < count; ++i)
        {
            SkillCoolDown ss = skilllist[i].GetComponent<SkillCoolDown>();
            if (ss.skill.skillid == skillid && ss.skill.CanFire())
            {
                return ss.gameObject.transform.localPosition;
            }
        }
        return Vector3.zero;
    }

    public void ShowSkillHint(int skillid)
    {
        Vector3 pos = this.getSkillHintPos(skillid);
        if (pos == Vector3.zero)
        {
            return;
        }

        // Reuses the existing hint for this skill id. A running tween is not restarted. A new hint
        // is placed at the slot position offset by switchskill's position.
        GameObject go = GameObjectVisitor.FindChild(this.gameObject, "SkillHint_" + skillid);
        if (go != null)
        {
            go.SetActive(true);

            TweenScale tween = go.GetComponent<TweenScale>();
            if (tween.enabled)
            {
                return;
            }
            else
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
        else
        {
            go = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/SkillHint"));
            go.name = "SkillHint_" + skillid;
            GameObject_Hierarchy.ChangeParent(go, this.gameObject, false);
            go.transform.localPosition = pos + this.switchskill.transform.localPosition;
        }
    }

    public void ShowSkillArrowHint(int skillid, Vector3 pos)
    {
        // Arrow hints stop once levelprogress has five or more entries.
        if (UserData.instance.levelprogress.Length >= 5)
        {
            return;
        }

        // Named without an underscore, unlike "SkillHint_", so RemoveSkillHint does not find arrow
        // hints.
        GameObject go = GameObjectVisitor.FindChild(this.gameObject, "SkillArrowHint" + skillid);
        if (go != null)
        {
            go.SetActive(true);
        }
        else
        {
            go = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/SkillArrowHint"));
            go.name = "SkillArrowHint" + skillid;
            GameObject_Hierarchy.ChangeParent(go, this.gameObject, false);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = pos + switchskill.transform.localPosition;
        }
    }

    public void RemoveSkillHint(int skillid)
    {
        GameObject go = GameObjectVisitor.FindChild(this.gameObject, "SkillHint_" + skillid);
        if (go != null)
        {
            go.SetActive(false);
        }
    }

    public void ShowSprintHint()
    {
        // Same reuse-or-create pattern as ShowSkillHint, placed on the speed-up button.
        GameObject go = GameObjectVisitor.FindChild(this.gameObject, "SprintHint");
        if (go != null)
        {
            go.SetActive(true);

            TweenScale tween = go.GetComponent<TweenScale>();
            if (tween.enabled)
            {
                return;
            }
            else
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
        else
        {
            go = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/SkillHint"));
            go.name = "SprintHint";
            GameObject_Hierarchy.ChangeParent(go, this.gameObject, false);
            go.transform.localPosition = speedup.transform.localPosition;
        }
    }

    public void ShowSprintArrowHint()
    {
        if (UserData.instance.levelprogress.Length >= 5)
        {
            return;
        }

        GameObject go = GameObjectVisitor.FindChild(this.gameObject, "SprintArrowHint");
        if (go != null)
        {
            go.SetActive(true);
        }
        else
        {
            go = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/SkillArrowHint"));
            go.name = "SprintArrowHint";
            GameObject_Hierarchy.ChangeParent(go, this.gameObject, false);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = speedup.transform.localPosition;
            // The shared arrow prefab is rotated -90 degrees and its tween runs from x -300 to
            // -200.
            TweenPosition tp = go.GetComponentInChildren<TweenPosition>();
            tp.from = new Vector3(-300, 0, 0);
            tp.to = new Vector3(-200, 0, 0);
            tp.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
        }
    }

    public void RemoveSprintHint()
    {
        GameObject go = GameObjectVisitor.FindChild(this.gameObject, "SprintHint");
        // Hides only, so ShowSprintHint can reactivate the same object.
        if (go != null && go.activeSelf)
        {
            go.SetActive(false);
        }
    }

    public void UpdateNetWorkPlayerList(List<UnitLogic> unitlist)
    {
        int i = 0;
        for (; i < unitlist.Count; ++i)
        {
            UnitLogic unit = unitlist[i];

            // The indexer overwrites instead of throwing, so repeated calls are allowed. Units
            // missing from the new list stay in playerlist.
            playerlist[unit] = this.headiconlist[i];
            if (unit is PlayerLogic)
            {
                this.headiconlist[i].SetPlayer(true);
            }
            else
            {
                this.headiconlist[i].SetPlayer(false);
            }

            float y_localpos = this.headiconlist[i].gameObject.transform.localPosition.y;
            // Reactivates icons that an earlier, shorter list had hidden.
            this.headiconlist[i].gameObject.SetActive(true);
            this.headiconlist[i].gameObject.transform.localPosition = new Vector3(this.headiconStartX, y_localpos, 0f);
        }

        for (int j = i; j < this.headiconlist.Length; ++j)
        {
            this.headiconlist[j].gameObject.SetActive(false);
        }
    }

    public void AddEndTimeCountDown(int countdown)
    {
        // Only the first call starts a countdown. Later calls are ignored until
        // RemoveEndTimeCountDown runs.
        if (this.endTimeCountDown == null)
        {
            this.countdown = countdown;
            this.endTimeCountDown = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/EndTimeCountDown"));
            GameObject_Hierarchy.ChangeParent(endTimeCountDown, this.gameObject, false);
            endTimeCountDown.GetComponent<UILabel>().text = countdown.ToString();

            // Ticks once per second, starting one second after the label appears.
            this.InvokeRepeating("UpdateTimeCountDown", 1f, 1f);
        }
    }

    private void UpdateTimeCountDown()
    {
        if (this.endTimeCountDown == null)
        {
            return;
        }

        if (!GameManager.instance.IsPlaying())
        {
            return;
        }

        // Starting from 9, the ticks show 8 down to 0 and the next tick removes the label. Ticks
        // while not playing are skipped without counting.
        if (this.countdown < 1)
        {
            this.RemoveEndTimeCountDown();
            return;
        }

        TweenScale tween = this.endTimeCountDown.GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.PlayForward();
        this.countdown--;
        UILabel label = endTimeCountDown.GetComponent<UILabel>();
        label.text = this.countdown.ToString();
    }

    public void RemoveEndTimeCountDown()
    {
        if (this.endTimeCountDown != null)
        {
            // Stops the repeating tick before destroying, so no tick runs against the destroyed
            // label.
            this.CancelInvoke("UpdateTimeCountDown");
            GameObject.Destroy(this.endTimeCountDown);
            this.endTimeCountDown = null;
        }
    }

    private void ShowAutoArrowHint()
    {
        bool bshow = false;
        UserData userdata = UserData.instance;
        // The hint is limited to normal PVE, world 1, levels 3 to 5.
        if (userdata.battletype == UserData.BattleType.PVE && userdata.curpvestyle == UserData.PVEStyle.Normal && userdata.currentworld == 1 && userdata.currentlevel >= 3 && userdata.currentlevel <= 5)
        {
            bshow = true;
        }
        else
        {
            return;
        }

        // Shown only until the GameAutoArrow key has been saved.
        if (!PlayerPrefs.HasKey("GameAutoArrow"))
        {
            bshow = true;
        }
        else
        {
            bshow = false;
        }

        if (!bshow)
        {
            return;
        }

        GameObject go = GameObjectVisitor.FindChild(this.gameObject, "AutoArrowHint");
        if (go != null)
        {
            go.SetActive(true);
        }
        else
        {
            go = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/SkillArrowHint"));
            go.name = "AutoArrowHint";
            GameObject_Hierarchy.ChangeParent(go, this.auto, false);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
        }
    }

    private void RemoveAutoArrowHint()
    {
        GameObject go = GameObjectVisitor.FindChild(this.gameObject, "AutoArrowHint");
        if (go != null)
        {
            // Saving the key stops ShowAutoArrowHint from creating the hint again. The key is
            // saved only when a hint existed.
            GameObject.Destroy(go);
            PlayerPrefs.SetString("GameAutoArrow", "false");
        }
    }

    public void PVPPlayerArriveEnd(UnitLogic player, int rank)
    {
        // The first finisher, rank 0, starts a 9-second countdown for everyone.
        if (rank == 0)
        {
            UIHandler.instance.AddEndTimeCountDown(9);
        }

        // When the finisher is the local player, the controls and neighbour panels are hidden.
        if (player.playerID == PlayerLogic.instance.playerID)
        {
            this.jumpsprite.gameObject.SetActive(false);
            this.speedup.SetActive(false);
            this.switchskill.SetActive(false);
            this.auto.SetActive(false);
            this.leftPlayer.SetActive(false);
            this.rightPlayer.SetActive(false);
        }
    }
}
#endregion
