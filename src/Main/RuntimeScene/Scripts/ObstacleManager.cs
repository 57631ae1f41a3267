/*
 * Keeps live obstacle objects in a dictionary keyed by their unique object name. Objects come from
 * HelperObjectPool using the enum name as the key, and go back to it on removal. The x-range
 * sweeps collect keys first and then remove them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleManager {
	private static ObstacleManager _inst;
	/// <summary>
	/// Lazily creates the singleton and fills typenamelist on first access.
	/// </summary>
	public static ObstacleManager instance{
		get{
			if(_inst == null)
			{
				_inst = new ObstacleManager();
				_inst.Init();
			}
			return _inst;
		}
	}

	Dictionary<string,GameObject> obstacallist = new Dictionary<string, GameObject>();
	List<string> typenamelist = new List<string>();
	void Init(){
		Obstacle.ObstalceType[] arr = (Obstacle.ObstalceType[]) System.Enum.GetValues(typeof(Obstacle.ObstalceType));
		foreach(Obstacle.ObstalceType a in arr){
			typenamelist.Add(a.ToString());
		}
	}

	public void EndGame(){
		foreach(string key in obstacallist.Keys){
			// Destroys the tracked objects instead of pooling them, then empties the dictionary.
			Object.Destroy(obstacallist[key]);
		}
		obstacallist.Clear();
	}
	public string GetNameByType(Obstacle.ObstalceType type){
		return type.ToString();
	}
	

	public GameObject AddObstacle(Obstacle.ObstalceType type, Vector3 pos, string name)
	{
		GameObject obs = HelperObjectPool.instance.GetObject(type.ToString());
		GameObject_Hierarchy.ChangeParent(obs,LevelManager.instance.obstacleroot,false);
		obs.transform.localPosition = pos;
		obs.name = name;
		obs.layer = LayerMask.NameToLayer("Obstacles");
		// Dictionary.Add throws if the name is already tracked, so each name must be unique.
		obstacallist.Add(name,obs);

		return obs;
	}
	public void RemoveObject(string name){
		if(!obstacallist.ContainsKey(name))
		{	
			return;
		}
		
		var go = obstacallist[name];
		obstacallist.Remove(name);
		
		// Recycles under the first enum name, in declaration order, that appears in the object
		// name. If none matches, the object only leaves the dictionary.
		foreach(string type in typenamelist){
			if(name.Contains(type))
			{
				HelperObjectPool.instance.RecycleObject(type,go);
				return;
			}
		}
	}
	
	//移除一定时间后留在原地的障碍物
	List<string> templist = new List<string>();
	public void RecycleObstacles(float xpos){
		// Keys are collected in templist first, because removing during the foreach would
		// invalidate the enumerator.
		foreach(var kp in obstacallist)
		{
			if(kp.Value.transform.position.x < xpos)
				templist.Add(kp.Key);
		}


		List<UnitLogic> players = GameManager.instance.GetAllPlayers();
		// Takes the last entry of GetAllPlayers as the local player.
		UnitLogic localplayer = players[players.Count-1];
		foreach(string s in templist){
			if(obstacallist.ContainsKey(s))
			{
				GameObject obs = obstacallist[s];
				// Obstacles holding a TraceTarget, or still ahead of the local player, are kept.
				if(obs.GetComponentInChildren<TraceTarget>() != null)
					continue;
				if(obs.transform.position.x > localplayer.transform.position.x)
					continue;
			}
			RemoveObject(s);
		}
		
		templist.Clear();
	}

	public void CleanObstacle(float xorigin,float distance,int count){
		foreach(var kp in obstacallist)
		{
			float obsx = kp.Value.transform.position.x;
			// Both bounds are strict: xorigin 100 and distance 50 clear only x in (100, 150).
			if(obsx > xorigin && obsx < xorigin + distance)
				templist.Add(kp.Key);
		}
		
		foreach(string s in templist){
			RemoveObject(s);
		}
		
		templist.Clear();
	}
}
