/*
 * Compares strings for natural sorting: each run of digits counts as one number, and any other
 * characters compare one by one by char code. GetComparator hands out a new instance each time.
 */
using System.Collections.Generic;

/// <summary>
/// Natural-order string comparison: runs of digits compare by their number ("item2" before "item10").
/// </summary>
public class AlphanumComparatorFast : IComparer<string>
{
    public static IComparer<string> GetComparator()
    {
        return new AlphanumComparatorFast();
    }

    public int Compare(string x, string y)
    {
        int i = 0, j = 0;
        while (i < x.Length && j < y.Length)
        {
            if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
            {
                int startI = i, startJ = j;
                while (i < x.Length && char.IsDigit(x[i])) i++;
                while (j < y.Length && char.IsDigit(y[j])) j++;
                var numberX = x.Substring(startI, i - startI).TrimStart('0');
                var numberY = y.Substring(startJ, j - startJ).TrimStart('0');
                // Numbers compare by digit count first, then digit by digit. For "9" against "10",
                // one digit is fewer than two, so 9 comes first. "007" and "7" tie, and the scan
                // goes on.
                var result = numberX.Length != numberY.Length
                    ? numberX.Length.CompareTo(numberY.Length)
                    : string.CompareOrdinal(numberX, numberY);
                if (result != 0)
                    return result;
            }
            else
            {
                if (x[i] != y[j])
                    return x[i].CompareTo(y[j]);
                i++;
                j++;
            }
        }
        // Once one string is used up, the one with characters left sorts later, so "item" comes
        // before "item2".
        return (x.Length - i).CompareTo(y.Length - j);
    }
}
