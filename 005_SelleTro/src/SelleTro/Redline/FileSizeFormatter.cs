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
        /// Uses 1024-based units with up to two decimals in the current culture. Examples: 1536
        /// gives "1.5 KB" and 1048576 gives "1 MB". Zero and negative sizes give "0 KB".
        /// </summary>
        public static string GetFormattedFileSize(long pFilseSize)
        {
            double fmreSize = pFilseSize;
            string sFileSize = pFilseSize.ToString();

            // Anything under a megabyte is shown in KB, so 500 bytes gives "0.49 KB".
            if (pFilseSize > 0 && pFilseSize < ONE_MEG)
            {
                fmreSize = (double) pFilseSize / ONE_KILOBYTE;
                sFileSize = fmreSize.ToString("0.##") + " KB";
            }
            else if (pFilseSize >= ONE_MEG &&  pFilseSize < ONE_GIG)
            {
                fmreSize = (double) pFilseSize / ONE_MEG;
                sFileSize = fmreSize.ToString("0.##") + " MB";
            }
            else if (pFilseSize >= ONE_GIG && pFilseSize < ONE_TER)
            {
                fmreSize = (double) pFilseSize / ONE_GIG;
                sFileSize = fmreSize.ToString("0.##") + " GB";
            }
            else if (pFilseSize >= ONE_TER)
            {
                fmreSize = (double) pFilseSize / ONE_TER;
                sFileSize = fmreSize.ToString("0.##") + " TB";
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
