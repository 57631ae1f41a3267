/*
 * Follows the target 14 units above it each frame, and its trigger pulls benefits in. A
 * PackageBenefits item is handed the target and started; any other benefit gets a
 * MagnetByOtherObject that homes on the target.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
    public Transform target;
    private Vector3 delta = new Vector3(0,14,0);
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position = target.position + delta;
    }
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == ObjectName.Tag.Benefit.ToString()) 
		{
            PackageBenefits pb = other.gameObject.GetComponent<PackageBenefits>();
            if(pb != null) {
                pb.target = target;
                pb.SetStart();
            }else{
                MagnetByOtherObject mag = other.gameObject.GetComponent<MagnetByOtherObject>();
                // Checking first keeps a repeated trigger from stacking a second homing component
                // on the same benefit.
                if( mag == null ) {
                    mag = other.gameObject.AddComponent<MagnetByOtherObject>();
                    mag.target = target;
                }
            }
        }
	}
    
    public void ForceDestroy()
    {
        Destroy(gameObject);
    }
}
