/*
 * Runs one race level from asset loading to the result screen for every battle type. Start queues
 * the level's assets and reads its config. LoadLevel sets up units, markers and the countdown, and
 * StartTimeCountDown then calls StartGame. While bInGame is true, Update re-sorts units by x
 * position each frame and ticks the mode-specific battle. EndLevel posts the mode's result request
 * and plays the end-of-race tweens. The sorted unitlist and bInGame are shared state read by all
 * the targeting and distance queries below, so those queries are only as current as the last
 * CalPlayerIndex call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Scene singleton reached through the static instance field, which is assigned in Start. Code that
/// calls GameManager.instance before this component's Start has run sees null.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Every racing unit. LoadLevel adds the player first and then the NPCs. CalPlayerIndex keeps
    /// it sorted so that index 0 is the unit furthest along x, and each unit's SetIndex value
    /// equals its slot here.
    /// </summary>
    private List<UnitLogic> unitlist = new List<UnitLogic>();
    public static GameManager instance;
    /// <summary>
    /// Seconds from StartTimeCountDown to StartGame. With the default of 4, the game starts one
    /// second after the "go" sound, which is scheduled at 3 seconds.
    /// </summary>
    public float countdowntime = 4f;
    /// <summary>
    /// Multiplier applied in CoinGathered. LoadLevel sets it to 1 plus the equipment's CoinAdd
    /// effect value, so an effect of 0.25 gives 1.25.
    /// </summary>
    public float coinratio { get; set; }
    public float skillpointratio { get; set; }

    /// <summary>
    /// This property and the thirteen below it are filled from the in-game config table in
    /// LoadLevel. They hold their previous values until LoadLevel runs.
    /// </summary>
    public float COIN_ADD_VALUE { get; set; }
    public float FLYGOLDCOIN_ADD_VALUE { get; set; }
    public float FLYSILVERCOIN_ADD_VALUE { get; set; }
    public float FLYCOPPERCOIN_ADD_VALUE { get; set; }
    public float GOLDCOIN_ADD_VALUE { get; set; }
    public float SILVERCOIN_ADD_VALUE { get; set; }
    public float COPPERCOIN_ADD_VALUE { get; set; }
    public float SKILLPOINT_ADD_VALUE_POTION { get; set; }
    public float SKILLPOINT_ADD_VALUE_STAR { get; set; }
    public float SPEEDBUFF_ADD_VALUE_RUBY { get; set; }
    public float SPEEDBUFF_ADD_VALUE_GEM { get; set; }
    public float SPEEDBUFF_ADD_VALUE_FOOT1 { get; set; }
    public float SPEEDBUFF_ADD_VALUE_FOOT2 { get; set; }
    public float FLYBUFF_ADD_VALUE_WING { get; set; }

    /// <summary>
    /// Accumulates Time.deltaTime in Update, but only on frames where bInGame is true, so paused
    /// time is not counted.
    /// </summary>
    public float gametimeForTimeTrialPVE = 0;
    /// <summary>
    /// Set by LoadLevelAssets and cleared by SkipLevel, RestartLevel and OnAllEnd. A null value
    /// makes SkipLevel, RestartLevel and EndLevel return at once, which keeps a level from being
    /// ended twice.
    /// </summary>
    private PELVELIALevelConfig levelconfig;
    /// <summary>
    /// Holds at most one skill id per tracing unit. A later AddSkillTrace for the same tracer
    /// overwrites the earlier id.
    /// </summary>
    private Dictionary<UnitLogic, int> skillTraceDict = new Dictionary<UnitLogic, int>(); //<tracer, skillid>
    /// <summary>
    /// Gates all per-frame work in Update and the re-sorting in CalPlayerIndex. StartGame and the
    /// resume countdowns set it, while pausing, buying extra time and ending the level clear it.
    /// </summary>
    private bool bInGame = false;
    /// <summary>
    /// Kept as a float so that fractional ratios accumulate without loss. Coins() truncates only
    /// when the value is read.
    /// </summary>
    private float coins = 0;
    private GameObject timecountdown = null;
    private float skillpoints = 0;
    public int stats_dietimes = 0;
    public int stats_rushtimes = 0;
    private GameObject startindicator = null;
    private GameObject extratimepanel = null;

    /// <summary>
    /// Reset in LoadLevel. OnAllEnd uses it to decide a TimeTrail win and to spawn the confetti
    /// effect, and FinishPVE uses it to derive the rank it sends.
    /// </summary>
    public int rewardstar = 0;

    /// <summary>
    /// Pausing is skipped in real-time PVP, so losing focus there does not stop the local
    /// simulation.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (bInGame && UserData.instance.battletype != UserData.BattleType.RTPVP)
        {
            PauseGame();
        }
    }
    // Use this for initialization
    void Start()
    {
        // orthographicSize is half the view's height, so multiplying by 16/9 gives half the
        // visible width of a 16:9 view. For example, a size of 50 gives about 88.9 units.
        Application.targetFrameRate = 60;
        //cache one screen distance as the skill range.
        SkillBase.samescreendistance = Camera.main.orthographicSize * 16.0f / 9.0f;

        // Assets are queued only when a PreloaderManager exists in the scene. Without one,
        // levelconfig stays null and LoadLevel cannot place the end marker.
        instance = this;
        if (PreloaderManager.instance != null)
        {
            LoadLevelAssets();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Ordering is refreshed before the mode's update runs, so battle logic in the same frame
        // sees current indices. PVE, WarriorRoad, CoinTemple, MagicSchool and RTPVP have no
        // per-frame battle tick here.
        if (bInGame)
        {
            CalPlayerIndex();

            gametimeForTimeTrialPVE += Time.deltaTime;

            if (UserData.instance.battletype == UserData.BattleType.Ladder)
            {
                BattleTimeTrail.instance.UpdateLadder();
            }
            else if (UserData.instance.battletype == UserData.BattleType.KnockOut)
            {
                BattleKnockOut.instance.Update(Time.deltaTime);
            }
            else if (UserData.instance.battletype == UserData.BattleType.TimeTrail)
            {
                BattleTimeTrail.instance.UpdateTrail();
            }
            else if (UserData.instance.battletype == UserData.BattleType.Zombie)
            {
                BattleZombie.instance.Update(Time.deltaTime);
            }
        }
    }

    public PELVELIALevelConfig GetLevelConfig()
    {
        return levelconfig;
    }

    public bool IsPlaying()
    {
        return bInGame;
    }
    /// <summary>
    /// Queues the current card's character animation and every initiative and ticket skill, then
    /// reads the level config. Next, NPCManager queues its own assets from that config, and only
    /// then does the preloader start loading. This order lets a single load pass cover everything.
    /// </summary>
    private void LoadLevelAssets()
    {
        UserData userdata = UserData.instance;
        PELVELIACardConfig cardconfig = ConfigManager.instance.GetCardConfigByID(userdata.cardlist[userdata.curcardindex]);
        PreloaderManager.instance.AppendByCharacter(cardconfig.animation);

        foreach (int skillid in userdata.initiativeskill)
        {
            PreloaderManager.instance.AppendBySkillID(skillid);
        }
        foreach (int skillid in userdata.skillticketlist)
        {
            PreloaderManager.instance.AppendBySkillID(skillid);
        }
        string levelname = userdata.GetCurrentLevelName();
        // The config path is "Data/Level/" followed by the level name from UserData. This is the
        // levelconfig that LoadLevel and BattleInit later rely on.
        levelconfig = ReadFileTool.AddressToClass<PELVELIALevelConfig>("Data/Level/" + levelname);
        NPCManager.instance.LoadAssets(levelconfig);

        //char name should add in NPCManager already
        PreloaderManager.instance.LoadAssets();
    }
    /// <summary>
    /// Must follow LoadLevelAssets, because it uses levelconfig for the player, the NPCs, the end
    /// marker and the battle init. It also looks up "TimeCountDown", which GameObject.Find only
    /// returns while that object is active.
    /// </summary>
    public void LoadLevel()
    {
        //caculate bonus added by guidebook
        coinratio = 1 + UserData.instance.equipment.
            GetEffectValue(PELVELIAEquipConfig.Effecttype.CoinAdd);
        // Stays at 1, so skill points are collected at face value.
        skillpointratio = 1;

        COIN_ADD_VALUE = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.COIN_ADD_VALUE);
        FLYGOLDCOIN_ADD_VALUE = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.FLYGOLDCOIN_ADD_VALUE);
        FLYSILVERCOIN_ADD_VALUE = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.FLYSILVERCOIN_ADD_VALUE);
        FLYCOPPERCOIN_ADD_VALUE = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.FLYCOPPERCOIN_ADD_VALUE);
        GOLDCOIN_ADD_VALUE = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.GOLDCOIN_ADD_VALUE);
        SILVERCOIN_ADD_VALUE = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SILVERCOIN_ADD_VALUE);
        COPPERCOIN_ADD_VALUE = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.COPPERCOIN_ADD_VALUE);
        SKILLPOINT_ADD_VALUE_POTION = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SKILLPOINT_ADD_VALUE_POTION);
        SKILLPOINT_ADD_VALUE_STAR = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SKILLPOINT_ADD_VALUE_STAR);
        SPEEDBUFF_ADD_VALUE_RUBY = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SPEEDBUFF_ADD_VALUE_RUBY);
        SPEEDBUFF_ADD_VALUE_GEM = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SPEEDBUFF_ADD_VALUE_GEM);
        SPEEDBUFF_ADD_VALUE_FOOT1 = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SPEEDBUFF_ADD_VALUE_FOOT1);
        SPEEDBUFF_ADD_VALUE_FOOT2 = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.SPEEDBUFF_ADD_VALUE_FOOT2);
        FLYBUFF_ADD_VALUE_WING = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.FLYBUFF_ADD_VALUE_WING);


        PlayerLogic player = PlayerLogic.instance;
        player.StartGame(levelconfig);
        LevelManager.instance.StartGame();

        // The list is rebuilt from scratch with the player first, so units from an earlier level
        // do not remain.
        unitlist.Clear();
        unitlist.Add(player);

        NPCManager npcmgr = NPCManager.instance;
        npcmgr.StartGame(levelconfig);
        foreach (GameObject npc in npcmgr.GetNPCList())
        {
            unitlist.Add(npc.GetComponent<UnitLogic>());
        }
        //make sure to calculate index first
        this.CalPlayerIndex();
        UIManager.instance.StartGame();

        // The start marker is kept in a field because StartGame later plays its animation. The end
        // marker is placed at the level's distance on x.
        startindicator = GameObject.Instantiate(AssetManager.instance.LoadAsset("Levels/StartIndicator"));
        startindicator.transform.localPosition = new Vector3(30, 0, 150);
        GameObject endindicator = GameObject.Instantiate(AssetManager.instance.LoadAsset("Levels/EndIndicator"));
        endindicator.transform.localPosition = new Vector3(levelconfig.distance, 0, 200);
        stats_dietimes = 0;
        stats_rushtimes = 0;

        //reward star
        rewardstar = 0;

        BattleInit();

        timecountdown = GameObject.Find("TimeCountDown");
        // Hidden right after it is found. StartTimeCountDown, ResumeGame and
        // ResumFromPayForExtraTime reuse this cached reference to show it again.
        timecountdown.SetActive(false);

        NotifyPVPStart();
    }

    /// <summary>
    /// Ladder and TimeTrail share the BattleTimeTrail controller, although Update drives them with
    /// different methods. Modes that are not listed get no battle controller.
    /// </summary>
    private void BattleInit()
    {
        if (UserData.instance.battletype == UserData.BattleType.KnockOut)
        {
            BattleKnockOut.instance.Init(levelconfig);
        }
        else if (UserData.instance.battletype == UserData.BattleType.TimeTrail
                || UserData.instance.battletype == UserData.BattleType.Ladder)
        {
            BattleTimeTrail.instance.Init(levelconfig);
        }
        else if (UserData.instance.battletype == UserData.BattleType.Zombie)
        {
            BattleZombie.instance.Init(levelconfig);
        }
    }

    private void NotifyPVPStart()
    {
        if (UserData.instance.battletype == UserData.BattleType.RTPVP)
        {
            PvPGame.instance.OnGameLoaded();
        }
    }

    /// <summary>
    /// Schedules two delayed actions: the "go" sound after 3 seconds and StartGame after
    /// countdowntime. DelayExecute.Destory, called on skip, restart or level end, cancels the
    /// pending calls.
    /// </summary>
    public void StartTimeCountDown()
    {
        timecountdown.SetActive(true);
        SoundManager.Instance.PlayFX_countdown_3();
        float restTime = 3.0f;
        DelayExecute.Perform(restTime, () =>
        {
            SoundManager.Instance.PlayFX_countdown_go();
        });
        DelayExecute.Perform(countdowntime, () =>
        {
            StartGame();
        });
    }

    /// <summary>
    /// Sets bInGame before starting the units, so ordering and mode updates begin on the next
    /// frame. Only NPCs get AI started, while every unit gets value ticking and the rush start.
    /// Requires the startindicator created in LoadLevel.
    /// </summary>
    public void StartGame()
    {
        bInGame = true;
        if (timecountdown)
        {
            timecountdown.SetActive(false);
        }
        //player should start first
        foreach (var unit in unitlist)
        {
            unit.PlayAnimation(UnitLogic.AnimationType.Run);
            if (unit is NPCLogic)
            {
                (unit as NPCLogic).StartInvokeAI();
            }
            unit.StartInvokeValue();
            unit.StartRush();
        }
        startindicator.GetComponent<StartIndicator>().StartAnimation();
    }

    /// <summary>
    /// A reduced start path. It places its own local start and end markers, then after
    /// countdowntime sets bInGame, hides the countdown and switches the current units to the run
    /// animation. It starts no AI, value ticking or rush.
    /// </summary>
    private void LoadLevelForFTUE()
    {
        GameObject startindicator = GameObject.Instantiate(AssetManager.instance.LoadAsset("Levels/StartIndicator"));
        startindicator.transform.localPosition = new Vector3(30, 0, 150);
        GameObject endindicator = GameObject.Instantiate(AssetManager.instance.LoadAsset("Levels/EndIndicator"));
        endindicator.transform.localPosition = new Vector3(levelconfig.distance, 0, 200);
        DelayExecute.Perform(countdowntime, () =>
        {
            bInGame = true;

            timecountdown = GameObject.Find("TimeCountDown");
            timecountdown.SetActive(false);

            foreach (var player in this.unitlist)
            {
                player.PlayAnimation(UnitLogic.AnimationType.Run);
            }
            startindicator.GetComponent<StartIndicator>().StartAnimation();
        });
    }

    /// <summary>
    /// Draws until the set holds 8 distinct values. The integer Random.Range excludes its upper
    /// bound, so values fall in 1 to 41, and the loop always ends because 41 values are available.
    /// </summary>
    HashSet<int> CreateRandomNumber()
    {
        HashSet<int> IdSet = new HashSet<int>();
        while (IdSet.Count < 8)
        {
            IdSet.Add(UnityEngine.Random.Range(1, 42));
        }
        return IdSet;
    }

    /// <summary>
    /// Clears bInGame and levelconfig before posting, so a second call made while the request is
    /// pending returns at the guard. Scene cleanup and the return to the "ui" scene happen only
    /// when the server replies with status 0.
    /// </summary>
    public void SkipLevel()
    {
        if (levelconfig == null)
        {
            return;
        }
        bInGame = false;
        levelconfig = null;

        //没有固定的结束时，退出有可能需要额外消耗精力
        ActionParamSkipBattle skiparam = new ActionParamSkipBattle();

        NetClient.instance.Post(skiparam, (int status, int newenergy) =>
        {
            if (status != 0) return;
            DelayExecute.Destory();
            ClearScene();

            //强制回主界面
            UserData.instance.UpdatePVEWorldAndLevel();
            Application.LoadLevel("ui");
        });
    }

    /// <summary>
    /// Mirrors SkipLevel, but on status 0 it loads the "Loading" scene instead of returning to the
    /// main interface.
    /// </summary>
    public void RestartLevel()
    {
        if (levelconfig == null)
        {
            return;
        }
        bInGame = false;
        levelconfig = null;

        //没有固定的结束时，退出有可能需要额外消耗精力
        ActionParamSkipBattle skiparam = new ActionParamSkipBattle();
        NetClient.instance.Post(skiparam, (int status, int newenergy) =>
        {
            if (status != 0) return;
            DelayExecute.Destory();
            levelconfig = null;
            ClearScene();

            Application.LoadLevel("Loading");
        });
    }

    /// <summary>
    /// Re-sorts first so that result and rank requests read up-to-date indices. The Finish methods
    /// post asynchronously, while OnAllEnd runs immediately and clears levelconfig, so any later
    /// EndLevel call is ignored.
    /// </summary>
    public void EndLevel(bool force = false, List<UnitLogic> playerlist = null)
    {
        if (levelconfig == null)
        {
            return;
        }
        instance.CalPlayerIndex();
        switch (UserData.instance.battletype)
        {
            case UserData.BattleType.PVE:
            case UserData.BattleType.KnockOut:
            case UserData.BattleType.TimeTrail:
            case UserData.BattleType.Zombie:
                FinishPVE();
                break;
            case UserData.BattleType.Ladder:
                FinishLadderBattle();
                break;
            case UserData.BattleType.WarriorRoad:
                FinishWarriorBattle();
                break;
            case UserData.BattleType.CoinTemple:
                FinishCoinTemple();
                break;
            case UserData.BattleType.MagicSchool:
                FinishMagicSchool();
                break;
            // In real-time PVP the result is requested only when force is true, but the end
            // animations in OnAllEnd still run either way.
            case UserData.BattleType.RTPVP:
                {
                    //when the first is arriving, force to end the game
                    if (force) FinishPVP(playerlist);
                    break;
                }
        }

        OnAllEnd(playerlist);
    }

    /// <summary>
    /// Ends any active death state before the general state reset, then removes visuals and posts
    /// "OnLevelEnd" with the unit as the sender.
    /// </summary>
    public void OnRemoveStates(UnitLogic unit)
    {
        UnitStateDeath dead = unit.HasState(UnitStateFactory.UnitStateID.Death) as UnitStateDeath;
        if (dead != null) dead.OnGameEnd();
        unit.ResetStates(false);
        unit.RemoveVisuals();
        NotificationCenter.PostNotification(unit, "OnLevelEnd");
    }

    /// <summary>
    /// Decides the player's result and animates every unit into a final line-up. It then clears
    /// obstacles, zooms the camera, cancels delayed actions and clears the running flags.
    /// </summary>
    void OnAllEnd(List<UnitLogic> playerlist = null)
    {
        PlayerLogic player = PlayerLogic.instance;
        Vector3 playerpos = player.gameObject.transform.position;
        int playerindex = player.GetIndex();
        //when there is player list, see if you are in the first 4
        if (playerlist != null)
        {
            for (int i = 0; i < playerlist.Count; i++)
            {
                // Matches the local nickname against unit names. If several entries match, the
                // last one wins, and the player's own index is kept if none match.
                if (UserData.instance.nickname == playerlist[i].name) playerindex = i;
            }
        }
        // By default only index 3 counts as a loss. Ladder always counts as a win, WarriorRoad
        // counts as a win only at index 0, and TimeTrail counts as a win only when rewardstar is
        // above 0.
        bool isplayerwin = playerindex == 3 ? false : true;

        if (UserData.instance.battletype == UserData.BattleType.Ladder)
        {
            isplayerwin = true;
        }
        else if (UserData.instance.battletype == UserData.BattleType.WarriorRoad)
        {
            isplayerwin = playerindex == 0 ? true : false;
        }
        else if (UserData.instance.battletype == UserData.BattleType.TimeTrail)
        {
            isplayerwin = rewardstar > 0 ? true : false;
        }
        player.PlayAnimation(isplayerwin ? UnitLogic.AnimationType.Win : UnitLogic.AnimationType.Lose);
        TweenPosition tpplayer = player.AddComponent<TweenPosition>();
        tpplayer.duration = 0.5f;
        tpplayer.from = playerpos;

        float destxpos = playerpos.x;
        if ((int)UserData.instance.battletype == 0 || UserData.instance.battletype == UserData.BattleType.WarriorRoad)
        {
            destxpos = playerpos.x + 100;
        }

        tpplayer.to = new Vector3(destxpos, UnitLogic.yOriginPos, 0);

        SoundManager.Instance.StopAllSounds();
        //stop the running sound
        this.gameObject.GetComponent<AudioSource>().Stop();

        if (rewardstar > 0)
        {
            GameObject colorpaper = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/colorpaper"));
            colorpaper.transform.localPosition = Camera.main.transform.position;
            colorpaper.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        // Units ahead of playerindex are shown as winners and spaced 30 units apart in front of
        // the player. For example, with playerindex 2, unit 0 goes to the player's x plus 60 and
        // unit 1 to plus 30. Units behind lose and settle to yOriginPos at their own x. The unit
        // at playerindex only has its states removed.
        for (int i = 0; i < this.unitlist.Count; i++)
        {
            UnitLogic unit = unitlist[i];
            this.OnRemoveStates(unit);
            if (i < playerindex)
            {
                unit.PlayAnimation(UnitLogic.AnimationType.Win);

                TweenPosition tp = unit.AddComponent<TweenPosition>();
                tp.duration = 0.5f;
                tp.from = unit.gameObject.transform.position;
                float acedestxpos = playerpos.x + (playerindex - i) * 30;
                if ((int)UserData.instance.battletype == 0 || UserData.instance.battletype == UserData.BattleType.WarriorRoad)
                {
                    acedestxpos = playerpos.x + (playerindex - i) * 30 + 100;
                }

                tp.to = new Vector3(acedestxpos, UnitLogic.yOriginPos, 0);
            }
            else if (i > playerindex)
            {
                unit.PlayAnimation(UnitLogic.AnimationType.Lose);

                TweenPosition tp = unit.AddComponent<TweenPosition>();
                tp.duration = 0.5f;
                tp.from = unit.gameObject.transform.position;
                tp.to = new Vector3(unit.gameObject.transform.position.x, UnitLogic.yOriginPos, 0);
            }
        }

        GameObject obstacleroot = LevelManager.instance.obstacleroot;
        GameObjectVisitor.RemoveAllChildren(obstacleroot);

        // Tweens the main camera size from 50 to 30 over half a second, matching the 0.5-second
        // unit tweens.
        TweenCameraSize tcs = Camera.main.gameObject.AddComponent<TweenCameraSize>();
        tcs.from = 50;
        tcs.to = 30;
        tcs.time = 0.5f;

        DelayExecute.Destory();
        bInGame = false;
        levelconfig = null;
    }

    /// <summary>
    /// Ends the player, the level, the obstacles and the NPCs, then empties the helper object pool.
    /// SkipLevel and RestartLevel call this before changing scene.
    /// </summary>
    public void ClearScene()
    {
        PlayerLogic.instance.GameEnd();
        LevelManager.instance.EndGame();
        ObstacleManager.instance.EndGame();
        NPCManager.instance.EndGame();
        HelperObjectPool.instance.ClearAllObjects();
    }

    /// <summary>
    /// The server returns account totals. Each gain is computed by subtracting the user's stored
    /// value before that value is overwritten, then written back into ret so the UI shows gains.
    /// For example, a stored coin value of 100 and a returned 130 gives 30. UIManager.GameEnd is
    /// called whatever the status.
    /// </summary>
    public void FinishPVP(List<UnitLogic> playerlist)
    {
        ActionParamFinishRTPVP param = new ActionParamFinishRTPVP();
        NetClient.instance.Post(param, (int status, JSCRTPVPResult ret) =>
        {
            if (status == 0)
            {
                UserData user = UserData.instance;
                int newskillpoint = ret.skillpoint - user.skillpoint;
                int newcoin = ret.coin - user.coin;
                int newreputation = ret.reputation - user.reputation;
                int newexp = ret.exp - user.exp;

                user.pvpscore = ret.pvpscore;
                user.UpdateData(UserData.UpdateType.Coin, ret.coin, false);
                user.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, false);
                user.UpdateData(UserData.UpdateType.Exp, ret.exp, false);
                //above should add to user account
                user.reputation = ret.reputation;

                ret.skillpoint = newskillpoint;
                ret.coin = newcoin;
                ret.reputation = newreputation;
                ret.exp = newexp;
            }
            UIManager.instance.GameEnd(ret, playerlist);
        });
    }

    public void FinishPVE()
    {
        ActionParamPVEGetResult param = new ActionParamPVEGetResult();
        param.level = UserData.instance.GetPVELevelID();
        // A higher star count sends a lower rank: 3 stars send 0 and 1 star sends 2.
        param.rank = 3 - rewardstar;
        NetClient.instance.Post(param, (int status, PELVELIAUserBlob ret) =>
        {
            if (status != 0)
            {
                UIManager.instance.GameEndError();
                return;
            }

            UIManager.instance.GameEnd(JsonReader.Deserialize<JSCPVEResult>(ret.additionalvalue));
            // Runs before the Level update below, so the panel receives the level that UserData
            // held before this result.
            UIManager.instance.ShowLevelUpPanel(UserData.instance.level, ret.level);

            UserData user = UserData.instance;
            //not update sync value, normal value will do it refresh

            user.UpdateData(UserData.UpdateType.Coin, ret.coin, false);
            user.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, false);
            user.UpdateData(UserData.UpdateType.Energy, ret.energy, false);
            user.UpdateData(UserData.UpdateType.Exp, ret.exp, false);
            user.UpdateData(UserData.UpdateType.Level, ret.level, false);
            user.UpdateData(UserData.UpdateType.DailyLevelCount, ret.dailylevelcount);

            // Inventory and both level progress fields are optional in the reply and applied only
            // when present. A nonzero noticetype also triggers the mainline quest update.
            if (ret.inventory != null)
            {
                user.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
            }
            if (ret.levelprogress != null)
            {
                user.UpdateData(UserData.UpdateType.LevelProgress, ret.levelprogress);
            }
            if (ret.levelprogresshard != null)
            {
                user.UpdateData(UserData.UpdateType.LevelProgressHard, ret.levelprogresshard);
            }
            if (ret.noticetype != 0)
            {
                user.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
                user.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
            }
        });
    }

    public void FinishLadderBattle()
    {
        ActionParamLadderGetResult param = new ActionParamLadderGetResult();
        // The distance sent is the player's x position truncated to an int, so 352.9 is sent as
        // 352.
        param.distance = (int)PlayerLogic.instance.gameObject.transform.position.x;
        NetClient.instance.Post(param, (int status, PELVELIALadderResult ret) =>
        {
            if (status != 0)
            {
                UIManager.instance.GameEndError();
                return;
            }

            UserData user = UserData.instance;
            // Gains are clamped at 0, so a total below the stored value is reported as 0 rather
            // than as a negative amount. For example, 90 against 100 gives 0.
            int newcoin = Mathf.Max(ret.coin - user.coin, 0);
            int newskillpoint = Mathf.Max(ret.skillpoint - user.skillpoint, 0);
            int newwarriorcoin = Mathf.Max(ret.warriorcoin - user.warriorcoin, 0);
            user.UpdateData(UserData.UpdateType.Coin, ret.coin, false);
            user.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, true);
            user.laddercount = ret.laddercount;
            user.warriorcoin = ret.warriorcoin;

            ret.coin = newcoin;//在UI层只改用户获得的数量
            ret.skillpoint = newskillpoint;
            ret.warriorcoin = newwarriorcoin;

            UIManager.instance.LadderFinished(ret);
        });
    }

    public void FinishWarriorBattle()
    {
        ActionParamWarriorGetResult param = new ActionParamWarriorGetResult();
        // Sends the level as currentlevel minus 1 and the rank as the player's sorted index, which
        // EndLevel refreshed just before.
        param.level = UserData.instance.currentlevel - 1;
        param.rank = PlayerLogic.instance.GetIndex();
        NetClient.instance.Post(param, (int status, JSCPVPResult ret) =>
        {
            if (status != 0)
            {
                UIManager.instance.GameEndError();
                return;
            }
            UIManager.instance.ShowLevelUpPanel(UserData.instance.level, ret.level);
            UserData user = UserData.instance;
            // UserData is updated and ret converted to clamped gains only for rank 0. For other
            // ranks, ret reaches GameEnd as returned by the server.
            if (param.rank == 0)
            {
                int newcoin = Mathf.Max(ret.coin - user.coin, 0);
                int newskillpoint = Mathf.Max(ret.skillpoint - user.skillpoint, 0);
                int newexp = Mathf.Max(ret.exp - user.exp, 0);
                user.UpdateData(UserData.UpdateType.Coin, ret.coin, false);
                user.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, false);
                user.UpdateData(UserData.UpdateType.Energy, ret.energy, false);
                user.UpdateData(UserData.UpdateType.Exp, ret.exp, false);
                user.UpdateData(UserData.UpdateType.Level, ret.level, false);
                user.warriorprogress = ret.warriorprogress;
                user.warriorcoin = ret.warriorcoin;
                ret.coin = newcoin;
                ret.skillpoint = newskillpoint;
                ret.exp = newexp;
            }
            UIManager.instance.GameEnd(ret);
        });
    }

    /// <summary>
    /// Posts a request with no fields set, then applies the returned totals and hands clamped gains
    /// to the UI, following the same pattern as FinishMagicSchool.
    /// </summary>
    public void FinishCoinTemple()
    {
        ActionParamCoinTempleGetResult param = new ActionParamCoinTempleGetResult();
        NetClient.instance.Post(param, (int status, JSCPVPResult ret) =>
        {
            if (status != 0)
            {
                UIManager.instance.GameEndError();
                return;
            }
            UIManager.instance.ShowLevelUpPanel(UserData.instance.level, ret.level);
            UserData user = UserData.instance;
            int newcoin = Mathf.Max(ret.coin - user.coin, 0);
            int newskillpoint = Mathf.Max(ret.skillpoint - user.skillpoint, 0);
            int newexp = Mathf.Max(ret.exp - user.exp, 0);
            user.UpdateData(UserData.UpdateType.Coin, ret.coin, false);
            user.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, false);
            user.UpdateData(UserData.UpdateType.Energy, ret.energy, false);
            user.UpdateData(UserData.UpdateType.Exp, ret.exp, false);
            user.UpdateData(UserData.UpdateType.Level, ret.level, false);
            ret.coin = newcoin;
            ret.skillpoint = newskillpoint;
            ret.exp = newexp;
            UIManager.instance.GameEnd(ret);
        });
    }

    public void FinishMagicSchool()
    {
        ActionParamMagicSchoolGetResult param = new ActionParamMagicSchoolGetResult();
        NetClient.instance.Post(param, (int status, JSCPVPResult ret) =>
        {
            if (status != 0)
            {
                UIManager.instance.GameEndError();
                return;
            }
            UIManager.instance.ShowLevelUpPanel(UserData.instance.level, ret.level);
            UserData user = UserData.instance;
            int newcoin = Mathf.Max(ret.coin - user.coin, 0);
            int newskillpoint = Mathf.Max(ret.skillpoint - user.skillpoint, 0);
            int newexp = Mathf.Max(ret.exp - user.exp, 0);
            user.UpdateData(UserData.UpdateType.Coin, ret.coin, false);
            user.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, false);
            user.UpdateData(UserData.UpdateType.Energy, ret.energy, false);
            user.UpdateData(UserData.UpdateType.Exp, ret.exp, false);
            user.UpdateData(UserData.UpdateType.Level, ret.level, false);
            ret.coin = newcoin;
            ret.skillpoint = newskillpoint;
            ret.exp = newexp;
            UIManager.instance.GameEnd(ret);
        });
    }

    /// <summary>
    /// Sorts so that larger x comes first and units with UnitRemoved set go last. Units within 0.01
    /// of each other compare as equal. For example, with obj1 at x 100 and obj2 at x 150, ret is 50
    /// and the result is 1, so obj1 sorts after obj2. Does nothing while bInGame is false.
    /// </summary>
    public void CalPlayerIndex()
    {
        if (!bInGame) return;
        unitlist.Sort(delegate(UnitLogic obj1, UnitLogic obj2)
        {
            //when death give max
            //还是有可能 在死太多次后 距离还是会出现0.001
            float ret = obj2.transform.position.x - obj1.transform.position.x;
            if (obj1.UnitRemoved)
            {
                return 1;
            }
            if (obj2.UnitRemoved)
            {
                return -1;
            }
            //max instead of min to satisfy the request of arrangement
            if (ret > 0.01f) return 1;
            if (ret < 0.01f && ret > -0.01f) return 0;
            return -1;
        });
        // Writes each unit's sorted slot back as its index. GetPrePlayer, GetNextPlayer and the
        // distance queries look units up by that index.
        for (int i = 0; i < unitlist.Count; i++)
        {
            unitlist[i].SetIndex(i);
        }
    }

    public void CoinGathered(float coin)
    {
        // Scales each pickup by coinratio. For example, a pickup of 5 with a ratio of 1.2 adds 6.
        coins += coin * coinratio;
    }

    public int Coins()
    {
        return (int)coins;
    }

    public void SkillPointGathered(float skillpoint)
    {
        skillpoints += skillpoint * skillpointratio;
    }

    public int Skillpoints()
    {
        return (int)skillpoints;
    }

    /// <summary>
    /// Returns the live list itself, not a copy, so its order changes whenever CalPlayerIndex runs.
    /// </summary>
    public List<UnitLogic> GetAllPlayers()
    {
        return unitlist;
    }

    public UnitLogic GetPlayerByIndex(int index)
    {
        return unitlist[index];
    }

    /// <summary>
    /// Scans from the back of the list and returns the first unit whose playerID matches, or null
    /// if none matches.
    /// </summary>
    public UnitLogic GetPlayerByID(int id)
    {
        for (int i = unitlist.Count - 1; i >= 0; i--)
        {
            UnitLogic tmp = unitlist[i];
            if (tmp.playerID == id) return tmp;
        }
        //should not null
        return null;
    }

    /// <summary>
    /// A unit that has reached its max distance, is dead or is in the corpse flower state cannot be
    /// chosen by the queries below.
    /// </summary>
    public bool CanBeTargeted(UnitLogic unit)
    {
        if (IsArriveEnd(unit) || unit.bInDeath || unit.bInCorpseFlower)
        {
            return false;
        }
        return true;
    }

    //all players besides me 
    public List<UnitLogic> GetOtherPlayers(UnitLogic curplayer)
    {
        // Keeps the unitlist order, so the leading targetable unit comes first.
        List<UnitLogic> players = new List<UnitLogic>();
        for (int i = 0; i < unitlist.Count; i++)
        {
            UnitLogic unit = unitlist[i];
            if (unit == curplayer) continue;
            if (!CanBeTargeted(unit)) continue;
            players.Add(unit);
        }
        return players;
    }

    /// <summary>
    /// Walks forward from index past untargetable units. It returns null either when it reaches
    /// curplayer or when it passes the end of the list. So a caller that is ahead of every
    /// targetable unit gets null.
    /// </summary>
    public UnitLogic GetFirstPlayer(UnitLogic curplayer, int index = 0)
    {
        if (index >= unitlist.Count) return null;
        UnitLogic unit = unitlist[index];
        if (unit == curplayer) return null;
        if (!CanBeTargeted(unit))
        {
            index++;
            return GetFirstPlayer(curplayer, index);
        }
        return unit;
    }

    public UnitLogic GetRandomPlayer(UnitLogic curplayer)
    {
        List<UnitLogic> players = GetOtherPlayers(curplayer);
        if (players.Count == 0) return null;
        // The integer Random.Range excludes its upper bound, so the pick is always a valid index
        // into players.
        return players[UnityEngine.Random.Range(0, players.Count)];
    }

    //Next player here because the players ahead is Unit.preplayer
    public UnitLogic GetPrePlayer(UnitLogic curplayer)
    {
        //worse condition will never get one
        int index = curplayer.GetIndex();
        // Recursion moves toward index 0, skipping dead or corpse flower units. It stops with null
        // at the front of the list, or at any unit that has already reached the end.
        if (index == 0) return null;
        UnitLogic preplayer = unitlist[index - 1];
        if (IsArriveEnd(preplayer)) return null;
        if (preplayer.bInDeath || preplayer.bInCorpseFlower) return GetPrePlayer(preplayer);
        return preplayer;
    }

    public UnitLogic GetNextPlayer(UnitLogic curplayer)
    {
        //worse condition will never get one
        int index = curplayer.GetIndex();
        // Recursion moves toward the back, skipping dead or corpse flower units, and returns null
        // once the last slot is reached.
        if (index == unitlist.Count - 1) return null;
        UnitLogic nextplayer = unitlist[index + 1];
        if (nextplayer.bInDeath || nextplayer.bInCorpseFlower) return GetNextPlayer(nextplayer);
        return nextplayer;
    }

    public UnitLogic GetPrePlayerByXPos(float xpos)
    {
        // Scanning from the rearmost unit forward, the first unit found beyond xpos is the closest
        // one ahead of that position, given the sort order.
        for (int i = unitlist.Count - 1; i >= 0; i--)
        {
            UnitLogic unit = unitlist[i];
            if (xpos < unit.gameObject.transform.position.x)
            {
                return unit;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the nearest unit ahead that has not been removed and formats the gap in tens of
    /// metres. Both outputs stay null or empty when no such unit exists or when the gap is under
    /// samescreendistance, presumably because that unit is already on screen.
    /// </summary>
    public void GetPrePlayerPos(UnitLogic curplayer,
		                            out UnitLogic preplayer,
                                    out string disstr)
    {
        preplayer = null;
        disstr = string.Empty;
        int index = curplayer.GetIndex();
        if (index == 0) return;
        
        float dis = 0f;
        for (int i = index - 1; i >= 0; i--)
        {
            if (unitlist[i].UnitRemoved) continue;
            preplayer = unitlist[i];
            var xpos = curplayer.gameObject.transform.position.x;
            //arrive is a special scenario, handle here.
            if (IsArriveEnd(preplayer))
            {
                // A unit at the end is measured to its maxdistance rather than to its transform
                // position.
                dis = preplayer.maxdistance - xpos;
            }
            else
            {
                dis = preplayer.gameObject.transform.position.x - xpos;
            }
            break;
        }
        if (preplayer == null) return;
        if (dis < SkillBase.samescreendistance)
        {
            preplayer = null;
            return;
        }
        // Rounds the gap down to a multiple of 10. For example, 137.8 becomes 130 and is shown as
        // "130M".
        int line = (int)(dis / 10) * 10;
        disstr = line.ToString() + "M";
    }

    /// <summary>
    /// Same as GetPrePlayerPos, but looks at the nearest unit behind that has not been removed,
    /// measuring the current unit's x minus that unit's x.
    /// </summary>
    public void GetNextPlayerPos( UnitLogic curplayer,
		                            out UnitLogic nextplayer,
                                    out string disstr)
    {
        nextplayer = null;
        disstr = string.Empty;
        int index = curplayer.GetIndex();
        if (index == unitlist.Count - 1) return;
        float dis = 0f;
        for (int i = index + 1; i < unitlist.Count; i++)
        {
            if (unitlist[i].UnitRemoved) continue;
            nextplayer = unitlist[i];
            dis = curplayer.gameObject.transform.position.x - nextplayer.gameObject.transform.position.x;
            break;
        }
        if (nextplayer == null) return;
        if (dis < SkillBase.samescreendistance)
        {
            nextplayer = null;
            return;
        }
        int line = (int)(dis / 10) * 10;
        disstr = line.ToString() + "M";
    }

	/// <summary>
	/// A unit counts as finished once its x reaches or passes its own maxdistance.
	/// </summary>
	public bool IsArriveEnd(UnitLogic unit) {
		return unit.gameObject.transform.position.x >= unit.maxdistance;
	}
    public GameObject AddObstacle(Obstacle.ObstalceType type, float xpos, float ypos, string name = "")
    {
        // An empty name is replaced with the type's name plus the current time and x position, so
        // obstacles added at different times or positions get different names.
        if (name.Length == 0)
        {
            name = ObstacleManager.instance.GetNameByType(type) + Time.time.ToString() + xpos.ToString();
        }

        Vector3 position = new Vector3(xpos, ypos, 0);

        return ObstacleManager.instance.AddObstacle(type, position, name);
    }

    public void RemoveObstacle(string name)
    {
        ObstacleManager.instance.RemoveObject(name);
    }

    /// <summary>
    /// Clearing bInGame stops Update's ordering and mode ticking. The pause and simulated mouse
    /// panels are shown and mouse input is enabled on the UI camera.
    /// </summary>
    public void PauseGame()
    {
        bInGame = false;
        UIManager.instance.pausepanel.SetActive(true);
        UIManager.instance.SimulatedMousePanel.SetActive(true);
        UIManager.instance.camera.GetComponent<UICamera>().useMouse = true;
    }
    /// <summary>
    /// Shows the countdown centred on the camera with z set to 0 and hides the pause panels. After
    /// 3 seconds it sets bInGame again and hides the countdown. GameObject.Find can locate it
    /// because it is active at that point.
    /// </summary>
    public void ResumeGame()
    {
        //set the countdown panel

        timecountdown.SetActive(true);
        Vector3 countdownpos = Camera.main.transform.position;
        countdownpos.z = 0;
        timecountdown.transform.localPosition = countdownpos;
        timecountdown.GetComponent<EffectAnimationObject>().StartAnimation();

        UIManager.instance.camera.GetComponent<UICamera>().useMouse = false;
        UIManager.instance.pausepanel.SetActive(false);
        UIManager.instance.SimulatedMousePanel.SetActive(false);

        DelayExecute.Perform(3.0f, () =>
        {
            bInGame = true;
            GameObject.Find("TimeCountDown").SetActive(false);
        });
    }

    /// <summary>
    /// Stops the game and caches the extra time panel that ResumFromPayForExtraTime later hides.
    /// That method therefore depends on this one having run first.
    /// </summary>
    public void PayForExtraTime()
    {
        bInGame = false;
        extratimepanel = UIManager.instance.GetExtraTimePanel();
    }

    public void ResumFromPayForExtraTime()
    {
        //set the countdown panel
        timecountdown.SetActive(true);
        Vector3 countdownpos = Camera.main.transform.position;
        countdownpos.z = 0;
        timecountdown.transform.localPosition = countdownpos;
        timecountdown.GetComponent<EffectAnimationObject>().StartAnimation();

        extratimepanel.SetActive(false);
        UIManager.instance.SimulatedMousePanel.SetActive(false);

        DelayExecute.Perform(3.0f, () =>
        {
            bInGame = true;
            GameObject.Find("TimeCountDown").SetActive(false);
        });

    }

    /// <summary>
    /// Adds the tip on every call, including when an existing entry for the tracer is being
    /// overwritten.
    /// </summary>
    public void AddSkillTrace(UnitLogic tracer, int skillid)
    {
        if (!skillTraceDict.ContainsKey(tracer))
        {
            skillTraceDict.Add(tracer, skillid);
        }
        else
        {
            skillTraceDict[tracer] = skillid;
        }
        PlayerLogic.instance.AddTracedSkillTip(skillid);
    }

    /// <summary>
    /// Removes the entry and its tip only if the tracer's stored skill matches skillid, so a stale
    /// removal leaves a newer trace in place.
    /// </summary>
    public void RemoveSkillTrace(UnitLogic tracer, int skillid)
    {
        if (skillTraceDict.ContainsKey(tracer) && skillTraceDict[tracer] == skillid)
        {
            skillTraceDict.Remove(tracer);
            PlayerLogic.instance.RemoveTracedSkillTip(skillid);
        }
    }
}
