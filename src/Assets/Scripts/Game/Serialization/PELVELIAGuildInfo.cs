/*
 * Holds a guild's settings, its lead, its member array and its apply list. PELVELIAGuildLead adds
 * nothing to PELVELIAGuildMember, so a lead carries the same fields as any member.
 */
using System;

public class PELVELIAGuildInfo
{
    public int id;
    public string name;
    public string icon;
    public string notice;
    public int membercount;
    public int levellimit;
    public int applytype;
    public int chatgroup;
    public PELVELIAGuildLead lead;
    public PELVELIAGuildMember[] member;
    public PELVELIAGuildMember[] applylist;
}

public class PELVELIAGuildMember
{
    /// <summary>
    /// Only 1 and 2 have names here, and the identity field is a plain int, so other numbers can
    /// arrive without a matching Identity value.
    /// </summary>
    public enum Identity
    {
        Elder = 1,
        VicePresident = 2,
    }

    public int userid;
    public string name;
    public int level;
    public int icon;
    public int identity;
    public float lastlogin;
}

public class PELVELIAGuildLead : PELVELIAGuildMember
{
}
