/*
 * Holds the checkbox state of a flatten-markups dialog and turns it into a FlattenMarkupOptions
 * request. Eighteen boolean markup-type properties, plus AllowMarkupRecovery and MarkupSet, each
 * raise a change notification when set, and SelectAll pushes its value into all eighteen at once.
 * LoadPreferences or LoadDefaults fills the properties from saved or built-in options through
 * UpdateMarkupTypes. ExecuteFlatten reverses that mapping in SetFlattenMarkupOptions, saves the
 * result as the new preferences and flattens the pages in PagesToExtract of the active document.
 * The two mappings must be kept in step whenever a markup type is added or renamed.
 */
using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.Apple.PDF;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
	public class FlattenViewModel : BaseViewModel
	{
		public int CurrentPageCount { get; set; }
		public int CurrentPageIndex { get; set; }
		private bool _selectAll; 
		/// <summary>
		/// Setting SelectAll, even to its current value, overwrites every markup-type flag through
		/// UpdateMarkupTypes before announcing itself. It leaves AllowMarkupRecovery and MarkupSet
		/// alone, and later changes to single flags do not change SelectAll back.
		/// </summary>
		public bool SelectAll
		{
			get { return _selectAll; }
			set
			{
				_selectAll = value;
				UpdateMarkupTypes(selectAllToggle: true);
				NotifyPropertyChanged(nameof(SelectAll));
			}
		}

		/// <summary>
		/// Each markup-type flag from here to FormFields maps to one Flatten option, some under
		/// another name: Ellipse to FlattenCircle, Rectangle to FlattenSquare, PolygonCloud to
		/// FlattenPolygon, CloudPlus to FlattenCloud9, UnderlineCrossoutCaret to FlattenTextMarkup.
		/// </summary>
		private bool _image; 
		public bool Image
		{
			get { return _image; }
			set
			{
				_image = value;
				NotifyPropertyChanged(nameof(Image));
			}
		}

		private bool _ellipse; 
		public bool Ellipse
		{
			get { return _ellipse; }
			set
			{
				_ellipse = value;
				NotifyPropertyChanged(nameof(Ellipse));
			}
		}

		private bool _stamp; 
		public bool Stamp
		{
			get { return _stamp; }
			set
			{
				_stamp = value;
				NotifyPropertyChanged(nameof(Stamp));
			}
		}

		private bool _snapshot; 
		public bool Snapshot
		{
			get { return _snapshot; }
			set
			{
				_snapshot = value;
				NotifyPropertyChanged(nameof(Snapshot));
			}
		}

		private bool _textBoxCallout; 
		public bool TextBoxCallout
		{
			get { return _textBoxCallout; }
			set
			{
				_textBoxCallout = value;
				NotifyPropertyChanged(nameof(TextBoxCallout));
			}
		}

		private bool _penHighlighter; 
		public bool PenHighlighter
		{
			get { return _penHighlighter; }
			set
			{
				_penHighlighter = value;
				NotifyPropertyChanged(nameof(PenHighlighter));
			}
		}

		private bool _fileAttachment; 
		public bool FileAttachment
		{
			get { return _fileAttachment; }
			set
			{
				_fileAttachment = value;
				NotifyPropertyChanged(nameof(FileAttachment));
			}
		}

		private bool _flag; 
		public bool Flag
		{
			get { return _flag; }
			set
			{
				_flag = value;
				NotifyPropertyChanged(nameof(Flag));
			}
		}

		private bool _lineDimension; 
		public bool LineDimension
		{
			get { return _lineDimension; }
			set
			{
				_lineDimension = value;
				NotifyPropertyChanged(nameof(LineDimension));
			}
		}

		private bool _areaVolume; 
		public bool AreaVolume
		{
			get { return _areaVolume; }
			set
			{
				_areaVolume = value;
				NotifyPropertyChanged(nameof(AreaVolume));
			}
		}

		private bool _polyLine; 
		public bool PolyLine
		{
			get { return _polyLine; }
			set
			{
				_polyLine = value;
				NotifyPropertyChanged(nameof(PolyLine));
			}
		}

		private bool _polygonCloud; 
		public bool PolygonCloud
		{
			get { return _polygonCloud; }
			set
			{
				_polygonCloud = value;
				NotifyPropertyChanged(nameof(PolygonCloud));
			}
		}

		private bool _cloudPlus; 
		public bool CloudPlus
		{
			get { return _cloudPlus; }
			set
			{
				_cloudPlus = value;
				NotifyPropertyChanged(nameof(CloudPlus));
			}
		}

		private bool _rectangle; 
		public bool Rectangle
		{
			get { return _rectangle; }
			set
			{
				_rectangle = value;
				NotifyPropertyChanged(nameof(Rectangle));
			}
		}

		private bool _note; 
		public bool Note
		{
			get { return _note; }
			set
			{
				_note = value;
				NotifyPropertyChanged(nameof(Note));
			}
		}

		private bool _underlineCrossoutCaret; 
		public bool UnderlineCrossoutCaret
		{
			get { return _underlineCrossoutCaret; }
			set
			{
				_underlineCrossoutCaret = value;
				NotifyPropertyChanged(nameof(UnderlineCrossoutCaret));
			}
		}

		private bool _group; 
		public bool Group
		{
			get { return _group; }
			set
			{
				_group = value;
				NotifyPropertyChanged(nameof(Group));
			}
		}

		private bool _formFields; 
		public bool FormFields
		{
			get { return _formFields; }
			set
			{
				_formFields = value;
				NotifyPropertyChanged(nameof(FormFields));
			}
		}

		/// <summary>
		/// Passed to the FlattenMarkupOptions constructor when flattening, and loaded back from the
		/// options' MakeRecoverable; SelectAll never touches it.
		/// </summary>
		private bool _allowMarkupRecovery; 
		public bool AllowMarkupRecovery
		{
			get { return _allowMarkupRecovery; }
			set
			{
				_allowMarkupRecovery = value;
				NotifyPropertyChanged(nameof(AllowMarkupRecovery));
			}
		}

		/// <summary>
		/// Copied straight into and out of FlattenMarkupOptions.MarkupSet; LoadDefaults sets it to
		/// MS_AllMarkups.
		/// </summary>
		private FlattenMarkupOptions.MarkupSetEnum _markupSet;
		public FlattenMarkupOptions.MarkupSetEnum MarkupSet
		{
			get { return _markupSet; }
			set
			{
				_markupSet = value;
				NotifyPropertyChanged(nameof(MarkupSet));
			}
		}
		/// <summary>
		/// Must be filled before ExecuteFlatten, which does nothing when this is null or empty.
		/// </summary>
		public List<int> PagesToExtract { get; set; }

		public void ExecuteFlatten()
		{
			if (PagesToExtract == null || PagesToExtract.Count == 0)
			{
				return;
			}
			// Always flattens the active tab's document; no document is passed in.
			Document document = AApplicationBase.Core.ActiveDocumentContext.Document;
			FlattenMarkupOptions fmOptions = SetFlattenMarkupOptions(document);
			// The options are stored as preferences before flattening, so the next LoadPreferences
			// shows the choices of this run.
			ApplePreferences.Keg.SetFlattenOptions(fmOptions);
			AApplicationBase.Core.ApplyFlattenMarkups(document, PagesToExtract, -1, fmOptions, true, false, false);
		}

		/// <summary>
		/// Builds a new FlattenMarkupOptions for the document's Documents from the current property
		/// values; no property of the view model is changed here.
		/// </summary>
		private FlattenMarkupOptions SetFlattenMarkupOptions(Document pDocument)
		{
			FlattenMarkupOptions flattenOptions = new FlattenMarkupOptions(pDocument.Documents, AllowMarkupRecovery)
			{
				MarkupSet = this.MarkupSet,
				FlattenBBImage = this.Image,
				FlattenCircle = this.Ellipse,
				FlattenTextStamp = this.Stamp,
				FlattenSnapshot = this.Snapshot,
				FlattenTextMarkup = this.UnderlineCrossoutCaret,
				FlattenFreeText = this.TextBoxCallout,
				FlattenInk = this.PenHighlighter,
				FlattenFileAttachment = this.FileAttachment,
				FlattenFlag = this.Flag,
				FlattenLine = this.LineDimension,
				FlattenMeasureArea = this.AreaVolume,
				FlattenPolyLine = this.PolyLine,
				FlattenPolygon = this.PolygonCloud,
				FlattenCloud9 = this.CloudPlus,
				FlattenGroups = this.Group,
				FlattenSquare = this.Rectangle,
				FlattenTextNote = this.Note,
				FlattenFormFields = this.FormFields
			};

			return flattenOptions;
		}
		/// <summary>
		/// Each assignment below raises its own change notification. With selectAllToggle true,
		/// every flag takes SelectAll and pOptions is ignored. Otherwise the flags,
		/// AllowMarkupRecovery and MarkupSet come from pOptions, and a null pOptions leaves
		/// everything unchanged.
		/// </summary>
		private void UpdateMarkupTypes(bool selectAllToggle, FlattenMarkupOptions pOptions = null)
        {
            if (selectAllToggle)
            {
                Image = SelectAll;
                Ellipse = SelectAll;
                Stamp = SelectAll;
                Snapshot = SelectAll;
                TextBoxCallout = SelectAll;
                PenHighlighter = SelectAll;
                FileAttachment = SelectAll;
                Flag = SelectAll;
                LineDimension = SelectAll;
                AreaVolume = SelectAll;
                PolyLine = SelectAll;
                PolygonCloud = SelectAll;
                CloudPlus = SelectAll;
                Rectangle = SelectAll;
                Note = SelectAll;
                UnderlineCrossoutCaret = SelectAll;
                Group = SelectAll;
                FormFields = SelectAll;
            }
            else if (pOptions != null)
            {
                Image = pOptions.FlattenBBImage;
                Ellipse = pOptions.FlattenCircle;
                Stamp = pOptions.FlattenTextStamp;
                Snapshot = pOptions.FlattenSnapshot;
                TextBoxCallout = pOptions.FlattenFreeText;
                PenHighlighter = pOptions.FlattenInk;
                FileAttachment = pOptions.FlattenFileAttachment;
                Flag = pOptions.FlattenFlag;
                LineDimension = pOptions.FlattenLine;
                AreaVolume = pOptions.FlattenMeasureArea;
                PolyLine = pOptions.FlattenPolyLine;
                PolygonCloud = pOptions.FlattenPolygon;
                CloudPlus = pOptions.FlattenCloud9;
                Rectangle = pOptions.FlattenSquare;
                Note = pOptions.FlattenTextNote;
                UnderlineCrossoutCaret = pOptions.FlattenTextMarkup;
                Group = pOptions.FlattenGroups;
                FormFields = pOptions.FlattenFormFields;
                AllowMarkupRecovery = pOptions.MakeRecoverable;
                MarkupSet = pOptions.MarkupSet;
            }
        }
        /// <summary>
        /// Shows the options last saved by ExecuteFlatten for the active document's Documents;
        /// SelectAll keeps its current value, and a null result from the preferences changes
        /// nothing.
        /// </summary>
        public void LoadPreferences()
        {
            FlattenMarkupOptions flattenPrefs = ApplePreferences.Keg.GetFlattenOptions(AApplicationBase.Core.ActiveDocumentContext.Document.Documents);
            UpdateMarkupTypes(selectAllToggle: false, pOptions: flattenPrefs);
        }

        public void LoadDefaults()
        {
            // Clearing SelectAll first sets all eighteen flags to false, and the defaults applied
            // next overwrite them. The net result is the defaults with SelectAll unchecked.
            SelectAll = false;
            IDocumentContext activeDocumentContext = AApplicationBase.Core.ActiveDocumentContext; //This is active tab.
            FlattenMarkupOptions flattenDefaults = GetFlattenDefaults(pDocuments: activeDocumentContext.Document.Documents);
            UpdateMarkupTypes(selectAllToggle: false, pOptions: flattenDefaults);
        }

        /// <summary>
        /// The constructor gets true for recovery, MarkupSet is MS_AllMarkups, and fourteen markup
        /// types are on. File attachments, flags, notes and form fields are off. The method reads
        /// and writes no state of the view model, so it can be called just to obtain the defaults.
        /// </summary>
        public FlattenMarkupOptions GetFlattenDefaults(Documents pDocuments)
        {
            FlattenMarkupOptions flattenOptions = new FlattenMarkupOptions(pDocuments, true);
            flattenOptions.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.MS_AllMarkups;
            flattenOptions.FlattenBBImage = true;
            flattenOptions.FlattenCircle = true;
            flattenOptions.FlattenTextStamp = true;
            flattenOptions.FlattenSnapshot = true;
            flattenOptions.FlattenFreeText = true;
            flattenOptions.FlattenInk = true;
            flattenOptions.FlattenLine = true;
            flattenOptions.FlattenMeasureArea = true;
            flattenOptions.FlattenPolyLine = true;
            flattenOptions.FlattenPolygon = true;
            flattenOptions.FlattenCloud9 = true;
            flattenOptions.FlattenSquare = true;
            flattenOptions.FlattenTextMarkup = true;
            flattenOptions.FlattenGroups = true;
            flattenOptions.FlattenFileAttachment = false;
            flattenOptions.FlattenFlag = false;
            flattenOptions.FlattenTextNote = false;
            flattenOptions.FlattenFormFields = false;
            return flattenOptions;
        }
    }
}
