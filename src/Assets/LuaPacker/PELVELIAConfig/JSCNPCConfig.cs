/*
 * Serializable character record whose public fields a serializer fills. Skill ids and levels
 * arrive as comma-separated strings, and ParseSkills must run after loading to fill the four
 * integer lists. Some fields have defaults that hold unless the loaded data overwrites them:
 * flybuffconsumeratio 60, sprintspeedratio 1.5, damageratio 1, deathtime 2, cardid and
 * advancedlevel -1, and speedleveldata 0.08.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class JSCNPCConfig
{
  public int id;
  public string icon;
  public string animation;
  public string name;
  public int level;
  public int maxhp;
  public float jumpspeed;
  public float runspeed;
  public float flyspeed;
  public float flybuff;
  public float flybuffconsumeratio = 60;
  public float flybuffincreaseratio;
  public float speedbuff;
  public float hpresume;
  public string initiativeskillstr;
  public string initiativeskilllevelstr;
  public string passiveskillstr;
  public string passiveskilllevelstr;
  public float stun;
  public float disturb;
  public float transform;
  public float distance;
  public float sprintspeedratio = 1.5f;
  public string speeduptime;
  public string skilltime;
  public string jumptime;
  public string emeraldtime;
  public string spiritball;
  public float damageratio = 1;
  public float deathtime = 2;
  public string avoidobstacleratio;
  public int boss;
  public int cardid = -1;
  public int advancedlevel = -1;
  public float speedleveldata = 0.08f;
  public string equip;
  public int vip;
  
  /// <summary>
  /// The lists start empty and ParseSkills only appends to them, so calling it twice on one object
  /// doubles every entry.
  /// </summary>
  public List<int> initiativeskills = new List<int>();
  public List<int> initiativeskilllevels = new List<int>();
  public List<int> passiveskills = new List<int>();
  public List<int> passiveskilllevels = new List<int>();

  /// <summary>
  /// A level string is parsed only when its id string is non-empty. For example "3,,5," gives [3,
  /// 5]. Ids and levels are split separately, so they line up by index only if both strings hold
  /// the same count.
  /// </summary>
  public void ParseSkills() {
    if(initiativeskillstr.Length > 0) {
      string[] strs = initiativeskillstr.Split (',');
      foreach (string str in strs) {
        // Doubled or trailing commas leave empty pieces, and int.Parse would throw a
        // FormatException on them.
        if(str.Length == 0) continue;
        initiativeskills.Add(int.Parse(str));
      }
      strs = initiativeskilllevelstr.Split (',');
      foreach (string str in strs) {
        if(str.Length == 0) continue;
        initiativeskilllevels.Add(int.Parse(str));
      }
    }
    
    if(passiveskillstr.Length > 0) {
      string[] strs = passiveskillstr.Split (',');
      foreach (string str in strs) {
        if(str.Length == 0) continue;
        passiveskills.Add(int.Parse(str));
      }
      strs = passiveskilllevelstr.Split (',');
      foreach (string str in strs) {
        if(str.Length == 0) continue;
        passiveskilllevels.Add(int.Parse(str));
      }
    }
  }
}
