/*
 * Tracks a soul-catching effect on one unit. It counts destroytime down while the game is playing
 * and counts that unit's jumps through notifications. Timing out with jumps left costs the unit
 * damageratio of its max HP and shows a pooled hit effect for one second. Running out of jumps, or
 * a death, immunity, portal or level-end notice from the unit, ends it with no damage. Every path
 * destroys this component and returns the object to the "GetSoul_Hit" pool.
 */
using UnityEngine;

public class EffectGetSoul : MonoBehaviour {

	// 可带入怪物个数
	public int jumpcount = 0;	
	
	// 减少生命值比例
	public float damageratio = 0f;
	
	public float destroytime = 0f;

	public UnitLogic unitlogic;	
		
	void OnEnable()
	{
		NotificationCenter.AddObserver(this, "OnJump");
		NotificationCenter.AddObserver(this, "OnDeath");
		NotificationCenter.AddObserver(this, "OnImmune");
		NotificationCenter.AddObserver(this, "OnPortal");
		NotificationCenter.AddObserver(this, "OnLevelEnd");
	}
	
	void OnDisable()
	{
		// Removal waits 0.1 seconds and is skipped if the notification center is already
		// destroyed.
		DelayExecute.Perform(0.1f, ()=>{
			if(!NotificationCenter.IsDestroy())
			{
				NotificationCenter.RemoveObserver(this, "OnJump");
				NotificationCenter.RemoveObserver(this, "OnDeath");
				NotificationCenter.RemoveObserver(this, "OnImmune");
				NotificationCenter.RemoveObserver(this, "OnPortal");
				NotificationCenter.RemoveObserver(this, "OnLevelEnd");
			}			
		});		
	}
	
	void Update () {		
		if(GameManager.instance.IsPlaying() == false)
			return;
				
		destroytime -= Time.deltaTime;
		if(destroytime < 0)
		{			
			Finished();
		}
	}
	
	void Finished()
	{
		if(jumpcount > 0)
		{		
		  // With damageratio 0.2 and maxhp 500, this removes 100 HP.
		  unitlogic.ReduceHP(damageratio*unitlogic.maxhp);
		  GameObject hitfinish = HelperObjectPool.instance.GetObject("GetSoul_Hit_Finish");
		  GameObject_Hierarchy.ChangeParent(hitfinish, unitlogic.effectContainer);			
		  hitfinish.transform.localPosition = new Vector3(0, 8, 0);
		  hitfinish.transform.localScale = Vector3.one;
		  DelayExecute.Perform(1f, ()=>{
			HelperObjectPool.instance.RecycleObject("GetSoul_Hit_Finish", hitfinish);
		  });
		}
		Destroy(this);
		HelperObjectPool.instance.RecycleObject("GetSoul_Hit", gameObject);
	}
	
	void OnJump(Notification n)
	{
		// Jumps sent by other units are ignored.
		if(n.sender != unitlogic)
			return;
		
		jumpcount --;
		if(jumpcount <= 0)
		{			
			// jumpcount is 0 or less here, so Finished applies no damage.
			Finished();
		}		
	}
	
	void OnDeath(Notification n)
	{
		Clear(n);
	}
	
	void OnImmune(Notification n)
	{
		Clear(n);
	}
	
	void OnPortal(Notification n)
	{
		Clear(n);
	}

	void OnLevelEnd(Notification n)
	{
		Clear(n);
	}
	
	void Clear(Notification n)
	{
		if(n.sender != unitlogic)
			return;
		// -1 keeps Finished from applying the damage branch.
		jumpcount = -1;
		Finished();
	}
}
