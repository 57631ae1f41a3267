/*
 * Shows the top resource bar: coin, gem, energy over maxenergy, and skill points read from
 * UserData.instance. Each top button opens the matching purchase overlay through MainUIManager.
 * The labels are refreshed whenever the panel is enabled and on each "OnUpdateUserData"
 * notification. MainUIManager.UpdateData also reaches UpdateData through the BasePanel override.
 */
using UnityEngine;

public class MenuPanel : BasePanel
{
    
	// Use this for initialization
	protected  void Start ()
    {
        // All four buttons share OnClickTop, which branches on the clicked child's GameObject
        // name, so renaming a child breaks its branch.
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "EnergyBtn")).onClick = OnClickTop;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CoinBtn")).onClick = OnClickTop;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "SkillPointBtn")).onClick = OnClickTop;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "GemBtn")).onClick = OnClickTop;
	}

    void OnEnable()
    {
        // Refreshes on enable so the labels are current after the panel was hidden, when
        // notifications were not being received.
        NotificationCenter.AddObserver(this, "OnUpdateUserData");
        UpdateData();
    }

    void OnDisable()
    {
        if (NotificationCenter.IsDestroy() == false)
            NotificationCenter.RemoveObserver(this, "OnUpdateUserData");
    }

    void OnUpdateUserData()
    {
        UpdateData();
    }

    /// <summary>
    /// Any other button name does nothing. The energy branch shows PurchasePanel first, then asks
    /// it to set up an energy purchase.
    /// </summary>
    public void OnClickTop(GameObject button)
    {
        if (button.name == "CoinBtn")
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseCoinPanel, true);
        }
        else if (button.name == "EnergyBtn")
        {
            GameObject go = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, true);
            go.GetComponent<PurchasePanel>().PurchaseEnergy();
        }
        else if (button.name == "SkillPointBtn")
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchaseSkillPointPanel, true);
        }
        else if (button.name == "GemBtn")
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PayPanel, true);
        }
    }

    public override void UpdateData()
    {
        UserData data = UserData.instance;
        GameObjectVisitor.FindChild(gameObject, "Main_Str_coin").GetComponent<UILabel>().text = data.coin.ToString();
        GameObjectVisitor.FindChild(gameObject, "Main_Str_gem").GetComponent<UILabel>().text = data.gem.ToString();
        // Energy is shown as current/max, for example 30 and 60 become "30/60".
        GameObjectVisitor.FindChild(gameObject, "Main_Str_energy").GetComponent<UILabel>().text = data.energy.ToString() + "/" + data.maxenergy.ToString();
        GameObjectVisitor.FindChild(gameObject, "Main_Str_skillpoint").GetComponent<UILabel>().text = data.skillpoint.ToString();
    }
}
