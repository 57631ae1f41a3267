/*
 * Serializable item record typed by the Type enum. GetSource turns the comma-separated source
 * string into integers, and IsFragment and IsSkillTicket classify the item by its type alone.
 */
using System;

[Serializable]
public class PELVELIAItemConfig
{
  public enum Type {
    Currency = 0,
    CoinPack = 1,
    SkillPointPack = 2,
    EnergyPack = 3,
    GemPack = 4,
    Empty = 5,
    GiftPack = 6,
    Treasure = 7,
    Other = 8,
    Equip = 9,
    EquipFragment = 10,
    Skill = 11,
    SkillFragment = 12,
    SkillTicket = 13
  }

  /// <summary>
  /// Numbering starts at 1, so an unset Category holds 0, which is no named member. Because the
  /// field is JsonIgnore'd, it keeps that value until code sets it.
  /// </summary>
  public enum Category {
    All = 1,
    Equip,
    Skill,
    Other,
    None
  }

  public int id;
  public string name;
  public string desc;
  public string icon;
  public Type type;
  public int quality;
  public int maxnum;
  public int fragnum;
  public int currency;
  public int sellcost;
  public int recivecost;
  public int sellconfirm;
  public int requirelevel;
  public int useable;
  public int multuseable;
  public string shortdesc;
  public string source;
  [JsonFx.Json.JsonIgnoreAttribute]
  public Category category;

  /// <summary>
  /// Each piece is parsed as an invariant-culture float and then truncated toward zero, so "3,4.7"
  /// gives [3, 4]. An empty source still splits into one empty piece, and float.Parse throws on it.
  /// </summary>
  public int[] GetSource() {
    string[] val = source.Split(',');
    int[] s = new int[val.Length];
    for (int i = 0; i < val.Length; i++) {
      s[i] = (int)float.Parse(val[i], System.Globalization.CultureInfo.InvariantCulture);
    }
    return s;
  }

  public int index;
  public int playani; 

  public bool IsFragment() {
    return type == Type.EquipFragment || type == Type.SkillFragment;
  }

  public bool IsSkillTicket() {
    return type == Type.SkillTicket;
  }
}
