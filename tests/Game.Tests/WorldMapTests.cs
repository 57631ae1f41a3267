/*
 * The world map is checked for three accounts: "veteran", a new default account, and "hard". The
 * tests cover stars, locks, star chests, level info, sweeps, buying attempts with gems, and a full
 * race on the hard map. Each run is disposed by its using block. The gates test opens two runs one
 * after the other, so each account starts from its own state. Waits use Until wherever a panel or
 * label appears later than the click.
 */
using UnityEngine;
using Xunit;

public class WorldMapTests
{
    [Fact]
    public void J20_WorldMapLevelsStarsLevelInfoAndAStarChest()
    {
        using (GameRun game = new GameRun("veteran").Start())
        {
            game.Click("MainPanel/LevelSelectButton");
            Assert.Equal("1 Meadow", game.Label("LevelSelectPanel/Title"));
            // The map title and total star count are checked together with the star lights of
            // single levels. LevelItem4 lights two stars but not a third.
            Assert.Equal("11/30", game.Label("LevelSelectPanel/TotalStarNumber"));
            Assert.NotNull(game.Find("LevelItem4/StarLight2"));
            Assert.Null(game.Find("LevelItem4/StarLight3"));
            // LevelItem5 is open and LevelItem6 still locked, so the unlock frontier lies between
            // them.
            Assert.Null(game.Find("LevelItem5/Lock"));
            Assert.NotNull(game.Find("LevelItem6/Lock"));
            Assert.Equal("battle_knockout", game.Find("LevelItem3/Label").GetComponent<UISprite>().spriteName);

            // Only the first chest animates, marking it as claimable.
            Assert.NotNull(game.Find("TreasureBox1/ani"));
            Assert.Null(game.Find("TreasureBox2/ani"));
            game.Click("TreasureBox1");
            Assert.NotNull(game.Find("RewardButton/Get"));
            game.Click("RewardButton");
            // Claiming moves on to ItemConfirmPanel, closes RewardPanel, and leaves the chest
            // drawn open.
            game.Until(() => game.Find("ItemConfirmPanel") != null);
            Assert.Null(game.Find("RewardPanel"));
            Assert.NotNull(game.Find("TreasureBox1/open"));

            game.Click("LevelItem3");
            Assert.Equal("Meadow-3", game.Label("LevelSelectInfoPanel/TitleLabel"));
            // The label uses NGUI color tags: the count is in yellow ([FFFF00]) and the limit in
            // white, each closed by [-].
            Assert.Equal("[FFFF00]0[-][FFFFFF]/10[-]", game.Label("LevelSelectInfoPanel/LevelLimit"));
            game.Click("InstructionButton");
            Assert.Equal("Knockout", game.Label("GameRulePanel/Title"));
            game.Click("GRCloseBtn");
            // NPC info shows only while the press is held and closes on release.
            NGUIHost.Press(game.Find("NPC2"), true);
            Assert.Equal("Bramble", game.Label("NPCInfoPanel/namelabel"));
            NGUIHost.Press(game.Find("NPC2"), false);
            Assert.Null(game.Find("NPCInfoPanel"));
            game.Click("LevelSelectInfoPanel/BackButton");
            Assert.NotNull(game.Find("LevelSelectPanel"));
        }
    }

    [Fact]
    public void J21_SweepOnceAndTenTimesAndBuyAttemptsWhenExhausted()
    {
        using (GameRun game = new GameRun("veteran").Start())
        {
            game.Click("MainPanel/LevelSelectButton");
            game.Click("LevelItem2");
            game.Click("SweepOnce");
            // The sweep result fills in after the click, so the test polls for the coin line
            // rather than reading it at once.
            game.Until(() => game.Label("SweepPanel/sweepcoinvalue1") == "X 300");
            game.Wait(0.1f);
            game.Click("SweepPanel/CloseButton");
            game.Click("SweepTenTimes");
            game.Until(() => game.Label("SweepPanel/sweeptimeslabel10") == "10");
            game.Click("SweepPanel/CloseButton");

            game.Click("LevelSelectInfoPanel/BackButton");
            // LevelItem3 has no attempts left, so a sweep turns into an offer to buy attempts.
            game.Click("LevelItem3");
            game.Click("SweepOnce");
            Assert.Equal("No attempts left. Buy more attempts?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/OKBtn");
            Assert.Equal("50", game.Label("PurchasePanel/Cost"));
            Assert.Equal("Buy 10 more attempts?", game.Label("PurchasePanel/PurchaseContent"));
            game.Click("PurchasePanel/OKBtn");
            // The purchase has finished once IndicatorPanel is gone. Only then are both the
            // purchase panel and the dialog expected closed.
            game.Until(() => game.Find("IndicatorPanel") == null);
            Assert.Null(game.Find("PurchasePanel"));
            Assert.Null(game.Find("NoticePanel/MessageDialog"));
        }
    }

    [Fact]
    public void SweepAndAttemptGatesAnswerWithTheCodesMessages()
    {
        using (GameRun game = new GameRun().Start())
        {
            game.Click("MainPanel/LevelSelectButton");
            game.Click("LevelItem1");
            game.Click("SweepOnce");
            // The default account is below the sweep level, so the gate answers before any star
            // check.
            Assert.Equal("Sweeping unlocks at level 15.", game.Label("NoticePanel/Label"));
        }
        using (GameRun game = new GameRun("veteran").Start())
        {
            game.Click("MainPanel/LevelSelectButton");
            game.Click("LevelItem4");
            game.Click("SweepOnce");
            // This level shows two stars above, so the star gate refuses the sweep. Entering then
            // hits the attempt gate instead.
            Assert.Equal("Sweeping needs 3 stars on this level.", game.Label("NoticePanel/Label"));
            game.Click("EnterButton");
            Assert.Equal("No attempts left. Buy more attempts?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/OKBtn");
            Assert.Equal("150", game.Label("PurchasePanel/Cost"));
            game.Click("PurchasePanel/OKBtn");
            // With too few gems, confirming closes the purchase panel and offers gems in its
            // place.
            Assert.Equal("Not enough gems. Buy gems?", game.Label("NoticePanel/Label"));
            Assert.Null(game.Find("PurchasePanel"));
        }
    }

    [Fact]
    public void J20_TheSwitchShowsTheHardMapWhoseLevelIsRacedToItsResult()
    {
        using (GameRun game = new GameRun("hard").Start())
        {
            game.Click("MainPanel/LevelSelectButton");
            Assert.Equal("unlock_normal", game.Find("LevelItem2").GetComponent<UISprite>().spriteName);
            game.Click("LevelSelectPanel/LevelSwitch");
            // LevelSwitch redraws the same item with the hard sprite and recomputes the locks for
            // the hard map.
            Assert.Equal("unlock_hard", game.Find("LevelItem2").GetComponent<UISprite>().spriteName);
            Assert.NotNull(game.Find("LevelItem3/Lock"));
            game.Click("LevelItem2");
            Assert.Equal("[FFFF00]3[-][FFFFFF]/3[-]", game.Label("LevelSelectInfoPanel/LevelLimit"));
            // back on the map, the story of the hard level the player stands at (not of the normal progress)
            game.Click("LevelSelectInfoPanel/BackButton");
            Assert.Equal("Hard levels: the same roads, faster rivals.", game.Label("ConversationPanel/Content"));
            // The conversation must be dismissed through its shadow before the level item can be
            // clicked again.
            game.Click("ConversationPanel/Shadow");
            game.Click("LevelItem2");

            game.Click("LevelSelectInfoPanel/EnterButton");
            game.Click("activeskillgrid/9");
            game.Click("LevelSelectSkillPanel/StartButton");
            // The race is started through RaceTests' helper. Then the level ID and the player
            // count are read from the running game.
            RaceTests.StartRace(game);
            Assert.Equal(501, UserData.instance.GetPVELevelID());
            Assert.Equal(4, GameManager.instance.GetAllPlayers().Count);
            // The whole race must run to the success panel. A larger second argument is passed to
            // Until here than in the other waits.
            game.Until(() => game.Find("GameOverSuccessPanel(Clone)") != null, 60);
            game.Wait(0.1f);
            Assert.Equal("+300", game.Label("GameOverSuccessPanel(Clone)/coinvalue"));
        }
    }
}
