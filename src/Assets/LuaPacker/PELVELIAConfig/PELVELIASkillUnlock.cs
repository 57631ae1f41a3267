/*
 * Serializable pair of a level and a count, with no behavior.
 */
using System;

[Serializable]
public class PELVELIASkillUnlock
{
	public int level;
	public int count;
}
