/*
 * Tests a single-player race from the skill loadout to the result panels, with helpers that are
 * internal and so reachable elsewhere in the test assembly. OpenLoadout opens level 1-2's loadout,
 * ChooseSkill puts the learned active skill in a slot, and StartRace clicks Continue and the start
 * tip. EnterRace chains them with the start button, leaving a race under way that the tests drive
 * with jump taps, key presses, speed changes and the pause panel. The tests also cover the loading
 * scene, restarting with too little energy, and the passive skill tab.
 */
using UnityEngine;
using Xunit;

public class RaceTests
{
    // the world map, level 1-2 (1-1 is the tutorial's), its info panel's Enter button: the loadout
    internal static void OpenLoadout(GameRun game)
    {
        game.Click("MainPanel/LevelSelectButton");
        game.Click("LevelItem2");
        game.Click("LevelSelectInfoPanel/EnterButton");
    }

    // the Loading scene's Continue button once the race scene is in, then the start tip: the race is on
    internal static void StartRace(GameRun game)
    {
        game.Until(() => game.Find("LoadingRoot/continuebtn") != null);
        game.Wait(0.5f);
        game.Click("LoadingRoot/continuebtn");
        // The start tip gets only a press, with no release, and the callers then expect the race
        // to be playing.
        NGUIHost.Press(game.Find("StartTippanel(Clone)"), true);
        game.Wait(0.1f);
    }

    // the learned skill (Fire Bomb) in the loadout's slot: a click on its icon in the grid
    static void ChooseSkill(GameRun game)
    {
        // Icon 9 is the skill that J22 later finds stored as 9 in initiativeskill.
        game.Click("activeskillgrid/9");
    }

    internal static void EnterRace(GameRun game)
    {
        OpenLoadout(game);
        ChooseSkill(game);
        game.Click("LevelSelectSkillPanel/StartButton");
        StartRace(game);
    }

    // a tap on the HUD's jump button
    static void Jump(GameRun game)
    {
        // A press followed by a release makes one tap; J23 taps twice in a row to climb.
        NGUIHost.Press(game.Find("jumpsprite"), true);
        NGUIHost.Press(game.Find("jumpsprite"), false);
        game.Wait(0.1f);
    }

    [Fact]
    public void J22_TheLoadoutStartsTheRaceThroughTheLoadingScene()
    {
        using (GameRun game = new GameRun().Start())
        {
            OpenLoadout(game);
            Assert.Equal(UserData.instance.runnerdata.ToString(), game.Label("LevelSelectSkillPanel/RunnerValue"));
            game.Click("LevelSelectSkillPanel/StartButton");
            // Without a chosen skill, start only shows a notice and the loadout stays open.
            Assert.Equal("Choose your skills first.", game.Label("NoticePanel/Label"));
            Assert.NotNull(game.Find("LevelSelectSkillPanel"));
            // taken out by its tick, then by a tap on its slot: the slot is free again each time
            ChooseSkill(game);
            game.Click("Icon_Right9");
            Assert.NotNull(game.Find("SkillSelected/SelSkill1"));
            ChooseSkill(game);
            NGUIHost.Press(game.Find("SkillSelected/9"), true);
            NGUIHost.Press(game.Find("SkillSelected/9"), false);
            Assert.NotNull(game.Find("SkillSelected/SelSkill1"));
            ChooseSkill(game);
            game.Click("LevelSelectSkillPanel/StartButton");
            // Start swaps the main panel for the Loading scene and stores skill 9 as the chosen
            // active skill.
            game.Until(() => game.Find("LoadingRoot") != null);
            Assert.Null(game.Find("MainPanel"));
            Assert.Equal(new[] { 9 }, UserData.instance.initiativeskill);
            game.Until(() => game.Find("LoadingRoot/continuebtn") != null);
            Assert.Equal("已加载完成，快快开始游戏吧！", game.Label("LoadingRoot/loadinglabel"));
            game.Wait(0.1f);
            Assert.Equal("Meadow 2", GameManager.instance.GetLevelConfig().name);
            // Once loading is done the level is Meadow 2 with four players, but the race is not
            // playing until Continue.
            Assert.Equal(4, GameManager.instance.GetAllPlayers().Count);
            Assert.False(GameManager.instance.IsPlaying());
        }
    }

    [Fact]
    public void J23_ARaceIsRunToItsResultAndBackToTheMap()
    {
        using (GameRun game = new GameRun().Start())
        {
            EnterRace(game);
            PlayerLogic player = PlayerLogic.instance;
            Assert.True(GameManager.instance.IsPlaying());

            Jump(game);
            Jump(game);
            // Two taps lift the runner more than 10 above the ground origin, and holding the
            // button afterwards puts it in flight.
            Assert.True(player.transform.position.y > UnitLogic.yOriginPos + 10);
            NGUIHost.Press(game.Find("jumpsprite"), true);
            game.Wait(0.1f);
            Assert.True(player.IsInFly());
            NGUIHost.Press(game.Find("jumpsprite"), false);
            // By x 190 the runner holds 5 coins and a full speed buff, and Space then starts a
            // rush.
            game.Until(() => player.transform.position.x > 190);
            Assert.Equal(5, GameManager.instance.Coins());
            Assert.Equal(player.speedbuffmax, player.speedbuff);
            NGUIHost.Key(KeyCode.Space);
            game.Wait(0.1f);
            Assert.True(player.bInRush);

            game.Until(() => game.Find("GameOverSuccessPanel(Clone)") != null, 60);
            game.Wait(0.1f);
            // Second place earns 2 stars and +300 coins, with the player's name in the second rank
            // slot.
            Assert.Equal(2, GameManager.instance.rewardstar);
            Assert.Equal(UserData.instance.nickname, game.Label("GameOverSuccessPanel(Clone)/NameNo2"));
            Assert.Equal("+300", game.Label("GameOverSuccessPanel(Clone)/coinvalue"));
            Assert.NotNull(game.Find("star_2"));
            Assert.Null(game.Find("star_3"));

            game.Click("GameOverSuccessPanel(Clone)/BackButton");
            game.Until(() => game.Find("LevelSelectPanel") != null);
            // Going back to the map destroys the race's UIManager.
            Assert.Null(game.Find("UIManager"));
        }
    }

    [Fact]
    public void J23_FinishingLastShowsTheFailPanelWhoseAgainRacesAnew()
    {
        using (GameRun game = new GameRun().Start())
        {
            EnterRace(game);
            // a runner slower than every rival
            PlayerLogic.instance.originspeedvalue = 10;
            // Both Cal calls follow the assignment, so the speeds are recomputed from the new
            // value.
            PlayerLogic.instance.CalOriginSpeedX();
            PlayerLogic.instance.CalSpeedX();
            game.Until(() => game.Find("GameOverFailPanel(Clone)") != null, 60);
            Assert.Equal(0, GameManager.instance.rewardstar);
            // The player finishes fourth, so the name shows in rankname4 and no star is earned.
            Assert.Equal(UserData.instance.nickname, game.Label("GameOverFailPanel(Clone)/rankname4"));

            game.Wait(0.1f);
            game.Click("GameOverFailPanel(Clone)/AgainButton");
            game.Until(() => game.Find("GameOverFailPanel(Clone)") == null && game.Find("LoadingRoot/continuebtn") != null);
        }
    }

    [Fact]
    public void J24_PauseResumeRestartAndExit()
    {
        using (GameRun game = new GameRun().Start())
        {
            EnterRace(game);
            PlayerLogic player = PlayerLogic.instance;
            game.Wait(1);
            game.Click("Pause");
            Assert.False(GameManager.instance.IsPlaying());
            // While paused, the runner's x stays the same for a full second.
            float x = player.transform.position.x;
            game.Wait(1);
            Assert.Equal(x, player.transform.position.x);
            game.Click("PausePanel(Clone)/PlayButton");
            Assert.Null(game.Find("PausePanel(Clone)"));
            game.Wait(3.1f);
            Assert.True(GameManager.instance.IsPlaying());
            Assert.True(player.transform.position.x > x);

            game.Click("Pause");
            game.Click("PausePanel(Clone)/AgainButton");
            // Again destroys the old runner, which Unity then compares equal to null, and loads
            // the race anew. The new runner starts below x 10.
            game.Until(() => player == null && game.Find("LoadingRoot/continuebtn") != null);
            StartRace(game);
            Assert.True(GameManager.instance.IsPlaying());
            Assert.True(PlayerLogic.instance.transform.position.x < 10);

            game.Click("Pause");
            game.Click("PausePanel(Clone)/ExitButton");
            game.Until(() => game.Find("LevelSelectPanel") != null);
            Assert.Null(game.Find("UIManager"));
        }
    }

    [Fact]
    public void J24_RestartNeedsTheEnergyForAnotherRun()
    {
        using (GameRun game = new GameRun().Start())
        {
            EnterRace(game);
            // With energy 5 the restart is refused: the pause panel stays open and the level
            // config is kept.
            UserData.instance.energy = 5;
            game.Click("Pause");
            game.Click("PausePanel(Clone)/AgainButton");
            game.Wait(1);
            Assert.NotNull(game.Find("PausePanel(Clone)"));
            Assert.NotNull(GameManager.instance.GetLevelConfig());
        }
    }

    [Fact]
    public void J22_ThePassiveTabListsTheLearnedPassivesToTakeOutAndIn()
    {
        using (GameRun game = new GameRun("caster").Start())
        {
            OpenLoadout(game);
            Assert.Null(game.Find("passiveskillgrid"));
            game.Click("LevelSelectSkillPanel/PassiveTab");
            Assert.Null(game.Find("activeskillgrid"));
            Assert.Equal("Double Gold", game.Label("passiveskillgrid/103/Label"));
            Assert.Equal("Static Field", game.Label("passiveskillgrid/104/Label"));
            // Two passives are allowed. Both start selected, and ticking both takes them out.
            // Clicking 104's item puts it back, so only 104 is stored at start.
            Assert.Equal("2", game.Label("LevelSelectSkillPanel/MaxPassive"));
            game.Click("passiveskillgrid/103/Icon_Right103");
            game.Click("passiveskillgrid/104/Icon_Right104");
            Assert.Null(game.Find("passiveskillgrid/103/Icon_Right103"));
            game.Click("passiveskillgrid/104");
            Assert.NotNull(game.Find("passiveskillgrid/104/Icon_Right104"));

            game.Click("LevelSelectSkillPanel/ActiveTab");
            Assert.Null(game.Find("passiveskillgrid"));
            ChooseSkill(game);
            game.Click("LevelSelectSkillPanel/StartButton");
            Assert.Equal(new[] { 104 }, UserData.instance.passiveskill);
        }
    }
}
