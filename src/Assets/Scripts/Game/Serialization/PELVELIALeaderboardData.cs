/*
 * Holds one leaderboard row: region and core ids, player name, card id, VIP level and score.
 */
using System;

public class PELVELIALeaderboardData
{
    public string regionID;
    public string coreID;
    public string username;
    public int cardid;
    public int viplevel;
    public int score;
}
