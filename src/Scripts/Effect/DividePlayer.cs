/*
 * Trigger handler for a unit-owned object. It clears obstacles and hazards it touches, halves
 * other units' HP, and destroys itself when its owner's level ends. It listens for OnLevelEnd only
 * while enabled.
 */
using UnityEngine;

public class DividePlayer : MonoBehaviour 
{
	public UnitLogic self;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnEnable () 
	{
		NotificationCenter.AddObserver(this,"OnLevelEnd");
	}
	
	void OnDisable()
	{
		// Removal is deferred 0.1 s and skipped once the notification center is destroyed.
		DelayExecute.Perform(0.1f,delegate() { 
			if (!NotificationCenter.IsDestroy()){NotificationCenter.RemoveObserver(this,"OnLevelEnd");}
		});
	}
	
	void OnTriggerEnter(Collider other) 
	{
        UnitLogic unitLogic = other.gameObject.GetComponent<UnitLogic>();

        if (other.tag == ObjectName.Tag.Obstacles.ToString())
        {
            GameManager.instance.RemoveObstacle(other.gameObject.name);

        }
        else if(other.tag == ObjectName.Tag.Negatives.ToString())
        {
            if(other.gameObject.name.Contains(ObjectName.Negatives.Rhinoceros.ToString()))
            {
                return;
            }
            if(other.gameObject.name.Contains(ObjectName.Negatives.Bullet.ToString()))
            {
                Bullet bullet = other.gameObject.GetComponent<Bullet>();
                
                bullet.ForceDestroy();
                return;
            }
			if(other.gameObject.name.Contains(ObjectName.Negatives.Monster.ToString()))
			{
				// The monster is cleared with this object's owner recorded as its unit.
				other.gameObject.GetComponent<MonsterBase>().unit = self;
				other.gameObject.GetComponent<MonsterBase>().Clear();
				return;
			}
            other.gameObject.SetActive(false);

        }

        else if (other.tag == ObjectName.Tag.Player.ToString())
        {
            if (unitLogic != null && unitLogic != self)
            {
                // Other units lose half of what HP() reports; the owning unit is never hit.
                unitLogic.ReduceHP(unitLogic.HP() * 0.5f);
            }
        }
	}
	
	private void OnLevelEnd(Notification n)
	{
		// Only a notification sent by the owner ends this object.
		if(n.sender != self)
			return;
		Destroy (gameObject);
	}
	
}
