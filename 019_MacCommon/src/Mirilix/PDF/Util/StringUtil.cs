namespace Mirilix.PDF.Util
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public static class StringUtil
    {
        /// <summary>
        /// A hash of the text that stays the same from run to run (string.GetHashCode does not),
        /// so it can name cache files: 32-bit FNV-1a over the UTF-16 code units. Null hashes as "".
        /// </summary>
        public static int GetHashCode(string pText)
        {
            unchecked
            {
                uint nHash = 2166136261;
                foreach (char cChar in pText ?? string.Empty)
                {
                    nHash = (nHash ^ (cChar & 0xFFu)) * 16777619;
                    nHash = (nHash ^ (uint)(cChar >> 8)) * 16777619;
                }
                return (int)nHash;
            }
        }
    }
}
