/*
 * Declares a skill that has only an empty constructor, so all its behaviour comes from SkillBase.
 */
using UnityEngine;

// 激光
public class SkillLaser : SkillBase
{
    public SkillLaser()
    {
    }
}
