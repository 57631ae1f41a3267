/*
 * Checks quest claiming, the event tab and the guided story through the game's UI, each test
 * starting the game under its own account. The quester account opens on a finished main-line quest
 * and a quest list with one claimable entry. The default account is refused the event tab, and the
 * guide account starts in a conversation that leads to the quest panel and then to a one-time
 * story at level select.
 */
using UnityEngine;
using Xunit;

public class QuestTests
{
    [Fact]
    public void J12_MainLineClaimQuestAndEventListsClaimAndGo()
    {
        using (GameRun game = new GameRun("quester").Start())
        {
            game.Until(() => game.Find("MissionConfirmPanel/OKButton") != null);
            game.Wait(0.1f);
            Assert.Equal("Quest complete! Into the Meadow", game.Label("MissionConfirmPanel/Title"));
            game.Click("MissionConfirmPanel/OKButton");
            game.Until(() => game.Find("MainLineNextQuestPanel") != null);
            // Claiming the finished main-line quest moves the stored main-line value to 2@0, and
            // the next-quest panel follows.
            Assert.Equal("2@0", UserData.instance.mainlinequest);

            game.Click("MainPanel/Quest");
            game.Until(() => game.Find("MissionPanel/2") != null);
            Assert.Equal("1/1", game.Label("MissionPanel/1/ProgressVlaue"));
            Assert.Equal("0/1", game.Label("MissionPanel/2/ProgressVlaue"));
            Assert.Equal("X1", game.Label("MissionPanel/1/value3"));
            // Quest 1 shows 1/1, so it is claimable, and its Get pays three rewards. The claimed
            // entry leaves the list at once.
            game.Click("MissionPanel/1/GetButton");
            game.Until(() => game.Find("MissionConfirmPanel/OKButton") != null);
            Assert.Equal("Quest complete!", game.Label("MissionConfirmPanel/Title"));
            Assert.Equal(new[] { "X1000", "X2", "X1" }, new[] { game.Label("MissionConfirmPanel/Value1"), game.Label("MissionConfirmPanel/Value2"), game.Label("MissionConfirmPanel/Value3") });
            Assert.Null(game.Find("MissionPanel/1"));
            game.Click("MissionConfirmPanel/OKButton");

            game.Click("MissionPanel/Tab_Event");
            // The event tab lists a daily sweep quest at 0/3.
            game.Until(() => game.Label("MissionPanel/1/MissionDescribe") == "Sweep a level 3 times today.");
            Assert.Equal("0/3", game.Label("MissionPanel/1/ProgressVlaue"));
            game.Click("MissionPanel/Tab_Quest");
            game.Until(() => game.Label("MissionPanel/2/MissionDescribe") == "Clear level Meadow 2.");
            // Go closes the quest panel and opens level select on Meadow-2, the quest's level,
            // with no wait in between.
            game.Click("MissionPanel/2/GoButton");
            Assert.Null(game.Find("MissionPanel"));
            Assert.Equal("Meadow-2", game.Label("LevelSelectInfoPanel/TitleLabel"));
        }
    }

    [Fact]
    public void EventsAreLockedBelowLevel10()
    {
        using (GameRun game = new GameRun().Start())
        {
            game.Click("MainPanel/Quest");
            game.Click("MissionPanel/Tab_Event");
            Assert.Equal("Unlocks at level 10.", game.Label("NoticePanel/Label"));
            // The refused tab switch leaves the quest tab selected.
            Assert.True(game.Find("MissionPanel/Tab_Quest").GetComponent<UIToggle>().value);
        }
    }

    [Fact]
    public void J19_TheGuideLeadsToTheQuestsAndAStoryIsShownOnce()
    {
        using (GameRun game = new GameRun("guide").Start())
        {
            Assert.Equal("Well run! Quests pay for every step you take.", game.Label("ConversationPanel/Content"));
            Assert.Null(game.Find("SignInPanel"));
            game.Click("ConversationPanel/Shadow");
            game.Until(() => game.Find("ConversationPanel/ButtonIndicator") != null);
            // The indicator sits at the same x position as the quest button it points at.
            Assert.Equal(game.Find("MainPanel/Quest").transform.position.x, game.Find("ConversationPanel/ButtonIndicator").transform.position.x);
            game.Click("ConversationPanel/ButtonIndicator");
            game.Until(() => game.Label("ConversationPanel/Content") == "Finished quests show Get: tap it to claim the reward.");
            Assert.NotNull(game.Find("MissionPanel"));
            game.Click("ConversationPanel/Shadow");
            game.Until(() => game.Label("ConversationPanel/Content") == "That's all. Good luck on the road!");
            game.Click("ConversationPanel/Shadow");
            game.Until(() => game.Find("ConversationPanel") == null);
            // The guide's end leaves ftueprogress at 122.
            Assert.Equal(122, UserData.instance.ftueprogress);

            game.Click("MissionPanel/CloseButton");
            game.Click("MainPanel/LevelSelectButton");
            Assert.Equal("The meadow ends at the old bridge. Someone is waiting there.", game.Label("ConversationPanel/Content"));
            game.Click("ConversationPanel/Shadow");
            // The half-second wait lets the second story line replace the first after the click.
            game.Wait(0.5f);
            Assert.Equal("Then let's not keep them waiting!", game.Label("ConversationPanel/Content"));
            game.Click("ConversationPanel/Shadow");
            Assert.Null(game.Find("ConversationPanel"));
            game.Click("LevelSelectPanel/BackButton");
            // Opening level select again shows no conversation, so the story appears only the
            // first time.
            game.Click("MainPanel/LevelSelectButton");
            Assert.Null(game.Find("ConversationPanel"));
        }
    }
}
