/*
 * Extends SkillBase with a protected lasttime float that subclasses can read and set.
 */
using UnityEngine;

public class TimeConsumeSkill : SkillBase
{
	protected float lasttime;
}
