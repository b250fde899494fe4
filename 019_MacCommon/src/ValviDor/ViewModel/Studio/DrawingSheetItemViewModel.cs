using System;
using System.Globalization;
using System.Windows.Input;
using Mac.Common.Utility;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Studio
{
    /// <summary>
    /// A drawing sheet tile: its number, title block and dates, and the thumbnail of the sheet
    /// once there is one (PNG bytes in Thumbnail.Result).
    /// </summary>
    public class DrawingSheetItemViewModel : ExplorerItemViewModel, IDrawingItemViewModel
    {
        public DrawingSheetItemViewModel(string pDrawingNumber, IDrawingInfoViewModel pInfo, DateTime? pIssued, DateTime pCreated, GenericIconResult pIcon, ICommand pOpenCommand)
            : base(pDrawingNumber, pIcon, pOpenCommand)
        {
            DrawingNumber = pDrawingNumber;
            Info = pInfo;
            Issued = pIssued;
            Created = pCreated;
        }

        public string DrawingNumber { get; }

        public IDrawingInfoViewModel Info { get; }

        public DateTime? Issued { get; }

        public DateTime Created { get; }

        public GenericIconResult Thumbnail { get; } = new GenericIconResult();

        /// <summary>
        /// The issue date in the short date form, or empty when the sheet is not issued.
        /// </summary>
        public string IssuedDisplay
        {
            get { return Issued?.ToString("d", CultureInfo.CurrentCulture) ?? string.Empty; }
        }

        public string CreatedDisplay
        {
            get { return Created.ToString("d", CultureInfo.CurrentCulture); }
        }
    }
}
