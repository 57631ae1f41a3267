/*
 * Lists the challenge modes (ladder, warrior road, coin temple, magic school) and opens the panel
 * for the one chosen. Each mode has a button under its base name and a "_Chanllenge" variant
 * fetched by a cached getter, and both are wired to the same handler. OnEnable refreshes counts
 * and warrior progress from UserData, hides modes whose count is -1, and starts a one-second
 * ladder countdown that OnDisable cancels. Coin temple and magic school require level 12 and a
 * positive count before they set the battle and open LevelSelectInfoPanel.
 */
using UnityEngine;

public class ChallengeModelPanel : BasePanel {
    private GameObject ladderbutton;
    private GameObject warriorbutton;
    private GameObject cointemplebutton;
    private GameObject magicschoolbutton;

    void Start () {
        UIEventListener.Get (GameObjectVisitor.FindChild (this.gameObject, "BackButton"))
            .onClick = ClosePanel;

        UIEventListener.Get (GameObjectVisitor.FindChild (this.gameObject, "Button_LadderPanel"))
            .onClick = OnClickLadderPanelButton;

        UIEventListener.Get (GameObjectVisitor.FindChild (this.gameObject, "Button_WarriorRoadPanel"))
            .onClick = OnClickLWarriorRoadPanelButton;

        UIEventListener.Get (GameObjectVisitor.FindChild (this.gameObject, "Button_CoinTemple"))
            .onClick = OnClickCoinTempleButton;

        UIEventListener.Get (GameObjectVisitor.FindChild (this.gameObject, "Button_MagicSchool"))
            .onClick = OnClickMagicSchoolButton;

        UIEventListener.Get (this.GetLadderButton ()).onClick = OnClickLadderPanelButton;
        UIEventListener.Get (this.GetWarriorRoadButton ()).onClick = OnClickLWarriorRoadPanelButton;
        UIEventListener.Get (this.GetCoinTempleButton ()).onClick = OnClickCoinTempleButton;
        UIEventListener.Get (this.GetMagicSchoolButton ()).onClick = OnClickMagicSchoolButton;
    }

    void Update () {

    }

    /// <summary>
    /// Set true on every enable. Every mode click handler returns early when it is false, and
    /// UpdateButtonState copies it onto the "_Chanllenge" buttons.
    /// </summary>
    private bool bCanClickBtn;

    void OnDisable () {
        // Stops the repeating UpdateTimeCounter, so the next enable does not start a second copy
        // alongside it.
        CancelInvoke ();
    }

    void OnEnable () {
        UserData data = UserData.instance;

        GameObjectVisitor.FindChild (this.gameObject, "cointemplecount")
            .GetComponent<UILabel> ().text = data.cointemplecount.ToString ();
        GameObjectVisitor.FindChild (this.gameObject, "magicschoolcount")
            .GetComponent<UILabel> ().text = data.magicschoolcount.ToString ();

        // A count of -1 hides the button. A count of 0 leaves it visible, and the click is refused
        // with CHANCE_LIMIT.
        GameObjectVisitor.FindChild (this.gameObject, "Button_CoinTemple").SetActive (data.cointemplecount != -1);
        GameObjectVisitor.FindChild (this.gameObject, "Button_MagicSchool").SetActive (data.magicschoolcount != -1);

        // The grid reposition and the scroll reset run 0.1 seconds later, after the active states
        // above have been set.
        DelayExecute.Perform (0.1f, delegate {
            GameObjectVisitor.FindChild (this.gameObject, "Grid").GetComponent<UIGrid> ().Reposition ();
            GameObjectVisitor.FindChild (this.gameObject, "ScrollView").GetComponent<UIScrollView> ().ResetPosition ();
        });

        bCanClickBtn = true;
        UpdateButtonState ();


        // The label has to be found before InvokeRepeating starts, because the first tick runs
        // with zero delay.
        ladderlabel = GameObjectVisitor.FindChild (this.gameObject, "laddertime").GetComponent<UILabel> ();
        InvokeRepeating ("UpdateTimeCounter", 0f, 1f);

        //warrior
        GameObjectVisitor.FindChild (this.gameObject, "warriorprogress").GetComponent<UILabel> ().text = data.warriorprogress.ToString ();
    }

    UILabel ladderlabel;
    private void UpdateButtonState () {
        GetLadderButton ().SetActive (bCanClickBtn);
        GetWarriorRoadButton ().SetActive (bCanClickBtn);
        GetCoinTempleButton ().SetActive (bCanClickBtn);
        GetMagicSchoolButton ().SetActive (bCanClickBtn);
    }

    void UpdateTimeCounter () {
        UserData data = UserData.instance;
        System.TimeSpan delta = data.ladderfinishtime.Subtract (data.GetCurrentTime ());
        // With less than one second left, the finish time is recomputed and the label is left
        // unchanged until the next tick. Hours come from floored TotalHours, so they can pass 23,
        // and minutes and seconds are not padded: 26 h 5 min 3 s shows "26:5:3".
        if (delta.TotalSeconds < 1) {
            UserData.instance.CalLadderFinishTime ();
        } else {
            this.ladderlabel.text = string.Format ("{0}:{1}:{2}", System.Math.Floor (delta.TotalHours), delta.Minutes, delta.Seconds);
        }
    }

    private void ClosePanel (GameObject button) {
        // Back passes true to SetActivePanel, while the mode buttons pass false for their panels.
        MainUIManager.instance.SetActivePanel (MainUIManager.PanelName.MainPanel, true);
    }

    private void OnClickLadderPanelButton (GameObject button) {
        if (!bCanClickBtn) {
            return;
        }
        MainUIManager.instance.SetActivePanel (MainUIManager.PanelName.LadderPanel, false);
    }

    private void OnClickLWarriorRoadPanelButton (GameObject button) {
        if (!bCanClickBtn) {
            return;
        }
        MainUIManager.instance.SetActivePanel (MainUIManager.PanelName.WarriorRoadPanel, false);
    }

    void OnClickCoinTempleButton (GameObject button) {
        if (!bCanClickBtn) {
            return;
        }

        // Level is checked before the remaining count, so a player under level 12 sees
        // UNLOCK_LEVEL formatted with 12 even when the count is 0.
        if (UserData.instance.level < 12) {
            MainUIManager.instance.ShowToolTip (string.Format (ConfigManager.instance.GetMessageByKey ("UNLOCK_LEVEL"), 12));
            return;
        }

        if (UserData.instance.cointemplecount <= 0) {
            MainUIManager.instance.ShowToolTip (ConfigManager.instance.GetMessageByKey ("CHANCE_LIMIT"));
            return;
        }
        // The level is reset to 1 and the battle type is set before LevelSelectInfoPanel is
        // opened.
        UserData.instance.currentlevel = 1;
        UserData.instance.battletype = UserData.BattleType.CoinTemple;
        MainUIManager.instance.SetActivePanel (MainUIManager.PanelName.LevelSelectInfoPanel, false);
    }

    void OnClickMagicSchoolButton (GameObject button) {
        if (!bCanClickBtn) {
            return;
        }

        if (UserData.instance.level < 12) {
            MainUIManager.instance.ShowToolTip (string.Format (ConfigManager.instance.GetMessageByKey ("UNLOCK_LEVEL"), 12));
            return;
        }

        if (UserData.instance.magicschoolcount <= 0) {
            MainUIManager.instance.ShowToolTip (ConfigManager.instance.GetMessageByKey ("CHANCE_LIMIT"));
            return;
        }
        UserData.instance.currentlevel = 1;
        UserData.instance.battletype = UserData.BattleType.MagicSchool;
        MainUIManager.instance.SetActivePanel (MainUIManager.PanelName.LevelSelectInfoPanel, false);
    }

    /// <summary>
    /// The child is looked up on the first call and again whenever the cached reference compares
    /// equal to null.
    /// </summary>
    GameObject GetLadderButton () {
        if (ladderbutton == null) {
            ladderbutton = GameObjectVisitor.FindChild (this.gameObject, "Button_LadderPanel_Chanllenge");
        }
        return ladderbutton;
    }

    GameObject GetWarriorRoadButton () {
        if (warriorbutton == null) {
            warriorbutton = GameObjectVisitor.FindChild (this.gameObject, "Button_WarriorRoadPanel_Chanllenge");
        }
        return warriorbutton;
    }

    GameObject GetCoinTempleButton () {
        if (cointemplebutton == null) {
            cointemplebutton = GameObjectVisitor.FindChild (this.gameObject, "Button_CoinTemple_Chanllenge");
        }
        return cointemplebutton;
    }

    GameObject GetMagicSchoolButton () {
        if (magicschoolbutton == null) {
            magicschoolbutton = GameObjectVisitor.FindChild (this.gameObject, "Button_MagicSchool_Chanllenge");
        }
        return magicschoolbutton;
    }
}
