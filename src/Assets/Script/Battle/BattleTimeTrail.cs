/*
 * A lazily created singleton that runs the time-trial countdown for a level. Init reads the
 * kill-buff formula and the checkpoint list, and places an indicator at each checkpoint. Each
 * frame, UpdateTrail or UpdateLadder grants checkpoint bonuses and reacts once game time passes
 * the deadline. Kill and extra-time bonuses push the deadline further, and the getters expose the
 * remaining time for display.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleTimeTrail  {

	private static BattleTimeTrail _inst;
	
	public static BattleTimeTrail instance {
		get {
			if (_inst == null)
			{
				_inst = new BattleTimeTrail();
			}
			return _inst;
		}
	}

	List<float> timetrailDistanceList = new List<float>();
	List<float> timetrailTimeList = new List<float>();
	private PELVELIALevelConfig levelconfig;
    protected float timetrailtime;
    private int timetrailRound;
    public int killbuff_times { get; set; }
    private float killbuff_basetime;
    private float killbuff_factor;
	public void Init(PELVELIALevelConfig levelconfig){
        this.levelconfig = levelconfig;
        // KILL_BUFF holds "base,factor", which AddKillBuffTime uses.
        string value = ConfigManager.instance.GetInGameConfigStringValue("KILL_BUFF");
        string[] values = value.Split(',');
        killbuff_basetime = float.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture);
        killbuff_factor = float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
        killbuff_times = 0;
		timetrailRound = 0;
		timetrailDistanceList = new List<float>();
		timetrailTimeList = new List<float>();
		timetrailtime = levelconfig.timetrailstarttime;
		// The trail is a list of "distance,seconds" pairs separated by semicolons. For example,
		// "100,10;250,15" gives checkpoints at x 100 and x 250 that add 10 and 15 seconds.
		string[] eachtime = levelconfig.timetrail.Split(';');
		foreach (var t in eachtime)
		{
			string[] time = t.Split(',');
			timetrailDistanceList.Add(float.Parse(time[0], System.Globalization.CultureInfo.InvariantCulture));
			timetrailTimeList.Add(float.Parse(time[1], System.Globalization.CultureInfo.InvariantCulture));
		}

        foreach (var d in timetrailDistanceList)
		{
			GameObject go = GameObject.Instantiate((GameObject)AssetManager.instance.LoadAsset("Levels/TimeTrailIndicator"));
			// Indicators are placed at the checkpoint x, with a fixed y of -7 and z of -50.
			go.transform.localPosition = new Vector3(d, -7, -50);
		}
	}
    
    public void UpdateTrail()
    {
        List<UnitLogic> units = GameManager.instance.GetAllPlayers();
        UpdateTimeTrail();

        if (GameManager.instance.gametimeForTimeTrialPVE > timetrailtime)
        {
			// With 3 checkpoints, passing all 3 gives 2 stars, passing 2 gives 1, and passing 1 or
			// none gives 0.
			GameManager.instance.rewardstar = Mathf.Max(0, 2 - timetrailDistanceList.Count + timetrailRound);
			GameManager.instance.EndLevel(false);
        }
    }

    public void UpdateLadder()
    {
        List<UnitLogic> units = GameManager.instance.GetAllPlayers();
        UpdateTimeTrail();

        if (GameManager.instance.gametimeForTimeTrialPVE > timetrailtime)
        {
            // Ladder mode does not end the level at the deadline; it calls PayForExtraTime
            // instead.
            GameManager.instance.PayForExtraTime();
        }
    }

    public void AddTrailTime()
    {
        Debug.Log(("[TimeTrail] : " + timetrailtime));
        // The deadline moves by 20.1 seconds at once, while the effect showing 20 starts 3 seconds
        // later.
        timetrailtime += 20.1f;
        Debug.Log(("[TimeTrail After +] : " + timetrailtime));
        DelayExecute.Perform(3f, () =>
        {
            TweenEffectHelper.instance.PlayAddTimeEffect(PlayerLogic.instance.gameObject, 20f);
        });
    }

    public void AddKillBuffTime()
    {
        killbuff_times++;
        TweenEffectHelper.instance.PlayKillBuffEffect(PlayerLogic.instance.gameObject, killbuff_times);
        // The bonus grows with each kill and is capped at 2: base 1 and factor 0.5 give 1, 1.5, 2
        // and 2 seconds.
        float value = killbuff_basetime + (killbuff_times - 1) * killbuff_factor;
        value = Mathf.Min(value, 2);
        TweenEffectHelper.instance.PlayAddTimeEffect(PlayerLogic.instance.gameObject, value);
        timetrailtime += value;
    }

    public float GetLeftTime()
    {
        // Negative once the deadline has passed.
        return timetrailtime - GameManager.instance.gametimeForTimeTrialPVE;
    }

    public float GetLeftTimeRatio()
    {
        if (levelconfig == null)
            return 0;
        // Remaining time as a share of the starting time, capped at 1 when bonuses push it higher;
        // 0 before Init.
        return Mathf.Min(1f, (timetrailtime - GameManager.instance.gametimeForTimeTrialPVE) / levelconfig.timetrailstarttime);
    }

    public List<float> GetTimeDistanceList() {
        // Returns the live list, not a copy.
        return timetrailDistanceList;
    }

    public int GetTimeTrailRound() {
        return timetrailRound;
    }

    protected void UpdateTimeTrail()
	{
		if (timetrailRound >= timetrailDistanceList.Count)
			return;
		PlayerLogic player = PlayerLogic.instance;
		// At most one checkpoint is granted per call, so passing two checkpoints in one frame
		// takes two calls.
		if (player.gameObject.transform.position.x >= timetrailDistanceList[timetrailRound])
		{
            float addition = timetrailTimeList[timetrailRound];
            TweenEffectHelper.instance.PlayAddTimeEffect(PlayerLogic.instance.gameObject, addition);
            timetrailtime += addition;
            timetrailRound++;
		}
	}
}
