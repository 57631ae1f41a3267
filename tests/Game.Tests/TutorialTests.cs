/*
 * Two accounts, "rookie" and "veteran", are carried through the first world-map level, which is
 * the tutorial. EnterTutorial must run once the map is open and leaves the run at the start tip.
 * PlayTutorial then answers each guided step in order, gating every tap on Says, and returns once
 * the finish panel shows its coin value. The tests then check the rewards, the saved ftueprogress,
 * and what a fresh Start shows, since progress persists across a restart of the same run.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    // the world map's first level (the tutorial's), the loadout with the learned skill, the Loading scene, the start tip
    static void EnterTutorial(GameRun game)
    {
        // This polls instead of clicking at once, because LevelItem1 may not exist right after the
        // map opens.
        game.Until(() => game.Find("LevelItem1") != null);
        game.Click("LevelItem1");
        game.Click("LevelSelectInfoPanel/EnterButton");
        game.Click("LevelSelectSkillPanel/9");
        game.Click("LevelSelectSkillPanel/StartButton");
        game.Until(() => game.Find("LoadingRoot/continuebtn") != null);
        game.Wait(0.5f);
        game.Click("LoadingRoot/continuebtn");
        game.Wait(1);
        game.Click("FTUEStartTipPanel");
    }

    // the tutorial's chat bubble once it says the step's message
    static void Says(GameRun game, string key)
    {
        // The expected text comes from ConfigManager, not a literal, so the wait follows whatever
        // the message table holds for the key.
        game.Until(() => game.Label("conversation/Content") == ConfigManager.instance.GetMessageByKey(key));
    }

    /// <summary>
    /// Press and release are separate flags so a held jump can be modeled: one call presses only, a
    /// later call releases only. Every call ends with a 0.1 s wait.
    /// </summary>
    static void Jump(GameRun game, bool press = true, bool release = true)
    {
        if (press)
            NGUIHost.Press(game.Find("jumpbutton"), true);
        if (release)
            NGUIHost.Press(game.Find("jumpbutton"), false);
        game.Wait(0.1f);
    }

    // each step waits for the player's tap: the chat bubble, jump, speed up, fly, the two skills; then the finish panel
    static void PlayTutorial(GameRun game)
    {
        Transform runner = FTUELogic.instance.transform;
        Says(game, "FTUE_WELCOME");
        game.Click("CharacterImage");
        Says(game, "FTUE_CLICK_JUMP");
        Jump(game);
        Assert.True(runner.position.y > -32);
        Says(game, "FTUE_CLICK_JUMP2nd_1");
        Jump(game);
        Says(game, "FTUE_CLICK_JUMP2nd_2");
        Jump(game);
        Says(game, "FTUE_SPEEDUP_PREPARE");
        game.Click("CharacterImage");
        Says(game, "FTUE_CLICK_SPEEDUP");
        // The x position is sampled before the speed-up. After one second the runner must have
        // moved more than 150 units to the right.
        float x = runner.position.x;
        game.Click("speedupbutton");
        game.Wait(1);
        Assert.True(runner.position.x - x > 150);
        Says(game, "FTUE_CLICK_FLY_1");
        Jump(game);
        Says(game, "FTUE_CLICK_FLY_2");
        Jump(game);
        Says(game, "FTUE_CLICK_FLY_3");
        // Here the jump is held, not tapped. After one second the runner must be flying and above
        // the sampled y. It is released 1.5 s later.
        float y = runner.position.y;
        Jump(game, release: false);
        game.Wait(1);
        Assert.True(FTUELogic.instance.IsFlying() && runner.position.y > y);
        game.Wait(1.5f);
        Jump(game, press: false);
        Says(game, "FTUE_FLY_FINISH");
        game.Click("CharacterImage");
        Says(game, "FTUE_SKILL_1_PREPARE");
        game.Click("CharacterImage");
        Says(game, "FTUE_CLICK_SKILL_1");
        game.Click("skill1");
        game.Wait(2.5f);
        Assert.NotNull(game.Find("Shield(Clone)"));
        Says(game, "FTUE_SKILL_1_FINISH");
        game.Click("CharacterImage");
        Says(game, "FTUE_CLICK_SKILL_2");
        game.Click("skill2");
        Says(game, "FTUE_SKILL_2_FIRE");
        game.Click("CharacterImage");
        game.Wait(1);
        Assert.Null(game.Find("tianrutian"));
        Says(game, "FTUE_SKILL_2_FINISH");
        game.Click("CharacterImage");
        Says(game, "FTUE_FINISH");
        // The finish panel must not appear before the last bubble is tapped. The wait that follows
        // holds until its coin label exists.
        Assert.Null(game.Find("gameendpanel"));
        game.Click("CharacterImage");
        game.Until(() => game.Label("gameendpanel/coinvalue") != null);
        game.Wait(0.1f);
    }

    [Fact]
    public void J29_ANewRunnerIsGuidedIntoTheTutorialLevelPlaysItAndReturnsToTheMenu()
    {
        using (GameRun game = new GameRun("rookie").Start())
        {
            // The guide's indicator must sit horizontally on the level-select button before it is
            // clicked.
            Assert.Equal(game.Find("MainPanel/LevelSelectButton").transform.position.x, game.Find("ConversationPanel/ButtonIndicator").transform.position.x);
            game.Click("ConversationPanel/ButtonIndicator");
            EnterTutorial(game);
            PlayTutorial(game);
            // The rewards are compared in one array, in the order coin, skill point, experience.
            Assert.Equal(new[] { "300", "50", "20" }, new[] { game.Label("gameendpanel/coinvalue"), game.Label("gameendpanel/skillpointvalue"), game.Label("gameendpanel/expvalue") });
            Assert.Equal(100, UserData.instance.ftueprogress);
            // the server's experience (the stand-in keeps the new account's), not its coin
            Assert.Equal(0, UserData.instance.exp);
            // A rookie finishing the tutorial cannot replay it from the end panel. The veteran
            // test clicks the same button.
            Assert.False(game.Find("gameendpanel/AgainButton").GetComponent<UIButton>().isEnabled);

            game.Click("gameendpanel/BackButton");
            game.Until(() => game.Find("MainPanel") != null && game.Find("ConversationPanel") != null);
            Assert.Equal("Well run! Quests pay for every step you take.", game.Label("ConversationPanel/Content"));
            // the progress is kept: the next login resumes the guide after the tutorial
            game.Start();
            Assert.Equal("Well run! Quests pay for every step you take.", game.Label("ConversationPanel/Content"));
        }
    }

    [Fact]
    public void ARunnerPastTheGuideReplaysTheTutorialKeepingTheirProgressAndMayRaceItAgain()
    {
        using (GameRun game = new GameRun("veteran").Start())
        {
            game.Click("MainPanel/LevelSelectButton");
            EnterTutorial(game);
            PlayTutorial(game);
            // For the veteran, replaying leaves ftueprogress at this value rather than setting it
            // the way the rookie's run does.
            Assert.Equal(122, UserData.instance.ftueprogress);
            game.Click("gameendpanel/AgainButton");
            game.Until(() => game.Find("LoadingRoot/continuebtn") != null && game.Find("FTUEStartTipPanel") != null);
            // After the replay, a fresh Start must show no guide conversation.
            game.Start();
            Assert.Null(game.Find("ConversationPanel"));
        }
    }
}
