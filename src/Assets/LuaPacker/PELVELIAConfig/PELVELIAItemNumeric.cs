/*
 * Serializable id/value string pair with no behavior; the value is left unparsed.
 */
using System;

[Serializable]
public class PELVELIAItemNumeric
{
  public int id;
  public string value;
}
