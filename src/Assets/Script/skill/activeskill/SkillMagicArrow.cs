/*
 * An ice blade variant that targets the unit from GetFirstPlayer and fires a MagicArrow obstacle.
 * It keeps the ice blade sound.
 */
using UnityEngine;

public class SkillMagicArrow : SkillIceBlade
{
	protected override void FixSkillTarget()
	{
		targets.Clear();
		
		UnitLogic player = GameManager.instance.GetFirstPlayer(unitlogic);
		if (player == null)
			return;
		
		targets.Add(player);
	}

	protected override void OnHitVisual(UnitLogic unit, bool hit)
	{
		OnShoot(Obstacle.ObstalceType.MagicArrow, unit, hit);

		if(unitlogic is PlayerLogic) SoundManager.Instance.PlayFX_skill_iceblade();
	}
}
