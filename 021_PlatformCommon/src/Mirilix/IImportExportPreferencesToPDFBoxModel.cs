/*
 * Box for converting to PDF: colorspace and resolution drop-downs plus a flag for storing scanned
 * color images as JPEG.
 */
using System;
using Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IImportExportPreferencesToPDFBoxModel : IBoxPanel, IModel
        {
            Tabs.Properties.IDropDownList Colorspace { get; set; }
            Tabs.Properties.IDropDownList Resolution { get; set; }
            Boolean ScannedColorImagesAsJPEG { get; set; }
        }
    }
}
