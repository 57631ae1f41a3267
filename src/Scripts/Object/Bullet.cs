/*
 * Moves a spawned bullet each frame while the game is playing. It also keeps its two warning tips
 * at a fixed screen offset from the player and hides them after 0.8 s.
 */
using UnityEngine;

public class Bullet : MonoBehaviour 
{
	public Vector3 speed = Vector3.zero;
	public float hp;

	
	private GameObject bulletTip_down;
	private GameObject bulletTip_up;
	
	private float perWidthOffset;
	private float deltaposx;

	void Start ()
	{
		
		bulletTip_down = gameObject.FindChild("BulletTip_down");
		bulletTip_up = gameObject.FindChild("BulletTip_up");

		perWidthOffset = 10/(Screen.height * 0.27999997f);
		// On a 3:2 screen the width term is zero and the tips sit 10 units past the player; wider
		// screens push them further right.
		deltaposx = 10 + (Screen.width - Screen.height * 1.5f) * perWidthOffset;
		
		DelayExecute.Perform (0.8f, delegate {
			if (bulletTip_down != null) 
			{
				bulletTip_down.SetActive(false);
			}
			if (bulletTip_up != null) 
			{
				bulletTip_up.SetActive(false);
			}
		});
	}
	
	void Update () 
	{
		if(!GameManager.instance.IsPlaying())
		{
			return;
		}
					
		gameObject.transform.position -= speed * Time.deltaTime;

		float x,y = 0;

		x = PlayerLogic.instance.gameObject.transform.position.x + deltaposx;
		y = gameObject.transform.position.y + 4;

		
		Vector3 tt = new Vector3(x,y,0);
		bulletTip_down.transform.position = tt;
		bulletTip_up.transform.position = tt;

	}
	
	public void ForceDestroy()
	{
		Destroy(gameObject);
	}
}
