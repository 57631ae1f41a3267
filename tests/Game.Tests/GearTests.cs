using System.Linq;
using UnityEngine;
using Xunit;

public class GearTests
{
    [Fact]
    public void J8_ViewBuySelectAndAdvanceCharacters()
    {
        // The default "tester" account starts with the character Lina at 100 HP; the later
        // assertions rely on that seed.
        using (GameRun game = new GameRun().Start())
        {
            game.Click("MainPanel/CharacterButton");
            game.Wait(1);
            Assert.Equal("Lina", game.Label("Character_Str_PlayerName"));
            Assert.Equal("100", game.Label("BaseInfo/Detail_HPBack"));

            // Grid entry 2 is a locked character, so its LockCharacterInfo panel with a buy button
            // shows instead of the owned-character view.
            game.Click("CharacterPanel/Grid/2");
            Assert.Equal("A baker's boy who never stops running.", game.Label("LockCharacterInfo/Desc"));
            game.Click("LockCharacterInfo/BuyCharacterButton");
            Assert.Equal("Buy this character for 50 gems?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/OKBtn");
            game.Until(() => game.Find("EquipmentBox/SelectCharacterButton") != null);
            // Once the purchase round-trip ends, cardlist holds the bought character's id 2 after
            // id 1, and the panel switches to Milo without another click.
            Assert.Equal(new[] { 1, 2 }, UserData.instance.cardlist);
            Assert.Equal("Milo", game.Label("Character_Str_PlayerName"));

            game.Click("EquipmentBox/SelectCharacterButton");
            game.Until(() => game.Find("EquipmentBox/Selected") != null);
            // Selecting moves curcardindex to 1 and the selection marker (Icon) from grid entry 1
            // to entry 2; both Find checks only see active objects.
            Assert.Equal(1, UserData.instance.curcardindex);
            Assert.NotNull(game.Find("CharacterPanel/Grid/2/Icon"));
            Assert.Null(game.Find("CharacterPanel/Grid/1/Icon"));

            game.Click("CharacterPanel/Grid/1");
            game.Click("GetCharacterButton");
            // The label uses NGUI colour markup: the owned count 10 is wrapped in green against
            // the 10 needed, so advancing is allowed.
            Assert.Equal("[00ff00]10[-]/10", game.Label("AdvancedCharacterInfo/UpgradeLabel1"));
            game.Click("UpgradeCharacterButton");
            game.Until(() => game.Find("AdvancedCharacterInfo/pinjietisheng") != null);
            // The loading indicator shown for the upgrade request must be gone once the result
            // object appears.
            Assert.Null(game.Find("IndicatorPanel"));
        }
    }

    [Fact]
    public void J9_EquipTakeOffAndComposePerSlotThenReinforceRecycleAndComposeAtTheSmithy()
    {
        // The "smith" account has gear, fragments and coins set up for the smithy steps below.
        using (GameRun game = new GameRun("smith").Start())
        {
            game.Click("MainPanel/CharacterButton");
            game.Wait(1);
            game.Click("EquipmentBox0");
            game.Wait(1);
            // The item object name is used exactly as the bag builds it. The Until waits for the
            // slot's Sprite, because equipping finishes only after a server reply.
            game.Click("20002@200021_Equip/EquipBtn");
            game.Until(() => game.Find("EquipmentBox0/Sprite") != null);
            Assert.Equal("Iron Sword", game.Label("ItemInfo/ItemName"));
            // The Iron Sword is taken off and put back on, so both directions of the slot update
            // are exercised before the HP check.
            game.Click("ItemInfo/TakeOffBtn");
            game.Until(() => game.Find("EquipmentBox0/Sprite") == null);
            game.Click("20002@200021_Equip/EquipBtn");
            game.Until(() => game.Find("EquipmentBox0/Sprite") != null);
            game.Click("CharacterPanel/Grid/1");
            // With the sword on, Lina's HP reads 140 against the bare 100 from the first test, so
            // the equipment adds 40.
            Assert.Equal("140", game.Label("BaseInfo/Detail_HPBack"));

            game.Click("EquipmentBox2");
            game.Wait(1);
            // Slot 2 offers an exchange rather than an equip: 5 of 5 fragments are held, so
            // composing is allowed and yields one item (X1).
            Assert.Equal("5/5", game.Label("20202@202021_Exchange/Fragment_Txt"));
            game.Click("20202@202021_Exchange/EquipBtn");
            game.Until(() => game.Find("ItemConfirmPanel") != null);
            Assert.Equal("X1", game.Label("ItemConfirmPanel/Item1/Value"));

            game.Click("CharacterPanel/CloseButton");
            game.Click("MainPanel/Equipment");
            game.Wait(1);
            Assert.Equal("1/3", game.Label("UpgradeWindow/EquipInfo/Lv"));
            // Coins are forced down to 100 so that reinforcing hits the not-enough-coins prompt.
            // Cancelling it and raising coins to 5000 lets the same button succeed.
            UserData.instance.UpdateData(UserData.UpdateType.Coin, 100);
            game.Click("SpriteUpdateBtn");
            Assert.Equal("Not enough coins. Buy coins?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/CancelBtn");
            UserData.instance.UpdateData(UserData.UpdateType.Coin, 5000);
            game.Click("SpriteUpdateBtn");
            game.Until(() => game.Label("UpgradeWindow/EquipInfo/Lv") == "2/3");
            // A successful reinforce raises the level from 1/3 to 2/3 and replaces the equipped
            // item id 200021 with 200022 in equipment.items.
            Assert.Equal(new[] { 200022 }, UserData.instance.equipment.items);

            game.Wait(3);
            game.Click("SmithyPanel/Tab2");
            game.Wait(1);
            Assert.Equal("Leather Cap", game.Label("SP_RecycleIntro_Str_name"));
            // The recycle tab shows the Leather Cap selected, with a return of 300 coins.
            Assert.Equal("300", game.Label("SP_RecycleIntro_Str_getCoin"));
            game.Click("ConfrimRecycleBtn");
            game.Until(() => game.Find("ItemConfirmPanel") != null);

            game.Wait(3);
            game.Click("SmithyPanel/Tab3");
            game.Wait(1);
            // A fragment count above the need (6 of 5) still allows the exchange, which again
            // yields one item.
            Assert.Equal("6/5", game.Label("CompositeWindow/0/fragment"));
            game.Click("Btn_ConfirmExchange");
            game.Until(() => game.Find("ItemConfirmPanel") != null);
            Assert.Equal("X1", game.Label("ItemConfirmPanel/Item1/Value"));

            // fast equip keeps the better sword on and fills the empty head slot
            game.Click("SmithyPanel/CloseButton");
            game.Click("MainPanel/CharacterButton");
            game.Wait(1);
            game.Click("CharacterPanel/FastEquipButton");
            game.Until(() => game.Find("EquipmentBox1/Sprite") != null);
            // After fast equip, the list holds the reinforced sword 200022 in its slot plus 201022
            // in the head slot, in that order.
            Assert.Equal(new[] { 200022, 201022 }, UserData.instance.equipment.items);
        }
    }

    /// <summary>
    /// Counts only the active children of the bag grid, so entries that are present but hidden do
    /// not count.
    /// </summary>
    static int Items(GameRun game)
    {
        return game.Find("TabContent/Grid").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
    }

    [Fact]
    public void J10_BagCategoriesComposeSellAndUse()
    {
        using (GameRun game = new GameRun().Start())
        {
            game.Click("MainPanel/Inventory");
            game.Wait(1);
            // The bag opens on its first tab with 10 entries, and the Coin Pouch is shown in the
            // detail panel. Tabs 3, 2 and 4 then narrow this to 3, 5 and 2 entries.
            Assert.Equal(10, Items(game));
            Assert.Equal("Coin Pouch", game.Label("ItemIntro/ItemName"));
            game.Click("InventoryPanel/Tab3");
            game.Wait(1);
            Assert.Equal(3, Items(game));

            game.Click("InventoryPanel/Tab2");
            game.Wait(1);
            Assert.Equal(5, Items(game));
            game.Click("TabContent/Grid/20001");
            // A fragment entry relabels the Use button as Compose, so Use here composes and
            // answers with one item (X1).
            Assert.Equal("Compose", game.Label("ItemIntro/Use/Label"));
            game.Click("ItemIntro/Use");
            game.Until(() => game.Find("ItemConfirmPanel") != null);
            Assert.Equal("X1", game.Label("ItemConfirmPanel/Item1/Value"));

            game.Click("InventoryPanel/Tab4");
            game.Wait(1);
            Assert.Equal(2, Items(game));
            game.Click("TabContent/Grid/40001");
            game.Click("ItemIntro/Sale");
            Assert.Equal("10 / 10", game.Label("ISC_Str_saleAmount"));
            // The sell dialog offers all 10 held, for 200 coins.
            Assert.Equal("200", game.Label("ISC_Str_GetWhenSold"));
            // Coins are zeroed locally first. The wait for 5000 can then pass only once the
            // balance shown has changed after the sale.
            UserData.instance.UpdateData(UserData.UpdateType.Coin, 0);
            game.Click("SaleBtn");
            game.Until(() => game.Label("MenuPanel/Main_Str_coin") == "5000");

            game.Click("TabContent/Grid/40002");
            game.Click("ItemIntro/Use");
            // The use dialog defaults to all 3 held. The test passes when the confirm panel closes
            // after UseBtn.
            Assert.Equal("3 / 3", game.Label("IUC_Str_useAmount"));
            game.Click("UseBtn");
            game.Until(() => game.Find("InventoryUseConfirmPanel") == null);
        }
    }

    [Fact]
    public void Characters_AFailedRequestTakesTheLoadingIndicatorDown()
    {
        using (GameRun game = new GameRun().Start())
        {
            game.Click("MainPanel/CharacterButton");
            game.Wait(1);
            game.Click("CharacterPanel/Grid/2");
            game.Click("LockCharacterInfo/BuyCharacterButton");
            // The server stops after the buy prompt is up but before OK is clicked, so the
            // purchase request itself fails. The 5-second Until then needs the indicator removed
            // on that failure path.
            GameServer.GameServerHost.Stop();
            game.Click("NoticePanel/OKBtn");
            game.Until(() => game.Find("IndicatorPanel") == null, 5);
        }
    }

    [Fact]
    public void Characters_NotEnoughGemsItemsOrCoinAreAnsweredByTheCodesMessages()
    {
        using (GameRun game = new GameRun().Start())
        {
            game.Click("MainPanel/CharacterButton");
            game.Wait(1);
            // Grid entry 3 costs more gems than the default account holds, so OK on the buy prompt
            // leads to the not-enough-gems prompt.
            game.Click("CharacterPanel/Grid/3");
            game.Click("LockCharacterInfo/BuyCharacterButton");
            game.Click("NoticePanel/OKBtn");
            Assert.Equal("Not enough gems. Buy gems?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/CancelBtn");

            game.Click("CharacterPanel/Grid/1");
            game.Click("GetCharacterButton");
            // The inventory is set to 3 of item 40001, below the 10 that advancing needs, so the
            // items message comes first.
            UserData.instance.UpdateData(UserData.UpdateType.Inventory, "{\"40001\":3}");
            game.Click("UpgradeCharacterButton");
            Assert.Equal("Not enough items to advance. Open a treasure chest?", game.Label("NoticePanel/Label"));
            game.Click("NoticePanel/CancelBtn");
            UserData.instance.UpdateData(UserData.UpdateType.Inventory, "{\"40001\":10}");
            // With 10 items but only 500 coins, the coin check is the one that refuses.
            UserData.instance.UpdateData(UserData.UpdateType.Coin, 500);
            game.Click("UpgradeCharacterButton");
            Assert.Equal("Not enough coins. Buy coins?", game.Label("NoticePanel/Label"));
        }
    }
}
