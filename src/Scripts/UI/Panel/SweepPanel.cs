/*
 * Shows the results of a sweep as a list of rows that appear one at a time. UpdateContent rebuilds
 * the grid with one hidden row per result, filled with coin, experience, skill point and item
 * rewards. It then starts a repeating PlayAnimation that reveals and tweens the next row every 0.8
 * seconds until all rows are shown. aniindex is the cursor the two methods share.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class SweepPanel : BasePanel
{
    private UIGrid sweepgrid;

    /// <summary>
    /// Index of the next row that PlayAnimation reveals.
    /// </summary>
    public int aniindex = 0;
    
    void Start()
    {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CloseButton")).onClick = OnclickCloseButton; 
    }

    void Update()
    {
    }

    private void OnclickCloseButton(GameObject button) 
    {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.SweepPanel, false);
    }

    public void UpdateContent(List<JSCPVEResult> pveresultlist)
    {
        GameObject gridgo = GameObjectVisitor.FindChild(gameObject, "Grid");
        sweepgrid = gridgo.GetComponent<UIGrid>();
        GameObjectVisitor.RemoveAllChildren(gridgo);
        // i starts at 1, so row names and the shown count begin at 1, while results are read at i
        // - 1.
        for (int i = 1; i <= pveresultlist.Count; i++)
        {
            JSCPVEResult pveresult = pveresultlist[i - 1];
            GameObject sweepitem = (GameObject)GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/SweepContentItem"));
            sweepitem.name = "sweepgrid" + i.ToString();
            // The labels first get names with the index appended, and are then found by those
            // names to set their text.
            GameObjectVisitor.FindChild(sweepitem, "SweepTimesLabel").GetComponent<UILabel>().name = "sweeptimeslabel" + i.ToString();
            GameObjectVisitor.FindChild(sweepitem, "SweepExpValue").GetComponent<UILabel>().name = "sweepexpvalue" + i.ToString();
            GameObjectVisitor.FindChild(sweepitem, "SweepSkillValue").GetComponent<UILabel>().name = "sweepskillvalue" + i.ToString();
            GameObjectVisitor.FindChild(sweepitem, "SweepCoinValue").GetComponent<UILabel>().name = "sweepcoinvalue" + i.ToString();

            GameObjectVisitor.FindChild(sweepitem, "sweeptimeslabel" + i.ToString()).GetComponent<UILabel>().text = i.ToString();
            GameObjectVisitor.FindChild(sweepitem, "sweepcoinvalue" + i.ToString()).GetComponent<UILabel>().text = "X " + pveresult.coin;
            GameObjectVisitor.FindChild(sweepitem, "sweepexpvalue" + i.ToString()).GetComponent<UILabel>().text = "X " + pveresult.exp;
            GameObjectVisitor.FindChild(sweepitem, "sweepskillvalue" + i.ToString()).GetComponent<UILabel>().text = "X " + pveresult.skillpoint;
            int j = 1;
            // j is the next free item slot, and it ends one past the last filled slot.
            if (pveresult.itemlist != null)
            {
                foreach (KeyValuePair<string, int> kvp in pveresult.itemlist)
                {
                    GameObject iconItem = GameObjectVisitor.FindChild(sweepitem, "IconItem" + j);
                    iconItem.SetActive(true);
                    PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByInventoryKey(kvp.Key);
                    GameObject icon = GameObjectVisitor.FindChild(iconItem, "Icon");
                    UIHelper.AddIconPrefab(icon, true);
                    UIHelper.UpdateIconPrefab(icon, itemConfig.icon,
                                              itemConfig.IsFragment(), itemConfig.IsSkillTicket(), itemConfig.quality);
                    GameObjectVisitor.FindChild(iconItem, "Number").GetComponent<UILabel>().text = "X" + kvp.Value.ToString();
                    GameObject label = iconItem.transform.GetChild(1).gameObject;
                    label.SetActive(true);
                    j++;
                }

            }
            sweepgrid.AddChild(sweepitem.transform);
            sweepitem.transform.localScale = Vector3.one;

            // Hides the rest of the slots up to slot 3; for example, two items leave j at 3 and
            // hide IconItem3, and no items hide all three.
            for (int k = j; k <= 3; k++)
            {
                GameObject iconItem = GameObjectVisitor.FindChild(sweepitem, "IconItem" + k);
                iconItem.SetActive(false);
            }
            // Each row stays hidden until PlayAnimation reveals it.
            sweepitem.SetActive(false);
        }
        Transform panel = sweepgrid.transform.parent;
        // Resets clipping and position so the list starts at the top.
        panel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        panel.gameObject.transform.localPosition = new Vector3(0, -44, 0);
        InvokeRepeating("PlayAnimation", 0.5f, 0.8f);
        // Set after InvokeRepeating but still before the first call, which comes 0.5 seconds
        // later.
        aniindex = 0;
    }

    private void PlayAnimation()
    {
        GameObject child = sweepgrid.GetChild(aniindex).gameObject;
        child.SetActive(true);
        TweenAlpha taa = child.GetComponent<TweenAlpha>();
        taa.ResetToBeginning();
        taa.PlayForward();
        TweenPosition tps = child.GetComponent<TweenPosition>();
        // Each row slides up 100 units and ends at y = 200 - 230 * index; for example, row 0 moves
        // from 100 to 200 and row 1 from -130 to -30.
        tps.from = new Vector3(0, 100 - 230 * aniindex, 0);
        tps.to = new Vector3(0, 200 - 230 * aniindex, 0);
        tps.ResetToBeginning();
        tps.PlayForward();
        // From the fourth row on, the scroll view moves up 235 each time to bring the new row into
        // view.
        if (aniindex > 2)
        {
            sweepgrid.transform.parent.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, 235, 0));
        }
        aniindex++;
        // Stops the timer once every row in the grid has been revealed.
        if (aniindex == sweepgrid.GetChildList().size)
        {
            CancelInvoke();
        }
    }
}
