/*
 * Fills the NPC info panel from a config object. Each stat is written as text into a fixed child
 * label. The active skills go into numbered slots, and any slot beyond the skill count is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCInfoPanel : BasePanel
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

	/// <summary>
	/// Each call rewrites every field, so the panel can be reused for another NPC without being
	/// reset first.
	/// </summary>
	public void UpdateInfo(JSCNPCConfig config)
	{
		GameObjectVisitor.FindChild(this.gameObject, "namelabel").GetComponent<UILabel>().text = config.name.ToString();
		GameObjectVisitor.FindChild(this.gameObject, "levelvalue").GetComponent<UILabel>().text = config.level.ToString();
		GameObjectVisitor.FindChild(this.gameObject, "icon").GetComponent<UISprite>().spriteName = config.icon;
		GameObjectVisitor.FindChild(this.gameObject, "maxhp").GetComponent<UILabel>().text = config.maxhp.ToString();
		GameObjectVisitor.FindChild(this.gameObject, "stun").GetComponent<UILabel>().text = config.stun.ToString();
		GameObjectVisitor.FindChild(this.gameObject, "disturb").GetComponent<UILabel>().text = config.disturb.ToString();
		GameObjectVisitor.FindChild(this.gameObject, "transform").GetComponent<UILabel>().text = config.transform.ToString();
		GameObjectVisitor.FindChild(this.gameObject, "distance").GetComponent<UILabel>().text = config.distance.ToString();
		
		List<int> arr = config.initiativeskills;
		// Slots are numbered from 1, while the lists are indexed from 0. The levels list is read
		// at the same index as the skills list, so it needs at least as many entries.
		for (int i=1; i<=arr.Count; i++)
		{
			PELVELIASkillConfig skillConfig = ConfigManager.instance.GetSkillConfigBySkillID(arr[i-1]);
			GameObjectVisitor.FindChild(this.gameObject, "skillitem"+i).SetActive(true);
			GameObjectVisitor.FindChild(this.gameObject, "icon"+i).GetComponent<UISprite>().spriteName = skillConfig.iconname;
			GameObjectVisitor.FindChild(this.gameObject, "skillname"+i).GetComponent<UILabel>().text = skillConfig.name;
			List<int> lv = config.initiativeskilllevels;
			GameObjectVisitor.FindChild(this.gameObject, "skilllevel"+i).GetComponent<UILabel>().text = lv[i-1].ToString();
		} 
		
		// This hides the unused slots up to 5. For example, two skills fill slots 1 and 2, and
		// slots 3, 4 and 5 are turned off.
		for (int i=arr.Count+1; i<=5; i++)
		{
			GameObjectVisitor.FindChild(this.gameObject, "skillitem"+i).SetActive(false);
		} 
	}
}
