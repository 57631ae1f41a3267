/*
 * Moves an object by speed per second while bStart is set and the game is playing. Once it passes
 * targetpos (rightward in x for Forward, downward in y for Down), it asks GameManager to remove
 * the obstacle by this object's name and stops.
 */
using UnityEngine;

public class FlyBomb : MonoBehaviour {
	
	public enum Dir{
		Forward,Down
	}
	
	public Vector3 speed;	
	public float targetpos;
	public bool bStart;
	public Dir dir;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	protected void Update () {
		
		if(GameManager.instance == null)
			return;
		if(GameManager.instance.IsPlaying() == false)
			return;
		
		if(bStart == false)
			return;
		
		if(dir == Dir.Forward)
		{
			// The check runs before moving, so the final step can overshoot targetpos by up to one
			// frame of speed.
			if(gameObject.transform.position.x >= targetpos)
			{
			  GameManager.instance.RemoveObstacle(gameObject.name);
			  bStart = false;
			  return;
			}				
		}else if(dir == Dir.Down)
		{
			if(gameObject.transform.position.y <= targetpos)
			{
			  GameManager.instance.RemoveObstacle(gameObject.name);
			  bStart = false;
			  return;
			}				
		}
		
		gameObject.transform.position += speed*Time.deltaTime;
	}	
}
