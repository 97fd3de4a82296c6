using System;
using System.Globalization;

public static class NumberFormatter
{
    private static readonly string[] Units = { "", "K", "M", "B", "T" };

    // isRound shows numbers under 1000 as whole units; otherwise they keep up to two decimals.
    public static string MinifyFormat(double value, bool isRound = false)
    {
        int unit = 0;
        while (Math.Abs(value) >= 1000)
        {
            value /= 1000;
            unit++;
        }
        if (unit == 0 && isRound)
        {
            return Math.Floor(value).ToString("0", CultureInfo.InvariantCulture);
        }
        return (Math.Floor(value * 100) / 100).ToString("0.##", CultureInfo.InvariantCulture) + UnitName(unit);
    }

    // Like MinifyFormat, but numbers under 1,000,000 stay whole, e.g. 999,999.
    public static string MinifyFormatSix(double value, bool isRound = false)
    {
        if (Math.Abs(value) >= 1000 && Math.Abs(value) < 1000000)
        {
            return Math.Floor(value).ToString("#,0", CultureInfo.InvariantCulture);
        }
        return MinifyFormat(value, isRound);
    }

    // K, M, B, T, then aa, ab ... az, ba ...
    private static string UnitName(int unit)
    {
        if (unit < Units.Length)
        {
            return Units[unit];
        }
        unit -= Units.Length;
        return "" + (char)('a' + unit / 26) + (char)('a' + unit % 26);
    }
}
