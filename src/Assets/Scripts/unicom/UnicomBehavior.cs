/*
 * Starts SMS payments on Android and reports their outcome back to game code. Start fills two
 * static tables keyed by PaySMSType. Each Pay overload picks a table entry, builds an order
 * number, passes product and player data to the current Android activity's pay method, and keeps
 * the item id, the amount and the caller's callback in static fields. smspaySuccess and smspayFail
 * later forward "0" or "-1" to whichever callback the most recent Pay stored. Because all of this
 * state is static, Pay relies on the tables having been filled by an earlier Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnicomBehavior : MonoBehaviour {
    public enum PaySMSType
    {
        SaleGiftPack,   //促销礼包，6元
        ResourceGiftPack,   //资源礼包，6元
        SkillGiftPack,  //技能礼包，18元
        CharacterGiftPack,  //角色礼包，30元
        OpenTreasureBox,    //开启宝箱，30元。限时并减：夺宝的30元计费点
        LevelTime,  //每日通关，10元
        Revive, //复活，2元
        FirstPayEveryday,   //日首充6元
        BuyGem11,   //充值1元
        BuyGem66,   //充值6元
        BuyGem144,  //充值12元
        BuyGem216,  //充值18元
        BuyGem450,  //充值30元
    }
    /// <summary>
    /// Gates only the enum-based Pay overload; the amount-based overload does not check it.
    /// </summary>
    public static bool bCMCCVersion = true;
    /// <summary>
    /// Holds eleven entries, because OpenTreasureBox and LevelTime appear only in shangPingXinXi,
    /// which has all thirteen. Both Pay overloads read shangPingXinXi, not this table.
    /// </summary>
    public static Dictionary<PaySMSType, string> paySMSDict = new Dictionary<PaySMSType, string>();
    /// <summary>
    /// Each list is product code, display name and price text, in that order. Pay sends the code
    /// from its 33rd character on, the name and the price text, and parses the price text as the
    /// amount.
    /// </summary>
    public static Dictionary<PaySMSType, List<string>> shangPingXinXi = new Dictionary<PaySMSType, List<string>>();
    public class ShangPingXinXi
    {
        public string id;
        public string name;
        public string jinE;
        public string shangPingName;
        public string miaoShu;
    }
    

	/// <summary>
	/// Filled only when paySMSDict is empty because the tables are static and shared. Without the
	/// check, a second UnicomBehavior running Start would call Dictionary.Add with existing keys,
	/// which throws. shangPingXinXi has no check of its own and relies on this one.
	/// </summary>
	void Start () {
	    //测试数据
        //bs_03_12
        if (paySMSDict.Count == 0)
        {
            //bs_03_12
            paySMSDict.Add(PaySMSType.SaleGiftPack, "90810000536320150805110717911800001");
            shangPingXinXi.Add(PaySMSType.SaleGiftPack, new List<string>(new string[] { "90810000536320150805110717911800001", "特惠大礼包", "6.00" }));
            paySMSDict.Add(PaySMSType.ResourceGiftPack, "90810000536320150805110717911800002");
            shangPingXinXi.Add(PaySMSType.ResourceGiftPack, new List<string>(new string[] { "90810000536320150805110717911800002", "资源礼包", "6.00" }));

            //bs_03_13
            paySMSDict.Add(PaySMSType.SkillGiftPack, "90810000536320150805110717911800003");
            shangPingXinXi.Add(PaySMSType.SkillGiftPack, new List<string>(new string[] { "90810000536320150805110717911800003", "技能礼包", "18.00" }));
            paySMSDict.Add(PaySMSType.CharacterGiftPack, "90810000536320150805110717911800004");
            shangPingXinXi.Add(PaySMSType.CharacterGiftPack, new List<string>(new string[] { "90810000536320150805110717911800004", "角色礼包", "30.00" }));

            //bs_03_14
            shangPingXinXi.Add(PaySMSType.OpenTreasureBox, new List<string>(new string[] { "90810000536320150805110717911800005", "奇迹宝箱", "30.00" }));
            shangPingXinXi.Add(PaySMSType.LevelTime, new List<string>(new string[] { "90810000536320150805110717911800006", "通关次数", "10.00" }));

		    //UP_02
		    paySMSDict.Add(PaySMSType.Revive, "90810000536320150805110717911800007");
            shangPingXinXi.Add(PaySMSType.Revive, new List<string>(new string[] { "90810000536320150805110717911800007", "复活", "2.00" }));
		    paySMSDict.Add(PaySMSType.FirstPayEveryday, "90810000536320150805110717911800008");
            shangPingXinXi.Add(PaySMSType.FirstPayEveryday, new List<string>(new string[] { "90810000536320150805110717911800008", "每日首冲", "6.00" }));
            
            paySMSDict.Add(PaySMSType.BuyGem11, "90810000536320150805110717911800009");
            shangPingXinXi.Add(PaySMSType.BuyGem11, new List<string>(new string[] { "90810000536320150805110717911800009", "买10送1", "1.00" }));
            paySMSDict.Add(PaySMSType.BuyGem66, "90810000536320150805110717911800010");
            shangPingXinXi.Add(PaySMSType.BuyGem66, new List<string>(new string[] { "90810000536320150805110717911800010", "买60送1", "6.00" }));
            paySMSDict.Add(PaySMSType.BuyGem144, "90810000536320150805110717911800011");
            shangPingXinXi.Add(PaySMSType.BuyGem144, new List<string>(new string[] { "90810000536320150805110717911800011", "买120送24", "12.00" }));
            paySMSDict.Add(PaySMSType.BuyGem216, "90810000536320150805110717911800012");
            shangPingXinXi.Add(PaySMSType.BuyGem216, new List<string>(new string[] { "90810000536320150805110717911800012", "买180送36", "18.00" }));
            paySMSDict.Add(PaySMSType.BuyGem450, "90810000536320150805110717911800013");
            shangPingXinXi.Add(PaySMSType.BuyGem450, new List<string>(new string[] { "90810000536320150805110717911800013", "买300送150", "30.00" }));
        }
	}

    /// <summary>
    /// Set by Pay and read by smspaySuccess for reporting. Only a success clears them.
    /// </summary>
    private static string iapID = string.Empty;
    private static float currenCyAmount;


    // Update is called once per frame
    void Update()
    {

    }

    //新的SDK付费接口回调
    void smspaySuccess(string ret)
    {
        Debug.Log("[Unity] Pay Success!\n" + ret);
        callback("0");
        // Reports the stored item id and amount through DCVirtualCurrency, then resets both, so a
        // repeated success without a new Pay would report an empty id and zero.
        DCVirtualCurrency.paymentSuccess(string.Empty, iapID, currenCyAmount, "CNY", "支付SDK");
        iapID = string.Empty;
        currenCyAmount = 0;
    }

    void smspayFail(string msg)
    {
        Debug.Log("[Unity] PayFail!: " + msg);
        // Leaves iapID and currenCyAmount unchanged; the next Pay overwrites them.
        callback("-1");
    }
    static Action<string> callback;
    /// <summary>
    /// Does nothing when not on Android or when bCMCCVersion is false. In that case cb is never
    /// stored, so it is never called.
    /// </summary>
    public static void Pay(PaySMSType paysmstype, Action<string> cb)
    {
        UserData data = UserData.instance;
        if (Application.platform == RuntimePlatform.Android && bCMCCVersion)
        {
            Debug.Log("UnityPayunity 支付调用1");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // The concatenation runs left to right on a string, so the enum prints its name and 1
            // is appended as text. For Revive this gives coreID, then "_Revive1_", then a number
            // from 0 to 99999, then the 32 hex digits of a new GUID with its hyphens removed.
            string orderno = UserData.instance.coreID + "_" + paysmstype + 1 + "_" + UnityEngine.Random.Range(0, 100000).ToString() + System.Guid.NewGuid().ToString().Replace("-", string.Empty);
            // Substring(32) drops the first 32 characters of the code, which leaves the last three
            // for the 35-character codes in the table. The remaining arguments are the display
            // name, price text, order number, the player's gem count, VIP level, level, coreID and
            // nickname, and a fixed region string.
            jo.Call("pay", shangPingXinXi[paysmstype][0].Substring(32), shangPingXinXi[paysmstype][1], shangPingXinXi[paysmstype][2], orderno, data.gem.ToString(), data.viplevel.ToString(), data.level.ToString(), data.coreID.ToString(), data.nickname.ToString(), "region_1");
            iapID = shangPingXinXi[paysmstype][0].Substring(32);
            // float.Parse turns the price text into the amount reported on success; for example,
            // "2.00" becomes 2.
            currenCyAmount = float.Parse(shangPingXinXi[paysmstype][2]);
            // Stored after the Java call and replaces any earlier callback.
            callback = cb;
        }
    }

    /// <summary>
    /// Maps an amount to an item using exact float comparisons. The amounts 1, 6, 12, 18 and 30
    /// each select one BuyGem entry, and 6 with bFED true selects FirstPayEveryday instead. Any
    /// other amount, such as 10, matches no branch and makes no pay call.
    /// </summary>
    public static void Pay(float payMoney, Action<string> cb, bool bFED = false)
    {
        UserData data = UserData.instance;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            Debug.Log("UnityPayunity 支付调用1");
            // Tested before the plain 6 branch, so bFED decides between FirstPayEveryday and
            // BuyGem66.
            if (payMoney == 6 && bFED)
            {
                string orderno = UserData.instance.coreID + "_" + PaySMSType.FirstPayEveryday + 1 + "_" + UnityEngine.Random.Range(0, 100000).ToString() + System.Guid.NewGuid().ToString().Replace("-", string.Empty);
                Debug.Log("UnityPay     unity 2   can1:___" + shangPingXinXi[PaySMSType.FirstPayEveryday][0].Substring(32) + "____can2:___" + shangPingXinXi[PaySMSType.FirstPayEveryday][1] + "____can3:___" + shangPingXinXi[PaySMSType.FirstPayEveryday][2] + "____can4:___" + orderno + "____can5:___" + data.gem.ToString() + "____can6:___" + data.viplevel.ToString() + "____can7:___" + data.level + "____can8:___" + data.coreID + "____can9:___" + data.nickname + "____can10:___" + "region_1");
                jo.Call("pay", shangPingXinXi[PaySMSType.FirstPayEveryday][0].Substring(32), shangPingXinXi[PaySMSType.FirstPayEveryday][1], shangPingXinXi[PaySMSType.FirstPayEveryday][2], orderno, data.gem.ToString(), data.viplevel.ToString(), data.level.ToString(), data.coreID.ToString(), data.nickname.ToString(), "region_1");
                iapID = shangPingXinXi[PaySMSType.FirstPayEveryday][0].Substring(32);
                currenCyAmount = float.Parse(shangPingXinXi[PaySMSType.FirstPayEveryday][2]);
            }
            else if (payMoney == 1)
            {
                string orderno = UserData.instance.coreID + "_" + PaySMSType.BuyGem11 + 1 + "_" + UnityEngine.Random.Range(0, 100000).ToString() + System.Guid.NewGuid().ToString().Replace("-", string.Empty);
                jo.Call("pay", shangPingXinXi[PaySMSType.BuyGem11][0].Substring(32), shangPingXinXi[PaySMSType.BuyGem11][1], shangPingXinXi[PaySMSType.BuyGem11][2], orderno, data.gem.ToString(), data.viplevel.ToString(), data.level.ToString(), data.coreID.ToString(), data.nickname.ToString(), "region_1");
                iapID = shangPingXinXi[PaySMSType.BuyGem11][0].Substring(32);
                currenCyAmount = float.Parse(shangPingXinXi[PaySMSType.BuyGem11][2]);
            }
            else if (payMoney == 6)
            {
                string orderno = UserData.instance.coreID + "_" + PaySMSType.BuyGem66 + 1 + "_" + UnityEngine.Random.Range(0, 100000).ToString() + System.Guid.NewGuid().ToString().Replace("-", string.Empty);
                jo.Call("pay", shangPingXinXi[PaySMSType.BuyGem66][0].Substring(32), shangPingXinXi[PaySMSType.BuyGem66][1], shangPingXinXi[PaySMSType.BuyGem66][2], orderno, data.gem.ToString(), data.viplevel.ToString(), data.level.ToString(), data.coreID.ToString(), data.nickname.ToString(), "region_1");
                iapID = shangPingXinXi[PaySMSType.BuyGem66][0].Substring(32);
                currenCyAmount = float.Parse(shangPingXinXi[PaySMSType.BuyGem66][2]);
            }
            else if (payMoney == 12)
            {
                string orderno = UserData.instance.coreID + "_" + PaySMSType.BuyGem144 + 1 + "_" + UnityEngine.Random.Range(0, 100000).ToString() + System.Guid.NewGuid().ToString().Replace("-", string.Empty);
                jo.Call("pay", shangPingXinXi[PaySMSType.BuyGem144][0].Substring(32), shangPingXinXi[PaySMSType.BuyGem144][1], shangPingXinXi[PaySMSType.BuyGem144][2], orderno, data.gem.ToString(), data.viplevel.ToString(), data.level.ToString(), data.coreID.ToString(), data.nickname.ToString(), "region_1");
                iapID = shangPingXinXi[PaySMSType.BuyGem144][0].Substring(32);
                currenCyAmount = float.Parse(shangPingXinXi[PaySMSType.BuyGem144][2]);
            }
            else if (payMoney == 18)
            {
                string orderno = UserData.instance.coreID + "_" + PaySMSType.BuyGem216 + 1 + "_" + UnityEngine.Random.Range(0, 100000).ToString() + System.Guid.NewGuid().ToString().Replace("-", string.Empty);
                jo.Call("pay", shangPingXinXi[PaySMSType.BuyGem216][0].Substring(32), shangPingXinXi[PaySMSType.BuyGem216][1], shangPingXinXi[PaySMSType.BuyGem216][2], orderno, data.gem.ToString(), data.viplevel.ToString(), data.level.ToString(), data.coreID.ToString(), data.nickname.ToString(), "region_1");
                iapID = shangPingXinXi[PaySMSType.BuyGem216][0].Substring(32);
                currenCyAmount = float.Parse(shangPingXinXi[PaySMSType.BuyGem216][2]);
            }
            else if (payMoney == 30)
            {
                string orderno = UserData.instance.coreID + "_" + PaySMSType.BuyGem450 + 1 + "_" + UnityEngine.Random.Range(0, 100000).ToString() + System.Guid.NewGuid().ToString().Replace("-", string.Empty);
                jo.Call("pay", shangPingXinXi[PaySMSType.BuyGem450][0].Substring(32), shangPingXinXi[PaySMSType.BuyGem450][1], shangPingXinXi[PaySMSType.BuyGem450][2], orderno, data.gem.ToString(), data.viplevel.ToString(), data.level.ToString(), data.coreID.ToString(), data.nickname.ToString(), "region_1");
                iapID = shangPingXinXi[PaySMSType.BuyGem450][0].Substring(32);
                currenCyAmount = float.Parse(shangPingXinXi[PaySMSType.BuyGem450][2]);
            }
            // Runs after every branch, including when no amount matched. In that case cb is stored
            // for a payment that was never started, and only a later smspaySuccess or smspayFail
            // would answer it.
            callback = cb;
        }
    }

}
