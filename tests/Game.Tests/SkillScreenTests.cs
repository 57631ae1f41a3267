/*
 * Drives the skill screen only through clicks on named objects and the labels they show. One test
 * walks a prepared account through the whole flow: browse, learn, level up, learn a passive and
 * decompose. The other starts from a default account and reads the notice each refused action
 * shows, with each precondition set by writing straight into UserData between clicks.
 */
using UnityEngine;
using Xunit;

public class SkillScreenTests
{
    [Fact]
    public void J11_BrowseLearnUpgradeAndDecomposeSkills()
    {
        using (GameRun game = new GameRun("smith").Start())
        {
            game.Click("MainPanel/SkillButton");
            game.Wait(1);
            // Grid1 lists skills already learned, with their level, and Grid2 lists the rest;
            // after learning, skill 10 moves into Grid1.
            Assert.Equal("Lv 1", game.Label("Grid1/9/Lv"));
            Assert.Equal("Can learn", game.Label("Grid2/10/fragmentAmount"));

            game.Click("Grid1/9");
            Assert.Equal("Fire Bomb", game.Label("SkillEffectPanel/SkillNameLabel"));
            Assert.Equal("100", game.Label("SkillEffectPanel/CostLabel"));
            // The pause gives the preview object time to spawn before its Bomb child is looked up.
            game.Wait(1.5f);
            Assert.NotNull(game.Find("SkillUIShow(Clone)/Bomb"));

            game.Click("Grid2/10");
            Assert.Equal("Learn", game.Label("SkillEffectPanel/UpgradeBtn/Label"));
            game.Click("SkillEffectPanel/plusSign");
            Assert.Equal("Ice Blade Fragment", game.Label("GetFromPanel/Name"));
            game.Click("GetFromPanel/CloseButton");
            game.Click("SkillEffectPanel/UpgradeBtn");
            // The server answers the learn request later, so the test polls the learned grid
            // before it reads the button's new caption.
            game.Until(() => game.Label("Grid1/10/Lv") == "Lv 1");
            Assert.Equal("Level up", game.Label("SkillEffectPanel/UpgradeBtn/Label"));

            game.Click("SkillEffectPanel/UpgradeBtn");
            game.Until(() => game.Label("Grid1/10/Lv") == "Lv 2");
            Assert.Contains(30102, UserData.instance.skill.activeSkills);
            game.Click("SkillEffectPanel/CloseButton");

            game.Click("SkillPanel/TabPassive");
            game.Wait(1);
            game.Click("PassiveWindow/Grid2/103");
            Assert.Equal("10/10", game.Label("GetsIntro/FragmentLabel"));
            game.Click("GetsIntro/UpgradeBtn");
            game.Until(() => game.Label("GetsIntro/LevelLabel") == "Lv.1");

            game.Click("SkillPanel/TabDecompose");
            game.Wait(1);
            game.Click("DecomposeWindow/Grid/30090");
            Assert.Equal("10", game.Label("DecomposeWindow/GetAmount"));
            game.Click("SKRPanel/ExchangeBtn");
            game.Until(() => game.Find("ItemConfirmPanel") != null);
        }
    }

    [Fact]
    public void Skills_LevelLimitPointsFragmentsAndNothingToDecomposeAreAnsweredByTheCodesMessages()
    {
        using (GameRun game = new GameRun().Start())
        {
            game.Click("MainPanel/SkillButton");
            game.Wait(1);
            game.Click("Grid1/9");
            game.Click("SkillEffectPanel/UpgradeBtn");
            Assert.Equal("A skill cannot pass your level.", game.Label("NoticeToolTip/Label"));
            // The wait outlasts the tooltip, so the label read next comes from the next refusal
            // and not this one.
            game.Wait(2.1f);

            // Raising the level brings up a level-up panel, which is closed here; the next upgrade
            // try then fails on skill points instead of the level cap.
            UserData.instance.UpdateData(UserData.UpdateType.Level, 2);
            game.Click("LevelUpPanel/OKBtn");
            UserData.instance.UpdateData(UserData.UpdateType.SkillPoint, 50);
            game.Click("SkillEffectPanel/UpgradeBtn");
            Assert.Equal("Not enough skill points. Buy skill points?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/CancelBtn");

            // An empty inventory object leaves no fragments, so learning skill 10 is refused with
            // the fragment message.
            UserData.instance.UpdateData(UserData.UpdateType.Inventory, "{}");
            game.Click("Grid2/10");
            game.Click("SkillEffectPanel/UpgradeBtn");
            Assert.Equal("Not enough skill fragments.", game.Label("NoticeToolTip/Label"));

            game.Click("SkillPanel/TabDecompose");
            game.Wait(1);
            game.Click("DecomposeAllBtn");
            Assert.Equal("No skill books to decompose.", game.Label("NoticePanel/Label"));
        }
    }
}
