using UnityEngine;

public class ConnectionLostPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "ExitButton")).onClick = OnClickExitButton;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClickExitButton(GameObject button)
    {
        // Pending delayed actions are dropped and the scene is cleared before the "ui" level
        // loads. The battle finish link is reset to None.
        DelayExecute.Destory();
        GameManager.instance.ClearScene();
		UserData.instance.battlefinishlink = UserData.BattleFinishHyperLink.None;
        Application.LoadLevel("ui");
    }
}
