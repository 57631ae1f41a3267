/*
 * Shield trigger for a unit that removes obstacles and disposes of negatives it touches; it does
 * nothing while no unit is assigned.
 */
using UnityEngine;

public class CollisionShield : MonoBehaviour
{
    public UnitLogic unit;

    void OnTriggerEnter(Collider other)
    {
        if(null == unit)
            return;

		// While the unit is dead, only objects carrying TraceTarget are handled.
		if(unit.bInDeath)
		{
			if(null == other.gameObject.GetComponent<TraceTarget>())
				return;
		}

		if ( other.tag == ObjectName.Tag.Obstacles.ToString() )
		{
			// Obstacles with TraceTarget or FlyBomb survive the shield.
			if(null == other.gameObject.GetComponent<TraceTarget>() && null == other.gameObject.GetComponent<FlyBomb>())
			{
				GameManager.instance.RemoveObstacle(other.gameObject.name);
			}
		}
        else if (other.tag == ObjectName.Tag.Negatives.ToString())
        {
			ColliderWithNegatives(other);
		}
        
    }

	protected void ColliderWithNegatives(Collider other)
	{
		// Names are matched exactly here, except Monster, which matches by substring.
		if(other.transform.name == ObjectName.Negatives.Rhinoceros.ToString() ||
			other.transform.name == ObjectName.Negatives.Transparent.ToString())
		{
			return;
		}
		
		if(other.transform.name == ObjectName.Negatives.Bullet.ToString())
		{
			Bullet bullet = other.gameObject.GetComponent<Bullet>();
			
			bullet.ForceDestroy();
		}
		else if(other.transform.name.Contains(ObjectName.Negatives.Monster.ToString()))
		{
			other.gameObject.GetComponent<MonsterBase>().Clear();
		}
		else
		{
			other.gameObject.SetActive(false);
		}
	}
}
