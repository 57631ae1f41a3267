/*
 * Holds the result of an exchange: five string fields, plus reputation, warrior coin, devotion and
 * soul stone amounts.
 */
using System;

public class PELVELIAExchangeResult
{
    public string inventory;
    public string purchasecount;
    public string exchangeladder;
    public string exchangewarrior;
    public string exchangeguild;
    public int reputation;
    public int warriorcoin;
    public float devotion;
    public int soulstone;
}
