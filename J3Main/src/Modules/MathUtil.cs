/*
 * Rounds a double up or down at a given number of decimal places, and returns the input unchanged
 * when scaling and rounding give it back exactly.
 */
using System;

namespace J3Main.Modules
{
    internal static class MathUtil
    {
        /// <summary>
        /// For RoundUp(1.231, 2), 123.1 rounds to 123 and gives 1.23, which differs from the input,
        /// so the ceiling 124 gives 1.24; RoundDown gives 1.23.
        /// </summary>
        public static double RoundUp(double input, int places)
        {
            double multiplier = Math.Pow(10, Convert.ToDouble(places));
            double nearest = Math.Round(input * multiplier);
            if (nearest / multiplier == input)
                return input;
            return Math.Ceiling(input * multiplier) / multiplier;
        }

        public static double RoundDown(double input, int places)
        {
            double multiplier = Math.Pow(10, Convert.ToDouble(places));
            double nearest = Math.Round(input * multiplier);
            if (nearest / multiplier == input)
                return input;
            return Math.Floor(input * multiplier) / multiplier;
        }
    }
}
