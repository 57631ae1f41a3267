/*
 * Serializable record pairing an integer id with a rule string, with no behavior.
 */
using System;

[Serializable]
public class PELVELIASkillRule
{
  public int id;
  public string rule;
}
