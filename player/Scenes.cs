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
        });
        EngineHost.RegisterScene("Lobby", () =>
        {
            GameObject root = UIRoot("UI Root");
            Placeholder("UI/ServerList", root);
            Placeholder("UI/HUPannel", root).SetActive(false);
        });
        EngineHost.RegisterScene("Loading", () =>
        {
            Placeholder("UI/LoadingScene", UIRoot("UI Root")).name = "LoadingRoot";
        });
        EngineHost.RegisterScene("RTRunning", () =>
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            foreach (string holder in new[] { "Obstacles", "Others", "CameraFollower" })
                new GameObject(holder);
            new GameObject("Terrains").layer = LayerMask.NameToLayer("Terrain");
            GameObject player = new GameObject("Player");
            player.AddComponent<TrailRenderer>();
            player.AddComponent<PlayerLogic>();
            new GameObject("PreloaderManager").AddComponent<PreloaderManager>();
            new GameObject("LevelManager").AddComponent<LevelManager>();
            GameObject ui = Placeholder("UI/UIManager", null);
            Placeholder("UI/TimeCountDown", ui.transform.Find("Camera").gameObject);
            GameObject manager = new GameObject("GameManager");
            manager.AddComponent<AudioSource>();
            manager.AddComponent<GameManager>();
        });
    }

    static GameObject Placeholder(string path, GameObject parent)
    {
        GameObject go = (GameObject)Object.Instantiate(Resources.Load(path));
        go.name = path.Substring(path.LastIndexOf('/') + 1);
        go.transform.parent = parent != null ? parent.transform : null;
        return go;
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
