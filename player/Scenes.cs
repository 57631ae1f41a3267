// Stand-in for the Unity player's scene files: the root objects each scene of PELVELIA holds, by name.
using UnityEngine;

public static class Scenes
{
    public static void Register(string server, string user, string password)
    {
        Prefabs.Register();
        EngineHost.RegisterScene("Login", () =>
        {
            GameObject root = UIRoot("UI Root");
            LoginScene login = root.AddComponent<LoginScene>();
            login.mainserverurl = server;
            login.username = user;
            login.password = password;
        });
        EngineHost.RegisterScene("ui", () =>
        {
            GameObject root = UIRoot("UI Root");
            root.AddComponent<MainUIManager>();
            root.AddComponent<UnicomBehavior>();
            AudioSource music = root.GetComponentInChildren<AudioSource>();
            music.clip = Resources.Load<AudioClip>("Sounds/bgm_main");
            music.loop = true;
        });
        EngineHost.RegisterScene("Lobby", () =>
        {
            GameObject root = UIRoot("UI Root");
            Placeholder("ServerList", "ServerList").transform.parent = root.transform;
            GameObject hud = Placeholder("HUPannel", "HUPannel");
            hud.transform.parent = root.transform;
            hud.SetActive(false);
        });
        EngineHost.RegisterScene("Loading", () => Placeholder("LoadingRoot", "LoadingScene"));
        EngineHost.RegisterScene("Running", () => Race(false));
        EngineHost.RegisterScene("RTRunning", () => Race(false));
        EngineHost.RegisterScene("FTUE", () => Race(true));
        RacePrefabs();
    }

    // a race scene: its root objects and the holders the code finds by name, in the order their Start runs
    static void Race(bool ftue)
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, -5.6f, -35);
        Camera cam = camera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 50;
        camera.AddComponent<CameraShake>();
        foreach (string holder in new[] { "Obstacles", "Others", "Terrains", "CameraFollower" })
            new GameObject(holder);
        Placeholder("TimeCountDown", "EffectAnimationObject");
        Runner(new GameObject("Player")).AddComponent<PlayerLogic>();
        new GameObject("LevelManager").AddComponent<LevelManager>();
        GameObject ui = Placeholder("UIManager", "UIManager");
        GameObject uicamera = new GameObject("Camera");
        uicamera.transform.parent = ui.transform;
        uicamera.transform.SetSiblingIndex(0);
        uicamera.AddComponent<Camera>();
        uicamera.AddComponent<UICamera>();
        if (ftue)
        {
            Placeholder("FTUELogic", "FTUELogic").transform.position = new Vector3(0, -32, 0);
            Placeholder("FTUEUI", "FTUEUI");
            Placeholder("FTUEStartTipPanel", "FTUEStartTipPanel");
            new GameObject("tianrutian");
        }
        // the tutorial's runner is FTUELogic: GameManager loads no level without a preloader (nor does the tutorial's end clear one)
        if (!ftue)
            new GameObject("PreloaderManager").AddComponent<PreloaderManager>();
        new GameObject("GameManager").AddComponent<GameManager>().gameObject.AddComponent<AudioSource>();
    }

    // a scene object made of prefab content: a placeholder carrying the script
    static GameObject Placeholder(string name, string script)
    {
        GameObject go = (GameObject)Object.Instantiate(Resources.Load(script));
        go.name = name;
        return go;
    }

    // prefab content the race needs that a blank placeholder lacks
    static void RacePrefabs()
    {
        EngineHost.RegisterPrefab("NPC", Runner(new GameObject("NPC")));
        foreach (string name in System.Enum.GetNames(typeof(ObjectName.Character)))
            ((GameObject)Resources.Load("Character/" + name)).transform.Find(name).gameObject.AddComponent<CharacterAnimationObject>();
        Hud("UI/HUDRight");
        Hud("UI/HUDLeft");
        Chunk("Levels/Terrains/Ground", "floor", "Untagged", LayerMask.NameToLayer("Terrain"), new Vector3(0, UnitLogic.yOriginPos - 5, -100), new Vector3(400, 10, 400));
        for (int i = 0; i < 5; i++)
            Chunk("Levels/Benefits/Coins", "Coin", "Benefit", 0, new Vector3(100 + 20 * i, UnitLogic.yOriginPos + 6, -100), new Vector3(2, 2, 400));
        Chunk("Levels/Benefits/Coins", "SpeedRuby", "Benefit", 0, new Vector3(60, UnitLogic.yOriginPos + 6, -100), new Vector3(2, 2, 400));
        // level 1-7's chunks: a floor with a trap, a crow, a skeleton, a mushroom and quicksand (terrainlist "Hazards"), an amethyst and an immune ball (benefitlist "Gems")
        float y = UnitLogic.yOriginPos;
        Chunk("Levels/Terrains/Hazards", "floor", "Untagged", LayerMask.NameToLayer("Terrain"), new Vector3(0, y - 5, -100), new Vector3(400, 10, 400));
        Chunk("Levels/Terrains/Hazards", "ReduceHP", "Negatives", 0, new Vector3(-150, y + 3, -100), new Vector3(2, 6, 400));
        Obstacle crow = Chunk("Levels/Terrains/Hazards", "Crow", "Obstacles", 0, new Vector3(-100, y + 3, -100), new Vector3(2, 6, 400)).AddComponent<Obstacle>();
        crow.type = Obstacle.ObstalceType.Crow;
        crow.value1 = 15;
        GameObject skeleton = Chunk("Levels/Terrains/Hazards", "MonsterSkeleton", "Negatives", 0, new Vector3(-50, y + 3, -100), new Vector3(4, 6, 400));
        new GameObject("skeleton").transform.parent = skeleton.transform;
        skeleton.AddComponent<MonsterSkeleton>();
        GameObject mushroom = Chunk("Levels/Terrains/Hazards", "ElasticityMushroom", "SpecialTerrain", LayerMask.NameToLayer("Terrain"), new Vector3(50, y - 4, -100), new Vector3(20, 10, 400));
        foreach (string part in new[] { "mushroom_idle", "mushroom_hit1", "mushroom_hit2", "mushroom_hit3" })
        {
            GameObject go = new GameObject(part);
            go.transform.parent = mushroom.transform;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<EffectAnimationObject>();
        }
        mushroom.AddComponent<TerrainMushroom>();
        Chunk("Levels/Terrains/Hazards", "SinkDesert", "SpecialTerrain", LayerMask.NameToLayer("Terrain"), new Vector3(120, y - 4.5f, -100), new Vector3(6, 10, 400)).AddComponent<TerrainSinkDesert>();
        Chunk("Levels/Benefits/Gems", "Amethyste", "Benefit", 0, new Vector3(150, y + 6, -100), new Vector3(2, 2, 400));
        Chunk("Levels/Benefits/Gems", "ImmuneBall", "Benefit", 0, new Vector3(190, y + 6, -100), new Vector3(2, 2, 400));
        // the tutorial: the runner's skill alert and shield label, the HUD parts and panels its steps show
        EngineHost.RegisterPrefab("FTUELogic", p =>
        {
            p.transform.Find("Skill").gameObject.SetActive(false);
            p.transform.Find("DefenseLabel").gameObject.SetActive(false);
        });
        EngineHost.RegisterPrefab("FTUEUI", p =>
        {
            FTUEUI ui = p.GetComponent<FTUEUI>();
            foreach (GameObject go in new[] { ui.jumpbutton, ui.speedupbutton, ui.skill1, ui.skill2, ui.conversation, ui.gameendpanel,
                ui.buttonindicator, ui.sliderindicator, ui.jump1indicator, ui.jump2indicator, ui.jump3indicator })
                go.SetActive(false);
            ui.conversation.transform.Find("CharacterImage").gameObject.AddComponent<BoxCollider>();
        });
        foreach (Obstacle.ObstalceType type in System.Enum.GetValues(typeof(Obstacle.ObstalceType)))
            SkillObstacle(type);
    }

    // an obstacle a skill puts in the race: its type as the inspector sets it, the tag and trigger the runners meet
    static void SkillObstacle(Obstacle.ObstalceType type)
    {
        EngineHost.RegisterPrefab("Objects/" + type, p =>
        {
            p.tag = "Obstacles";
            p.AddComponent<BoxCollider>().size = new Vector3(4, 4, 400);
            p.GetComponent<Obstacle>().type = type;
        });
    }

    // a runner's body: the trail it shows and what its triggers need
    static GameObject Runner(GameObject go)
    {
        go.AddComponent<TrailRenderer>();
        go.AddComponent<Rigidbody>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 6, 0);
        box.size = new Vector3(6, 12, 400);
        return go;
    }

    // the HUD: UIHandler, its buttons as the code names them, five skill buttons, four head icons; saved hidden, shown
    // by UIManager.StartGame when the level is loaded (never in the tutorial, whose HUD is FTUEUI's)
    static void Hud(string prefab)
    {
        GameObject hud = (GameObject)Resources.Load(prefab);
        hud.SetActive(false);
        UIHandler handler = hud.AddComponent<UIHandler>();
        handler.speedup = hud.transform.Find("SpeedUp").gameObject;
        handler.auto = hud.transform.Find("AutoButton").gameObject;
        handler.switchskill = hud.transform.Find("Skills").gameObject;
        for (int i = 1; i <= 5; i++)
            handler.switchskill.transform.Find("Skill" + i).gameObject.AddComponent<SkillCoolDown>();
        handler.headiconlist = new HeadIconHandler[4];
        for (int i = 0; i < 4; i++)
            handler.headiconlist[i] = hud.transform.Find("HeadIcon" + (i + 1)).gameObject.AddComponent<HeadIconHandler>();
    }

    // a part of the level's chunks (Data/Level terrainlist "Ground", benefitlist "Coins"): the floor, the coins, a ruby
    static GameObject Chunk(string prefab, string name, string tag, int layer, Vector3 position, Vector3 size)
    {
        GameObject part = new GameObject(name);
        part.tag = tag;
        part.layer = layer;
        part.transform.parent = ((GameObject)Resources.Load(prefab)).transform;
        part.transform.localPosition = position;
        part.AddComponent<BoxCollider>().size = size;
        return part;
    }

    static GameObject UIRoot(string name)
    {
        GameObject root = new GameObject(name);
        root.AddComponent<UIRoot>();
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = root.transform;
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        camera.AddComponent<AudioSource>();
        return root;
    }
}
