using System;
using System.Collections.Generic;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.PDF;

namespace PlatformCommon.HeaderFooter
{
    /// <summary>
    /// The six header and footer templates being edited (upper row headers, lower row footers,
    /// left to right), and the commands that insert a page number, date, Bates number or file
    /// data field into the editor that last had focus, at its caret (ActiveEditor, Location,
    /// Length as the panel records them).
    /// </summary>
    public class EditHeaderFooterViewModel : BaseViewModel
    {
        private string _upperLeftText = string.Empty;
        private string _upperCenterText = string.Empty;
        private string _upperRightText = string.Empty;
        private string _lowerLeftText = string.Empty;
        private string _lowerCenterText = string.Empty;
        private string _lowerRightText = string.Empty;
        private readonly Document _document;

        public EditHeaderFooterViewModel(IHeaderFooterDialogService pDialogService, Document pDocument)
        {
            DialogService = pDialogService;
            _document = pDocument;
            PageNumberButtonCommand = new RelayCommand(obj => DialogService.PresentPageNumberDialog(InsertText), this);
            DateButtonCommand = new RelayCommand(obj => DialogService.PresentDateDialog(InsertText), this);
            BatesNumberButtonCommand = new RelayCommand(obj => DialogService.PresentBatesNumberDialog(InsertText), this);
            // The dialog previews each field's value in the document; the key is what gets inserted.
            FileDataButtonCommand = new RelayCommand(obj => DialogService.PresentSelectItemToInsertDialog(PreviewFileData, InsertText), this);
        }

        public IHeaderFooterDialogService DialogService { get; private set; }

        public ICommand PageNumberButtonCommand { get; private set; }
        public ICommand DateButtonCommand { get; private set; }
        public ICommand BatesNumberButtonCommand { get; private set; }
        public ICommand FileDataButtonCommand { get; private set; }

        /// <summary>
        /// The editor an inserted field goes into, and the selection it replaces there.
        /// </summary>
        public HeaderTextEditorPosition ActiveEditor { get; set; }
        public int Location { get; set; }
        public int Length { get; set; }

        public string UpperLeftText
        {
            get { return _upperLeftText; }
            set { _upperLeftText = value; NotifyPropertyChanged("UpperLeftText"); }
        }

        public string UpperCenterText
        {
            get { return _upperCenterText; }
            set { _upperCenterText = value; NotifyPropertyChanged("UpperCenterText"); }
        }

        public string UpperRightText
        {
            get { return _upperRightText; }
            set { _upperRightText = value; NotifyPropertyChanged("UpperRightText"); }
        }

        public string LowerLeftText
        {
            get { return _lowerLeftText; }
            set { _lowerLeftText = value; NotifyPropertyChanged("LowerLeftText"); }
        }

        public string LowerCenterText
        {
            get { return _lowerCenterText; }
            set { _lowerCenterText = value; NotifyPropertyChanged("LowerCenterText"); }
        }

        public string LowerRightText
        {
            get { return _lowerRightText; }
            set { _lowerRightText = value; NotifyPropertyChanged("LowerRightText"); }
        }

        /// <summary>
        /// Sets all six texts, in the order upper left, center, right, then lower left, center,
        /// right.
        /// </summary>
        public void SetHeadersFooters(List<string> pTemplates)
        {
            UpperLeftText = pTemplates[0];
            UpperCenterText = pTemplates[1];
            UpperRightText = pTemplates[2];
            LowerLeftText = pTemplates[3];
            LowerCenterText = pTemplates[4];
            LowerRightText = pTemplates[5];
        }

        /// <summary>
        /// Puts pText in place of the recorded selection of the active editor. A selection past
        /// the end of the text is clipped to it.
        /// </summary>
        private void InsertText(string pText)
        {
            if (string.IsNullOrEmpty(pText))
                return;
            string text = GetText(ActiveEditor) ?? string.Empty;
            int location = Math.Max(0, Math.Min(Location, text.Length));
            int length = Math.Max(0, Math.Min(Length, text.Length - location));
            SetText(ActiveEditor, text.Remove(location, length).Insert(location, pText));
            Location = location + pText.Length;
            Length = 0;
        }

        /// <summary>
        /// The value a file data field (HeaderFooterSupport.GetFileDataKeys) takes in the document: its file name,
        /// path, first page label, information entries (title, author, subject and the custom project, revisor and
        /// client), the file's creation and modification dates and the user's name.
        /// </summary>
        private string PreviewFileData(string pKey)
        {
            if (_document == null)
                return string.Empty;
            string path = _document.FullFileName;
            switch (pKey)
            {
                case "FileName": return System.IO.Path.GetFileName(path);
                case "Path": return path;
                case "PageLabel": return _document.Pages.Count > 0 ? _document.Pages[0].PageLabel(false) : string.Empty;
                case "CreationDate": return System.IO.File.Exists(path) ? System.IO.File.GetCreationTime(path).ToString() : string.Empty;
                case "ModDate": return System.IO.File.Exists(path) ? System.IO.File.GetLastWriteTime(path).ToString() : string.Empty;
                case "UserName": return Environment.UserName;
            }
            string value = _document.DocumentInfo.GetInfo(pKey);
            if (value == null)
                _document.DocumentInfo.GetCustomInfo().TryGetValue(pKey, out value);
            return value ?? string.Empty;
        }

        private string GetText(HeaderTextEditorPosition pPosition)
        {
            switch (pPosition)
            {
                case HeaderTextEditorPosition.UpperLeft: return UpperLeftText;
                case HeaderTextEditorPosition.UpperCenter: return UpperCenterText;
                case HeaderTextEditorPosition.UpperRight: return UpperRightText;
                case HeaderTextEditorPosition.LowerLeft: return LowerLeftText;
                case HeaderTextEditorPosition.LowerCenter: return LowerCenterText;
                default: return LowerRightText;
            }
        }

        private void SetText(HeaderTextEditorPosition pPosition, string pText)
        {
            switch (pPosition)
            {
                case HeaderTextEditorPosition.UpperLeft: UpperLeftText = pText; break;
                case HeaderTextEditorPosition.UpperCenter: UpperCenterText = pText; break;
                case HeaderTextEditorPosition.UpperRight: UpperRightText = pText; break;
                case HeaderTextEditorPosition.LowerLeft: LowerLeftText = pText; break;
                case HeaderTextEditorPosition.LowerCenter: LowerCenterText = pText; break;
                default: LowerRightText = pText; break;
            }
        }
    }
}
