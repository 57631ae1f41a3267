/*
 * Puts a SongOfTheSiren state on the caster itself, carrying lasttime from config.value1, distance
 * from config.value2, the sleep time from GetCalValue and this skill.
 */
using UnityEngine;

// 海妖之歌
public class SkillSongOfTheSiren : TimeConsumeSkill
{
	private float sleeptime;

	protected override void UseSkill()
	{
		base.UseSkill();
		OnUseVisual();
	}

	protected override void OnUseVisual()
	{
		UnitStateSongOfTheSiren state = (UnitStateSongOfTheSiren)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.SongOfTheSiren);
		state.lasttime = lasttime;
		state.sleeplasttime = sleeptime;
		state.distance = distance;
		state.curskill = this;
		unitlogic.AddState(state);
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = config.value1;
		distance = config.value2;
		sleeptime = GetCalValue();
	}
}
