/*
 * Shows distance-triggered tips only in normal PVE battles. Init splits the level's tip string on
 * ';' into "distance,key" entries, and each Update checks only the next pending entry. Once the
 * player's x passes that entry's distance, it shows the localized message for five seconds and
 * moves on, so tips appear in list order, at most one per frame.
 */
using UnityEngine;
using System;

public class InGameTipHandler {
	private string tips = null;
	private string[] tiplist;
	private int tipindex;
	private static InGameTipHandler _inst = null;
	public static InGameTipHandler instance{
		get{
			if(_inst == null)
			{
				_inst = new InGameTipHandler();
			}
			return _inst;
		}
	}
	
	// Use this for initialization
	public  void Init (PELVELIALevelConfig config) {
        bool needTipHandle = false;
        
        if (UserData.instance.battletype ==  UserData.BattleType.PVE
                && UserData.instance.curpvestyle == UserData.PVEStyle.Normal)
        {
            needTipHandle = true;
        }
        
        // Any other battle type, or a level without tips, leaves tips null, which makes Update
        // return at once.
        if (config.tips == null || !needTipHandle)
        {
			tips = null;
			return;
		}
        
		tips = config.tips;
		tiplist = tips.Split(new char[]{';'});
		tipindex = 0;
	}
	
	public void Update () {
		if(tips == null)
			return;
		if(tipindex >= tiplist.Length)
			return;
		string[] tip = tiplist[tipindex].Split(new char[]{','});
		float dis = float.Parse(tip[0], System.Globalization.CultureInfo.InvariantCulture);
		string key = tip[1];
		GameObject player = PlayerLogic.instance.gameObject;
		if(player.transform.position.x > dis)
		{
			UIHandler.instance.ShowPredSkillName(ConfigManager.instance.GetMessageByKey(key),5.0f);
			tipindex++;
		}
	}
}
