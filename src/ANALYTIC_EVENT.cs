/*
 * Analytics constants: a fixed set of level numbers, and an enum whose member names label rewarded
 * ads by what they grant.
 */
using System.Collections.Generic;

public static class ANALYTIC_EVENT
{
    public static readonly HashSet<int> PLAY_LEVEL_SAVE = new HashSet<int> { 2, 3, 5, 10, 15, 20, 30, 40, 50 };

    public enum REWARD_ADS_TYPE
    {
        unlock_ant,
        buy_ant,
        free_gem,
        rain_money,
        booster_speed,
        booster_profit,
        booster_money,
        booster_gem
    }
}
