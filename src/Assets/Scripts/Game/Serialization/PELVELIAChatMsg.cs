/*
 * Holds one chat message: the sender, the text, a time value and a VIP level.
 */
using System;

public class PELVELIAChatMsg
{
    public string from;
    public string message;
    public long time;
    public int viplevel;
}
