/*
 * Each test starts a game run, reads labels and finds UI objects by path, clicks, and checks the
 * account held in the shared UserData.instance. The using block disposes the run when the test
 * ends.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void J1_NewAccountReachesTheMainMenuWithItsProfile()
    {
        using (GameRun game = new GameRun().Start())
        {
            Assert.Equal(UserData.instance.nickname, game.Label("MainPanel/Main_Str_CharacterName"));
            // Without this line, the equality above would also pass when both the nickname and the
            // label are empty.
            Assert.False(string.IsNullOrEmpty(UserData.instance.nickname));
            Assert.Equal("1", game.Label("MainPanel/Main_Str_Lv"));
            Assert.NotNull(game.Find("MenuPanel"));
            Assert.NotNull(game.Find("BackgroundPanel"));
            Assert.Equal("5000", game.Label("MenuPanel/Main_Str_coin"));
            Assert.Equal("100", game.Label("MenuPanel/Main_Str_gem"));
            Assert.Equal("60/60", game.Label("MenuPanel/Main_Str_energy"));
        }
    }

    [Fact]
    public void J2_MenuButtonsOpenPanelsAndLevelGatesAnswerWithATooltip()
    {
        using (GameRun game = new GameRun().Start())
        {
            // Equipment is gated by level. Clicking it only raises a notice, and MainPanel stays
            // open.
            game.Click("MainPanel/Equipment");
            Assert.Equal("Unlocks at level 3.", game.Label("NoticePanel/Label"));
            Assert.NotNull(game.Find("MainPanel"));

            // Quest swaps MainPanel out for MissionPanel, and its close button swaps MainPanel
            // back in.
            game.Click("MainPanel/Quest");
            Assert.NotNull(game.Find("MissionPanel"));
            Assert.Null(game.Find("MainPanel"));
            game.Click("MissionPanel/CloseButton");
            Assert.NotNull(game.Find("MainPanel"));
            Assert.Null(game.Find("MissionPanel"));

            // Two Escape presses, each followed by a short wait, must end with a message dialog
            // under NoticePanel.
            game.Wait(3);
            NGUIHost.Key(KeyCode.Escape);
            game.Wait(0.1f);
            NGUIHost.Key(KeyCode.Escape);
            game.Wait(0.1f);
            Assert.NotNull(game.Find("NoticePanel/MessageDialog"));

            // The level is raised through UserData directly rather than by play, and that alone
            // must bring up LevelUpPanel.
            UserData.instance.UpdateData(UserData.UpdateType.Level, 2);
            Assert.Equal("2", game.Label("LevelUpPanel/NewLevel"));
            game.Click("LevelUpPanel/OKBtn");
            Assert.Null(game.Find("LevelUpPanel"));
        }
    }
}
