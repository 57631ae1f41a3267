/*
 * Pairs an obstacle type with a float position.
 */
using UnityEngine;

// 障碍实体
class ObstacleCell{
	
	public float pos;
	public Obstacle.ObstalceType type;
	
	public ObstacleCell (Obstacle.ObstalceType v1, float v2){
		type = v1;
		pos = v2;
	}
}
