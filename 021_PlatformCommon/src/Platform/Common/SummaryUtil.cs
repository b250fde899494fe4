using System;
using System.Globalization; // for CultureInfo enum.
using Mirilix.PDF.Columns;

namespace Platform.Common
{
    public static class SummaryUtil
    {
		/// <summary>
        /// Gets a string from the value, we use this function to avoid unicode, and we'd like our summary to be valid in any locale.  
        /// </summary>
        /// <param name="val"></param>
        /// <param name="pIsPercentage"></param>
        /// <returns></returns>
		public static string GetUnformattedValueString(decimal val, bool pIsPercentage)
		{
			// The value is rounded to 4 places first, then scaled. For a percentage, 0.12345
			// becomes 0.1235, then 12.35. Otherwise it stays 0.1235. The format string is "F2" or
			// "F4".
			int numDigits = 4;
            Decimal v = Math.Round(val, numDigits);
			if (pIsPercentage)
			{
				v *= 100;
				numDigits = 2;
			}
			return v.ToString(String.Format("F{0}", numDigits), CultureInfo.InvariantCulture);
        }
    }
}
