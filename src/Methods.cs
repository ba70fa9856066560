/*
 * Shared helpers for the UI. TransformNumberToSuffixes shortens large numbers for display, such as
 * 1500 to 1.5K, and can be called as a static method or as an extension on float.
 */
using System;
using System.Globalization;

public static class Methods
{
    private static readonly string[] suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

    /// <summary>
    /// Below the threshold (by absolute value) it returns the whole number, truncated toward zero,
    /// so 999.7 shows as 999. From the threshold on it divides by 1000 per suffix and keeps up to
    /// two decimals, so 1234567 shows as 1.23M. A value that rounds up to 1000 moves to the next
    /// suffix, so 999999 shows as 1M rather than 1000K.
    /// </summary>
    public static string TransformNumberToSuffixes(this float number, float threshold)
    {
        if (Math.Abs(number) < threshold)
        {
            return ((long)number).ToString(CultureInfo.InvariantCulture);
        }

        double shortNumber = number;
        int index = 0;
        while (Math.Abs(Math.Round(shortNumber, 2, MidpointRounding.AwayFromZero)) >= 1000 && index < suffixes.Length - 1)
        {
            shortNumber /= 1000;
            index++;
        }

        return Math.Round(shortNumber, 2, MidpointRounding.AwayFromZero).ToString("0.##", CultureInfo.InvariantCulture) + suffixes[index];
    }
}
