// Stand-in for PELVELIA's prefab files: the objects a prefab holds that the code only wires in the inspector (tab
// toggles calling the panel's On*Selected method and showing their window, windows carrying their script, inspector
// values, fixed list slots), looks up from more than one parent, or searches for children it may not have (a grid of
// items: not a placeholder).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up prefab content by resource path: each callback handed to EngineHost.RegisterPrefab gets
/// the prefab's GameObject and adds scripts, wires toggles and buttons, hides children that start
/// closed, or adds grids.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Toggle group numbers keep each panel's tabs in a radio set of their own: 11 inventory, 12
    /// character, 13 smithy, 14 skills, 1 shop, 21 settings, 22 ranking, 23 guild, 31 room levels.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterPrefab("UI/InventoryPanel", p =>
        {
            // Tab1 to Tab4 share group 11 and each reports to InventoryPanel.OnCategorySelected;
            // none of them has a window to show.
            for (int i = 1; i <= 4; i++)
                Tab(p, "Tab" + i, 11, p.GetComponent<InventoryPanel>(), "OnCategorySelected", null);
            // Grid adds a fresh child named Grid, carrying a UIGrid, under TabContent.
            Grid(Child(p, "TabContent"));
            Child(Child(Child(p, "ItemIntro"), "Use"), "Label");
            Child(Child(p, "InventorySaleConfirmPanel"), "ISC_Str_GetWhenSold");
            // Both confirm panels start hidden.
            Child(p, "InventorySaleConfirmPanel").SetActive(false);
            Child(p, "InventoryUseConfirmPanel").SetActive(false);
        });
        EngineHost.RegisterPrefab("UI/InventoryItem", p => Child(Child(p, "LvGroup"), "Lv"));
        // The equip button's label gets a UILabel of its own.
        EngineHost.RegisterPrefab("UI/EquipmentItem", p => Child(Child(p, "EquipBtn"), "Label").AddComponent<UILabel>());
        EngineHost.RegisterPrefab("UI/CharacterPanel", p =>
        {
            // The portrait uses group 12 like the ten equipment boxes, so turning it on turns a
            // selected box off, and the other way round.
            Tab(p, "Character_Protrait", 12, null, null, null);
            // EquipmentBox0 to EquipmentBox9 are looked up under the EquipmentBox child, not under
            // the panel root, and each reports to CharacterPanel.OnEquipSelected.
            for (int i = 0; i < 10; i++)
                Tab(Child(p, "EquipmentBox"), "EquipmentBox" + i, 12, p.GetComponent<CharacterPanel>(), "OnEquipSelected", null);
            Child(Child(p, "EquipmentBox"), "SelectCharacterButton");
            Child(Child(p, "LockCharacterInfo"), "BuyCharacterButton");
            Child(Child(p, "CharacterInfo"), "BaseInfo");
            Child(p, "DetailInfo").SetActive(false);
        });
        EngineHost.RegisterPrefab("UI/SmithyPanel", p =>
        {
            // All three smithy tabs share group 13 and the same SmithyPanel.OnSlotSelected
            // handler.
            SmithyPanel smithy = p.GetComponent<SmithyPanel>();
            GameObject reinforcement = Child(p, "Reinforcement");
            // ReinforcementPanel goes on UpgradeWindow, and the new grid sits under that window's
            // ScrollView.
            Grid(Child(Window(reinforcement, "UpgradeWindow", typeof(ReinforcementPanel)), "ScrollView"));
            // Tab1 shows and hides the whole Reinforcement object, not just UpgradeWindow.
            Tab(p, "Tab1", 13, smithy, "OnSlotSelected", reinforcement);
            GameObject recycle = Window(p, "RecycleWindow", typeof(EquipRecyclePanel));
            Grid(Child(recycle, "ScrollView"));
            Tab(p, "Tab2", 13, smithy, "OnSlotSelected", recycle);
            Tab(p, "Tab3", 13, smithy, "OnSlotSelected", Window(p, "CompositeWindow", typeof(SmithyExchangePanel)));
        });
        EngineHost.RegisterPrefab("UI/SkillPanel", p =>
        {
            // The skill tabs call no panel method; they only switch which of the three handler
            // windows is active.
            p.AddComponent<SkillPanelHandler>();
            Tab(p, "TabActive", 14, null, null, Window(p, "ActiveWindow", typeof(SkillActiveHandler)));
            Tab(p, "TabPassive", 14, null, null, Window(p, "PassiveWindow", typeof(SkillPassiveHandler)));
            Tab(p, "TabDecompose", 14, null, null, Window(p, "DecomposeWindow", typeof(SkillDecomposeHandler)));
            // SKRPanel is hidden on its own, so it stays hidden when Tab3 brings DecomposeWindow
            // back.
            Child(Child(p, "DecomposeWindow"), "SKRPanel").SetActive(false);
            Child(Child(Child(Child(p, "ActiveWindow"), "SkillEffectPanel"), "FragmentGroup"), "FragmentLabel");
        });
        EngineHost.RegisterPrefab("UI/LevelSelectSkillPanel", p =>
        {
            // Each pass adds another object named Grid under scrollview and then renames it, so
            // the two grids end up side by side as activeskillgrid and passiveskillgrid.
            foreach (string grid in new[] { "activeskillgrid", "passiveskillgrid" })
                Grid(Child(p, "scrollview")).name = grid;
            // Slot i's number sprite gets the matching name: Slot3 becomes Skill_Number_3. The
            // UISprite must already be on Skill_Number.
            for (int i = 1; i <= 5; i++)
                Child(Child(Child(Child(p, "SkillSelected"), "Slot" + i), "SelSkill" + i), "Skill_Number").GetComponent<UISprite>().spriteName = "Skill_Number_" + i;
        });
        EngineHost.RegisterPrefab("UI/LevelSelectSkillItem", p =>
        {
            Child(p, "Icon");
            foreach (string name in new[] { "Icon_Shadow", "Icon_Right", "tic" })
                Child(p, name).SetActive(false);
        });
        // Both purchase prefabs get the same PurchaseComplexPanel script and differ only by
        // paneltype.
        EngineHost.RegisterPrefab("UI/PurchaseCoinPanel", go => go.AddComponent<PurchaseComplexPanel>().paneltype = PurchaseComplexPanel.PurchaseType.Coin);
        EngineHost.RegisterPrefab("UI/PurchaseSkillPointPanel", go => go.AddComponent<PurchaseComplexPanel>().paneltype = PurchaseComplexPanel.PurchaseType.SkillPoint);
        EngineHost.RegisterPrefab("UI/LuckyPanel", go =>
        {
            // These finds use the path form and discard the Transform without reading .gameObject:
            // one slot in GroupOne, ten in GroupTen and six in GroupGolden.
            go.transform.Find("GroupOne/GiftItem");
            for (int i = 1; i <= 10; i++)
                go.transform.Find("GroupTen/GiftItem" + i);
            for (int i = 1; i <= 6; i++)
                go.transform.Find("GroupGolden/GoldenItem" + i);
        });
        EngineHost.RegisterPrefab("UI/ShopPanel", p =>
        {
            // TabTreasure has no window; each of the other three shop tabs shows one
            // script-carrying window.
            Tab(p, "TabTreasure", 1, null, null, null);
            Tab(p, "TabCharacter", 1, null, null, Window(p, "ShopCharacter", typeof(ShopCharacter)));
            GameObject exchange = Child(p, "ShopExchange");
            // Grid/Item1 to Item6 are looked up under ShopExchange before the Window call below
            // gives that child its ShopExchange script.
            for (int i = 1; i <= 6; i++)
                exchange.transform.Find("Grid/Item" + i);
            Tab(p, "TabExchange", 1, null, null, Window(p, "ShopExchange", typeof(ShopExchange)));
            Tab(p, "TabSkillRecycle", 1, null, null, Window(p, "ShopSkillRecycle", typeof(ShopSkillRecycle)));
        });
        EngineHost.RegisterPrefab("UI/MainPanel", p =>
        {
            // The Chat and Guild buttons send their clicks to the panel root's OnClickChat and
            // OnClickMenu.
            Message(p, "Chat", "OnClickChat");
            Message(p, "Guild", "OnClickMenu");
        });
        EngineHost.RegisterPrefab("UI/SignInPanel", p =>
        {
            Child(p, "Btn_shang");
            Child(p, "Btn_xia");
        });
        EngineHost.RegisterPrefab("UI/SystemSettingPanel", p =>
        {
            // Each music checkbox gets a plain UIToggle with no group, while LeftHand and
            // RightHand form a radio pair in group 21.
            Child(p, "BackgroundMusicCheckBox").AddComponent<UIToggle>();
            Child(p, "GameMusicCheckBox").AddComponent<UIToggle>();
            Tab(p, "LeftHand", 21, null, null, null);
            Tab(p, "RightHand", 21, null, null, null);
        });
        EngineHost.RegisterPrefab("UI/MailBoxPanel", p =>
        {
            // Child passes slash paths straight to Find, here MailGroup/ItemGroup/Item1/Num
            // through Item4/Num.
            for (int i = 1; i <= 4; i++)
                Child(p, "MailGroup/ItemGroup/Item" + i + "/Num");
        });
        EngineHost.RegisterPrefab("UI/RankingPanel", p =>
        {
            Tab(p, "Tab1", 22, null, null, null);
            Tab(p, "Tab2", 22, null, null, null);
            Tab(p, "Tab3", 22, null, null, null);
            Tab(p, "Tab4", 22, null, null, null);
        });
        EngineHost.RegisterPrefab("UI/GuildPanel", p =>
        {
            // InGuild and NotInGuild each get their script; the guild tabs and member grids live
            // under InGuild.
            GameObject inguild = Window(p, "InGuild", typeof(GuildPanelInGuild));
            Child(inguild, "InfoGroup/MemberPanel/ManageBack");
            // the member grids skip the rows the panel hides (NGUI's default)
            foreach (string list in new[] { "GuildMemberList", "InfoGroup/MemberPanel" })
                Grid(Child(inguild, list + "/ScrollView")).GetComponent<UIGrid>().hideInactive = true;
            // The two guild tabs under InGuild/TabGroup form a radio pair in group 23, with no
            // handler and no window.
            Tab(inguild, "TabGroup/TabGuild", 23, null, null, null);
            Tab(inguild, "TabGroup/TabGuildInfo", 23, null, null, null);
            Window(p, "NotInGuild", typeof(GuildPanelNotInGuild));
        });
        // Each apply row is a toggle on its own.
        EngineHost.RegisterPrefab("UI/GuildApplyItem", p => p.AddComponent<UIToggle>());
        EngineHost.RegisterPrefab("UI/CreateRoomPanel", p =>
        {
            for (int i = 1; i <= 3; i++)
                Tab(p, "Level" + i, 31, null, null, null);
        });
        EngineHost.RegisterPrefab("UI/GuildNoticeResetPanel", p =>
        {
            GameObject input = Child(p, "Input");
            // The UIInput and the UILabel it writes to sit on the same Input object.
            input.AddComponent<UIInput>().label = input.AddComponent<UILabel>();
        });
    }

    // a button whose click the editor sends to a method of the panel (NGUI's UIButtonMessage)
    static void Message(GameObject panel, string button, string function)
    {
        // Find runs on the panel's own transform, so button may be a direct child name or a slash
        // path; the click message goes to the panel object itself.
        UIButtonMessage message = panel.transform.Find(button).gameObject.AddComponent<UIButtonMessage>();
        message.target = panel;
        message.functionName = function;
    }

    static GameObject Child(GameObject parent, string name)
    {
        // name may be a single child or a slash path; the search only goes below parent.
        return parent.transform.Find(name).gameObject;
    }

    static GameObject Grid(GameObject parent)
    {
        // Every call makes a new object named Grid, so two calls on one parent leave two siblings
        // with that name until they are renamed.
        GameObject grid = new GameObject("Grid");
        grid.transform.parent = parent.transform;
        grid.AddComponent<UIGrid>();
        return grid;
    }

    // a window of the prefab carrying its script, shown by its tab
    static GameObject Window(GameObject parent, string name, Type script)
    {
        GameObject window = Child(parent, name);
        // The Type-based AddComponent is used, so script must be a Component type.
        window.AddComponent(script);
        return window;
    }

    // a tab toggle of a radio group: its change calls the panel's method and shows its window
    static void Tab(GameObject parent, string name, int group, MonoBehaviour target, string method, GameObject window)
    {
        GameObject go = Child(parent, name);
        // The toggle is fetched, not added, so the named child must already carry a UIToggle.
        UIToggle toggle = go.GetComponent<UIToggle>();
        toggle.group = group;
        // A null method adds no onChange handler; every call here that passes a null target also
        // passes a null method.
        if (method != null)
            toggle.onChange.Add(new EventDelegate(target, method));
        if (window != null)
        {
            // The window starts hidden; UIToggledObjects then activates it while the toggle is on
            // and deactivates it while the toggle is off.
            window.SetActive(false);
            go.AddComponent<UIToggledObjects>().activate = new List<GameObject> { window };
        }
    }
}
