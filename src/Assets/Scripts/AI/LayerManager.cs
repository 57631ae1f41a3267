/*
 * Named z depths for placing level objects, cast to float where positions are set, plus effect
 * offsets.
 */
using UnityEngine;

public class LayerManager
{
    public enum LayerOrder 
    {
        FirstBg = 250,
        Terrain = 200,
        Benefit = 150,
        Player = 50,
        Obstacle = 0,
    }
    
    public enum EffectSubPlayer
    {
        Up = -20,
        Multi = 0,
        Down = 20,
    }
}
