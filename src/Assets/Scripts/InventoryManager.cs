/*
 * Sends sell and use requests for inventory items and applies the server's reply to UserData. Both
 * calls post an ActionParam carrying the item key and count. They return early on a non-zero
 * status without calling successcallback, and refresh inventory on success. DoUse also shows the
 * indicator panel during the request and updates the resource the item grants, chosen by the
 * item's config type; DoSale updates coin.
 */
using System;
using JsonFx;

public class InventoryManager
{
    private static InventoryManager _inst;

    public InventoryManager()
    {

    }

    /// <summary>
    /// Lazily created singleton; init is currently empty, so construction has no side effects.
    /// </summary>
    public static InventoryManager instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new InventoryManager();
                _inst.init();
            }
            return _inst;
        }
    }

    void init()
    {

    }

    /// <summary>
    /// No indicator panel is shown here, unlike in DoUse.
    /// </summary>
    public void DoSale(string key, int count, Action successcallback)
    {
        ActionParamSellItem param = new ActionParamSellItem();
        param.itemid = key;
        param.count = count;

        NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret)
        {
            if (status != 0)
            {
                return;
            }

            UserData data = UserData.instance;

            data.UpdateData(UserData.UpdateType.Coin, ret.coin, true);
            data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);

            successcallback();
        });
    }

    public void DoUse(string key, int count, Action successcallback)
    {
        ActionParamUseItem param = new ActionParamUseItem();
        param.itemid = key;
        param.count = count;

        MainUIManager.instance.ShowIndicatorPanel(true);

        NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret)
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (status != 0)
            {
                return;
            }

            UserData data = UserData.instance;

            // The key captured from the call decides which reply field is applied; for example, an
            // EnergyPack updates only energy before the shared inventory refresh.
            PELVELIAItemConfig cfg = ConfigManager.instance.GetItemConfigByInventoryKey(key);

            switch (cfg.type)
            {
                case PELVELIAItemConfig.Type.EnergyPack:
                    data.UpdateData(UserData.UpdateType.Energy, ret.energy, true);
                    break;
                case PELVELIAItemConfig.Type.CoinPack:
                    data.UpdateData(UserData.UpdateType.Coin, ret.coin, true);
                    break;
                case PELVELIAItemConfig.Type.GemPack:
                    data.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
                    break;
                // GiftPack and unlisted types rely on the inventory refresh after the switch
                // alone.
                case PELVELIAItemConfig.Type.GiftPack:
                    break;
                case PELVELIAItemConfig.Type.Skill:
                    data.UpdateData(UserData.UpdateType.SkillList, ret.skilllist);
		            break;
                case PELVELIAItemConfig.Type.SkillPointPack:
                    data.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, true);
                    break;
                case PELVELIAItemConfig.Type.SkillFragment:
                    // SkillFragment refreshes inventory here and again after the switch.
                    data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                    break;
		        default:
                    
			        break;
            }
            // Runs for every item type once the switch has applied any type-specific field.
            data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);

            successcallback();
        });
    }
}
