/*
 * Tests whether a double lies within 1e-9 of zero on either side.
 */
using System;

public static class MathUtils
{
    public static bool CompareDoubleToZero(double value)
    {
        return Math.Abs(value) < 1e-9;
    }
}
