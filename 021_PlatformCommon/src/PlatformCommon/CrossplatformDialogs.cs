/*
 * Declares the shared contracts that platform-specific code implements or calls: interfaces for
 * completing a snapshot selection from a list of points, showing a Save As dialog, starting and
 * toggling cloud sync, and driving a rich text input view, plus a delegate for package errors on a
 * document. The Interactions class holds string constants that serve as interaction identifiers.
 * The enums fix paste placement, poly shapes, filter comparisons, markup list column kinds and
 * page ranges. Nothing here holds state or runs logic, so behaviour, threading and call order are
 * left to the implementations.
 */
using System.Collections.Generic;
using Mirilix;
using Mirilix.Core;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using VeldaTix;

namespace PlatformCommon
{
    /// <summary>
    /// Interface for making a selection from PDF page(s)
    /// </summary>
    public interface ISelectSnapshotPolicy
    {
        /// <summary>
        /// Takes the finished point list and returns nothing, so an implementation reports its
        /// outcome through its own side effects. The contract puts no limit on list length and
        /// leaves an empty or null list to the implementation.
        /// </summary>
        void CompleteCreation(List<PolyPointItem> pPDFPoints);
    }

    /// <summary>
    /// Interface for showing a Save As dialog and retrieving the chosen save path
    /// </summary>
    public interface ISummaryDialogService
    {
        /// <summary>
        /// The answer comes back two ways: the bool return and savePath. C# makes every
        /// implementation assign the out parameter before returning, on the false path too, so
        /// savePath holds a value even when the bool reports no save.
        /// </summary>
        bool ShowSaveAsDialog(string startingPath, string[] pAllowedFileTypes, out string savePath);
    }

    /// <summary>
    /// Interface for any model dealing with syncing 
    /// </summary>
    public interface ISyncingModel
    {
        /// <summary>
        /// The method is void, so completion is signalled only through pComplete. The interface
        /// states neither the thread the callback runs on nor whether it runs when sync fails.
        /// </summary>
        void StartSyncOnAccount (ACloudStorageAccount pAccount, System.Action pComplete);

        /// <summary>
        /// Begin Sync on Individual Documents. 
        /// </summary>
        /// <param name="pDocument">Document which you want to operate on.</param>
        /// <param name="pComplete">Complete Callback.</param>
        void StartSyncOnDocument (ACloudStorageDocument pDocument, System.Action pComplete);

        /// <summary>
        /// Toggles a selected state of a document from being synced. Used for Select All / Clear
        /// </summary>
        /// <param name="pDocument">Document which you want to operate on.</param>
        /// <param name="pIsSelected">Is Selected.</param>
        void ToggleSyncSelection (ACloudStorageDocument pDocument, bool pIsSelected);
    }

    /// <summary>
    /// Interface for the platform specific rich text input view.
    /// </summary>
    public interface ITextInputView
    {
        void RemoveFromSuperview();
        void BeginEditing ();
        void EndEditing ();

        /// <summary>
        /// Typed with the fully qualified CoreGraphics.CGRect because no using covers that
        /// namespace. This ties any implementation of this cross-platform interface to that Apple
        /// graphics type.
        /// </summary>
        CoreGraphics.CGRect Frame
        {
            get;
            set;
        }

        AEditRichText EditRichText
        {
            get;
            set;
        }

        int TextLength
        {
            get; 
        }
            
        bool DoNotScroll
        {
            get;
            set;
        }

        void SetInsets();
        void SetTextProperties ();
        int GetTextSelectionStart();
        int GetTextSelectionEnd();
        /// <summary>
        /// Returns the library's BBSizeF while Frame uses CGRect, so a caller sizing the view from
        /// this value converts between the two types itself.
        /// </summary>
        BBSizeF GetPreferredSize();
    }

    /// <summary>
    /// Handler for package errors on a document.
    /// </summary>
    /// <param name="pDocument">Document.</param>
    public delegate void PDFPackageErrorHandler (Mirilix.PDF.Document pDocument);

    /// <summary>
    /// Every member is a const string, so its value is copied into each calling assembly at compile
    /// time, and changing a value here needs those callers rebuilt. Matching works on the string
    /// values, which in several places differ from the field names.
    /// </summary>
    public static class Interactions
    {
            // add
        public const string AddArc = "AddArc";
        public const string AddRectangle = "AddRectangle";
        /// <summary>
        /// The value is "AddCircle", not "AddEllipse", so anything matching on the raw string sees
        /// this text.
        /// </summary>
        public const string AddEllipse = "AddCircle";
        public const string AddImage = "AddImage";
        public const string AddAudioRecording = "AddAudioRecording";
        public const string AddCameraImage = "AddCameraImage";
        public const string AddBBImage = "AddBBImage";
        public const string AddImageScanner = "AddImageFromScanner";
        public const string AddText = "AddText";
        public const string AddFreeText = "AddFreeText";
        public const string AddTypewriter = "AddTypewriter";
        public const string AddCallout = "AddCallout";
        public const string AddFlag = "AddFlag";
        public const string AddLine = "AddLine";
        public const string AddArrow = "AddArrow";
        public const string AddLeaderLine = "AddLeaderLine";
        public const string AddPolyline = "AddPolyLine";
        public const string AddPolygon = "AddPolygon";
        public const string AddCloud = "AddCloud";
        public const string AddCloudPlus = "AddCloudPlus";
        public const string AddCloudPlusCallout = "AddCloudPlusCallout";
        public const string AddInk = "AddInk";
        public const string AddSignature = "AddSignature";
        public const string AddHighlight = "AddInkHighlight";
        public const string AddLink = "AddLink";
        public const string AddStamp = "AddStamp";
        public const string ReviewText = "ReviewText";
        public const string AddUnderline = "AddUnderline";
        public const string AddSquiggly = "AddSquiggly";
        public const string AddStrikeout = "AddStrikeOut";
        public const string AddDigitalSignature = "AddDigitalSignature";
        public const string Add3D = "Add3D";
        public const string AddAcroformField = "AddAcroformField";
        public const string AddAcroformTextField = "AddAcroformTextField";
        public const string AddAcroformCheckBox= "AddAcroformCheckBox";
        public const string AddAcroformRadioButton = "AddAcroformRadioButton";
        public const string AddAcroformListBox = "AddAcroformListBox";
        public const string AddAcroformComboBox = "AddAcroformComboBox";
        public const string AddAcroformButton = "AddAcroformButton";
        public const string AddAcroformDigitalSignature = "AddAcroformDigitalSignature";
        public const string AddFileAttachment = "AddFileAttachment";
        public const string AddImageFileAttachment = "AddImageFileAttachment";
        public const string AddLeader = "AddLeader";

        // edit
        public const string EditMarkup = "EditMarkup";
        public const string EditLine = "EditLine";
        public const string EditLeaderLineContent = "EditLeaderLineText";
        /// <summary>
        /// The value is shortened to "EditPoly". EditFreeText and EditPopup below instead append
        /// "Box" to their values.
        /// </summary>
        public const string EditPolygon = "EditPoly";
        public const string EditCloudPlus = "EditCloudPlus";
        public const string EditRectangle = "EditRectangle";
        public const string EditImage = "EditImage";
        public const string EditEllipse = "EditEllipse";
        public const string EditArc = "EditArc";
        public const string EditFreeText = "EditFreeTextBox";
        public const string EditFreeTextContent = "EditFreeTextContent";
        public const string EditInk = "EditInk";
        public const string EditRedact = "EditRedact";
        public const string EditStamp = "EditStamp";
        public const string EditPopup = "EditPopupBox";
        public const string EditPopupContent = "EditPopupContent";
        public const string EditLink = "EditLink";
        public const string EditDigitalSignature = "EditDigitalSignature";
        public const string EditAcroformField = "EditAcroformField";
        public const string Edit3D = "Edit3D";
        public const string EditSound = "EditSound";
        public const string EditText = "EditText";
        public const string AddControlPoint = "AddControlPoint";
        public const string SubtractControlPoint = "SubtractControlPoint";
        public const string ConvertControlPoint = "ConvertControlPoint";
        public const string EditMeasureArea = "EditMeasureArea";
        public const string EditMeasureCount = "EditMeasureCount";
        public const string EditMeasureRadius = "EditMeasureRadius";
        public const string EditMeasureCalibration = "EditMeasureCalibration";
        public const string EditMeasurePerimeter = "EditMeasurePerimeter";

        // select
        public const string SelectLasso = "SelectLasso";
        public const string SelectText = "SelectText";
        public const string SelectSnapshot = "SelectSnapshot";
        public const string EraseContent = "EraseContent";
        public const string CutContent = "CutContent";
        public const string MyToolChest = "MyToolChest";
        public const string StudioFollow = "StudioFollow";

        // measure
        public const string MeasureCalibrate = "MeasureCalibrate";
        public const string MeasureCount = "MeasureCount";
        public const string MeasureLength = "MeasureLength";
        public const string MeasurePerimeter = "MeasurePerimeter";
        public const string MeasureArea = "MeasureArea";
        public const string MeasureVolume = "MeasureVolume";
        public const string MeasureRadius = "MeasureRadius";
        public const string MeasureAreaCutout = "MeasureAreaCutout";

        // custom
        public const string GetRectangle = "GetRectangle";
        public const string GetPrintWindow = "GetPrintWindow";
        public const string GetPoints = "GetPoints";
        public const string AddStampPopover = "AddStampPopover";
    }

    /// <summary>
    /// Where pasted content is placed.
    /// </summary>
    public enum PasteModeEnum
    {
        /// <summary>
        /// No explicit values are given, so Default is 0, CurrentPosition 1 and InPlace 2, and a
        /// field of this type left unassigned reads as Default.
        /// </summary>
        Default,
        CurrentPosition,
        InPlace
    }

    /// <summary>
    /// PolyPoint Enums for the Points Pane
    /// </summary>
    public enum PolyTypeEnum
    {
        Line,
        Polygon,
        CloudPlus,
        Cloud
    }

    /// <summary>
    /// Comparison used by a markup filter.
    /// </summary>
    public enum MarkupFilterTestEnum
    {
        /// <summary>
        /// Implicit numbering pairs each test with its negation: Equals 0 and NotEquals 1, Contains
        /// 2 and NotContains 3, up to EndsWith 6 and NotEndsWith 7. Positive tests therefore land
        /// on even values and negated ones on odd.
        /// </summary>
        Equals,
        NotEquals,
        Contains,
        NotContains,
        BeginsWith,
        NotBeginsWith,
        EndsWith,
        NotEndsWith,
    }

    public enum MarkupListColumnType
    {
        /// <summary>
        /// Implicit numbering makes Text 0 and UserDefined 10, so Text is the default of an unset
        /// column type.
        /// </summary>
        Text,
        RichText,
        CheckBox,
        Date,
        Color,
        Measure,
        Number,
        Choice,
        Layer,
        Capture,
        UserDefined
    }

    /// <summary>
    /// Flags lets ranges combine by bitwise OR. For example, CurrentPage | SelectedPages gives
    /// 0x06, and HasFlag(CurrentPage) on that value is true. No member is 0, so
    /// default(PageRangeEnum) matches no name and prints as 0.
    /// </summary>
    [System.Flags] 
    public enum PageRangeEnum : byte
    {
        AllPages = 0x01,
        CurrentPage = 0x02,
        SelectedPages = 0x04,
        Custom = 0x08,
        CurrentView = 0x10,
        /// <summary>
        /// 0x80 is the top bit of the byte backing type. 0x20 and 0x40 have no member.
        /// </summary>
        PageRange = 0x80,
        // The short names the layer views use for the same ranges.
        All = AllPages,
        Current = CurrentPage,
        Selected = SelectedPages,
        CustomList = Custom
    }
}
