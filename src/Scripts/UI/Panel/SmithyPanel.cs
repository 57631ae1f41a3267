/*
 * Runs the smithy screen's tabs and close handling. OnEnable turns on the first child toggle and
 * locks the group so one tab stays selected. OnDisable unlocks the toggles, clears them and resets
 * the slot to Reinforcement. OnSlotSelected reads the slot from the name of UIToggle.current.
 * Escape, back and the close button return to the main panel unless FTUE is running.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class SmithyPanel : MonoBehaviour
{
    enum SlotType 
    {
        Reinforcement = 1,
        Recycle = 2,
        Composite = 3,
    }

    private SlotType curSlot = SlotType.Reinforcement;
    /// <summary>
    /// Index 0 is the first toggle that GetComponentsInChildren returns, and OnEnable turns that
    /// one on.
    /// </summary>
    private UIToggle[] togglelist;
    private GameObject upgradeWindow;

    void Awake()
    {
        upgradeWindow = GameObjectVisitor.FindChild(gameObject, "UpgradeWindow");
        togglelist = gameObject.GetComponentsInChildren<UIToggle>();
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CloseButton")).onClick = OnClickCloseButton;
    }

    public void OnEnable()
    {
        togglelist[0].value = true;
        foreach (UIToggle toggle in togglelist)
        {
            toggle.optionCanBeNone = false;
        }
        UpdateIndicator();
    }


    public void UpdateIndicator()
    {
        var indicatorType = UserData.instance.udataindicator.indicator;
        GameObjectVisitor.FindChild(gameObject, "indicator").SetActive(
            (indicatorType & UserDataIndicator.IndicatorType.EquipExchange) != 0);
    }

    public void OnDisable()
    {
        curSlot = SlotType.Reinforcement;
        foreach (UIToggle toggle in togglelist)
        {
            toggle.optionCanBeNone = true;
            toggle.value = false;
        }
    }

    public void OnSlotSelected()
    {
        // Reacts only to a toggle being turned on, not to the one being turned off.
        if (UIToggle.current.value)
        {
            // Everything after the first three characters of the name is the slot number; a name
            // such as Tab3 gives 3, which is Composite.
            int slotNumber = int.Parse(UIToggle.current.name.Substring(3));
            curSlot = (SlotType)slotNumber;

            if (curSlot == SlotType.Reinforcement)
            {
                List<int> equipItemInfos = UserData.instance.equipment.items;
                // The upgrade window is shown only when the player has at least one equipment
                // item.
                if (equipItemInfos.Count == 0)
                {
                    upgradeWindow.SetActive(false);
                }
                else
                {
                    upgradeWindow.SetActive(true);
                }
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
        {
            if (UserData.instance.IsInFTUE())
            {
                return;
            }
            OnClickCloseButton(null);
        }
    }

    private void OnClickCloseButton(GameObject button)
    {
        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
        UIAudioManagement.Instance.PlayFX_close();
    }

}
