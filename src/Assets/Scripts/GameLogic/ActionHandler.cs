/*
 * Handles player actions in PvP mostly by sending a skill index through PvPGame.FireSkill. Rush,
 * zoom and spirit balls use the negative indices defined in PvPConstValue, while eating an immune
 * ball is handled locally.
 */
using UnityEngine;
using System.Collections.Generic;

internal class PvPActionHandler: PlayerLogicBase.ActionHandler {
	private PlayerLogicBase logic;
    private BenefitSpiritBall lastBall;
	private PvPGame game;
	
	public PvPActionHandler(PlayerLogicBase logic, PvPGame game) {
		this.logic = logic;
		this.game = game;
	}
	
	public void UseSkill(int index) {
		game.FireSkill(index);
	}
	
	public void PressRush() {
		game.FireSkill(-1);
	}
	
	public void EatImmuneBall() {
		logic.DoEatImmuneBall();
	}
	 
	public void EatSpiritBall(BenefitSpiritBall ball) {        
        // A null or destroyed ball does nothing, and spirit types other than these three send
        // nothing.
        if (ball) {
            if (ball.sType == BenefitSpiritBall.SpiritType.Fire) {
                game.FireSkill(-3);
            } else if (ball.sType == BenefitSpiritBall.SpiritType.Water) {
                game.FireSkill(-4);
            } else if (ball.sType == BenefitSpiritBall.SpiritType.Land) {
                game.FireSkill(-5);
            }
            return;
        }
	}
	
	public void EatZoomIn(BenefitZoomIn zoom) {
		game.FireSkill(-2);
	}

	public bool IsPvP() {
		return true;
	}
	/// <summary>
	/// Only skilllist entries are advanced, by this frame's delta time.
	/// </summary>
	public void UpdateSkill (List<SkillBase> skilllist, List<SkillBase> passiveskilllist) {
		float dt = Time.deltaTime;
		foreach(SkillBase skill in skilllist) {
			skill.PvP_UpdateSkill(dt);
		}
	}
}
