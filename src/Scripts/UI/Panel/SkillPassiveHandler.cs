/*
 * Shows the passive-skill list and a popup for learning or upgrading one skill, reusing
 * SkillActiveHandler's list logic through overrides. refresh splits passive skills into owned and
 * not-owned lists. showEffectPanel fills the popup in one of two modes: level and upgrade cost for
 * an owned skill, or fragment progress for one not yet owned. onUpgradeClick tells the modes apart
 * by the button label that showEffectPanel wrote. It then asks SkillManager to learn or upgrade,
 * and the callback redraws the list and the popup.
 */
using UnityEngine;
using ProtoBuf;

public class SkillPassiveHandler : SkillActiveHandler
{

    private const string SKILLF_ID = "30001";

    private GameObject SKGPanel;
    private GameObject getsIntro;

    private GameObject startUpgradeBtn;

    protected override void refresh()
    {
        // Fills the inherited lists that the base class draws, limited to the Passive skill type.
        activeItems = UserData.instance.skill.GetActiveByType(SkillFactory.SkillType.Passive, 0);
        deactiveItems = UserData.instance.skill.GetDeactiveByType(SkillFactory.SkillType.Passive, 0);
    }

    void Awake()
    {
        activeLableGroup = GameObjectVisitor.FindChild(gameObject, "GetsLableGroup");
        deactiveLableGroup = GameObjectVisitor.FindChild(gameObject, "UnGetsLableGroup");
        scrollView = GameObjectVisitor.FindChild(gameObject, "Panel");
        grid1 = GameObjectVisitor.FindChild(gameObject, "Grid1").GetComponent<UIGrid>();
        grid2 = GameObjectVisitor.FindChild(gameObject, "Grid2").GetComponent<UIGrid>();
        getsIntro = GameObjectVisitor.FindChild(gameObject, "GetsIntro");
        SKGPanel = GameObjectVisitor.FindChild(gameObject, "SKGPanel");
    }

    void Start()
    {
        // This is read in Start rather than Awake, so that SkillPanelHandler.Awake has had the
        // chance to assign instance.
        root = SkillPanelHandler.instance;
        upgradeBtn = GameObjectVisitor.FindChild(getsIntro, "UpgradeBtn");
        plusSign = GameObjectVisitor.FindChild(gameObject, "PlusSign");
        UIEventListener.Get(plusSign).onClick = onPlusSignClicked;
        UIEventListener.Get(upgradeBtn).onClick = onUpgradeClick;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "SKGShallow")).onClick = onSKGShallowClicked;
        // The popup starts hidden and is opened only by showEffectPanel.
        SKGPanel.SetActive(false);
    }
    void OnEnable()
    {
        InitSkillItemDict(2);
        updateItem();
    }

    void OnDisable()
    {
        // Stops every pending Invoke on this component and closes the popup, so it is not still
        // open the next time the panel is shown.
        CancelInvoke();
        SKGPanel.SetActive(false);
    }

    protected override void showEffectPanel(bool isActive = true)
    {
        ConfigManager cfgmgr = ConfigManager.instance;
        SKGPanel.SetActive(true);

        PELVELIASkillConfig skillConfig = cfgmgr.GetSkillConfigBySkillID(currentSkill);
        PELVELIAItemConfig itemConfig = cfgmgr.GetItemConfigBySkillId(currentSkill, true);

        // isActive true means the skill is owned, so currentCfg is the player's current upgrade
        // entry; otherwise it is the skill's level 1 entry, used as a preview.
        if (isActive)
        {
            int currentskillId = UserData.instance.skill.GetActiveIdBySkillId(currentSkill);
            currentCfg = ConfigManager.instance.GetSkillupConfigByID(currentskillId);
        }
        else
        {
            currentCfg = ConfigManager.instance.GetSkillByLevel(currentSkill, 1, false);
        }

        int lv = currentCfg.level;
        GameObjectVisitor.FindChild(getsIntro, "SkillNameLabel").GetComponent<UILabel>().text = skillConfig.name;
        GameObjectVisitor.FindChild(getsIntro, "DescriptionLabel").GetComponent<UILabel>().text = skillConfig.GetDescription(lv);
        GameObjectVisitor.FindChild(getsIntro, "IconSprite").GetComponent<UISprite>().spriteName = skillConfig.iconname;
        if (isActive)
        {
            // Level 10 disables the button and labels it MAX_LEVEL. The label text written here
            // also decides which branch onUpgradeClick takes.
            if (lv == 10)
            {
                upgradeBtn.GetComponent<UIButton>().isEnabled = false;
                GameObjectVisitor.FindChild(getsIntro, "UpgradeLabelText").GetComponent<UILabel>().text = cfgmgr.GetMessageByKey("MAX_LEVEL");
            }
            else
            {
                upgradeBtn.GetComponent<UIButton>().isEnabled = true;
                GameObjectVisitor.FindChild(getsIntro, "UpgradeLabelText").GetComponent<UILabel>().text = cfgmgr.GetMessageByKey("LEVEL_UP");
            }
            GameObjectVisitor.FindChild(getsIntro, "Title").GetComponent<UISprite>().SetDimensions(577, 221);
            GameObjectVisitor.FindChild(getsIntro, "IntroBack").GetComponent<UISprite>().SetDimensions(560, 574);
            GameObjectVisitor.FindChild(getsIntro, "SliderBar").SetActive(false);
            GameObjectVisitor.FindChild(getsIntro, "SliderBar").GetComponent<UISlider>().value = 1f;
            GameObjectVisitor.FindChild(getsIntro, "FragmentLabel").GetComponent<UILabel>().text = string.Empty;
            GameObjectVisitor.FindChild(getsIntro, "PlusSign").GetComponent<UISprite>().color = Color.gray;
            GameObjectVisitor.FindChild(getsIntro, "FragmentNameLabel").SetActive(true);
            GameObjectVisitor.FindChild(getsIntro, "UngetTextLabel").SetActive(false);

            int maxlevel = ConfigManager.instance.GetMaxlevelBySkillId(currentSkill);
            // The next level is lv + 1 except at the configured max, where it stays the same. For
            // example, lv 3 with max 10 gives 4, and lv 10 with max 10 gives 10. nextCfg is kept
            // for onUpgradeClick's skill-point check.
            int nextlevelId = lv == maxlevel ? maxlevel : lv + 1;
            nextCfg = ConfigManager.instance.GetSkillByLevel(currentSkill, nextlevelId, false);
            GameObject CostLabel = GameObjectVisitor.FindChild(getsIntro, "CostLabel");
            CostLabel.SetActive(true);
            CostLabel.GetComponent<UILabel>().text = nextCfg.consumePoint.ToString();
            GameObject LevelLabel = GameObjectVisitor.FindChild(getsIntro, "LevelLabel");
            LevelLabel.SetActive(true);
            LevelLabel.GetComponent<UILabel>().text = "Lv." + lv;
        }
        else
        {
            // Writing STUDY here is what later sends onUpgradeClick into the learning branch.
            GameObjectVisitor.FindChild(getsIntro, "UpgradeLabelText").GetComponent<UILabel>().text = cfgmgr.GetMessageByKey("STUDY");
            GameObjectVisitor.FindChild(getsIntro, "Title").GetComponent<UISprite>().SetDimensions(577, 321);
            GameObjectVisitor.FindChild(getsIntro, "IntroBack").GetComponent<UISprite>().SetDimensions(560, 474);
            GameObjectVisitor.FindChild(getsIntro, "SliderBar").SetActive(true);
            Inventory inventory = UserData.instance.inventory;
            int currentNumber = inventory.GetItemCount(itemConfig.id.ToString());
            GameObjectVisitor.FindChild(getsIntro, "FragmentLabel").GetComponent<UILabel>().text = currentNumber.ToString() + "/" + itemConfig.fragnum.ToString();
            // The fill is owned fragments over needed fragments; for example, 3 of 10 gives 0.3.
            GameObjectVisitor.FindChild(getsIntro, "SliderBar").GetComponent<UISlider>().value = ((float)currentNumber / (float)itemConfig.fragnum);
            GameObjectVisitor.FindChild(getsIntro, "PlusSign").GetComponent<UISprite>().color = Color.white;
            GameObjectVisitor.FindChild(getsIntro, "FragmentNameLabel").SetActive(false);
            GameObjectVisitor.FindChild(getsIntro, "CostLabel").SetActive(false);
            GameObjectVisitor.FindChild(getsIntro, "LevelLabel").SetActive(false);
            // The skill book is looked up as the item whose id is one below the fragment id.
            int skillbookNumber = inventory.GetItemCount((itemConfig.id - 1).ToString());
            // Learning is allowed with a full fragment set or at least one skill book; for
            // example, 3/10 fragments plus one book enables the button.
            upgradeBtn.GetComponent<UIButton>().isEnabled = (currentNumber >= itemConfig.fragnum || skillbookNumber > 0);
        }
    }

    protected override void onUpgradeClick(GameObject go)
    {
        // The mode test compares against the localized STUDY text, so it depends on
        // showEffectPanel having set the label from the same message key.
        if (GameObjectVisitor.FindChild(getsIntro, "UpgradeLabelText").GetComponent<UILabel>().text == ConfigManager.instance.GetMessageByKey("STUDY"))
        {
            ConfigManager configMgr = ConfigManager.instance;
            int itemId = configMgr.GetItemConfigBySkillId(currentSkill, false).id;
            Inventory inventory = UserData.instance.inventory;
            PELVELIAItemConfig fragConfig = configMgr.GetItemConfigBySkillId(currentSkill, true);
            int fragmentCount = inventory.GetItemCount(fragConfig.id.ToString());

            // A full fragment set is used first; otherwise the skill-book path is taken, which
            // showEffectPanel only enables when a book is owned.
            if (fragmentCount >= fragConfig.fragnum)
            {
                SkillManager.instance.GetSkillFromFragment(itemId,
                    () => {
                        updateItem();
                        // This uses the default isActive, since the skill is owned once learned,
                        // and also refreshes the indicator on SkillPanelHandler.
                        showEffectPanel();
                        MainUIManager.instance.GetPanel(MainUIManager.PanelName.SkillPanel, true).GetComponent<SkillPanelHandler>().UpdateIndicator();
                    });
            }
            else
            {
                SkillManager.instance.GetSkillFromSkillBook(itemId,
                    () => {
                        updateItem();
                        showEffectPanel();
                        MainUIManager.instance.GetPanel(MainUIManager.PanelName.SkillPanel, true).GetComponent<SkillPanelHandler>().UpdateIndicator();
                    });
            }
        }
        else
        {
            // nextCfg comes from the last owned-mode showEffectPanel. When points fall short, a
            // buy-skill-point message box opens and no request is sent.
            if (UserData.instance.skillpoint < nextCfg.consumePoint)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuySkillPoint, null);
                return;
            }

            // Sends the current and next config ids; the callback redraws the list and the popup
            // at the new level.
            SkillManager.instance.UpGrade(currentCfg.id, nextCfg.id,
                () => {
                    updateItem();
                    showEffectPanel();
                });
        }
    }

    private void onSKGShallowClicked(GameObject go)
    {
        // Tapping the backdrop only hides the popup.
        SKGPanel.SetActive(false); 
    }


}
