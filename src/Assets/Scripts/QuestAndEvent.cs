/*
 * Keeps per-quest and per-event integer progress dictionaries parsed from server JSON, and
 * provides static helpers for the quest UI. The fetch methods post a request and replace the
 * matching dictionary only when the reply is longer than two characters. UpdateQuestData and
 * UpdateEventData make the same replacement from a string already in hand. GoButtonLogic turns a
 * quest type into navigation to the panel where that quest can be progressed. GetQuestValue turns
 * a quest's type and numbers into a target and a current value for display, and RefreshUserData
 * copies positive fields of a user blob into UserData.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class QuestAndEvent
{
    /// <summary>
    /// Each update replaces the whole dictionary rather than merging into it.
    /// </summary>
    public Dictionary<string, int> questdict = new Dictionary<string, int>();
    public Dictionary<string, int> eventdict = new Dictionary<string, int>();


    /// <summary>
    /// Quest types arrive as plain integers and are cast to this enum, so member order fixes each
    /// value: QUEST_TYPE_NONE is 0, QUEST_TYPE_SPECIAL_LEVEL is 1, and so on.
    /// </summary>
    public enum QuestType
    {
        QUEST_TYPE_NONE,
        QUEST_TYPE_SPECIAL_LEVEL,
        QUEST_TYPE_CHARACTER_LEVEL,
        QUEST_TYPE_SKILL_NUM,
        QUEST_TYPE_SKILL_LEVELUP_NUM,
        QUEST_TYPE_EQUIP_LEVELUP_NUM,
        QUEST_TYPE_SKILL_DECOMPOSE,
        QUEST_TYPE_BUY_ENERGY_COUNT,
        QUEST_TYPE_BUY_COIN_COUNT,
        QUEST_TYPE_BUY_SKILLPOINT_COUNT,
        QUEST_TYPE_PASSLEVEL_COUNT,
        QUEST_TYPE_LADDER_COUNT,
        QUEST_TYPE_WARRIORROAD_COUNT,
        QUEST_TYPE_TREASUREBOX_COUNT,
        QUEST_TYPE_LADDER_LEADERBOARD_NO1,
        QUEST_TYPE_GET_GEMS,
        QUEST_TYPE_GET_COIN,
        QUEST_TYPE_GET_SKILLPOINT,
        QUEST_TYPE_LEVEL_COUNT,
        QUEST_TYPE_THREE_STAR_LEVEL,
        QUEST_TYPE_WARRIORROAD_WINNUMBER,
        QUEST_TYPE_SPECIAL_SKILL,
        QUEST_TYPE_TREASUREBOX_BRONZE,
        QUEST_TYPE_TREASUREBOX_SILVER,
        QUEST_TYPE_EQUIP_TIMES,
        QUEST_TYPE_EQUIP_SPECIALITEM,
        QUEST_TYPE_USESKILL_SPECIALLEVEL,
        QUEST_TYPE_EQUIP_LEVELUP,
        QUEST_TYPE_SKILL_LEVELUP,
        QUEST_TYPE_EQUIP_COUNT,
        QUEST_TYPE_PVP_TIMES,
        QUEST_TYPE_PVE_SWEEP,
        QUEST_TYPE_FINISH_DAILYQUEST,
        QUEST_TYPE_SPECIAL_LEVEL_HARD,
        QUEST_TYPE_PVP_GROUP
    }



    public void UpdateQuestData(string ret)
    {
        questdict = JsonReader.Deserialize<Dictionary<string, int>>(ret);
    }

    public void UpdateEventData(string ret)
    {
        eventdict = JsonReader.Deserialize<Dictionary<string, int>>(ret);
    }


    public void GetQuestDataFromServer(Action finishcallback)
    {
        ActionParamGetQuestData param = new ActionParamGetQuestData();

        NetClient.instance.Post<String>(param, delegate(int status, string ret)
        {
            // On failure finishcallback is not called, so a caller waiting on it gets no signal.
            if (status != 0)
            {
                return;
            }

            // A reply of two characters or fewer carries no entries; the current questdict is kept
            // and the callback still runs.
            if (ret.Length <= 2)
            {
                finishcallback();
                return;
            }

            questdict = JsonReader.Deserialize<Dictionary<string, int>>(ret);
            finishcallback();
        });
    }

    public void GetEventDataFromServer(Action finishcallback)
    {
        ActionParamGetEventData param = new ActionParamGetEventData();

        NetClient.instance.Post<String>(param, delegate(int status, string ret)
        {
            if (status != 0)
            {
                return;
            }

            // Same short-reply rule as the quest fetch: eventdict is kept and the callback still
            // runs.
            if (ret.Length <= 2)
            {
                finishcallback();
                return;
            }

            eventdict = JsonReader.Deserialize<Dictionary<string, int>>(ret);
            finishcallback();
        });
    }


    /// <summary>
    /// targettype is cast to QuestType; values with no matching case, including QUEST_TYPE_NONE and
    /// the GET_COIN or GET_SKILLPOINT types, fall to default and do nothing.
    /// </summary>
    public static void GoButtonLogic(int targettype, int targetnum, int targetitem)
    {
        Debug.Log((int)targettype);
        switch ((QuestAndEvent.QuestType)targettype)
        {
            case QuestType.QUEST_TYPE_SPECIAL_LEVEL:
            case QuestType.QUEST_TYPE_THREE_STAR_LEVEL:
            case QuestType.QUEST_TYPE_USESKILL_SPECIALLEVEL:
            case QuestType.QUEST_TYPE_SPECIAL_LEVEL_HARD:
                // Quests about one specific level jump to the level given by targetnum.
                MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.Level, targetnum);
                break;

            case QuestType.QUEST_TYPE_LEVEL_COUNT:
            case QuestType.QUEST_TYPE_PVE_SWEEP:
                // Count and sweep quests use targetitem as the level instead of targetnum.
                MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.Level, targetitem);
                break;

            case QuestType.QUEST_TYPE_WARRIORROAD_COUNT:
            case QuestType.QUEST_TYPE_WARRIORROAD_WINNUMBER:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.WarriorRoadPanel, false);                
                break;

            case QuestType.QUEST_TYPE_SKILL_NUM:
            case QuestType.QUEST_TYPE_SKILL_LEVELUP_NUM:
            case QuestType.QUEST_TYPE_SPECIAL_SKILL:
            case QuestType.QUEST_TYPE_SKILL_LEVELUP:
                {
                    // Skill quests open the skill panel on its Active slot view; the returned
                    // object must carry a SkillPanelHandler, or the next line throws.
                    GameObject ret = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.SkillPanel, true);
                    ret.GetComponent<SkillPanelHandler>().SetSlotType(SkillPanelHandler.SlotType.Active);
                }
                break;

            case QuestType.QUEST_TYPE_EQUIP_LEVELUP_NUM:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.SmithyPanel, true);
                break;

            case QuestType.QUEST_TYPE_EQUIP_LEVELUP:
                {
                    GameObject ret = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.SmithyPanel, true);
                    // targetitem is passed as a string so the smithy opens with that equipment
                    // selected for reinforcement.
                    ret.GetComponentInChildren<ReinforcementPanel>().SetCurrentEquipItem(targetitem.ToString());
                }
                break;

            case QuestType.QUEST_TYPE_SKILL_DECOMPOSE:
                {
                    GameObject ret = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.SkillPanel, true);
                    ret.GetComponent<SkillPanelHandler>().SetSlotType(SkillPanelHandler.SlotType.Decompose);
                }
                break;

            case QuestType.QUEST_TYPE_BUY_ENERGY_COUNT:
                {
                    // The main panel is activated first and the purchase popup is shown over it;
                    // for energy, the purchase flow starts right away.
                    MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
                    GameObject ret = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, true);
                    ret.GetComponent<PurchasePanel>().PurchaseEnergy();
                }
                break;

            case QuestType.QUEST_TYPE_BUY_COIN_COUNT:
                {
                    MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
                    // Coin and skill point quests only show their purchase panel, and the returned
                    // object is not used.
                    GameObject ret = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseCoinPanel, true);
                }
            break;

            case QuestType.QUEST_TYPE_BUY_SKILLPOINT_COUNT:
                {
                    MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
                    GameObject ret = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseSkillPointPanel, true);
                }
            break;

            case QuestType.QUEST_TYPE_CHARACTER_LEVEL:
            case QuestType.QUEST_TYPE_PASSLEVEL_COUNT:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectPanel, true);
                break;

            case QuestType.QUEST_TYPE_LADDER_COUNT:
            case QuestType.QUEST_TYPE_LADDER_LEADERBOARD_NO1:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LadderPanel, false);
                break;

            case QuestType.QUEST_TYPE_TREASUREBOX_COUNT:
            case QuestType.QUEST_TYPE_TREASUREBOX_BRONZE:
            case QuestType.QUEST_TYPE_TREASUREBOX_SILVER:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.ShopPanel, true);
                break;

            case QuestType.QUEST_TYPE_EQUIP_TIMES:
            case QuestType.QUEST_TYPE_EQUIP_SPECIALITEM:
            case QuestType.QUEST_TYPE_EQUIP_COUNT:
                {
                    GameObject ret = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.CharacterPanel, true);
                    // Equip quests open the character panel on the card at curcardindex in
                    // cardlist.
                    ret.GetComponentInChildren<CharacterListHandler>().SetCard(UserData.instance.cardlist[UserData.instance.curcardindex]);
                }
                break;

            case QuestType.QUEST_TYPE_FINISH_DAILYQUEST:
                {
                    GameObject ret = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MissionPanel, true);
                    // The daily-quest goal opens the mission panel on its Event list.
                    ret.GetComponent<MissionPanel>().SetMissionType(MissionPanel.ItemType.Event);
                }
                break;

            case QuestType.QUEST_TYPE_GET_GEMS:
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PayPanel, true);
                break;

            case QuestType.QUEST_TYPE_PVP_TIMES:
            case QuestType.QUEST_TYPE_PVP_GROUP:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPHallPanel, false);
                break;

            default:
                break;
        }

    }
    /// <summary>
    /// Starts from target = targetnum and current = 0, and each case rewrites these. Types not
    /// listed use num as progress against targetnum; for example, num 4 and targetnum 10 give 4 of
    /// 10.
    /// </summary>
    public static void GetQuestValue(int targettype, int targetnum, int num, out int targetvalue, out int curvalue)
    {
        targetvalue = targetnum;
        curvalue = 0;

        switch ((QuestAndEvent.QuestType)targettype)
        {
            case QuestType.QUEST_TYPE_NONE:
                // NONE reports 1 of 1, so it always shows as complete.
                curvalue = 1;
                targetvalue = 1;
                break;

            case QuestType.QUEST_TYPE_SPECIAL_LEVEL:
            case QuestType.QUEST_TYPE_SPECIAL_LEVEL_HARD:
                targetvalue = 1;
                // Special level quests become a 0-or-1 flag that is set when the progress array
                // for targetnum has an entry at the level's index; for example, index 2 needs a
                // length of at least 3.
                int[] levelarray = UserData.instance.GetLevelProgress(targetnum);
                int index = UserData.instance.GetLevelIndex(targetnum);
                if (levelarray != null && levelarray.Length > index)
                {
                    curvalue = 1;
                }
                break;

            case QuestType.QUEST_TYPE_THREE_STAR_LEVEL:
                {
                    targetvalue = 1;
                    int[] curlevelarray = UserData.instance.GetLevelProgress(targetnum);
                    int curlevelindex = UserData.instance.GetLevelIndex(targetnum);
                    if (curlevelarray != null && curlevelarray.Length > curlevelindex)
                    {
                        if (curlevelarray != null && curlevelarray.Length > curlevelindex)
                        {
                            // Three-star quests also need the stored value at that index to equal
                            // 3.
                            if (curlevelarray[curlevelindex] == 3)
                            {
                            curvalue = 1;
                        }
                    }
                }
                }
                break;

            case QuestType.QUEST_TYPE_CHARACTER_LEVEL:
                {
                    // Target stays targetnum, so progress shows the player level against it.
                    curvalue = UserData.instance.level;
                }
                break;

            case QuestType.QUEST_TYPE_PVP_GROUP:
                {
                    curvalue = UserData.instance.pvpgroup;
                }
                break;

            case QuestType.QUEST_TYPE_SPECIAL_SKILL:
                {
                    // Done once skill targetnum has an active id, where -1 means it has none.
                    if (UserData.instance.skill.GetActiveIdBySkillId(targetnum) != -1)
                    {
                        curvalue = 1;
		            }
		            else
		            {
                        curvalue = 0;
                    }

                    targetvalue = 1;
                }
                break;

            case QuestType.QUEST_TYPE_EQUIP_SPECIALITEM:
            case QuestType.QUEST_TYPE_USESKILL_SPECIALLEVEL:
                {
                    // These compare the caller's num with targetnum and report 1 only on an exact
                    // match.
                    if (num == targetnum)
                    {
                        curvalue = 1;
                    }
                    else
                    {
                        curvalue = 0;
                    }
                    targetvalue = 1;
                }
                break;

            default:
                targetvalue = targetnum;
                curvalue = num;
                break;
        }
    }

    /// <summary>
    /// Only strictly positive fields overwrite UserData, so a 0 or negative field leaves the stored
    /// value untouched. Level goes through UpdateData instead of direct assignment.
    /// </summary>
    public void RefreshUserData(PELVELIAUserBlob ret)
    {
        UserData data = UserData.instance;
        if (ret.energy > 0)
        {
            data.energy = ret.energy;
        }

        if (ret.coin > 0)
        {
            data.coin = ret.coin;
        }

        if (ret.gem > 0)
        {
            data.gem = ret.gem;
        }

        if (ret.skillpoint > 0)
        {
            data.skillpoint = ret.skillpoint;
        }

        if (ret.exp > 0)
        {
            data.exp = ret.exp;
        }

        if (ret.reputation > 0)
        {
            data.reputation = ret.reputation;
        }

        if (ret.warriorcoin > 0)
        {
            data.warriorcoin = ret.warriorcoin;
        }

        if (ret.level > 0)
        {
            data.UpdateData(UserData.UpdateType.Level, ret.level ,true);
        }

        // Inventory is applied only when the string is longer than two characters, so a
        // two-character reply is skipped.
        if (ret.inventory != null && ret.inventory.Length > 2)
        {
            data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
        }

        // Notice type is written every time, even when it is 0.
        data.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
    }
}
