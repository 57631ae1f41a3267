// Stand-in for the prefab content the code reads and a placeholder cannot guess from names: inspector values,
// scripts on children, fixed list slots, tabs showing their contents.
using UnityEngine;

public static class Prefabs
{
    public static void Register()
    {
        EngineHost.RegisterPrefab("UI/PurchaseCoinPanel", go => go.AddComponent<PurchaseComplexPanel>().paneltype = PurchaseComplexPanel.PurchaseType.Coin);
        EngineHost.RegisterPrefab("UI/PurchaseSkillPointPanel", go => go.AddComponent<PurchaseComplexPanel>().paneltype = PurchaseComplexPanel.PurchaseType.SkillPoint);
        EngineHost.RegisterPrefab("UI/LuckyPanel", go =>
        {
            go.transform.Find("GroupOne/GiftItem");
            for (int i = 1; i <= 10; i++)
                go.transform.Find("GroupTen/GiftItem" + i);
            for (int i = 1; i <= 6; i++)
                go.transform.Find("GroupGolden/GoldenItem" + i);
        });
        EngineHost.RegisterPrefab("UI/ShopPanel", go =>
        {
            Tab(go, "TabTreasure", null);
            Tab(go, "TabCharacter", null);
            GameObject exchange = Tab(go, "TabExchange", "ShopExchange");
            for (int i = 1; i <= 6; i++)
                exchange.transform.Find("Grid/Item" + i);
            exchange.AddComponent<ShopExchange>();
            Tab(go, "TabSkillRecycle", "ShopSkillRecycle").AddComponent<ShopSkillRecycle>();
        });
        EngineHost.RegisterPrefab("Character/mihua", go => go.AddComponent<CharacterAnimationObject>());
        EngineHost.RegisterPrefab("NPC", go => go.AddComponent<TrailRenderer>(), true);
        EngineHost.RegisterPrefab("Levels/Terrains/Start1", Ground);
        EngineHost.RegisterPrefab("Levels/Terrains/Terrain1", Ground);
        EngineHost.RegisterPrefab("UI/HUDRight", Hud);
        EngineHost.RegisterPrefab("UI/HUDLeft", Hud);
    }

    // a stretch of level ground: its top at the racers' start height, from before the start past the next stretch
    static void Ground(GameObject go)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(100, UnitLogic.yOriginPos - 10, 0);
        box.size = new Vector3(600, 20, 400);
    }

    // the race HUD: five skill buttons, a head icon for each of up to four racers
    static void Hud(GameObject go)
    {
        UIHandler hud = go.GetComponent<UIHandler>();
        hud.speedup.name = "SpeedUp";
        hud.auto.name = "AutoButton";
        for (int i = 1; i <= 5; i++)
            hud.switchskill.transform.Find("Skill" + i);
        hud.headiconlist = new HeadIconHandler[4];
        for (int i = 0; i < 4; i++)
            hud.headiconlist[i] = go.transform.Find("HeadIcons/HeadIcon" + (i + 1)).gameObject.AddComponent<HeadIconHandler>();
    }

    // a tab of the panel's toggle group, showing its content (hidden at first) while it is on
    static GameObject Tab(GameObject panel, string tab, string content)
    {
        GameObject go = panel.transform.Find(tab).gameObject;
        go.AddComponent<UIToggle>().group = 1;
        if (content == null)
            return null;
        GameObject shown = panel.transform.Find(content).gameObject;
        shown.SetActive(false);
        go.AddComponent<UIToggledObjects>().activate.Add(shown);
        return shown;
    }
}
