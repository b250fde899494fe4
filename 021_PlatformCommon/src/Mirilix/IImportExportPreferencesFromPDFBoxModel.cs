/*
 * Box for converting from PDF. Colorspace, resolution and monochrome TIFF compression are
 * drop-down lists, and PageNumber is held as a string. Two flags cover multi-page TIFFs and
 * opening in the viewer.
 */
using System;
using Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IImportExportPreferencesFromPDFBoxModel : IBoxPanel, IModel
        {
            Tabs.Properties.IDropDownList Colorspace { get; set; }
            Tabs.Properties.IDropDownList Resolution { get; set; }
            string PageNumber { get; set; }
            Tabs.Properties.IDropDownList MonochromeTIFFCompress { get; set; }
            Boolean CreateMultiPageTIFFS { get; set; }
            Boolean OpenInViewer { get; set; }
        }
    }
}
