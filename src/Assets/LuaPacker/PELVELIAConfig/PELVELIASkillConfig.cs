/*
 * Serializable skill record whose GetDescription fills a format template with values worked out
 * for a skill level. The description is split on ';'. The first piece is the format string, and
 * each later piece names one value, which GetValue resolves by keyword or by reflection.
 * Reflection uses GetProperty, so only the property members (damage, hit ratio, value1 to value3)
 * resolve by name. Any other name gets null back from GetProperty, and reading it then throws.
 */
using System;
using System.Reflection;

[Serializable]
public class PELVELIASkillConfig
{
	public int id;
	public float cdbase;
	public float cdlevelratio;
	public int cutscene;
	public int hittype;
	public string effecttype;
	public string iconname;
	public string name;
	public float preparetime;
	public int skillquality;
	public int skilltype;
	public int target;
	public string condition;
	
	public string description;
	
	public float damagebase{set;get;}
	public float damagelevelratio{set;get;}
	public float hitratiobase{set;get;}
	public float hitratiolevelratio{set;get;}
	
	public float value1{set;get;}
	public float value2{set;get;}
	public float value3{set;get;}
	
	public SkillFactory.HitType defensetype;
	public int isvalid;
	public int classify;

	/// <summary>
	/// Two to seven pieces map to one to six placeholders. Any other count, including a description
	/// with no ';', returns an empty string. Example: "Deals {0};Cal,damagebase,damagelevelratio"
	/// at lv 3, with base 10 and ratio 2, gives "Deals 16".
	/// </summary>
	public string GetDescription(int lv) {
		string[] pieces = description.Split(';');
		int size = pieces.Length;
		System.Type mytype = typeof(PELVELIASkillConfig);
		switch(size){
		case 2:
			return string.Format(pieces[0], GetValue(mytype, pieces[1], lv));
		case 3:
			return string.Format(pieces[0], GetValue(mytype, pieces[1], lv), GetValue(mytype, pieces[2], lv));
		case 4:
			return string.Format(pieces[0], GetValue(mytype, pieces[1], lv), GetValue(mytype, pieces[2], lv)
			                     , GetValue(mytype, pieces[3], lv));
		case 5:
			return string.Format(pieces[0], new object[]{GetValue(mytype, pieces[1], lv), GetValue(mytype, pieces[2], lv)
					, GetValue(mytype, pieces[3], lv), GetValue(mytype, pieces[4], lv)});
		case 6:
			return string.Format(pieces[0], new object[]{GetValue(mytype, pieces[1], lv), GetValue(mytype, pieces[2], lv)
					, GetValue(mytype, pieces[3], lv), GetValue(mytype, pieces[4], lv), GetValue(mytype, pieces[5], lv)});
		case 7:
			return string.Format(pieces[0], new object[]{GetValue(mytype, pieces[1], lv), GetValue(mytype, pieces[2], lv)
					, GetValue(mytype, pieces[3], lv), GetValue(mytype, pieces[4], lv), GetValue(mytype, pieces[5], lv)
			                     , GetValue(mytype, pieces[6], lv)});
		}

		return string.Empty;
	}

	/// <summary>
	/// The checks run in order and match substrings: "Cal" comes first, then "cdtime", then
	/// "hit_ratio", and anything else is read as a public instance property.
	/// </summary>
	private object GetValue(System.Type mytype, string str, int lv) {
		if(str.Contains("Cal")) {
			string [] pieces = str.Split(',');
			// Computes base + ratio × lv from the second and third comma parts, each resolved
			// recursively. Both results are unboxed as float, so both must name float members.
			return (float)GetValue(mytype, pieces[1], lv) + (float)GetValue(mytype, pieces[2], lv)*lv;
		} else if(str.Contains("cdtime")){
			// Cooldown falls by cdlevelratio per level and is then scaled by one minus the
			// equipped SkillCDReduce effect. With base 10, ratio 0.5, lv 4 and effect 0.2, the
			// result is (10 − 2) × 0.8 = 6.4.
			return (cdbase - cdlevelratio * lv) * (1 - UserData.instance.equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.SkillCDReduce)) ;
		} else if(str.Contains("hit_ratio")){
			return hitratiobase + hitratiolevelratio * lv;
		} else {
			return mytype.GetProperty(str, BindingFlags.Public|BindingFlags.Instance).GetValue(this, null);
		}
	}
}
