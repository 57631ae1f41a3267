/*
 * End-to-end checks of the race modes and their gates, each driving a fresh GameRun from the main
 * menu through level select, the Loading scene and a race. The mode is fixed by where the race is
 * entered: the world map, the challenge hub, the ladder or the warrior road. OpenLevel,
 * OpenWarriorRoad and EnterRace are the shared routes. The tests then read GameManager.instance,
 * UserData.instance and UIHandler.instance during or after the race, and the result panels that
 * follow. Each seed account ("challenger", "roadrunner", "underdog", "roadworn") stands for a
 * player state that opens or closes certain modes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ModeTests
{
    // the info panel's Enter, the learned skill (Fire Bomb) in its slot, Start, the Loading scene's Continue, the start tip
    static void EnterRace(GameRun game)
    {
        // Skill slot 9 is clicked only while no active skill is learned. In the challenge hub
        // loop, the second race comes through here with the skill already in place.
        game.Click("LevelSelectInfoPanel/EnterButton");
        if (UserData.instance.initiativeskill.Count == 0)
            game.Click("activeskillgrid/9");
        game.Click("LevelSelectSkillPanel/StartButton");
        game.Until(() => game.Find("LoadingRoot/continuebtn") != null);
        game.Wait(0.5f);
        game.Click("LoadingRoot/continuebtn");
        // The start tip gets only a press down, and 0.1 s runs before the test reads the race
        // state.
        NGUIHost.Press(game.Find("StartTippanel(Clone)"), true);
        game.Wait(0.1f);
    }

    // the warrior road through its quest's Go link: no menu button leads there, nor to the challenge hub (its Back)
    static void OpenWarriorRoad(GameRun game)
    {
        game.Click("MainPanel/Quest");
        // The quest list loads from the server, so its Go link is waited for rather than clicked
        // at once.
        game.Until(() => game.Find("MissionPanel/3/GoButton") != null);
        game.Click("MissionPanel/3/GoButton");
    }

    // a level of the world map: its mode comes from its level data
    static void OpenLevel(GameRun game, int level)
    {
        game.Click("MainPanel/LevelSelectButton");
        game.Wait(0.5f);
        // Half a second after opening the map passes before the level item is clicked.
        game.Click("LevelItem" + level);
    }

    static UnitLogic Runner(string name)
    {
        // Returns null when no runner has that name; the tests rely on the seed naming an opponent
        // Bramble.
        return GameManager.instance.GetAllPlayers().Find(u => u.name == name);
    }

    [Fact]
    public void J26_AKnockOutDropsTheLastRunnerAtEachKnockoutUntilThePlayerIsLast()
    {
        using (GameRun game = new GameRun("challenger").Start())
        {
            OpenLevel(game, 3);
            EnterRace(game);
            // Level 3 yields the KnockOut battle type.
            Assert.Equal(UserData.BattleType.KnockOut, UserData.instance.battletype);
            UnitLogic bramble = Runner("Bramble");
            // After 9 seconds, Bramble must still be in the race; it is knocked out at a later
            // knockout. The knockout announcement goes to skillnames while the race is still
            // playing.
            game.Wait(9);
            Assert.False(bramble.UnitRemoved);
            game.Until(() => bramble.UnitRemoved);
            Assert.Contains("Bramble is knocked out!", UIHandler.instance.skillnames);
            Assert.True(GameManager.instance.IsPlaying());

            game.Until(() => !GameManager.instance.IsPlaying(), 30);
            // The race ends with the player still short of 1200 once every other runner is out,
            // and earns 2 stars, so star_2 shows and star_3 does not.
            Assert.True(PlayerLogic.instance.transform.position.x < 1200);
            Assert.Equal(2, GameManager.instance.rewardstar);
            game.Until(() => game.Find("GameOverSuccessPanel(Clone)") != null);
            Assert.NotNull(game.Find("star_2"));
            Assert.Null(game.Find("star_3"));
        }
    }

    [Fact]
    public void J26_ATimeTrialCheckpointAddsTimeAndTheClockEndsTheRace()
    {
        using (GameRun game = new GameRun("challenger").Start())
        {
            OpenLevel(game, 4);
            EnterRace(game);
            Assert.Equal(UserData.BattleType.TimeTrail, UserData.instance.battletype);
            // At the first checkpoint round, the time left plus the time already run equals 15 s,
            // to 2 decimal places.
            game.Until(() => BattleTimeTrail.instance.GetTimeTrailRound() == 1);
            Assert.Equal(15f, BattleTimeTrail.instance.GetLeftTime() + GameManager.instance.gametimeForTimeTrialPVE, 2);

            game.Until(() => !GameManager.instance.IsPlaying(), 20);
            // The clock ends the race past 15 s of run time, before the player reaches 600, for 1
            // star. No extra-time offer appears here, unlike the ladder race.
            Assert.True(GameManager.instance.gametimeForTimeTrialPVE > 15);
            Assert.True(PlayerLogic.instance.transform.position.x < 600);
            Assert.Equal(1, GameManager.instance.rewardstar);
            Assert.Null(game.Find("GetExtraTimePanel(Clone)"));
            game.Until(() => game.Find("GameOverSuccessPanel(Clone)") != null);
        }
    }

    [Fact]
    public void J26_TheLastRunnerTurnsIntoAStrongerZombieForItsTime()
    {
        using (GameRun game = new GameRun("challenger").Start())
        {
            OpenLevel(game, 5);
            EnterRace(game);
            UnitLogic bramble = Runner("Bramble");
            float speed = bramble.originspeedvalue;
            game.Until(() => bramble.isZombie);
            // The zombie is the runner in last place: its index equals the player count minus 1.
            Assert.Equal(GameManager.instance.GetAllPlayers().Count - 1, bramble.GetIndex());
            // While a zombie, the speed is 1.2 times its earlier value, checked to 3 decimals. It
            // returns to that value once the zombie time ends.
            Assert.Equal(speed * 1.2f, bramble.originspeedvalue, 3);
            Assert.Contains("Bramble turned into a zombie!", UIHandler.instance.skillnames);
            game.Until(() => !bramble.isZombie);
            Assert.Equal(speed, bramble.originspeedvalue, 3);
        }
    }

    [Fact]
    public void J26_TheChallengeHubRacesTheCoinTempleAndTheMagicSchool()
    {
        using (GameRun game = new GameRun("challenger").Start())
        {
            // Both modes are reached in one run. Each pass returns to the main menu so that
            // OpenWarriorRoad can start again from there.
            foreach (string mode in new[] { "CoinTemple", "MagicSchool" })
            {
                OpenWarriorRoad(game);
                game.Click("WarriorRoadPanel/BackButton");
                game.Wait(0.5f);
                // The hub's count reads 3 on both passes, so the Coin Temple race just run does
                // not lower the count shown.
                Assert.Equal("3", game.Label("ChallengeModelPanel/cointemplecount"));
                game.Click("ChallengeModelPanel/Button_" + mode);
                EnterRace(game);
                Assert.Equal(mode == "CoinTemple" ? "Coin Temple" : "Magic School", GameManager.instance.GetLevelConfig().name);
                // Each challenge race must reach its success panel within 40 seconds.
                game.Until(() => game.Find("GameOverSuccessPanel(Clone)") != null, 40);
                game.Wait(0.1f);
                game.Click("GameOverSuccessPanel(Clone)/BackButton");
                game.Until(() => game.Find("MainPanel") != null);
                game.Wait(0.5f);
            }
        }
    }

    [Fact]
    public void J27_TheLadderPanelARunBoughtAndALadderRaceOnTheClockToItsFinishPanel()
    {
        using (GameRun game = new GameRun("challenger").Start())
        {
            game.Click("MainPanel/PKButton");
            // The ladder data loads from the server: rank 1 and 5 runs left for "challenger".
            game.Until(() => game.Label("LadderPanel/Label_MyRank") == "1");
            Assert.Equal("5", game.Label("LadderPanel/Label_TimesValue"));
            game.Click("LadderPanel/RankingItem1");
            game.Until(() => game.Find("LeaderBoardUserInfoPanel") != null);
            Assert.Equal("Swift", game.Label("LeaderBoardUserInfoPanel/namelabel"));
            game.Wait(0.1f);
            game.Click("LeaderBoardUserInfoPanel/Closebutton");
            game.Click("LadderPanel/Button_Rule");
            game.Until(() => game.Find("LadderRulePanel") != null);
            game.Wait(0.1f);
            // The rule panel's four rewards for the current rank are read in the order gem, coin,
            // skill point, reputation.
            Assert.Equal(new[] { "10", "1000", "100", "10" }, new[] { "GemLabel", "CoinLabel", "SkillPointLabel", "ReputationLabel" }.Select(l => game.Label("LadderRulePanel/" + l)));
            game.Click("LadderRulePanel/CloseButton");
            game.Click("LadderPanel/BuyButton");
            Assert.Equal("Buy one more ladder run?", game.Label("PurchasePanel/PurchaseContent"));
            Assert.Equal("50", game.Label("PurchasePanel/Cost"));
            game.Click("PurchasePanel/OKBtn");
            // Buying a run costs 50, and the test waits until the purchase's loading indicator is
            // gone.
            game.Until(() => game.Find("IndicatorPanel") == null);

            game.Click("LadderPanel/StartButton");
            EnterRace(game);
            // A ladder race has the three ladder opponents as its NPCs. The names are sorted, so
            // their order in the race does not matter.
            Assert.Equal(new[] { "Climber", "Rung", "Summit" }, GameManager.instance.GetAllPlayers().Where(u => u is NPCLogic).Select(u => u.name).OrderBy(n => n));
            game.Until(() => game.Find("GetExtraTimePanel(Clone)") != null, 20);
            Assert.False(GameManager.instance.IsPlaying());
            int distance = (int)PlayerLogic.instance.transform.position.x;
            // When the clock runs out, the race stops behind the extra-time offer. The test takes
            // the player's x at that moment, cut to an int.
            game.Click("GetExtraTimePanel(Clone)/PayForExtraTimeButton");
            game.Wait(1);
            // Paying for extra time does not restart play within one second. Closing the offer
            // then leads to the finish panel.
            Assert.False(GameManager.instance.IsPlaying());
            game.Click("GetExtraTimePanel(Clone)/CloseButton");
            game.Until(() => game.Find("LadderFinishPanel(Clone)") != null);
            // The finish panel shows the same whole-metre distance that was read before paying.
            Assert.Equal(distance.ToString(), game.Label("LadderFinishPanel(Clone)/distance"));
            game.Wait(0.1f);
            game.Click("LadderFinishPanel(Clone)/OKButton");
            game.Until(() => game.Find("MainPanel") != null);
        }
    }

    [Fact]
    public void J28_WarriorRoadStagesARefreshAndAStageRacedAgainstItsOpponents()
    {
        using (GameRun game = new GameRun("roadrunner").Start())
        {
            OpenWarriorRoad(game);
            // The "roadrunner" account is at stage 2: stage 2 shows as passed, stage 4 is locked,
            // and the already passed stage 1 has its collider off, so it cannot be clicked.
            Assert.Equal("2", game.Label("WarriorRoadPanel/WarriorProgressValue"));
            Assert.NotNull(game.Find("Battle2/PassLabel"));
            Assert.NotNull(game.Find("Battle4/LockedGroup"));
            Assert.False(game.Find("Battle1").GetComponent<BoxCollider>().enabled);
            game.Click("WarriorRoadPanel/RefreshButton");
            Assert.Equal("Start the warrior road again from stage 1?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/OKBtn");
            // After the refresh is confirmed, progress reads 0 and Battle1 becomes clickable
            // again.
            game.Until(() => game.Label("WarriorRoadPanel/WarriorProgressValue") == "0");

            game.Click("WarriorRoadPanel/Battle1");
            game.Until(() => game.Label("LevelSelectInfoPanel/TitleLabel") == "Warrior Road-1");
            EnterRace(game);
            // The stage's opponents come from warriornpclist in that order. Sorted by playerID,
            // the race has the player "Runner" first and those three after.
            Assert.Equal(new[] { "Swift", "Dash", "Pelvelia" }, UserData.instance.warriornpclist.Select(n => n.name));
            Assert.Equal(new[] { "Runner", "Swift", "Dash", "Pelvelia" }, GameManager.instance.GetAllPlayers().OrderBy(u => u.playerID).Select(u => u.name));
            game.Until(() => game.Find("GameOverFailPanel(Clone)") != null, 40);
            // Against these opponents the player loses and finishes fourth of four; row 4 of the
            // fail panel shows the player's nickname.
            Assert.Equal(UserData.instance.nickname, game.Label("GameOverFailPanel(Clone)/rankname4"));
        }
    }

    [Fact]
    public void ModeGatesAndRefusalsAnswerWithTheCodesMessages()
    {
        using (GameRun game = new GameRun().Start())
        {
            game.Click("MainPanel/PKButton");
            // The default account is below level 5, so PK answers with the unlock message and no
            // ladder panel opens.
            Assert.Equal("Unlocks at level 5.", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("LadderPanel"));
        }
        using (GameRun game = new GameRun("underdog").Start())
        {
            game.Click("MainPanel/PKButton");
            // "underdog" holds no rank, and its rule panel shows 0 coins for that state.
            game.Until(() => game.Label("LadderPanel/Label_MyRank") == "No rank");
            game.Click("LadderPanel/Button_Rule");
            Assert.Equal("No rank", game.Label("LadderRulePanel/CurrentRank"));
            Assert.Equal("0", game.Label("LadderRulePanel/CoinLabel"));
            game.Click("LadderRulePanel/CloseButton");
            game.Click("LadderPanel/StartButton");
            // With no ladder runs left, Start offers a purchase, and OK on the purchase is refused
            // for gems. The race is never entered, so LevelSelectInfoPanel stays absent.
            Assert.Equal("No attempts left. Buy more attempts?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/OKBtn");
            game.Click("PurchasePanel/OKBtn");
            Assert.Equal("Not enough gems. Buy gems?", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("LevelSelectInfoPanel"));
            game.Click("LadderPanel/LPCloseBtn");
            OpenWarriorRoad(game);
            // Below level 10, the quest's Go link gives the unlock message in place of the warrior
            // road.
            Assert.Equal("Unlocks at level 10.", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("WarriorRoadPanel"));
        }
        using (GameRun game = new GameRun("roadworn").Start())
        {
            OpenWarriorRoad(game);
            game.Click("WarriorRoadPanel/RefreshButton");
            // "roadworn" has used up its refreshes for the day, and its level is under the Coin
            // Temple's 12.
            Assert.Equal("No refreshes left today.", game.Label("NoticePanel/Label"));
            game.Click("WarriorRoadPanel/BackButton");
            game.Click("ChallengeModelPanel/Button_CoinTemple");
            Assert.Equal("Unlocks at level 12.", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("LevelSelectInfoPanel"));
        }
    }
}
