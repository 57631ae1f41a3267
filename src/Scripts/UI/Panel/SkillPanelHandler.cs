/*
 * Hosts the skill screen's tab bar and its close handling, and stores itself in a static instance
 * that other panels read. A requested tab is kept in slottype. When the panel is shown, OnEnable
 * turns that tab on and locks the toggles so one stays selected. OnDisable clears the toggles and
 * resets the choice to Active. Escape, the back key and the close button all return to the main
 * panel, except while FTUE is running.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillPanelHandler : MonoBehaviour {

	public GameObject skillEffectPanel;

	public enum SlotType
	{
		Active,
		Passive,
		Decompose,
	}
	
	public static SkillPanelHandler instance;

	/// <summary>
	/// Awake registers only the Active and Decompose toggles, so the loops over this dictionary
	/// touch just those two.
	/// </summary>
	private Dictionary<SlotType, UIToggle> toggledict = new Dictionary<SlotType, UIToggle>();

	private SlotType slottype;

	public SkillPanelHandler()
	{
	}

	void Awake()
	{
		instance = this;
		skillEffectPanel = GameObjectVisitor.FindChild(gameObject, "SkillEffectPanel");
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "SPCloseBtn"))
			.onClick = onSPCloseClicked;
		toggledict.Add(SlotType.Active, GameObjectVisitor.FindChild(gameObject, "TabActive").GetComponent<UIToggle>());
		toggledict.Add(SlotType.Decompose, GameObjectVisitor.FindChild(gameObject, "TabDecompose").GetComponent<UIToggle>());
		UIHelper.LoadTextureFromBytes("Images/UIImage/skilleffectbg", GameObjectVisitor.FindChild(skillEffectPanel, "SEPShallow"));
	}

	void OnEnable()
	{
		skillEffectPanel.SetActive(false);
		// The child name is built from the enum value, so Active looks up "TabActive".
		GameObjectVisitor.FindChild(gameObject, "Tab" + slottype.ToString()).GetComponent<UIToggle>().value = true;
		foreach (UIToggle toggle in toggledict.Values)
		{
			toggle.optionCanBeNone = false;
		}

		UpdateIndicator();
		SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "TabActive").transform.position);
	}

	void OnDisable()
	{
		foreach (UIToggle toggle in toggledict.Values)
		{
			toggle.optionCanBeNone = true;
			toggle.value = false;
		}
		// The next opening starts on Active unless SetSlotType is called before it.
		slottype = SlotType.Active;
	}

	public void SetSlotType(SlotType type)
	{
		slottype = type;
		// While the panel is hidden, only the value is stored, and OnEnable applies it later.
		if (!gameObject.activeSelf)
		{
			return;
		}
		foreach (KeyValuePair<SlotType, UIToggle> kvp in toggledict)
		{
			if (kvp.Key == type)
			{
				kvp.Value.value = true;
			}
			else
			{
				kvp.Value.value = false;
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
            onSPCloseClicked(null);
        }
	}

	public void UpdateIndicator()
	{
		var indicatorType = UserData.instance.udataindicator.indicator;
		// The marker shows only when the InitiveSkill bit is set in the indicator flags.
		GameObjectVisitor.FindChild(gameObject, "indicator_initive").SetActive(
			((indicatorType & UserDataIndicator.IndicatorType.InitiveSkill) != 0));
	}
	
	void onSPCloseClicked(GameObject go)
	{
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
	}
}
