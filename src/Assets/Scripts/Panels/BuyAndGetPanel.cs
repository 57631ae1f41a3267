/*
 * A purchase prompt. ShowPay picks a price from the ISP config by pay type and shows only the
 * child named after that type. It then writes the price into the Cost label, stores the callback
 * and opens the panel through MainUIManager. The buy button closes the panel and then runs the
 * stored callback. The close button, Escape or the remote back key close it without calling the
 * callback.
 */
using UnityEngine;

public class BuyAndGetPanel : MonoBehaviour
{
    public enum PayType
    {
        PayToOpenTreasure,
        FirstPay,
        PayLevelTime,
    }

    /// <summary>
    /// Replaced on each ShowPay call and kept after the panel closes.
    /// </summary>
    System.Action callback;

    void Awake()
    {
        // The buttons are found by child name, so the prefab needs children named BuyButton and
        // CloseBtn.
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "BuyButton")).onClick = OnClickBuy;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CloseBtn")).onClick = OnClickClose;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
        {
            OnClickClose(null);
        }
    }

    public void ShowPay(PayType type, System.Action cb)
    {
        JSCISPConfig ispconfig = ReadFileTool.AddressToClass<JSCISPConfig>("Data/ISPConfig");
        // FirstPay uses firstpay and PayLevelTime uses payleveltime; any other type,
        // PayToOpenTreasure included, falls back to payopentreasure.
        float cost = type == PayType.FirstPay ? ispconfig.firstpay : type == PayType.PayLevelTime ? ispconfig.payleveltime : ispconfig.payopentreasure;
        // Needs one child per PayType named exactly like the enum value; the loop leaves only the
        // requested one active.
        foreach (PayType t in System.Enum.GetValues(typeof(PayType)))
        {
            GameObjectVisitor.FindChild(gameObject, t.ToString()).SetActive(t == type);
        }
        // The float prints in its shortest form, so a cost of 6 shows as 6, not 6.00.
        GameObjectVisitor.FindChild(gameObject, "Cost").GetComponent<UILabel>().text = cost.ToString();
        callback = cb;
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.BuyAndGetPanel, true);
    }

    public void ShowPayToOpenTreasure(System.Action cb)
    {
        ShowPay(PayType.PayToOpenTreasure, cb);
    }

    void OnClickBuy(GameObject go)
    {
        // The panel hides before the callback runs, so if the callback calls ShowPay again, the
        // panel stays open.
        OnClickClose(null);
        callback();
    }

    void OnClickClose(GameObject go)
    {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.BuyAndGetPanel, false);
    }
}
