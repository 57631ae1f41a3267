/*
 * Randomly reassigns the positions of the opponents it hits among themselves, but only when one of
 * them has a lower GetIndex than the caster. FixSkillTarget targets every other player, and Fire
 * and PvP_Prepare show a pooled two-second effect on units. UseSkill computes the new arrangement,
 * and PvP_Use_Logic replays it from x values given in target order.
 */
using UnityEngine;
using System.Collections.Generic;

class SkillTransmit : SkillBase 
{
    List<int> rank;
    List<int> newrank;
    public override void PvP_Prepare ()
    {
        base.PvP_Prepare ();
        foreach (var t in targets)
        {
            PlayAnimation(t);
        }
    }
	protected override void PvP_Use_Logic(int[] hits, float[] values)
	{
		for (int i = 0; i < targets.Count; i++)
		{ 
			UnitLogic unit = targets[i];
			unit.transform.position = new Vector3(values[i], unit.transform.position.y, unit.transform.position.z);
		}
	}

	protected override void FixSkillTarget()
	{
		targets.Clear ();
		targets = GameManager.instance.GetOtherPlayers (unitlogic);
	}
	
	protected override void UpdateSkillTrace()
	{
        AddSkillTrace ();
	}

    public override void Fire ()
    {
        base.Fire ();
        List<UnitLogic> units = GameManager.instance.GetAllPlayers();
        // The effect plays on all players, the caster included.
        foreach (var t in units)
        {
            PlayAnimation(t);
        }
    }

    void PlayAnimation(UnitLogic unit)
    {
        GameObject attackeffect = (GameObject)HelperObjectPool.instance.GetObject("Transmit");
        GameObject_Hierarchy.ChangeParent(attackeffect, unit.effectContainer, false);
        attackeffect.transform.localPosition = new Vector3(0, 6.5f, 150); ;
        DelayExecute.Perform(2, () =>
        {
            HelperObjectPool.instance.RecycleObject("Transmit", attackeffect);
        });
    }

	protected override void UseSkill()
	{
        base.UseSkill ();
		targets.Clear();
		UnitLogic firstunit = GameManager.instance.GetFirstPlayer (unitlogic, 0);
		if (firstunit == null) {
			return;
		}
		
		// The skill only acts when the first player is within transformlimitdistance ahead of the
		// caster.
		if (firstunit.transform.position.x - unitlogic.transform.position.x > transformlimitdistance)
			return;
		
		rank = new List<int> ();
		newrank = new List<int> ();
		List<UnitLogic> units = GameManager.instance.GetOtherPlayers (unitlogic);
		List<UnitLogic> hit_targets = new List<UnitLogic>();
		// Positions are keyed by GetIndex, so hit units must have distinct indices; Dictionary.Add
		// throws on a repeat.
		Dictionary<int,Vector3> position = new Dictionary<int, Vector3> ();
		foreach (var u in units)
		{
			if (bHit(u, true) == false)
				continue;
			hit_targets.Add(u);
			rank.Add(u.GetIndex());
			position.Add(u.GetIndex(), u.transform.position);
		}
		int index = unitlogic.GetIndex();
		//switch position with pre target
		for (int i = 0; i < rank.Count; i++)
		{
			if (index > rank[i])
			{
				newrank.Add(rank[i]);
			}
		}
		// Nothing moves unless a hit unit has an index below the caster's.
		if (newrank.Count < 1)
		{
			return;
		}

        int random = newrank[Random.Range(0, newrank.Count)];
        newrank.Clear();
        rank.Remove(random);

        updateRankList();
        // The chosen index goes after as many shuffled entries as are below the caster's index.
        // For example, with caster index 3 and hit indices 0,1,2: pick 1, shuffle 0 and 2 into,
        // say, 2,0, then insert 1 at position 2, giving 2,0,1. Each hit_targets[i] then moves to
        // the saved position of the unit whose index is newrank[i].
        newrank.Insert(newrank.FindAll(r => r < index).Count, random);
        //switch over
        for (int i = 0; i < hit_targets.Count; i++)
        {
            UnitLogic hit_unit = hit_targets[i];
            hit_unit.transform.position = position[newrank[i]];
        }
    }

    private void updateRankList()
    {
        // Moves the rank entries into newrank in random order, one per recursive call, leaving
        // rank empty.
        if (rank.Count > 0)
        {
            int random = Random.Range(0, rank.Count);
            int value = rank[random];
            rank.Remove(value);
            newrank.Add(value);
            updateRankList();
        }
    }
}
