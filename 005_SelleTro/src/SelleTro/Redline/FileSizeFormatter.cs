/*
 * Turns a byte count into a short size string, using binary units of 1024 and up to two decimals.
 */
namespace SelleTro.Redline
{
    public static class FileSizeFormatter
    {
        #region Miscellaneous

        private const long ONE_KILOBYTE = 1024;
        private const long ONE_MEG = ONE_KILOBYTE * 1024;
        private const long ONE_GIG = ONE_MEG * 1024;
        private const long ONE_TER = ONE_GIG * 1024;

        #endregion

        #region Public Methods

        /// <summary>
        /// Each band divides by its own unit: 1536 gives "1.5 KB", 500 gives "0.49 KB" and 1048576
        /// gives "1 MB". Values from 1 to 1023 still show in KB, and zero or negative counts fall
        /// through to "0 KB". The decimal separator follows the current culture.
        /// </summary>
        public static string GetFormattedFileSize(long pFileSize)
        {
            double dFileSize = pFileSize;
            string sFileSize = pFileSize.ToString();

            if (pFileSize > 0 && pFileSize < ONE_MEG)
            {
                dFileSize = (double) pFileSize / ONE_KILOBYTE;
                sFileSize = dFileSize.ToString("0.##") + " KB";
            }
            else if (pFileSize >= ONE_MEG &&  pFileSize < ONE_GIG)
            {
                dFileSize = (double) pFileSize / ONE_MEG;
                sFileSize = dFileSize.ToString("0.##") + " MB";
            }
            else if (pFileSize >= ONE_GIG && pFileSize < ONE_TER)
            {
                dFileSize = (double) pFileSize / ONE_GIG;
                sFileSize = dFileSize.ToString("0.##") + " GB";
            }
            else if (pFileSize >= ONE_TER)
            {
                dFileSize = (double) pFileSize / ONE_TER;
                sFileSize = dFileSize.ToString("0.##") + " TB";
            }
            else
            {
                sFileSize = "0 KB"; 
            }

            return sFileSize;
        }

        #endregion;
    }
}
