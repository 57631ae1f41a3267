/*
 * Hit starts every active MovementObject on this object or its children at once;
 * GetComponentsInChildren without includeInactive leaves inactive ones out.
 */
using UnityEngine;

// 一组移动物体, 玩家碰到后一起开始移动
public class PackageMovementObjects : MonoBehaviour
{
    public void Hit()
    {
        foreach (MovementObject movement in gameObject.GetComponentsInChildren<MovementObject>())
        {
            movement.bStart = true;
        }
    }
}
