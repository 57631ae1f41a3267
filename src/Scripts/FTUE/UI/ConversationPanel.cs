/*
 * Drives the tutorial overlay panel in two modes, chosen by SetFTUEConfig. When the config carries
 * message text it shows a story dialog; otherwise it shows a pointer indicator that polls until a
 * named button in another panel is active and then moves over it. Clicking the shadow or the
 * indicator either advances the tutorial through a server post (FTUENext) or steps through a story
 * (StoryNext). ShowStory loads story sequences from resources on first use and records finished
 * ones in PlayerPrefs, and SetConversation shows one line for both modes. Awake must run first,
 * since every method uses the child references it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class ConversationPanel : MonoBehaviour
{
    /// <summary>
    /// Tutorial step last passed to SetFTUEConfig; it is read only inside that method.
    /// </summary>
    private JSCFTUEConfig config;
    private GameObject indicator;
    private UILabel contentlabel;
    private GameObject dialog;
    /// <summary>
    /// Set while an FTUE progress post is in flight, so repeated clicks reaching FTUENext are
    /// ignored until the reply arrives.
    /// </summary>
    private bool bWaitingForNetwork;
    /// <summary>
    /// Target button the indicator points at. It is null until UpdateIndicatorPosition finds it,
    /// and FTUENext forwards a click to it after the server accepts progress.
    /// </summary>
    private GameObject curactivebutton;

    /// <summary>
    /// Caches child widgets and wires clicks: tapping the shadow advances the dialog and tapping
    /// the indicator advances the tutorial. FindChild results are used without null checks, so the
    /// prefab must contain these children.
    /// </summary>
    void Awake()
    {
        contentlabel = GameObjectVisitor.FindChild(gameObject, "Content").GetComponent<UILabel>();
        dialog = GameObjectVisitor.FindChild(gameObject, "Dialog");
        indicator = GameObjectVisitor.FindChild(gameObject, "ButtonIndicator");
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Shadow")).onClick = OnClickShadow;
        UIEventListener.Get(indicator).onClick = OnClickArrow;
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Resets the panel for a new step. Non-empty msginfo selects story mode. Side -1 falls into
    /// SetConversation's right-portrait branch and leaves both Style1 tails hidden. Otherwise the
    /// dialog is hidden and the indicator mode starts.
    /// </summary>
    public void SetFTUEConfig(JSCFTUEConfig ftue)
    {
        config = ftue;
        var isstory = (config.msginfo.Length > 0);
        dialog.SetActive(isstory);
        indicator.SetActive(false);
        curactivebutton = null;

        if (isstory)
        {
            SetConversation(-1, 1, "mihua", config.msginfo, string.Empty);
        }
        else
        {
            // check if the target panel exists
            if (ftue.panel.Length > 0 && !Enum.IsDefined(typeof(MainUIManager.PanelName), ftue.panel))
            {
                // A name missing from PanelName would make Enum.Parse in the coroutine throw, so
                // the panel hides itself instead; an empty name skips this check and is passed on.
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConversationPanel, false);
                return;
            }

            // if the current in-guiding is to click on a button
            StartCoroutine(UpdateIndicatorPosition(ftue.panel, ftue.button, ftue.subbutton));
            // The arrow is oriented right away, while the indicator stays hidden until the
            // coroutine places it.
            UpdateArrowDirection(ftue.arrowdirection);
        }
    }

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    /// <summary>
    /// Polls every 0.2 s until the target button exists and is active in the hierarchy. It then
    /// shows the indicator at the button's position and hands that point to SimulatedMouse.
    /// </summary>
    IEnumerator UpdateIndicatorPosition(string panelname, string button, string subbutton)
    {
        var name = (MainUIManager.PanelName)Enum.Parse(typeof(MainUIManager.PanelName), panelname);
        var panel = MainUIManager.instance.GetPanel(name, false);
        Debug.Log(panelname + "   " + button + "   " + subbutton);
        // Set for skill-tab buttons, whose collider centre is used instead of the transform
        // position.
        var bUserBoxColliderPos = false;

        while (curactivebutton == null || !curactivebutton.activeInHierarchy)
        {
            yield return new WaitForSeconds(0.2f);

            // in case magic will not be activated
            if (button == "Button_CoinTemple_Chanllenge" && UserData.instance.cointemplecount == -1)
            {
                // The parameter itself is replaced, so the substitution holds for every later
                // poll.
                button = "Button_MagicSchool_Chanllenge";
            }

            // With a subbutton the target is a child of the button object; otherwise the button
            // object is the target.
            if (subbutton.Length > 0)
            {
                curactivebutton = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(panel, button), subbutton);
                if (!curactivebutton)
                {
                    // for skill panel which doesn't have all the skills
                    continue;
                }

                if (panelname == "SkillPanel" && button == "tab1Content")
                {
                    // Buttons whose parent is Grid2 get the tab's scroll view moved by 450 units
                    // in y before being pointed at.
                    if (curactivebutton.transform.parent.name == "Grid2")
                    {
                        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(panel, button), "Panel").GetComponent<UIScrollView>().MoveRelative(new Vector3(0, 450, 0));
                    }
                    bUserBoxColliderPos = true;
                }

                if (panelname == "MissionPanel")
                {
                    var obj = GameObjectVisitor.FindChild(panel, button);
                    // Mission entries below local y -500 are scrolled: for y = -700 the scroll
                    // view moves by 700 - 400 = 300, bringing the entry to about -400.
                    if (obj.transform.localPosition.y < -500)
                    {
                        obj.transform.parent.parent.gameObject.GetComponent<UIScrollView>().MoveRelative(new Vector3(0,-obj.transform.localPosition.y - 400,0));
                    }
                }
            }
            else
            {
                curactivebutton = GameObjectVisitor.FindChild(panel, button);
            }
        }

        var buttonPos = curactivebutton.transform.position;
        
        if (bUserBoxColliderPos)
        {
            buttonPos = curactivebutton.collider.bounds.center;
        }

        indicator.SetActive(true);
        // Only x and y come from the target; the indicator keeps its own z.
        indicator.transform.position = new Vector3(buttonPos.x, buttonPos.y, indicator.transform.position.z);
        SimulatedMouse.instance.setZuoBiao(indicator.transform.position);
    }

    /// <summary>
    /// Puts the arrow child on the named side, rotates it to face the indicator, and makes its
    /// tween bob 40 units outward from 20 units closer than its rest spot. For Left it rests at x
    /// -260 and tweens from -240 to -280. None only hides the arrow and leaves the tween as it was.
    /// </summary>
    void UpdateArrowDirection(JSCFTUEConfig.ArrowDirection direction)
    {
        var arrow = GameObjectVisitor.FindChild(indicator, "Arrow");
        var tween = arrow.GetComponent<TweenPosition>() as TweenPosition;
        const float length = 40;
        switch (direction)
        {
            case JSCFTUEConfig.ArrowDirection.None:
                arrow.SetActive(false);
                break;
            case JSCFTUEConfig.ArrowDirection.Left:
                arrow.transform.localPosition = new Vector3(-260, 0, 0);
                arrow.transform.localEulerAngles = new Vector3(0, 0, -90);
                tween.from = new Vector3(-240, 0, 0);
                tween.to = new Vector3(-240 - length, 0, 0);
                break;
            case JSCFTUEConfig.ArrowDirection.Right:
                arrow.transform.localPosition = new Vector3(260, 0, 0);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 90);
                tween.from = new Vector3(240, 0, 0);
                tween.to = new Vector3(240 + length, 0, 0);
                break;
            case JSCFTUEConfig.ArrowDirection.Top:
                arrow.transform.localPosition = new Vector3(0, 240, 0);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
                tween.from = new Vector3(0, 220, 0);
                tween.to = new Vector3(0, 220 + length, 0);
                break;
            case JSCFTUEConfig.ArrowDirection.Down:
                arrow.transform.localPosition = new Vector3(0, -240, 0);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
                tween.from = new Vector3(0, -220, 0);
                tween.to = new Vector3(0, -220 - length, 0);
                break;
        }
    }

    /// <summary>
    /// Shadow taps count only while the dialog is shown. During FTUE they advance tutorial
    /// progress; otherwise they advance the current story.
    /// </summary>
    public void OnClickShadow(GameObject button)
    {
        if (!dialog.activeSelf)
        {
            return;
        }

        if (UserData.instance.IsInFTUE())
        {
            FTUENext();
        }
        else
        {
            StoryNext();
        }
    }

    /// <summary>
    /// The indicator always advances the tutorial, whether or not the dialog is also shown.
    /// </summary>
    public void OnClickArrow(GameObject button)
    {
        FTUENext();
    }

    /// <summary>
    /// Posts progress + 1 behind a blocking indicator. Only on status 0 does it store the returned
    /// progress, replay a click on the target, hide this panel and refresh the main panel's FTUE
    /// view. On any other status the panel stays open and can be clicked again.
    /// </summary>
    void FTUENext()
    {
        if (bWaitingForNetwork)
        {
            return;
        }

        bWaitingForNetwork = true;
        MainUIManager.instance.ShowIndicatorPanel(true);
        var actionparam = new ActionParamUpdateFTUEProgress();
        actionparam.progress = UserData.instance.ftueprogress + 1;
        
        NetClient.instance.Post<int>(actionparam, (status, progress) =>
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            bWaitingForNetwork = false;

            if (status != 0)
            {
                return;
            }

            UserData.instance.ftueprogress = progress;
            if (curactivebutton != null)
            {
                // SendMessage runs the real button's own OnClick handler, but only after the
                // server has accepted the step.
                curactivebutton.SendMessage("OnClick");
            }
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConversationPanel, false);
            MainUIManager.instance.GetPanel(MainUIManager.PanelName.MainPanel, true).GetComponent<MainPanel>().UpdateFTUEPanel();
        });
    }

#region Story
    /// <summary>
    /// Maps a story key to comma-separated indices into storycontentlist; loaded from Data/story on
    /// the first ShowStory call.
    /// </summary>
    private Dictionary<string, string> storydict;
    private PELVELIAStoryConent[] storycontentlist;
    /// <summary>
    /// Remaining content indices of the running story. Index 0 is the line on screen, and StoryNext
    /// removes it.
    /// </summary>
    private List<int> storylist = new List<int>();
    /// <summary>
    /// Written to PlayerPrefs when the last line is dismissed, so ShowStory skips that story
    /// afterwards.
    /// </summary>
    private string curstorykey = string.Empty;

    /// <summary>
    /// Shows one line by sliding the dialog from y -700 to -640 while fading it in over 0.3 s, then
    /// setting text, portrait and style. Side 1 uses the left portrait and any other value the
    /// right. Styles 1 and 2 show the left or right tail for side 1 or 2, and style 3 shows none.
    /// The name label appears only when the name is non-empty.
    /// </summary>
    void SetConversation(int side, int style, string portrait, string msg, string name)
    {
        const float duration = 0.3f;

        // The tween pair is created on the first call and replayed from its start on every call.
        if (tweenpos1 == null)
        {
            tweenpos1 = dialog.AddComponent<TweenPosition>();
            tweenpos1.duration = duration;
            tweenpos1.from = new Vector3(0, -700, 0);
            tweenpos1.to = new Vector3(0, -640, 0);
            tweenalpha1 = dialog.AddComponent<TweenAlpha>();
            tweenalpha1.duration = duration;
            tweenalpha1.from = 0;
            tweenalpha1.to = 1;
        }

        tweenpos1.ResetToBeginning();
        tweenpos1.PlayForward();
        tweenalpha1.ResetToBeginning();
        tweenalpha1.PlayForward();

        contentlabel.text = msg;

        SimulatedMouse.instance.setZuoBiao(contentlabel.gameObject.transform.position);
        if (side == 1)
        {
            GameObjectVisitor.FindChild(dialog, "HeroPortraitRight").SetActive(false);
            var portraitobj = GameObjectVisitor.FindChild(dialog, "HeroPortraitLeft");
            portraitobj.SetActive(true);
            UIHelper.LoadTextureFromBytes("Images/ConversationImage/" + portrait, portraitobj);
        }
        else
        {
            GameObjectVisitor.FindChild(dialog, "HeroPortraitLeft").SetActive(false);
            var portraitobj = GameObjectVisitor.FindChild(dialog, "HeroPortraitRight");
            portraitobj.SetActive(true);
            UIHelper.LoadTextureFromBytes("Images/ConversationImage/" + portrait, portraitobj);
        }

        // All three style groups are hidden first, so only the chosen one stays visible.
        for (int i = 1; i < 4; ++i)
        {
            GameObjectVisitor.FindChild(dialog, "Style" + i).SetActive(false);
        }

        var styleparent = GameObjectVisitor.FindChild(dialog, "Style" + style);
        styleparent.SetActive(true);

        if (style != 3)
        {
            GameObjectVisitor.FindChild(styleparent, "left").SetActive(side == 1);
            GameObjectVisitor.FindChild(styleparent, "right").SetActive(side == 2);
        }

        var nameobj = GameObjectVisitor.FindChild(dialog, "Name");
        nameobj.SetActive(name.Length > 0);
        if (nameobj.activeSelf)
        {
            nameobj.GetComponent<UILabel>().text = name;
        }
    }

    /// <summary>
    /// Plays the story for key unless PlayerPrefs already holds that key or Data/story has no entry
    /// for it; in those cases the panel just hides. The comma list is parsed into indices, e.g.
    /// "3,4,5" queues entries 3, 4 and 5 of storycontentlist, and the first one is shown.
    /// </summary>
    public void ShowStory(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConversationPanel, false);
            return;
        }

        if (storydict == null)
        {
            // Both tables load together on the first call and stay cached in fields afterwards.
            var textasset = Resources.Load("Data/story") as TextAsset;
            storydict = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, string>>(textasset.text);

            storycontentlist = ReadFileTool.AddressToClasses<PELVELIAStoryConent>("Data/storycontent");
        }

        // The indicator is hidden so only the dialog shows during a story.
        indicator.SetActive(false);

        if (!storydict.ContainsKey(key))
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConversationPanel, false);
            return;
        }

        curstorykey = key;
        var list = storydict[key].Split(',');
        storylist.Clear();
        foreach (var s in list)
        {
            // Each entry must be an integer index, because int.Parse throws otherwise.
            storylist.Add(int.Parse(s));
        }

        var story = storycontentlist[storylist[0]];
        SetConversation(story.side, story.style, story.image, story.content, story.name);
    }

    /// <summary>
    /// Slides the dialog from -640 to -550 while fading it out over 0.2 s, then drops the current
    /// line. When none remain, the key is stored and the panel hides. Otherwise the next line is
    /// shown 0.3 s later through SetConversation, which plays the fade-in.
    /// </summary>
    public void StoryNext()
    {
        const float duration = 0.2f;

        if (tweenpos2 == null)
        {
            tweenpos2 = dialog.AddComponent<TweenPosition>();
            tweenpos2.duration = duration;
            tweenpos2.from = new Vector3(0, -640, 0);
            tweenpos2.to = new Vector3(0, -550, 0);
            tweenalpha2 = dialog.AddComponent<TweenAlpha>();
            tweenalpha2.duration = duration;
            tweenalpha2.from = 1;
            tweenalpha2.to = 0;
        }

        tweenpos2.ResetToBeginning();
        tweenpos2.PlayForward();
        tweenalpha2.ResetToBeginning();
        tweenalpha2.PlayForward();

        storylist.RemoveAt(0);
        if (storylist.Count == 0)
        {
            PlayerPrefs.SetInt(curstorykey, 0);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConversationPanel, false);
            return;
        }

        var story = storycontentlist[storylist[0]];
        // The extra 0.1 s lets the fade-out finish before SetConversation restarts the fade-in
        // tweens on the same dialog.
        DelayExecute.Perform(duration + 0.1f, () =>
        {
            SetConversation(story.side, story.style, story.image, story.content, story.name);
        });
    }
#endregion

    /// <summary>
    /// Intro (1) and outro (2) tween pairs are added to the dialog on first use and reused for
    /// every line.
    /// </summary>
    private TweenPosition tweenpos1;
    private TweenAlpha tweenalpha1;
    private TweenPosition tweenpos2;
    private TweenAlpha tweenalpha2;

    enum HyperLinkType
    {
        None,
        MissionPanel,
        CharacterPanel,
        LevelSelectPanel,
        InventoryPanel,
        SmithyPanel,
        SkillPanel,
        LadderPanel,
        WarriorPanel,
        MysteryLevel
    }
}
