/*
 * Shortens a string by keeping its start and end around an ellipsis.
 */
using System.Text;

namespace PlatformCommon
{
    public static class StringUtilities
    {
        public static string TruncateMiddle(this string pInitial, int pMaxCharacters)
        {
            int length = pInitial.Length;
            if (length > pMaxCharacters)
            {
                var stringBuilder = new StringBuilder();
                // Each side keeps half the limit rounded down, plus three dots: "abcdefghij" with
                // limit 5 keeps 2 per side, giving "ab...ij".
                int chars = pMaxCharacters / 2;
                stringBuilder.Append(pInitial.Substring(0, chars));
                stringBuilder.Append("...");
                stringBuilder.Append(pInitial.Substring(length - chars, chars));
                pInitial = stringBuilder.ToString();

                return stringBuilder.ToString();
            }
            else
            {
                return pInitial;
            }
        }
        
    }
}
