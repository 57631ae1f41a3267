/*
 * Drives a monthly check-in panel. Each time the panel is enabled it asks the server for the
 * month's reward list and fills a grid of "Item{i}" slots with amounts, icons and VIP tips. It
 * then greys out the days already claimed and highlights the next claimable slot. Clicking that
 * slot opens a confirmation panel, and its OK button posts the check-in, applies the returned
 * rewards and reloads the grid. Other slots open read-only detail panels. todaycheckinconfig and
 * monthlySkill are written while the grid is filled and read afterwards by the click handlers and
 * the monthly benefit display.
 */
using UnityEngine;
using System;

public class SignInPanel : MonoBehaviour
{
    /// <summary>
    /// Set while filling the grid to the entry whose position equals checkinprogress; OnClickHight
    /// reads its type, num and itemid to build the confirmation panel.
    /// </summary>
    private PELVELIACheckinConfig todaycheckinconfig;
    /// <summary>
    /// Item id minus one of the last type-1 entry whose item is a SkillFragment, e.g. itemid 5001
    /// gives 5000; it picks the item shown as the monthly benefit.
    /// </summary>
    private int monthlySkill;
    protected GameObject scrollView;
    /// <summary>
    /// Scroll step counter: 0 is the top and -6 the lowest allowed, and each step moves the list
    /// target by 200 units.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Makes Update refresh the scrollbars only on its first frame.
    /// </summary>
    private bool bFirstShow = true;

    /// <summary>
    /// Indexed by type - 2, so type 2 uses the first icon, 3 the second and 4 the third; type 1
    /// rewards are items and use item icons instead.
    /// </summary>
    private string[] checkInTypeIcon = {"icon_coin", "icon_skillPoint", "icon_gem"};

    /// <summary>
    /// Local time shifted by the server-client tick delta; computed once in the field initializer,
    /// so it does not advance while this component exists.
    /// </summary>
    DateTime today = new DateTime(DateTime.Now.Ticks + UserData.instance.serverclientdaltatime);

    // Use this for initialization
    void Start()
    {
        // The list and monthly icon stay hidden until the server response in UpdateList has filled
        // them.
        GameObjectVisitor.FindChild(gameObject, "ListView").SetActive(false);
        GameObjectVisitor.FindChild(gameObject, "MonthlyBenefitIcon").SetActive(false);
        scrollView = GameObjectVisitor.FindChild(gameObject, "ListView");
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CloseButton")).onClick = OnClickButton;
        GameObjectVisitor.FindChild(gameObject, "CurrentMonth").GetComponent<UILabel>().text = today.Month + "";

        // The scroll buttons are looked up under the parent object, not under this panel.
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject.transform.parent.gameObject, "Btn_shang").gameObject).onClick = scrollviewShang;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject.transform.parent.gameObject, "Btn_xia").gameObject).onClick = scrollviewXia;
    }

    private void scrollviewShang(GameObject go)
    {
        // Scrolling up moves index toward 0; from -2 it becomes -1 and the spring target is y 200.
        if (index >= 0)
        {
            return;
        }
        index += 1;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(0, -index * 200, 0), 5f);
    }

    private void scrollviewXia(GameObject go)
    {
        // Caps scrolling at six steps down, a spring target of y 1200.
        if (index <= -6)
        {
            return;
        }
        index -= 1;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(0, -index * 200, 0), 5f);
    }

    void OnEnable()
    {
        // The grid is rebuilt from the server every time the panel is shown.
        UpdateList();
    }

    private void UpdateList()
    {
        ActionParamGetCheckinConfig action = new ActionParamGetCheckinConfig();
        // The callback does not check status and uses the list as received.
        NetClient.instance.Post<PELVELIACheckinConfig[]>(action, delegate (int status, PELVELIACheckinConfig[] checkinlist) {
            UpdateCheckinData(checkinlist);
            GameObjectVisitor.FindChild(gameObject, "ListView").SetActive(true);
            GameObjectVisitor.FindChild(gameObject, "MonthlyBenefitIcon").SetActive(true);
        });
    }

    void Update()
    {
        if (bFirstShow)
        {
            // Runs on the first frame after the panel starts, so the scrollbars are refreshed once
            // the list layout exists.
            GameObjectVisitor.FindChild(gameObject, "ListView").GetComponent<UIScrollView>().UpdateScrollbars();
            bFirstShow = false;

        }
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
        {
            // Back or Escape is ignored while UserData reports the player is in FTUE.
            if(UserData.instance.IsInFTUE())
            {
                return;
            }
            OnClickButton(GameObjectVisitor.FindChild(gameObject, "CloseButton"));
        }
    }

    private void OnClickButton(GameObject button)
    {
        if (button.name == "CloseButton")
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.SignInPanel, false);
        }
    }
    /// <summary>
    /// 云端登陆数据
    /// </summary>
    /// <param name="checkinlist"></param>
    private void UpdateCheckinData(PELVELIACheckinConfig[] checkinlist)
    {
        // Every entry needs a matching "Item{i}" slot under ListView/Grid.
        for (int i = 0; i < checkinlist.Length; i++)
        {
            GameObject obj = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ListView"), "Grid");
            GameObject item = GameObjectVisitor.FindChild(obj, "Item" + i);

            GameObjectVisitor.FindChild(item, "Amount").GetComponent<UILabel>().text = checkinlist[i].num + "";
            // Highlight and check marks are cleared first because the same slots are refilled
            // after each check-in.
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(item, "IsSelected"), "Sprite").SetActive(false);
            GameObjectVisitor.FindChild(item, "checkSign").SetActive(false);

            // checkinprogress counts claimed days, so with progress 3 slots 0 to 2 are claimed and
            // entry 3 is the next reward.
            if (i == UserData.instance.checkinprogress)
            {
                todaycheckinconfig = checkinlist[i];
            }


            if (checkinlist[i].type == 1)
            {

                GameObjectVisitor.FindChild(item, "SkillGroup").SetActive(true);
                GameObjectVisitor.FindChild(item, "CoinGroup").SetActive(false);

                PELVELIAItemConfig itemconfig = ConfigManager.instance.GetItemConfigByItemID(checkinlist[i].itemid);
           
                // Only skill fragment items set the monthly benefit; later matches overwrite
                // earlier ones.
                if (itemconfig.type == PELVELIAItemConfig.Type.SkillFragment)
                {
                    monthlySkill = checkinlist[i].itemid - 1;
                }

                GameObject icon = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(item, "SkillGroup"), "icon");

                // The icon prefab is added only once and reused on later refills.
                if (icon.transform.childCount == 0)
                {
                    UIHelper.AddIconPrefab(icon, true);
                }
                UIHelper.UpdateIconPrefab(icon, itemconfig.icon, itemconfig.IsFragment(), itemconfig.IsSkillTicket(), itemconfig.quality);

                // The item id is stored in this label so OnClickItemBenefitItem can parse it back.
                GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(item, "SkillGroup"), "id"), "Label").GetComponent<UILabel>().text = checkinlist[i].itemid + "";
                UIEventListener.Get(item).onClick = OnClickItemBenefitItem;
            }
            else
            {
                GameObjectVisitor.FindChild(item, "SkillGroup").SetActive(false);
                GameObjectVisitor.FindChild(item, "CoinGroup").SetActive(true);
                GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(item, "CoinGroup"), "Icon").GetComponent<UISprite>().spriteName = checkInTypeIcon[checkinlist[i].type - 2];
                UIEventListener.Get(item).onClick = OnClickCoinItem;
            }
            // The tip reads "V{n}" and OnClickHight parses n back with Substring(1). A vipdouble
            // of 16 hides the tip, which matches the default threshold used there.
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(item, "tip"), "Label").GetComponent<UILabel>().text = "V" + checkinlist[i].vipdouble;
           GameObjectVisitor.FindChild(item, "tip").SetActive(checkinlist[i].vipdouble == 16?false:true);
        }
        // Greys out and check-marks every slot before the current progress.
        for (int i = 0; i < UserData.instance.checkinprogress; i++)
        {
            GameObject obj = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ListView"), "Grid");
            GameObject item = GameObjectVisitor.FindChild(obj, "Item" + i);
            item.GetComponent<UISprite>().color = Color.gray;
            GameObjectVisitor.FindChild(item, "checkSign").SetActive(true);
        }

        // Highlights the next slot only when the month is not fully claimed, progress is behind
        // today's date and the "checkin" purchase count is 0. On day 10, progress 9 highlights
        // Item9, while progress 10 highlights nothing.
        if (UserData.instance.checkinprogress != DateTime.DaysInMonth(today.Year, today.Month)
            && UserData.instance.checkinprogress < today.Day && UserData.instance.GetPurchaseCount("checkin") == 0)
        {
            int hightNum = UserData.instance.checkinprogress;
            GameObject obj = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ListView"), "Grid"), "Item" + hightNum);
            // Moves the simulated pointer onto the highlighted slot.
            SimulatedMouse.instance.setZuoBiao(obj.transform.position);
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(obj, "IsSelected"), "Sprite").SetActive(true);
            // Replaces the detail-panel handler set above for this one slot.
            UIEventListener.Get(obj).onClick = OnClickHight;
        }

        // Hides the slots for days that have no entry; with 31 days and 28 entries it hides
        // Item30, Item29 and Item28.
        for (int i = DateTime.DaysInMonth(today.Year, today.Month); i > checkinlist.Length; i--)
        {
            int itemId = i - 1;
            GameObject obj = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ListView"), "Grid"), "Item" + itemId);
            obj.SetActive(false);
        }

        // If no fragment entry matched, monthlySkill keeps its previous value, which is 0 on the
        // first load.
        PELVELIAItemConfig monthlyItemConfig = ConfigManager.instance.GetItemConfigByItemID(monthlySkill);
        GameObject monthlyIcon = GameObjectVisitor.FindChild(gameObject, "MonthlyBenefitIcon");

        // Here the existing prefab is detected by its child name rather than by child count.
        if (GameObjectVisitor.FindChild(monthlyIcon, "IconPrefab") == null)
        {
            UIHelper.AddIconPrefab(monthlyIcon, false);
        }

        UIHelper.UpdateIconPrefab(monthlyIcon, monthlyItemConfig.icon, monthlyItemConfig.IsFragment(), monthlyItemConfig.IsSkillTicket(), monthlyItemConfig.quality);

        GameObjectVisitor.FindChild(gameObject, "MonthlyBenefitName").GetComponent<UILabel>().text = monthlyItemConfig.name;

        // Shows the number of days already claimed.
        GameObjectVisitor.FindChild(gameObject, "Label_checkintime").GetComponent<UILabel>().text =UserData.instance.checkinprogress + "";
    }

    private void OnClickHight(GameObject go)
    {
        GameObject panel = GameObjectVisitor.FindChild(gameObject, "TodayBenefitPanel");
        panel.SetActive(true);
        SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(panel, "OkBtn").transform.position);
        GameObject itemgroup = GameObjectVisitor.FindChild(panel, "ItemGroup");
        GameObject coingroup = GameObjectVisitor.FindChild(panel, "CoinGroup");
        int num = todaycheckinconfig.num;
        int vipday = 16;
        // The doubling threshold comes from the slot's visible tip, otherwise 16. With tip "V3"
        // and viplevel 5, multiple is 2, so num 10 shows 20.
        if (GameObjectVisitor.FindChild(go, "tip").activeSelf)
        {
            vipday = int.Parse(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(go, "tip"), "Label").GetComponent<UILabel>().text.Substring(1));
        }
        int multiple = UserData.instance.viplevel >= vipday ? 2 : 1;
        if (todaycheckinconfig.type == 1)//物品
        {

            itemgroup.SetActive(true);
            coingroup.SetActive(false);
            GameObject icon = GameObjectVisitor.FindChild(itemgroup, "Sprite");
            if (icon.transform.childCount == 0)
            {
                UIHelper.AddIconPrefab(icon, true);
            }
            PELVELIAItemConfig itemconfig = ConfigManager.instance.GetItemConfigByItemID(todaycheckinconfig.itemid);
            UIHelper.UpdateIconPrefab(icon, itemconfig.icon, itemconfig.IsFragment(), itemconfig.IsSkillTicket(), itemconfig.quality);
            // Logs the base amount, the multiplier and the displayed product.
            Debug.Log(num+"   "+multiple+"  "+(num * multiple));
            GameObjectVisitor.FindChild(itemgroup, "Num").GetComponent<UILabel>().text = (num * multiple) + "";
        }
        else
        {
            itemgroup.SetActive(false);
            coingroup.SetActive(true);
            GameObjectVisitor.FindChild(coingroup, "Coin").GetComponent<UISprite>().spriteName = checkInTypeIcon[todaycheckinconfig.type - 2];
            GameObjectVisitor.FindChild(coingroup, "Num").GetComponent<UILabel>().text = (num * multiple) + "";
        }
        // The handlers are assigned rather than added, so reopening the panel does not stack them.
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "TodayBenefitPanel"), "TBClose")).onClick = OnClickTBClose;
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "TodayBenefitPanel"), "OkBtn")).onClick = OnClickOkBtn;
    }
    private void OnClickTBClose(GameObject go)
    {
        GameObjectVisitor.FindChild(gameObject, "TodayBenefitPanel").SetActive(false);
    }
    private void OnClickOkBtn(GameObject go)
    {
        ActionParamUserCheckin action = new ActionParamUserCheckin();
        NetClient.instance.Post<PELVELIAUserBlob>(action, delegate (int status, PELVELIAUserBlob ret)
        {
            // On a nonzero status nothing is applied and the confirmation panel stays open.
            if (status != 0)
            {
                return;
            }
            UserData data = UserData.instance;
            // Updating the purchase count lets the "checkin" condition in UpdateCheckinData stop
            // the highlight once the reload runs.
            data.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
            
            // Only one reward kind is applied: the first positive of coin, skill point and gem,
            // otherwise the returned inventory.
            if (ret.coin>0)
            {
                data.UpdateData(UserData.UpdateType.Coin, ret.coin, true);
            }
            else if(ret.skillpoint>0)
            {
                data.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, true);
            }
            else if(ret.gem > 0)
            {
                data.UpdateData(UserData.UpdateType.Gem, ret.gem, true);

            }
            else
            {
                data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
            }
            // Progress is written only when the server returns a positive value.
            if (ret.checkinprogress > 0)
            {
                data.UpdateData(UserData.UpdateType.CheckinProgress, ret.checkinprogress, true);
                Debug.Log("checkin :" + ret.checkinprogress);
            }
            // Reloads the grid so the new progress greys out the claimed day.
            UpdateList();
            GameObjectVisitor.FindChild(gameObject, "TodayBenefitPanel").SetActive(false);
           // After a check-in the main panel is activated.
           MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
        });
    }
    private void OnClickCoinItem(GameObject go)
    {
        GameObjectVisitor.FindChild(gameObject, "CoinBenefitPanel").SetActive(true);
        // Copies the clicked slot's icon and amount into the detail panel.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CoinBenefitPanel"), "Coin").GetComponent<UISprite>().spriteName = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(go, "CoinGroup"), "Icon").GetComponent<UISprite>().spriteName;
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CoinBenefitPanel"), "Coin"), "Label").GetComponent<UILabel>().text = "x" + GameObjectVisitor.FindChild(go, "Amount").GetComponent<UILabel>().text;

        // Slot names are "Item{i}", so Substring(4) gives i and the panel shows day i + 1; Item4
        // shows day 5.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CoinBenefitPanel"), "Day").GetComponent<UILabel>().text = (int.Parse(go.name.Substring(4)) + 1) + "";

        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CoinBenefitPanel"), "Shallow")).onClick = OnClickCBPClose;
    }

    private void OnClickCBPClose(GameObject go)
    {
        GameObjectVisitor.FindChild(gameObject, "CoinBenefitPanel").SetActive(false);
    }

    private void OnClickItemBenefitItem(GameObject go)
    {
        GameObjectVisitor.FindChild(gameObject, "ItemBenefitPanel").SetActive(true);
        // Reads back the item id stored in the slot's hidden label when the grid was filled.
        int itemId = int.Parse(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(go, "SkillGroup"), "id"), "Label").GetComponent<UILabel>().text);
        PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByItemID(itemId);
        GameObject icon = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ItemBenefitPanel"), "Icon");
        if (icon.transform.childCount == 0)
        {
            UIHelper.AddIconPrefab(icon, true);
        }
        UIHelper.UpdateIconPrefab(icon, itemConfig.icon, itemConfig.IsFragment(), itemConfig.IsSkillTicket(), itemConfig.quality);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ItemBenefitPanel"), "ItemDescrip").GetComponent<UILabel>().text = itemConfig.shortdesc;
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ItemBenefitPanel"), "Amount").GetComponent<UILabel>().text = "x" + GameObjectVisitor.FindChild(go, "Amount").GetComponent<UILabel>().text;
        // The owned count is looked up with the item id as a string key.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ItemBenefitPanel"), "HaveAmount").GetComponent<UILabel>().text = "" + UserData.instance.inventory.GetItemCount(itemId + "");
        // Uses the same "Item{i}" name parsing as the coin panel to show the day number.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ItemBenefitPanel"), "Day").GetComponent<UILabel>().text = (int.Parse(go.name.Substring(4)) + 1) + "";
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ItemBenefitPanel"), "Shallow")).onClick = OnClickIBPClose;
    }

    private void OnClickIBPClose(GameObject go)
    {
        GameObjectVisitor.FindChild(gameObject, "ItemBenefitPanel").SetActive(false);
    }

}
