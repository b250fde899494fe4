using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Text
{
    /// <summary>
    /// Orders strings the way people read them: runs of digits compare by their number value
    /// ("2" before "10"), other characters compare ordinally ignoring case. Null sorts first.
    /// </summary>
    public class AlphanumericComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            int i = 0;
            int j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int iStart = i;
                    int jStart = j;
                    while (i < x.Length && char.IsDigit(x[i]))
                    {
                        i++;
                    }
                    while (j < y.Length && char.IsDigit(y[j]))
                    {
                        j++;
                    }
                    string sX = x.Substring(iStart, i - iStart).TrimStart('0');
                    string sY = y.Substring(jStart, j - jStart).TrimStart('0');
                    // More significant digits means a larger number; equal lengths compare digit by digit.
                    int iResult = sX.Length != sY.Length ? sX.Length.CompareTo(sY.Length) : string.CompareOrdinal(sX, sY);
                    if (iResult != 0)
                    {
                        return iResult;
                    }
                }
                else
                {
                    int iResult = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    if (iResult != 0)
                    {
                        return iResult;
                    }
                    i++;
                    j++;
                }
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
