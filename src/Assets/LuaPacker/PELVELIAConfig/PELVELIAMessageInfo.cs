/*
 * Serializable id/value string pair; the value is kept as raw text for its id.
 */
using System;

[Serializable]
public class PELVELIAMessageInfo
{
  public string id;
  public string value;
}
