/*
 * Adds a drawing number and title, both with change notice, to the sheet fields the base dialog
 * handles. The discipline list, discipline, issue time and revision go straight to the base
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace ValviDor.ViewModel.Core.Studio.Dialogs
{
    /// <summary>
    /// Edits the data of one drawing sheet: besides what every sheet has, its drawing number and
    /// title.
    /// </summary>
    public class DialogEditSingleSheetViewModel : ADialogEditSheetViewModel
    {
        private string _drawingNumber;
        private string _drawingTitle;

        public DialogEditSingleSheetViewModel(string pDrawingNumber, string pDrawingTitle, IEnumerable<string> pDisciplines, string pDiscipline, DateTimeOffset? pIssued, string pRevision)
            : base(pDisciplines, pDiscipline, pIssued, pRevision)
        {
            // Set on the fields so construction raises no change notice, and null values are kept
            // as given.
            _drawingNumber = pDrawingNumber;
            _drawingTitle = pDrawingTitle;
        }

        public string DrawingNumber
        {
            get { return _drawingNumber; }
            set { SetValue(ref _drawingNumber, value); }
        }

        public string DrawingTitle
        {
            get { return _drawingTitle; }
            set { SetValue(ref _drawingTitle, value); }
        }
    }
}
