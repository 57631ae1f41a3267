/*
 * Hands target to each direct child's MagnetByOtherObject, adding that component when a child
 * lacks one. SetStart copies whatever target holds at call time, so later changes to target do not
 * reach the children.
 */
using UnityEngine;

// 一组奖励物, 触发后全部飞向目标
public class PackageBenefits : MonoBehaviour
{
    public Transform target;

    public void SetStart()
    {
        foreach (Transform child in gameObject.transform)
        {
            MagnetByOtherObject mag = child.gameObject.GetComponent<MagnetByOtherObject>();
            if (mag == null)
            {
                mag = child.gameObject.AddComponent<MagnetByOtherObject>();
            }
            mag.target = target;
        }
    }
}
