/*
 * Lazily created singleton that sends skill requests through NetClient.Post: fragment composition,
 * using a skill book, upgrading and decomposing. Each request shows the busy indicator before
 * posting and hides it first thing in the reply callback. On status 0, each method copies the
 * relevant fields of the returned PELVELIAUserBlob into UserData and calls finishcallback. On any
 * other status it returns right after hiding the indicator, so UserData is left unchanged and
 * finishcallback is never called.
 */
using System.Collections.Generic;

public class SkillManager
{
    private static SkillManager _inst;

    public SkillManager()
    {}

    public static SkillManager instance
    {
        get
        {
            // The instance is built on first access, and init runs only that once.
            if (_inst == null)
            {
                _inst = new SkillManager();
                _inst.init();
            }
            return _inst;
        }
    }

    private void init()
    {

    }

    // 碎片合成
    public void GetSkillFromFragment(int target, System.Action finishcallback)
    {
        MainUIManager.instance.ShowIndicatorPanel(true);

        ActionParamSkillComposite param = new ActionParamSkillComposite();
        param.target = target;

        NetClient.instance.Post<PELVELIAUserBlob>(param, (status, ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                // On a nonzero status the method returns early, so callers must not rely on
                // finishcallback running.
                if (status != 0)
                {
                    return;
                }
      
                UserData userdata = UserData.instance;
                userdata.UpdateData(UserData.UpdateType.SkillList, ret.skilllist);
                userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);

                // Quest and notice data are applied only when the reply's noticetype is nonzero.
                if (ret.noticetype != 0)
                {
                    userdata.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                    userdata.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
                }
                finishcallback();
            });
    }

    public void GetSkillFromSkillBook(int target, System.Action finishcallback)
    {
        MainUIManager.instance.ShowIndicatorPanel(true);

        ActionParamUseItem param = new ActionParamUseItem();
        // The skill book is sent by its item id as a decimal string.
        param.itemid = target.ToString();

        NetClient.instance.Post<PELVELIAUserBlob>(param, (status, ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0)
                {
                    return;
                }

                UserData userdata = UserData.instance;
                userdata.UpdateData(UserData.UpdateType.SkillList, ret.skilllist);
                userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                if (ret.noticetype != 0)
                {
                    userdata.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                    userdata.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
                }
                finishcallback();
            });
    }

    public void UpGrade(int origin, int target, System.Action finishcallback)
    {
        MainUIManager.instance.ShowIndicatorPanel(true);

        ActionParamSkillUpgrade param = new ActionParamSkillUpgrade();
        param.origin = origin;
        param.target = target;

        NetClient.instance.Post<PELVELIAUserBlob>(param, (status, ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0)
                {
                    return;
                }
      
                UserData userdata = UserData.instance;
                userdata.UpdateData(UserData.UpdateType.SkillList, ret.skilllist);
                userdata.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, true);
                userdata.UpdateData(UserData.UpdateType.RunerData, ret.runnerdata, true);
                // Here finishcallback runs before the quest and notice updates, unlike the two
                // methods above. At that point the callback still sees the old notice state.
                finishcallback();
                if (ret.noticetype != 0)
                {
                    userdata.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                    userdata.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
                }
            });
    }

    public void DecomposeAll(Dictionary<string, int> itemlist, System.Action finishcallback)
    {
        // An empty list returns before the indicator is shown or any request is made, and
        // finishcallback is not called.
        if (itemlist.Count == 0)
            return ;

        ActionParamSkillDecomposite param = new ActionParamSkillDecomposite();
        param.itemlist = itemlist;
        MainUIManager.instance.ShowIndicatorPanel(true);
        NetClient.instance.Post<PELVELIAUserBlob>(param, (status, ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0)
                {
                    return;
                }

                UserData userdata = UserData.instance;
                // The gain is computed before the SoulStone update overwrites the stored total.
                // For example, a stored 120 and a returned 150 give 30. Swapping the two lines
                // would always yield 0.
                int lastsoulstone = ret.soulstone - UserData.instance.soulstone;
                userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                userdata.UpdateData(UserData.UpdateType.SoulStone, ret.soulstone, true);
                finishcallback();
                // The reward panel is shown after finishcallback, with the soul-stone gain as its
                // amount.
                MainUIManager.instance.ShowItemRewardPanel(new string[] { "soulstone", lastsoulstone.ToString() });
            });
    }

    public void Decompose(int target, int count, System.Action finishcallback)
    {
        ActionParamSkillDecomposite param = new ActionParamSkillDecomposite();
        // Sends a single entry keyed by the target's decimal string. There is no empty check here,
        // unlike in DecomposeAll.
        param.itemlist.Add(target.ToString(), count);
        MainUIManager.instance.ShowIndicatorPanel(true);
        NetClient.instance.Post<PELVELIAUserBlob>(param, (status, ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0)
                {
                    return;
                }

                UserData userdata = UserData.instance;
                int lastsoulstone = ret.soulstone - UserData.instance.soulstone;
                userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                userdata.UpdateData(UserData.UpdateType.SoulStone, ret.soulstone, true);
                finishcallback();
                MainUIManager.instance.ShowItemRewardPanel(new string[] { "soulstone", lastsoulstone.ToString() });
            });
    }
}
