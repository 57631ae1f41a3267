/*
 * Serializable terrain record: a string id and three float values, which nothing here interprets.
 * The static strings list known ids, and each one equals its own field name.
 */
using System;
using JsonFx.Json;

[Serializable]
public class PELVELIASpecialTerrain
{
  [JsonIgnore]
  public static string TERRAIN_ELASTIC_UP = "TERRAIN_ELASTIC_UP";
  public static string TERRAIN_ELASTIC_FORWARD = "TERRAIN_ELASTIC_FORWARD";
  public static string TERRAIN_FIRE_WEAK = "TERRAIN_FIRE_WEAK";
  public static string TERRAIN_FIRE_STRONG = "TERRAIN_FIRE_STRONG";
  public static string TERRAIN_POWER_GRID = "TERRAIN_POWER_GRID";
  public static string TERRAIN_SPEEDUP = "TERRAIN_SPEEDUP";
  public static string TERRAIN_SLOWDOWN = "TERRAIN_SLOWDOWN";

  public string id;
  public float value1;
  public float value2;
  public float value3;
}
