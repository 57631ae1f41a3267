/*
 * At game start, multiplies the global coin ratio by one plus the calculated percentage, so 50
 * gives 1.5 times the coins. The skill name is shown 0.1 seconds later.
 */
using UnityEngine;

public class SkillPassiveDoubleGold : PassiveSkill
{
	float value;
	
	public override bool TriggerStartGame()
	{
		DelayExecute.Perform(0.1f, delegate(){
			ShowSkillName();
		});

		GameManager.instance.coinratio *= (1f + value);
		return true;
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		value = GetCalValue() * 0.01f;
	}	
}
