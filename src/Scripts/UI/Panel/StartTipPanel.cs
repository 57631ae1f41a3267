/*
 * Shows the win rule and goal text for the current battle type before a match, and starts the game
 * when pressed. The battle type selects two message keys, which ConfigManager turns into the text
 * of the two labels.
 */
using UnityEngine;

public class StartTipPanel : MonoBehaviour
{   

    void Start()
    {
        BoxCollider collider = gameObject.GetComponentInChildren<BoxCollider>();
        // The press handler is attached to the first BoxCollider found under this panel.
        UIEventListener.Get(collider.gameObject).onPress = OnClickTipPanel;
        string goalDesc = "STAGE_GOAL3";
        string winRule = "WARRIORROAD_WINRULE";
        switch (UserData.instance.battletype)
        {
            case UserData.BattleType.Ladder:
                goalDesc = "STAGE_GOAL";
                winRule = "LADDER_WINRULE";
                break;
            case UserData.BattleType.WarriorRoad:
                goalDesc = "STAGE_GOAL";
                winRule = "WARRIORROAD_WINRULE";
                break;
            case UserData.BattleType.CoinTemple:
            case UserData.BattleType.MagicSchool:
                goalDesc = "STAGE_GOAL";
                winRule = "SPECIAL_WINRULE";
                break;
            case UserData.BattleType.KnockOut:
                goalDesc = "KNOCKOUT";
                winRule = "WARRIORROAD_WINRULE";
                break;
            case UserData.BattleType.TimeTrail:
                goalDesc = "TIMETRAIL";
                winRule = "TIMETRAIL_WINRULE";
                break;
            // Battle types without their own case get the same keys as the initial values.
            default:
                goalDesc = "STAGE_GOAL3";
                winRule = "WARRIORROAD_WINRULE";
                break;
        }
        GameObjectVisitor.FindChild(gameObject, "StartTip").GetComponent<UILabel>().text = 
            ConfigManager.instance.GetMessageByKey(winRule);
        GameObjectVisitor.FindChild(gameObject, "GoalLabel").GetComponent<UILabel>().text =
            ConfigManager.instance.GetMessageByKey(goalDesc);
    }

    void Update()
    {
    }

    private void OnClickTipPanel(GameObject button, bool bPress)
    {
        // Presses are ignored while an object named LoadingRoot exists.
        if (GameObject.Find("LoadingRoot") != null)
        {
            return;
        }
        // bPress is not checked, so the first press event hides the tip, turns off the simulated
        // mouse and UI mouse input, and starts the game.
        gameObject.SetActive(false);
        UIManager.instance.SimulatedMousePanel.SetActive(false);
        UIManager.instance.camera.GetComponent<UICamera>().useMouse = false;
        GameManager.instance.StartGame();
    }

}
