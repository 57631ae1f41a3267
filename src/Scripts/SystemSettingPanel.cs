/*
 * Drives a system settings panel. Start attaches click handlers to named child objects, then
 * restores the background music, game sound and gamepad-hand choices from PlayerPrefs string keys.
 * It sets each UIToggle to match and starts or stops the main camera's AudioSource and
 * UIAudioManagement. MusicButton and OnSetGamePad write the same keys with the same string values
 * when the toggles are clicked, so Start on a later load reads back what they stored.
 * OnClickButton dispatches by the clicked object's name, and Update routes Escape or the back key
 * into it as a click on the close button.
 */
using UnityEngine;
using System.Text;
public class SystemSettingPanel : BasePanel
{
    void Start()
    {
        // Child objects are looked up by name, so renaming one in the scene leaves its handler
        // unattached; OnClickButton and MusicButton also match on these same names.
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Closebutton")).onClick = OnClickButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "ReturnButton")).onClick = OnClickButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "ExchangeCodeButton")).onClick = OnClickButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "PlayerForumButton")).onClick = OnClickButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "BackgroundMusicCheckBox")).onClick = MusicButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "GameMusicCheckBox")).onClick = MusicButton;
 
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "LeftHand")).onClick = OnSetGamePad;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "RightHand")).onClick = OnSetGamePad;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TabMsgPush")).onClick = OnClickButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TabAccountManage")).onClick = OnClickButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TabInfoUpdate")).onClick = OnClickButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "GradeButton")).onClick = OnClickButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "PlayerForumButton")).onClick = OnClickButton;

        // The checkbox works opposite to the stored key: a stored "true", or no key at all, leaves
        // the box unchecked and the music playing, while any other stored string checks the box
        // and stops playback.
        if (!PlayerPrefs.HasKey("BackgroundMusicSwitch"))
        {
            GameObjectVisitor.FindChild(gameObject, "BackgroundMusicCheckBox").GetComponent<UIToggle>().value = false;
            // Play is only called when the source is not already playing, so reopening the panel
            // does not restart the track.
            if (!Camera.main.GetComponent<AudioSource>().isPlaying)
            {
                Camera.main.GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            if (PlayerPrefs.GetString("BackgroundMusicSwitch") == "true")
            {
                GameObjectVisitor.FindChild(gameObject, "BackgroundMusicCheckBox").GetComponent<UIToggle>().value = false;
                if (!Camera.main.GetComponent<AudioSource>().isPlaying)
                {
                    Camera.main.GetComponent<AudioSource>().Play();
                }
            }
            else
            {
                GameObjectVisitor.FindChild(gameObject, "BackgroundMusicCheckBox").GetComponent<UIToggle>().value = true;
                Camera.main.GetComponent<AudioSource>().Stop();
            }
        }

        // Game sound follows the same pattern as background music: a missing key or "true" leaves
        // the box unchecked and calls TurnOFF(false), and any other value checks the box and calls
        // TurnOFF(true).
        if (!PlayerPrefs.HasKey("GameMusicSwitch"))
        {
            GameObjectVisitor.FindChild(gameObject, "GameMusicCheckBox").GetComponent<UIToggle>().value = false;
            UIAudioManagement.Instance.TurnOFF(false);
        }
        else
        {
            if (PlayerPrefs.GetString("GameMusicSwitch") == "true")
            {
                GameObjectVisitor.FindChild(gameObject, "GameMusicCheckBox").GetComponent<UIToggle>().value = false;
                UIAudioManagement.Instance.TurnOFF(false);
            }
            else
            {
                GameObjectVisitor.FindChild(gameObject, "GameMusicCheckBox").GetComponent<UIToggle>().value = true;
                UIAudioManagement.Instance.TurnOFF(true);
            }
        }

        // The right hand is the default when nothing is stored; any stored value other than
        // "right" selects the left toggle.
        if (!PlayerPrefs.HasKey("GamePadHand"))
        {
            GameObjectVisitor.FindChild(gameObject, "RightHand").GetComponent<UIToggle>().value = true;
        }
        else
        {
            if (PlayerPrefs.GetString("GamePadHand") == "right")
            {
                GameObjectVisitor.FindChild(gameObject, "RightHand").GetComponent<UIToggle>().value = true;
            }
            else
            {
                GameObjectVisitor.FindChild(gameObject, "LeftHand").GetComponent<UIToggle>().value = true;
            }
        }
        UIHelper.LoadTextureFromBytes("Images/UIImage/hand_regular",
            GameObjectVisitor.FindChild(gameObject, "TextureLeft"));
        UIHelper.LoadTextureFromBytes("Images/UIImage/hand_goofy",
            GameObjectVisitor.FindChild(gameObject, "TextureRight"));
    }

    void OnEnable()
    {
        // Each time the panel becomes active, the simulated mouse is placed at the return button's
        // local position.
        SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "ReturnButton").transform.localPosition);
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
        {
            // The back key is ignored while UserData reports FTUE, so the panel cannot be
            // dismissed that way during it.
            if (UserData.instance.IsInFTUE())
            {
                return;
            }
            OnClickButton(GameObjectVisitor.FindChild(gameObject, "Closebutton"));
        }
    }
    void OnClickButton(GameObject button)
    {
        if (button.name == "Closebutton")
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.SystemSettingPanel, false);
        }
        else if (button.name == "TabMsgPush" || button.name == "TabAccountManage" || button.name == "TabInfoUpdate" || button.name == "PlayerForumButton" || button.name == "GradeButton")
        {
            // These five buttons share one response, a tooltip showing the NEXTVERSION message.
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NEXTVERSION"));
        }
        else if (button.name == "ReturnButton")
        {            
			MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.GAMEOVER, null);
        }
        else if (button.name == "ExchangeCodeButton")
        {
            // ShowPanel returns the opened panel's GameObject, which must carry an InputMessageBox
            // for the callback setup below.
            GameObject obj = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.InputMessageBox, true);
            InputMessageBox panel = obj.GetComponent<InputMessageBox>();

            // The lambda runs with the entered text. It builds the request and shows the indicator
            // panel, which stays visible until the response callback hides it.
            panel.SetInfo(ConfigManager.instance.GetMessageByKey("EXCHANGECODE"), UIInput.InputType.Standard, excode => {

                ActionParamUseExchangeCode actionParam = new ActionParamUseExchangeCode();
                actionParam.exchangecode = excode;
                MainUIManager.instance.ShowIndicatorPanel(true);
                NetClient.instance.Post<int>(actionParam, (status, code) => {
                    MainUIManager.instance.ShowIndicatorPanel(false);
                    // A zero status counts as success. A status of -33 shows INVALID_EXCHANGECODE,
                    // and every other nonzero status shows EXCHANGECODE_LIMIT.
                    if (status != 0)
                    {
                        if (status == -33)
                        {
                            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("INVALID_EXCHANGECODE"));
                        }
                        else
                        {
                            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("EXCHANGECODE_LIMIT"));
                        }
                    }
                    else
                    {
                        MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("EXCHANGECODE_SUCCESS"));
                        // On success the ExchangeCodePanel is hidden through the same ShowPanel
                        // call with false.
                        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ExchangeCodePanel, false);
                    }
                });

            });
        }

    }

    /// <summary>
    /// Reads the toggle's value after the click and stores the opposite sense as a string.
    /// Unchecked writes "true" and turns sound on; checked writes "false" and turns it off, which
    /// matches what Start expects.
    /// </summary>
    void MusicButton(GameObject button)
    {
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        if (button.name == "GameMusicCheckBox")
        {
            if (!GameObjectVisitor.FindChild(gameObject, "GameMusicCheckBox").GetComponent<UIToggle>().value)
            {
                PlayerPrefs.SetString("GameMusicSwitch", "true");
                UIAudioManagement.Instance.TurnOFF(false);
            }
            else
            {
                PlayerPrefs.SetString("GameMusicSwitch", "false");
                UIAudioManagement.Instance.TurnOFF(true);
            }
        }
        else if (button.name == "BackgroundMusicCheckBox")
        {
            if (!GameObjectVisitor.FindChild(gameObject, "BackgroundMusicCheckBox").GetComponent<UIToggle>().value)
            {
                PlayerPrefs.SetString("BackgroundMusicSwitch", "true");
                music.Play();
            }
            else
            {
                PlayerPrefs.SetString("BackgroundMusicSwitch", "false");
                music.Stop();
            }
        }
    }

    /// <summary>
    /// Stores "left" or "right" according to the clicked object's name, and Start reads the key
    /// back. Names other than these two write nothing.
    /// </summary>
    private void OnSetGamePad(GameObject go)
    {
        if (go.name == "LeftHand")
        {
            PlayerPrefs.SetString("GamePadHand", "left");
        }
        else if (go.name == "RightHand")
        {
            PlayerPrefs.SetString("GamePadHand", "right");
        }
    }
}
