using System;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Util.Report;
using System.IO;

namespace Mac.Common
{
    /// <summary>
    /// This will create an icon loader for capture summary creation.
    /// </summary>
    public class MacReportFactory : IReportFactory
    {
        #region Fields

        /// <summary>
        /// This field is never assigned. A new loader is created on each call.
        /// </summary>
        private static IconLoader _videoPlayOverlay;

        #endregion

        public MacReportFactory()
        {

        }

        /// <summary>
        /// Create the <see cref="IconLoader"/>.
        /// </summary>
        /// <param name="pIcon">The <see cref="ReportIconEnum"/>.</param>
        /// <returns>The <see cref="IconLoader"/>.</returns>
        public IconLoader CreateIconLoader(ReportIconEnum pIcon)
        {
            switch (pIcon)
            {
                case ReportIconEnum.MovieIcon:
                    // The file is read lazily, each time the loader runs, not when the loader is
                    // created.
                    return new IconLoader(() => File.ReadAllBytes(ResourcesMac.CaptureSummaryVideoPlayOverlay));
                default:
                    // MovieIcon is the only icon supported. Any other value throws.
                    throw new NotSupportedException();
            }  
        }
    }
}
