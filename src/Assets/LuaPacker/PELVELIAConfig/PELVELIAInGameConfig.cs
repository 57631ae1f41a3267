/*
 * Serializable key/value record: each entry keeps a string id and a string value, and nothing here
 * parses the value. The static fields list known ids, and each one equals its own field name. They
 * are static, so they are not part of any single record's data.
 */
using System;
using JsonFx.Json;

[Serializable]
public class PELVELIAInGameConfig
{
  [JsonIgnore]
  public static string DISTANCE_RATIO = "DISTANCE_RATIO";
  public static string POSITION_Y_MAX = "POSITION_Y_MAX";
  public static string POSITION_Y_MIN = "POSITION_Y_MIN";

  public static string DEATH_TIME = "DEATH_TIME";
  public static string REVIVE_DELTA_X = "REVIVE_DELTA_X";

  public static string REDUCE_HP_VALUE = "REDUCE_HP_VALUE";
  public static string SLOW_DOWN_VALUE = "SLOW_DOWN_VALUE";
  public static string SLOW_DOWN_TIME = "SLOW_DOWN_TIME";
  public static string STUN_VALUE = "STUN_VALUE";
  public static string PREPARE_TIME = "PREPARE_TIME";

  /// <summary>
  /// Coin ids come in plain, gold, silver and copper forms, and each metal also has a FLY-prefixed
  /// version, so every variant has its own entry.
  /// </summary>
  public static string COIN_ADD_VALUE = "COIN_ADD_VALUE";
  public static string GOLDCOIN_ADD_VALUE = "GOLDCOIN_ADD_VALUE";
  public static string SILVERCOIN_ADD_VALUE = "SILVERCOIN_ADD_VALUE";
  public static string COPPERCOIN_ADD_VALUE = "COPPERCOIN_ADD_VALUE";
  public static string FLYGOLDCOIN_ADD_VALUE = "FLYGOLDCOIN_ADD_VALUE";
  public static string FLYSILVERCOIN_ADD_VALUE = "FLYSILVERCOIN_ADD_VALUE";
  public static string FLYCOPPERCOIN_ADD_VALUE = "FLYCOPPERCOIN_ADD_VALUE";
  public static string SKILLPOINT_ADD_VALUE_POTION = "SKILLPOINT_ADD_VALUE_POTION";
  public static string SKILLPOINT_ADD_VALUE_STAR = "SKILLPOINT_ADD_VALUE_STAR";
  public static string HPBUFF_ADD_VALUE_SQUARE = "HPBUFF_ADD_VALUE_SQUARE";
  public static string FLYBUFF_ADD_VALUE_WING = "FLYBUFF_ADD_VALUE_WING";
  public static string SPEEDBUFF_ADD_VALUE_RUBY = "SPEEDBUFF_ADD_VALUE_RUBY";
  public static string SPEEDBUFF_ADD_VALUE_GEM = "SPEEDBUFF_ADD_VALUE_GEM";
  public static string SPEEDBUFF_ADD_VALUE_FOOT1 = "SPEEDBUFF_ADD_VALUE_FOOT1";
  public static string SPEEDBUFF_ADD_VALUE_FOOT2 = "SPEEDBUFF_ADD_VALUE_FOOT2";
  public static string SPEEDBUFF_DEATH_TRIGGER = "SPEEDBUFF_DEATH_TRIGGER";
  public static string SKILL_SMART_DISTANCE = "SKILL_SMART_DISTANCE";
  public static string BULLET_DISTANCE = "BULLET_DISTANCE";
  public static string BULLET_SPEED = "BULLET_SPEED";
  public static string BULLET_LASTTIME = "BULLET_LASTTIME";

  public static string BULLET_HP = "BULLET_HP";
  
  public static string MONSTER_CORNER = "MONSTER_CORNER";
  public static string MONSTER_SKELETON = "MONSTER_SKELETON";
  public static string MONSTER_MAGICSTONE = "MONSTER_MAGICSTONE";
  public static string MONSTER_RUNNINGEGG = "MONSTER_RUNNINGEGG";
  public static string MONSTER_PIGCOIN = "MONSTER_PIGCOIN";
  public static string MONSTER_PIGHAT = "MONSTER_PIGHAT";

  /// <summary>
  /// A numeric setting stays text here: a record with id DISTANCE_RATIO keeps its number as a
  /// string until the reader converts it.
  /// </summary>
  public string id;
  public string value;
}
