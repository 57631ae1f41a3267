using UnityEngine;

public class ActionParamPurchaseCoin : BaseActionParam
{
	public int count;

	public ActionParamPurchaseCoin()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("purchase/coin");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		// count is posted as an int; zero or negative values pass through unchanged, since nothing
		// here checks them.
		form.AddField("count", this.count);
		return form;
	}
}

public class ActionParamPurchaseSkillPoint : BaseActionParam
{
	public int count;

	public ActionParamPurchaseSkillPoint()
	{
	}
	
	public override string GetActionURL()
	{
		return string.Format("purchase/skillpoint");
	}
	
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("count", this.count);
		return form;
	}
}

public class ActionParamPurchaseEnergy : BaseActionParam
{
	public ActionParamPurchaseEnergy()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("purchase/energy");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}

public class ActionParamPurchaseCharacter : BaseActionParam
{
	public int character;

	public ActionParamPurchaseCharacter()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("purchase/character");
	}
	
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("character", this.character);
		return form;
	}
}

public class ActionParamPurchaseItem : BaseActionParam
{
	public int item;

	public ActionParamPurchaseItem()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("purchase/item");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("item", this.item);
		return form;
    }
}

public class ActionParamPurchaseTreasureBox : BaseActionParam
{

    /// <summary>
    /// The member names are what reach the server: field.ToString() yields "bronze", "silver" or
    /// "golden".
    /// </summary>
    public enum Field
    {
        bronze,
        silver,
        golden,
    }
	/// <summary>
	/// An unset field holds the enum's default, bronze, because it is the first member, with value
	/// 0.
	/// </summary>
	public Field field;

	public ActionParamPurchaseTreasureBox()
	{
    }

	public override string GetActionURL()
	{
		return string.Format("purchase/treasurebox");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		// The enum is sent by name, not by number, so renaming a member changes the posted value.
		form.AddField("field", field.ToString());
        return form;
	}
}

/// <summary>
/// Reuses the inherited field and its default; the GetWWWForm override builds the same two fields
/// as the base, so only GetActionURL differs.
/// </summary>
public class ActionParamPurchaseTreasureBoxTentimes : ActionParamPurchaseTreasureBox
{

    public ActionParamPurchaseTreasureBoxTentimes()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("purchase/treasureboxtentimes");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("field", field.ToString());
        return form;
    }
}

public class ActionParamPurchaseGoldenBox : BaseActionParam
{
	public ActionParamPurchaseGoldenBox()
	{
	}

	public override string GetActionURL()
	{
        return string.Format("purchase/treasuregoldenbox");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
        return form;
	}
}

public class ActionParamPurchaseGetGoldenboxItems : BaseActionParam
{
    public ActionParamPurchaseGetGoldenboxItems()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("purchase/getgoldenboxitems");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        return form;
    }
}

public class ActionParamPurchaseGoldenBoxByMoney : BaseActionParam
{
    /// <summary>
    /// Posted as text via float.ToString(), which follows the current culture, so 0.99 may appear
    /// as "0,99" under a locale that uses a comma.
    /// </summary>
    public float money;

    public ActionParamPurchaseGoldenBoxByMoney()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("purchase/treasuregoldenboxbymoney");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("money", this.money.ToString());
        return form;
    }
}

public class ActionParamPurchaseLevelCountByMoney : BaseActionParam
{
    public float money;
    public int level;

    public ActionParamPurchaseLevelCountByMoney()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("litepurchase/purchaselevelcount");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("money", this.money.ToString());
        // level is converted to a string here, while ActionParamPurchaseLevelCount posts it
        // through the int overload; either way the form holds its decimal digits.
        form.AddField("level", this.level.ToString());
        return form;
    }
}

/// <summary>
/// Bundles every resource amount of one paid purchase into a single request.
/// </summary>
public class ActionParamPurchaseResourceByMoney : BaseActionParam
{
    public float money;

    public int coin;
    public int skillpoint;
    public int gem;
    public int energy;

    public int warriorcoin;

    public string purchaselimit;
    public string itemlist;

    public ActionParamPurchaseResourceByMoney()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("litepurchase/purchaseresource");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("money", this.money.ToString());
        // purchaselimit and itemlist are optional: a null string omits the field entirely, whereas
        // the int amounts are always sent, as "0" when unset.
        if (this.purchaselimit != null)
        {
            form.AddField("purchaselimit", this.purchaselimit);
        }
        form.AddField("coin", this.coin.ToString());
        form.AddField("skillpoint", this.skillpoint.ToString());
        form.AddField("gem", this.gem.ToString());
        form.AddField("energy", this.energy.ToString());
        form.AddField("warriorcoin", this.warriorcoin.ToString());
        if (this.itemlist != null)
        {
            // itemlist is posted as an already formatted string; this class does not serialize it,
            // unlike the dictionary in ActionParamSkillDecomposite.
            form.AddField("itemlist", this.itemlist);
        }
        return form;
    }
}
