/*
 * Marks a player unit with a pooled "Mark" object for lastime seconds. If the marked unit dies,
 * the attacker gets a SpeedUpRatio change-value state of ratio, lasting speeduplasttime. Death,
 * immunity and timeout each end the mark.
 */
using UnityEngine;

public class EffectMark : MonoBehaviour {
	
	public float lastime;
	public UnitLogic attacker;
	public UnitLogic player;
	public float ratio;
	public float speeduplasttime;
	
	GameObject helper;
	bool finished;
	
	void Start () {
		helper = HelperObjectPool.instance.GetObject("Mark");
		GameObject_Hierarchy.ChangeParent(helper, player.effectContainer);			
		// Fixed offset from the player's effect container.
		helper.transform.localPosition = new Vector3(12, 20, -20);
		helper.transform.localScale = Vector3.one;
	}
	
	void OnEnable()
	{
		NotificationCenter.AddObserver(this, "OnDeath");	
		NotificationCenter.AddObserver(this, "OnImmune");		
	}
	

	void Update () {
		if(GameManager.instance.IsPlaying() == false)
			return;
		
		lastime -= Time.deltaTime;
		if(lastime < 0)
		{
			Finish();
		}
		
	}
	
	void Finish()
	{
		// Both the timeout and the delayed callbacks can reach here, so this flag lets the cleanup
		// run once.
		if(finished)
			return;
		finished = true;
		NotificationCenter.RemoveObserver(this, "OnDeath");			
		NotificationCenter.RemoveObserver(this, "OnImmune");			
		
		Destroy(this);
		HelperObjectPool.instance.RecycleObject("Mark", helper);
	}
	
	void OnDeath(Notification n)
	{
		if(n.sender != player)
			return;
	
		UnitStateChangeValue state = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue) as UnitStateChangeValue;
		state.valuetype = UnitStateChangeValue.ValueType.SpeedUpRatio;
		state.value = ratio;
		state.lasttime = speeduplasttime;
		
		// The speed-up goes to attacker, not to the dying player.
		attacker.AddState(state);
		
		DelayExecute.Perform(0.1f, ()=>{
			Finish();
		});		
	}
	
	void OnImmune(Notification n)
	{
		if(n.sender != player)
			return;
		
		DelayExecute.Perform(0.1f, ()=>{
			Finish();
		});
	}
}
