// Stand-in for the Unity player's scene files: the root objects each scene of PELVELIA holds, by name.
using UnityEngine;

public static class Scenes
{
    public static void Register(string server, string user, string password)
    {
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
        Prefabs.Register();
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
