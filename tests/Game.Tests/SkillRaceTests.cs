using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Fx = UnitStateEffect.EffectType;
using ID = SkillFactory.SkillID;
using State = UnitStateFactory.UnitStateID;

/// <summary>
/// Tests of race skills: what SkillFactory makes, where each active skill lands and what it leaves,
/// shields and defence, passive triggers, and the rules that forbid a skill button.
/// </summary>
public class SkillRaceTests
{
    // each active skill with a class, where its hit lands when the player casts it (a: the runner ahead, f: the leader,
    // n: every rival near, r: some rival, s: the caster) and what shows there
    static readonly (ID id, char on, Func<UnitLogic, bool> shows)[] Actives =
    {
        (ID.ChangeAnimal, 'a', u => Has(u, State.ChangeToAnimal) && Has(u, State.ForbiddenUseSkill)),
        (ID.Heal, 's', u => u.HP() == 80 && u.HasEffect(Fx.HPBuff) != null),
        (ID.LockChain, 'a', u => u.HasEffect(Fx.LockChain) != null),
        (ID.Immune, 's', u => Has(u, State.Immune)),
        (ID.FireBomb, 'a', u => u.HasEffect(Fx.Bomb) != null && u.HP() < u.maxhp),
        (ID.IceBlade, 'a', u => Has(u, State.Stun)),
        (ID.HPDebuff, 'a', u => Has(u, State.ReduceHPByDistance)),
        (ID.Magnet, 's', u => u.transform.Find("magnet") != null),
        (ID.Meteorite, 'a', u => Has(u, State.Stun) && u.HP() < u.maxhp),
        (ID.Teleport, 's', u => u.HasEffect(Fx.Teleport) != null && u.transform.position.x > 105),
        (ID.ParalyzeLightChain, 'n', u => Has(u, State.Paralyze) && u.HP() < u.maxhp),
        (ID.TransformPosition, 'a', u => u.HasEffect(Fx.TransformPosition_Hit) != null),
        (ID.Race, 'r', u => Has(u, State.ChangeValue)),
        (ID.Trap, 'r', u => u.HasEffect(Fx.SlowDown_Hit) != null),
        (ID.GravityTrap, 'r', u => u.HasEffect(Fx.GravityTrap_Hit) != null),
        (ID.ImFirst, 's', u => u.GetIndex() == 0),
        (ID.LightChain, 'n', u => Has(u, State.LightChain)),
        (ID.HitBack, 's', u => Has(u, State.HitBack) && u.HP() == 45),
        (ID.Hook, 'a', u => u.HasEffect(Fx.HookFinish) != null),
        (ID.Mark, 's', u => u.GetComponent<EffectMark>() != null),
        (ID.Invisible, 's', u => Has(u, State.Invisible)),
        (ID.MagicBomb, 'a', u => Has(u, State.Stun)),
        (ID.StoneChange, 'n', u => Has(u, State.Stun)),
        (ID.SpaceChange, 'a', u => Mathf.Abs(u.transform.position.x - PlayerLogic.instance.transform.position.x) < 2),
        (ID.Fox, 'a', u => Has(u, State.ChangeToAnimal) && Has(u, State.ForbiddenJump)),
        (ID.FrogChange, 'n', u => Has(u, State.ChangeToAnimal)),
        (ID.GetSoul, 'f', u => u.GetComponentInChildren<EffectGetSoul>() != null),
        (ID.SongOfTheSiren, 'n', u => Has(u, State.Sleep)),
        (ID.GravityMagneticField, 's', u => Has(u, State.TrackPrePlayer)),
        (ID.MagicArrow, 'f', u => Has(u, State.Stun)),
    };

    static bool Has(UnitLogic u, State state)
    {
        // HasState answers null when the racer lacks the state, so a non-null answer means the
        // state is on.
        return u.HasState(state) != null;
    }

    // the race entered from the loadout, the rivals' own timers stopped (no rushes, jumps or skills of their own)
    static PlayerLogic Race(GameRun game)
    {
        RaceTests.EnterRace(game);
        // The player is skipped, so its own timers still run while the rivals stay put between
        // steps.
        foreach (UnitLogic u in GameManager.instance.GetAllPlayers())
            if (u != PlayerLogic.instance)
                u.CancelInvoke();
        return PlayerLogic.instance;
    }

    // every racer's states cleared and HP full, the player at 60 m, the rivals (leader first) at the places given
    static List<UnitLogic> LineUp(GameRun game, params float[] places)
    {
        // States are cleared first so a state left by the last skill case cannot pass or fail the
        // next check.
        foreach (UnitLogic u in GameManager.instance.GetAllPlayers())
            u.ResetStates();
        List<UnitLogic> rivals = GameManager.instance.GetOtherPlayers(PlayerLogic.instance);
        Place(PlayerLogic.instance, 60);
        // places needs at least one entry per rival or this throws; every caller passes three.
        for (int i = 0; i < rivals.Count; i++)
            Place(rivals[i], places[i]);
        // One 0.05 s step lets the race see the new positions before the caller casts or reads
        // ranks.
        game.Wait(0.05f);
        return rivals;
    }

    static void Place(UnitLogic u, float x)
    {
        u.transform.position = new Vector3(x, u.transform.position.y, u.transform.position.z);
    }

    // a skill as the race makes it for a racer (SkillBase.CreateSkill, SkillFactory), with no cooldown: its index
    static int Give(UnitLogic u, ID id, float cdratio = 0)
    {
        // The new skill is read back as the last slot, so the index must be taken right after this
        // add.
        u.CreateSkillByID(new List<int> { (int)id }, new List<int> { 1 }, cdratio);
        return u.GetSkillCount() - 1;
    }

    static bool Within(GameRun game, float seconds, Func<bool> done)
    {
        // Polls every 0.05 s. done() is asked once more after the loop, so a condition met on the
        // last step still passes. With seconds at 0 it is checked once, with no wait.
        for (float t = 0; t < seconds && !done(); t += 0.05f)
            game.Wait(0.05f);
        return done();
    }

    // the "caster" account: Fire Bomb chosen in the loadout, Double Gold and Static Field kept from its profile
    [Fact]
    public void J25_ASkillCastFromTheHudHitsTheRunnerAheadAndTheLoadoutsPassivesTrigger()
    {
        using (GameRun game = new GameRun("caster").Start())
        {
            RaceTests.EnterRace(game);
            PlayerLogic player = PlayerLogic.instance;
            // Double Gold's factor; the passive test multiplies by the same 1.12.
            Assert.Equal(1.12f, GameManager.instance.coinratio, 3);

            // the HUD's first skill button once ready: Static Field's name shows, the bomb hits the runner ahead
            game.Until(() => game.Find("Skill1/Ready") != null);
            UnitLogic ahead = GameManager.instance.GetPrePlayer(player);
            game.Click("Skills/Skill1");
            // The prepare label shows Static Field's name, so the passive fired on this cast.
            game.Until(() => game.Label("SkillPrepareLabel") == "Static Field");
            game.Until(() => ahead.HasEffect(Fx.Bomb) != null);
            Assert.True(ahead.HP() < ahead.maxhp);
            // After the cast, the button is back in its Prepare state.
            Assert.NotNull(game.Find("Skill1/Prepare"));
        }
    }

    // the "wizard" account (level 20, every skill learned): the loadout opens five slots, takes a skill in each,
    // refuses a sixth and starts the race with the five
    [Fact]
    public void J25_TheLoadoutTakesASkillInEachSlotItsLevelOpensAndNoMore()
    {
        using (GameRun game = new GameRun("wizard").Start())
        {
            RaceTests.OpenLoadout(game);
            Assert.NotNull(game.Find("SkillSelected/Slot5/btn_select"));
            // Kept in click order, because the loadout is compared to this array in order.
            int[] chosen = { 9, 10, 3, 4, 5 };
            // a skill already in a slot takes no second one
            game.Click("activeskillgrid/9");
            foreach (int id in chosen)
                game.Click("activeskillgrid/" + id);
            game.Click("activeskillgrid/8");
            Assert.Equal("All skill slots are taken.", game.Label("NoticePanel/Label"));
            game.Click("LevelSelectSkillPanel/StartButton");
            game.Until(() => game.Find("LoadingRoot") != null);
            Assert.Equal(chosen, UserData.instance.initiativeskill);
        }
    }

    [Fact]
    public void SkillFactoryMakesEverySkillWithAClassAndEachActiveOneHitsAndShowsItsState()
    {
        using (GameRun game = new GameRun().Start())
        {
            PlayerLogic player = Race(game);
            // Distinct makes an enum value with two names get checked once.
            foreach (ID id in Enum.GetValues(typeof(ID)).Cast<ID>().Distinct())
            {
                // Passives are every id from PassiveBloodRush up, so each passive must stay after
                // it in the enum.
                bool passive = id >= ID.PassiveBloodRush;
                // Create must answer for exactly the passives, Transmit and the ids in Actives. An
                // active skill added to the factory needs a row in Actives, or this fails with its
                // name.
                Assert.True((SkillFactory.Create(id) != null) == (passive || id == ID.Transmit || Actives.Any(a => a.id == id)), id.ToString());
                if (SkillFactory.Create(id) == null)
                    continue;
                SkillBase skill = SkillBase.CreateSkill(id, player, 1, 1);
                Assert.Equal((int)id, skill.skillid);
                Assert.Equal(passive, skill is PassiveSkill);
                // skilltype is 2 for a passive and 1 for an active.
                Assert.Equal(passive ? 2 : 1, skill.skilltype);
            }

            foreach (var a in Actives)
            {
                // The player is at 60. rivals[0] at 80 is the leader, rivals[1] at 70 the runner
                // just ahead, and rivals[2] at 50 is behind.
                List<UnitLogic> rivals = LineUp(game, 80, 70, 50);
                // The player starts below full HP, so the Heal and Hit Back rows can check an HP
                // that changed.
                player.ReduceHP(50);
                player.UseSkill(Give(player, a.id));
                // For 'f' and 'r' this is the leader. For 'n' and 'r' the check below reads the
                // whole list instead.
                UnitLogic on = a.on == 's' ? player : a.on == 'a' ? rivals[1] : rivals[0];
                // Eight seconds leave time for a hit that travels before it lands.
                Assert.True(Within(game, 8, () => a.on == 'n' ? rivals.All(a.shows) : a.on == 'r' ? rivals.Any(a.shows) : a.shows(on)), a.id.ToString());
            }

            // Shuffle from last place: the rivals ahead change places (it put the drawn rival at its rank, past the list's end)
            int shuffle = Give(player, ID.Transmit);
            // Each try lines up afresh at 90, 80, 70. It passes once any rival ends more than 5 m
            // from its place (90 - 10 * i: 90, 80, 70).
            Assert.True(Within(game, 2, () =>
            {
                List<UnitLogic> ahead = LineUp(game, 90, 80, 70);
                player.UseSkill(shuffle);
                game.Wait(0.05f);
                return ahead.Where((u, i) => Mathf.Abs(u.transform.position.x - (90 - 10 * i)) > 5).Any();
            }));
        }
    }

    [Fact]
    public void AShieldKeepsEveryHitOffAndADefenceOnlyTheHitsOfItsTypeThatAreNotSure()
    {
        using (GameRun game = new GameRun().Start())
        {
            PlayerLogic player = Race(game);
            int bomb = Give(player, ID.MagicBomb), chain = Give(player, ID.LockChain), fire = Give(player, ID.FireBomb);
            UnitLogic ahead = LineUp(game, 80, 70, 50)[1];
            // With stun defence at 100, Magic Bomb's stun is kept off, but Lock Chain, not a stun,
            // still lands.
            ahead.stunvalue = 100;
            player.UseSkill(bomb);
            player.UseSkill(chain);
            player.UseSkill(fire);
            // Fire Bomb is cast last, and its effect is what the test waits for.
            game.Until(() => ahead.HasEffect(Fx.Bomb) != null);
            Assert.False(Has(ahead, State.Stun));
            Assert.NotNull(ahead.HasEffect(Fx.LockChain));
            // Reset so that in the Immune case below, a missing hit comes from the shield alone.
            ahead.stunvalue = 0;

            ahead = LineUp(game, 80, 70, 50)[1];
            ahead.UseSkill(Give(ahead, ID.Immune));
            // A short wait so the rival's shield is up before the player casts.
            game.Wait(0.1f);
            player.UseSkill(bomb);
            player.UseSkill(chain);
            player.UseSkill(fire);
            game.Wait(1);
            Assert.False(Has(ahead, State.Stun) || ahead.HasEffect(Fx.LockChain) != null || ahead.HasEffect(Fx.Bomb) != null);
            // Nothing got through the shield, so no HP was lost either.
            Assert.Equal(ahead.maxhp, ahead.HP());
        }
    }

    [Fact]
    public void EachPassiveSkillTriggersOnItsEvent()
    {
        using (GameRun game = new GameRun().Start())
        {
            PlayerLogic player = Race(game);
            Func<ID, PassiveSkill> take = id =>
            {
                // The list is cleared so only the passive just taken can move the values read
                // next.
                player.passiveskilllist.Clear();
                player.AddPasstiveSkill((int)id, 1, 1);
                return player.HasPassiveSkill(id);
            };
            int heal = Give(player, ID.Heal);

            // at the start
            float ratio = GameManager.instance.coinratio, origin = player.passivespeedvalue1;
            take(ID.PassiveDoubleGold);
            // Double Gold multiplies the coin ratio by 1.12 as soon as it is added.
            Assert.Equal(ratio * 1.12f, GameManager.instance.coinratio, 3);
            take(ID.PassiveIncreaseOriginSpeed);
            Assert.Equal(origin + 2, player.passivespeedvalue1, 3);

            // by rank: first, second, third, last and behind
            take(ID.PassiveReduceHPDamage);
            // Rivals at 50, 40, 30 put the player first: damage taken drops to 0.8.
            LineUp(game, 50, 40, 30);
            Assert.Equal(0.8f, player.hpdefenseratio, 3);
            // With one rival at 80 ahead, the player is second and the ratio is back to 1.
            LineUp(game, 80, 50, 40);
            Assert.Equal(1, player.hpdefenseratio);
            take(ID.PassiveIncreaseDefence);
            game.Wait(0.05f);
            Assert.Equal(10, player.passiveDefenseValue);
            take(ID.PassiveIncreaseHitRatio);
            // Rivals at 80 and 70 are ahead, so the player is third.
            LineUp(game, 80, 70, 50);
            Assert.Equal(10, player.passiveHitValue);
            take(ID.PassiveIncreaseSpeed);
            origin = player.passivespeedvalue1;
            // All three rivals (80, 70, 66) are ahead, so the player is last.
            LineUp(game, 80, 70, 66);
            Assert.Equal(origin + 3, player.passivespeedvalue1, 3);

            // on HP lost: speed for each fifth lost
            take(ID.PassiveBloodRush);
            player.ReduceHP(45);
            Assert.Equal(4, player.passivespeedvalue2, 3);

            // on a skill used: near rivals lose HP; every second use speeds up
            List<UnitLogic> rivals = LineUp(game, 80, 70, 50);
            take(ID.PassiveElectrostaticField);
            player.UseSkill(heal);
            // Each rival near the caster loses a tenth of its max HP per skill used.
            Assert.All(rivals, u => Assert.Equal(0.9f * u.maxhp, u.HP(), 3));
            take(ID.PassiveIncreaseSpeedLevel);
            origin = player.passivespeedvalue1;
            player.UseSkill(heal);
            // The first use gives nothing; the second adds 2.
            Assert.Equal(origin, player.passivespeedvalue1);
            player.UseSkill(heal);
            Assert.Equal(origin + 2, player.passivespeedvalue1, 3);

            // by chance on a skill used: the cooldown reset, flight, HP or sprint refilled; each shows its name
            player.passiveskilllist.Clear();
            foreach (ID id in new[] { ID.PassiveRecoverEnergy, ID.PassiveRecoverFlyBuff, ID.PassiveRecoverHP, ID.PassiveRecoverSpeedBuff })
                player.AddPasstiveSkill((int)id, 1, 1);
            // cdratio 1 gives the bomb a cooldown, so a ready bomb right after a cast means
            // Recharge fired.
            int bomb = Give(player, ID.FireBomb, 1);
            HashSet<string> shown = new HashSet<string>();
            bool ready = false;
            Assert.True(Within(game, 30, () =>
            {
                LineUp(game, 80, 70, 50);
                player.UseSkill(bomb);
                // |= keeps a reset seen once, since a later try may not repeat it.
                ready |= player.GetSkill(bomb).CanFire();
                // Names are gathered across tries because each of these passives fires only by
                // chance.
                shown.UnionWith(UIHandler.instance.skillnames);
                return ready && shown.IsSupersetOf(new[] { "Recharge", "Second Wind", "Regenerate", "Adrenaline" });
            }));

            // an obstacle shield, once in its cooldown
            take(ID.PassiveLincoln);
            game.Wait(0.1f);
            Assert.True(player.PassiveLincolnCaused());
            // A second call within the cooldown answers false.
            Assert.False(player.PassiveLincolnCaused());

            // on death near rivals slow down; back from it, a rush
            rivals = LineUp(game, 80, 70, 50);
            take(ID.PassiveDeadTouch);
            player.AddPasstiveSkill((int)ID.PassiveReviveRush, 1, 1);
            // Losing max HP kills the player, which fires Dead Touch on the near rivals.
            player.ReduceHP(player.maxhp);
            game.Wait(0.1f);
            Assert.All(rivals, u => Assert.NotNull(u.HasEffect(Fx.DeadTouch)));
            game.Until(() => !player.bInDeath);
            game.Wait(0.1f);
            // The cast needs the ChangeValue state to be present and to be a UnitStateChangeValue.
            Assert.Equal(UnitStateChangeValue.ValueType.Accelerate, ((UnitStateChangeValue)player.HasState(State.ChangeValue)).valuetype);
        }
    }

    [Fact]
    public void ASkillButtonIsForbiddenWhileItsRuleFails()
    {
        using (GameRun game = new GameRun().Start())
        {
            PlayerLogic player = Race(game);
            // Fire Bomb (SKILL_PREVIOUS): a runner ahead
            LineUp(game, 50, 40, 30);
            game.Wait(0.2f);
            Assert.NotNull(game.Find("Skill1/forbiden"));
            LineUp(game, 80, 40, 30);
            game.Wait(0.2f);
            Assert.Null(game.Find("Skill1/forbiden"));

            // Thunder Storm (SKILL_RANGE, a rule the rule loop stopped short of): every rival within its 40 m
            SkillBase storm = player.GetSkill(Give(player, ID.ParalyzeLightChain));
            // Each rival is at most 30 m from the player at 60, within the 40 m range.
            LineUp(game, 90, 70, 50);
            Assert.True(storm.bEnable);
            // The rival at 150 is 90 m off, so the skill is off even though the other two are in
            // range.
            LineUp(game, 150, 70, 50);
            Assert.False(storm.bEnable);
        }
    }
}
