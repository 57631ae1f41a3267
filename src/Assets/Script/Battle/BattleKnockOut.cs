/*
 * A lazily created singleton that knocks out one unit at the end of each timed round. Init parses
 * the level's comma-separated round lengths. Update accumulates time and raises UI warnings near
 * each deadline. DoKnockOut removes the unit at the last remaining index, or ends the level if
 * that unit is the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleKnockOut {
    private static BattleKnockOut _inst;

    public static BattleKnockOut instance {
        get {
            if (_inst == null)
            {
                _inst = new BattleKnockOut();
            }
            return _inst;
        }
    }
	
    List<float> knockTimeList = new List<float>();
    int knockOutRound;
    float knocktime;
	public void Init(PELVELIALevelConfig levelconfig){
		knockOutRound = 0;
		knocktime = 0;
		knockTimeList = new List<float>();
		// Times are per round, because the timer restarts at 0 after every knockout. "60,45" gives
		// rounds of 60 and 45 seconds, parsed with the invariant culture.
		string[] times = levelconfig.knockouttime.Split(',');
		foreach (var t in times)
		{
			knockTimeList.Add(float.Parse(t, System.Globalization.CultureInfo.InvariantCulture));
		}
	}
	public void Update(float deltaTime){
        if (knockOutRound >= knockTimeList.Count)
            return;
        knocktime += deltaTime;
        // For a 60-second round, the tip shows from 54.6 to 55 seconds, the countdown is requested
        // every frame from 55 to 60, and the knockout happens past 60.
        if (knocktime > knockTimeList[knockOutRound])
        {
            DoKnockOut();

        }
        else if(knocktime > knockTimeList[knockOutRound] - 5)
        {
            UIHandler.instance.AddEndTimeCountDown(5);
        }
        else if(knocktime > knockTimeList[knockOutRound] - 5.4f)
        {
			UIHandler.instance.ShowPredSkillName(ConfigManager.instance.GetMessageByKey("KNOCKOUT_PREPARE_TIP"),1.5f);
        }
	}
	private void DoKnockOut()
    {
        UIHandler.instance.RemoveEndTimeCountDown();
        List<UnitLogic> players = GameManager.instance.GetAllPlayers();
        int totalunit = players.Count;
        foreach (var p in players)
        {
            if (p.UnitRemoved)
                totalunit--;
        }
        foreach (var p in players)
        {
            // With 4 units and none removed, the one with index 3 goes. A player there gets 3 - 3
            // = 0 stars; at index 1 it would get 2.
            if (p.UnitRemoved == false && p.GetIndex() == totalunit - 1)
            {
                if (p is PlayerLogic)
                {
                    GameManager.instance.rewardstar = 3 - p.GetIndex();
                    GameManager.instance.EndLevel(false);
                    // Ending the level returns before the round counter advances.
                    return;
                }
                else
                {
                    p.UnitRemoved = true;
					UIHandler.instance.ShowPredSkillName(p.name + ConfigManager.instance.GetMessageByKey("KNOCKOUT_TIP"), 1.5f);
                    p.RemoveSkillTrace();
                }
            }
        }
        knocktime = 0;
        knockOutRound++;
    }
	
}
