/*
 * Builds the application's table of user commands. The constructor takes a feature manager and,
 * under each string key declared as a constant here, registers an object that carries an icon
 * resource, a localized label and the action to run when the command is invoked. Simple commands
 * are inline delegates that act on the shared application core (AApplicationMac.Core), usually its
 * active document context, view manager or input manager. Tool commands switch the input manager
 * to a named interaction mode, and larger commands are separate feature classes. RegisterGroup
 * then bundles existing keys into named groups. The key strings are also typed as literals
 * elsewhere, such as in the fixed keyboard shortcut table, so a value here cannot change on its
 * own.
 */
using System;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Apple.Utilities;

using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using ElriLio.Registration;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Users;
using Mirilix.PDF.Util;
using Mirilix.PDF.Workers;
using ValviDor.Model.Core;
using ValviDor.Model.PDF.Core;
using ValviDor.ViewModel.Core;
using Mirilix.Types.Core;
using Mirilix.Types.Core.General;
using Foundation;
using Mac.Common.Application;
using Mac.Common.Dock;
using Mac.Common.Views;
using Mac.Common.Windows.View;
using MacUIControl.Interop;
using MacUIControls;
using PlatformCommon;
using XamarinMac.Sparkle;
using Apple = Mirilix.Apple;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common.User
{
    /// <summary>
    /// Holds no instance state: every key is a const and all the work happens in the constructor.
    /// Creating an instance is what fills the feature manager, and creating a second one would run
    /// every Register call again.
    /// </summary>
    public class Features : AFeatures
    {        
        /// <summary>
        /// Keys for the arrow-key features. ShortcutPermissions binds the plain arrow keys to the
        /// first four and Shift plus an arrow to the Shift variants, using these same literal
        /// strings, so the values in both places must match.
        /// </summary>
        public const String ArrowUp = "Arrow.Up";
        public const String ArrowDown = "Arrow.Down";
        public const String ArrowLeft = "Arrow.Left";
        public const String ArrowRight = "Arrow.Right";
        public const String ArrowUpShift = "Arrow.UpShift";
        public const String ArrowDownShift = "Arrow.DownShift";
        public const String ArrowLeftShift = "Arrow.LeftShift";
        public const String ArrowRightShift = "Arrow.RightShift";

        /// <summary>
        /// Command+O is fixed to the literal "File.Open" in ShortcutPermissions, and Command+W to
        /// "View.CloseTab", so these values must keep the spellings that table uses.
        /// </summary>
        public const String OpenFileFeature = "File.Open";
        public const String CloseFileFeature = "File.Close";

        public const String ScanStartScan = "Scan.Start";
        public const String Refresh = "Refresh";

        /// <summary>
        /// Keys for editing the vertices of a shape. AddControlPoint and SubControlPoint get their
        /// own feature classes. ControlPoint is given a ControlPointFeatureGroup object, but it is
        /// registered with Register like a single feature, not with RegisterGroup.
        /// </summary>
        public const String ControlPoint = "Control.Point";
        public const String AddControlPoint = "Add.Control.Point";
        public const String SubControlPoint = "Sub.Control.Point";
        public const String ConvertToArc = "Convert.To.Arc";

        /// <summary>
        /// The cutout and leader keys register dedicated classes near the end of the constructor.
        /// Only the cutout delete feature receives the application core through its constructor.
        /// </summary>
        public const String DeleteCutout = "Cutout.Delete";

        public const String AddLeader = "Add.Leader";
        public const String DeleteLeader = "Delete.Leader";

        public const String CombinePDFsFeature = "CombinePDFs";

        /// <summary>
        /// View keys. Lookups go by the value, not the constant name. ViewLineWeights holds
        /// "View.DisableLineWeights", and ViewRotateCounterClockwise and ViewRotateCounterclockwise
        /// differ only in letter case, so they are two distinct keys.
        /// </summary>
        public const String ViewPreviousFeature = "View.PreviousView";
        public const String ViewNextFeature = "View.NextView";
        public const String ViewOneFullPage = "View.OneFullPage";
        public const String ViewScrollingPages = "View.ScrollingPages";
        /// <summary>
        /// ShortcutPermissions fixes Home and End to "View.PageFirst" and "View.PageLast", and Page
        /// Up and Page Down to "View.PageUp" and "View.PageDown". The first-page, last-page,
        /// next-page and previous-page keys are registered to self-contained classes.
        /// </summary>
        public const String ViewPageFirst = "View.PageFirst";
        public const String ViewPageLast = "View.PageLast";
        public const String ViewPageNext = "View.PageNext";
        public const String ViewPagePrevious = "View.PagePrevious";
        public const String ViewRotateClockwise = "View.RotateClockwise";
        public const String ViewRotateCounterClockwise = "View.RotateCounterClockwise";
        public const String ViewGoToPage = "View.GoToPage";
        public const String ViewDocumentPrevious = "View.DocumentPrevious";
        public const String ViewDocumentNext = "View.DocumentNext";
        public const String ViewActualSize = "View.ActualSize";
        public const String ViewContinuous = "View.Continuous";
        public const String ViewFitPage = "View.FitPage";
        public const String ViewFitWidth = "View.FitWidth";
        public const String ViewSideBySideContinuous = "View.SideBySideContinuous";
        public const String ViewPageDown = "View.PageDown";
        public const String ViewPageUp = "View.PageUp";
        public const String ViewRotateCounterclockwise = "View.RotateCounterclockwise";
        public const String ViewLineWeights = "View.DisableLineWeights";
        public const String ViewSideBySide = "View.SideBySide";
        public const String ViewShowCoverPageInSideBySide = "View.ShowCoverPageInSideBySide";
        public const String ViewSingle = "View.Single";
        public const String ViewCloseAll = "View.CloseAll";
        public const String ViewCloseTab = "View.CloseTab";
        public const String ViewCloseOther = "View.CloseOther";
        /// <summary>
        /// The split keys are fixed to Command+2 ("View.Split"), Control+Command+H
        /// ("View.SplitVertical") and Shift+Command+@ ("Unsplit"). Unsplit has no "View." prefix,
        /// and the shortcut table uses that bare value.
        /// </summary>
        public const String ViewSplit = "View.Split";
        public const String ViewSplitVertical = "View.SplitVertical";
        public const String Unsplit = "Unsplit";

        /// <summary>
        /// Summary export keys. CSV and PDF are also the two members of the markup summary group
        /// registered later. XML and capture are registered as single features only.
        /// </summary>
        public const String DocumentSummaryCSV = "Document.SummaryCSV";
        public const String DocumentSummaryXML = "Document.SummaryXML";
        public const String DocumentSummaryPDF = "Document.SummaryPDF";
        public const String DocumentSummaryCapture = "Document.SummaryCapture";
        public const String DocumentSummaryPrint = "Document.SummaryPrint";

        /// <summary>
        /// Inserting a blank page comes in two keys. One registers AddBlankPageDialogFeature and
        /// the NoDialog key registers AddBlankPageFeature, so a caller chooses the dialog path or
        /// the direct path by key.
        /// </summary>
        public const String DocumentInsertBlankPage = "Document.InsertBlankPage";
        public const String DocumentInsertBlankPageNoDialog = "Document.InsertBlankPageNoDialog";
        public const String DocumentApplyStamp = "Document.ApplyStamp";
        public const String DocumentBatchApplyStamp = "Document.BatchApplyStamp";
        public const String DocumentBatchCompare = "Document.BatchCompare";
        public const String DocumentBatchCropAndPageSetup = "Document.BatchCropAndPagesSetup";
        public const String DocumentBatchFlatten = "Document.BatchFlatten";
        public const String DocumentBatchHeadersAndFooters = "Document.BatchHeadersAndFooters";
        public const String DocumentBatchPrint = "Document.BatchPrint";
        public const String DocumentBatchReduceFileSize = "Document.BatchReduceFileSize";
        public const String DocumentBatchRepairPageContent = "Document.BatchRepairPageContent";
        public const String DocumentBatchRotatePages = "Document.BatchRotatePages";
        public const String DocumentBatchSecurity = "Document.BatchSecurity";
        public const String DocumentBatchSplitDocuments = "Document.BatchSplitDocuments";
        public const String DocumentCompare = "Document.Compare";
        public const String DocumentColorProcessing = "Document.ColorProcessing";
        public const String DocumentCopyPages = "Document.CopyPages";
        public const String DocumentCopyPageToSnapShot = "Document.CopyPageToSnapShot";
        public const String DocumentCreateHyperlinksFromURLs = "Document.CreateHyperlinksFromURLs";
        public const String DocumentCropPages = "Document.CropPages";
        public const String DocumentCutPages = "Document.CutPages";
        public const String DocumentDeletePages = "Document.DeletePages";
        public const String DocumentRotatePageClockwise = "Document.RotatePageClockwise";
        public const String DocumentRotatePageCounterclockwise = "Document.RotatePageCounterclockwise";
        public const String DocumentDeskew = "Document.Deskew";
        /// <summary>
        /// Document-management keys, matched exactly as the values are written. Two more keys of
        /// this family, "Document.DMSReplaceFile" and "Document.DMSShareLink", are registered by
        /// literal string with no constant in this class.
        /// </summary>
        public const String DocumentDMSCheckIn = "Document.DMSCheckIn";
        public const String DocumentDMSCheckOut = "Document.DMSCheckOut";
        public const String DocumentDMSUndoCheckOut = "Document.DMSUndoCheckOut";
        public const String DocumentDMSFree = "Document.DMSFree";
        public const String DocumentDMSUpdateServerCopy = "Document.DMSUpdateServerCopy";
        public const String DocumentDMSVersionHistory = "Document.DMSVirsionHistory";
        public const String DocumentDMSRevisionHistory = "Document.DMSRevisionHistory";
        public const String DocumentDMSOpenProjectCopy = "Document.DMSOpenProjectCopy";
        public const String DocumentDMSRevertChanges = "Document.DMSRevertChanges";
        public const String DocumentDMSEditOffline = "Document.DMSEditOffline";
        public const String DocumentDMSDiscardChanges = "Document.DMSDiscardChanges";
        public const String DocumentFormExportData = "Document.FormExportData";
        public const String DocumentFormImportData = "Document.FormImportData";
        public const String DocumentFormMergeData = "Document.FormMergeData";
        public const String DocumentFormMigrateTypewrittenText = "Document.FormMigrateTypewrittenText";
        public const String DocumentFormResetData = "Document.FormResetData";
        public const String DocumentEmail = "Document.Email";
        public const String DocumentEmailPages = "Document.EmailPages";
        public const String DocumentExploreFolder = "Document.ExploreFolder";
        /// <summary>
        /// Export keys. The four image formats GIF, PNG, JPEG and TIFF are registered to one class,
        /// DocumentExportAsImageFeature, and the instances differ only in the key and label passed
        /// in.
        /// </summary>
        public const String DocumentExportAnnotationsAsTIFF = "Document.ExportAsAnnotationsTIFF";
        public const String DocumentExportAnnotationsAsJPEG = "Document.ExportAsAnnotationsJPEG";
        public const String DocumentExportAnnotationsAsPDF = "Document.ExportAsAnnotationsPDF";
        public const String DocumentExportAnnotationsAsPNG = "Document.ExportAsAnnotationsPNG";
        public const String DocumentExportAnnotationsAsGIF = "Document.ExportAsAnnotationsGIF";
        public const String DocumentExportAnnotationsAsBMP = "Document.ExportAsAnnotationsBMP";
        public const String DocumentExportAsPDFA = "Document.ExportAsPDFA";
        public const String DocumentExportAsTIFF = "Document.ExportAsTIFF";
        public const String DocumentExportAsJPEG = "Document.ExportAsJPEG";
        public const String DocumentExportAsPNG = "Document.ExportAsPNG";
        public const String DocumentExportAsGIF = "Document.ExportAsGIF";
        public const String DocumentExportAsBMP = "Document.ExportAsBMP";
        public const String DocumentExportAsText = "Document.ExportAsText";
        public const String DocumentExportAsWord = "Document.ExportAsWord";
        public const String DocumentExportAsWord97_2003 = "Document.ExportAsWord97_2003";
        public const String DocumentExportAsRTF = "Document.ExportAsRTF";
        public const String DocumentExportAsHTML = "Document.ExportAsHTML";
        public const String DocumentExportAsExcel = "Document.ExportAsExcel";
        public const String DocumentExportAsExcel97_2003 = "Document.ExportAsExcel97_2003";
        public const String DocumentExportAsPowerPoint = "Document.ExportAsPowerPoint";
        public const String DocumentExtractPages = "Document.ExtractPages";
        public const String DocumentFlatten = "Document.Flatten";
        public const String DocumentFlattenAs = "Document.FlattenAs";
        public const String DocumentHeadersAndFooters = "Document.HeadersAndFooters";
        public const String DocumentHeadersAndFootersAdd = "Document.HeadersAndFootersAdd";
        public const String DocumentHeadersAndFootersEdit = "Document.HeadersAndFootersEdit";
        public const String DocumentInsertFromScanner = "Document.InsertFromScanner";
        public const String DocumentInsertLayeredPage = "Document.InsertLayeredPage";
        public const String DocumentInsertPages = "Document.InsertPages";
        public const String DocumentMarkupSpellingMistakes = "Document.MarkupSpellingMistakes";
        public const String DocumentNewPackage = "Document.NewPackage";
        public const String DocumentNumberPages = "Document.NumberPages";
        public const String DocumentOverlayPages = "Document.OverlayPages";
        public const String DocumentCompareDocuments = "Document.CompareDocuments";
        public const String DocumentPageLabelRename = "Document.PageLabelRename";
        public const String DocumentPageSetup = "Document.PageSetup";
        public const String DocumentPastePages = "Document.PastePages";
        public const String DocumentPrint = "Document.Print";
        public const String DocumentPrintView = "Document.PrintView";
        public const String DocumentPrintPages = "Document.PrintPages";
        public const String DocumentProperties = "Document.Properties";
        public const String DocumentPublishCompressed = "Document.PublishCompressed";
        public const String DocumentPublishUncompressed = "Document.PublishUncompressed";
        public const String DocumentReduceFileSize = "Document.ReduceFileSize";
        public const String DocumentPDFArchive = "Document.PDFArchive";
        public const String DocumentRepairPageContent = "Document.RepairPageContent";
        public const String DocumentReplacePages = "Document.ReplacePages";
        public const String DocumentRotateCounterClockwise = "Document.RotateCounterclockwise";
        public const String DocumentRotateClockwise = "Document.RotateClockwise";
        public const String DocumentRotatePages = "Document.RotatePages";
        /// <summary>
        /// Command+S and Shift+Command+S are fixed to "Document.Save" and "Document.SaveAs" in
        /// ShortcutPermissions. Save, save-as and save-all each register their own feature class.
        /// </summary>
        public const String DocumentSave = "Document.Save";
        public const String DocumentSaveAll = "Document.SaveAll";
        public const String DocumentSaveAs = "Document.SaveAs";
        public const String DocumentSplit = "Document.Split";
        public const String DocumentTemplateSaveAs = "Document.TemplateSaveAs";
        public const String DocumentTemplateDelete = "Document.TemplateDelete";
        public const String DocumentTemplateChangeFolder = "Document.TemplateChangeFolder";
        public const String DocumentTemplateImport = "Document.TemplateImport";
        public const String DocumentSaveAsPDFA = "Document.SaveAsPDFA";
        public const String DocumentSecurity = "Document.Security";
        public const String DocumentChangePermissions = "Document.ChangePermissions";
        public const String DocumentSign = "Document.Sign";
        public const String DocumentSignatureCertify = "Document.SignatureCertify";
        public const String DocumentSignatureDigitalIDs = "Document.SignatureDigitalIDs";
        public const String DocumentStudioAdd = "Document.SudioAdd";
        public const String DocumentTranslateMarkups = "Document.TranslateMarkups";
        public const String DocumentUnflatten = "Document.Unflatten";
        public const String DocumentCreateBookmarks = "Document.CreateBookmarks";
        public const String DocumentAuoLabelPages = "Document.AutLabelPages";
        /// <summary>
        /// Command+N is fixed to "Document.New". The handler registered for it runs the
        /// new-document dialog modally.
        /// </summary>
        public const String DocumentNew = "Document.New";

        /// <summary>
        /// Edit keys. EditDelete is the bare "Delete", which Backspace maps to, and FunctionDelete
        /// is what Forward Delete maps to. Each is registered with its own DeleteFeature instance.
        /// Undo, Redo, Cut, Copy, Paste and PasteInPlace are fixed to Command+Z, Shift+Command+Z,
        /// Command+X, Command+C, Command+V and Shift+Command+V.
        /// </summary>
        public const String EditCopy = "Edit.Copy";
        public const String EditCut = "Edit.Cut";
        public const String EditDelete = "Delete";        
        public const String FunctionDelete = "FunctionDelete";
        public const String EditPaste = "Edit.Paste";
        public const String EditPasteInPlace = "Edit.PasteInPlace";
        public const String EditPreferences = "Edit.Preferences";
        public const String EditRedo = "Edit.Redo";
        public const String EditUndo = "Edit.Undo";

        public const String LayerRename = "Layer.Rename";
        public const String LayerShow = "Layer.Show";
        public const String LayerShowAll = "Layer.ShowAll";
        public const String LayerIsolate = "Layer.Isolate";
        public const String LayerMarkupLayer = "Layer.MarkupLayer";

        /// <summary>
        /// Zoom.In and Zoom.Out step the scale by fixed factors. Pan and Zoom have no prefix and
        /// are tool keys that switch the input interaction instead of changing the scale directly.
        /// </summary>
        public const String ZoomIn = "Zoom.In";
        public const String ZoomOut = "Zoom.Out";

        public const String Pan = "Pan";
        public const String Zoom = "Zoom";

        /// <summary>
        /// Markup keys. Tool keys switch the input manager's interaction to a creation mode.
        /// Commands such as ordering, grouping, flattening and reply register their own feature
        /// classes.
        /// </summary>
        public const String Markup3D = "Markup.3D";
        public const String MarkupArc = "Markup.Arc";
        public const String MarkupArrow = "Markup.Arrow";
        public const String MarkupBringToFront = "Markup.BringToFront";
        public const String MarkupBringForward = "Markup.BringForward";
        public const String MarkupCallout = "Markup.Callout";
        public const String MarkupCaptureFromFile = "Markup.CaptureFromFile";
        public const String MarkupCloud = "Markup.Cloud";
        public const String MarkupCloudPlus = "Markup.CloudPlus";
        public const String MarkupDigitalSignature = "Markup.DigitalSignature";
        public const String MarkupDimension = "Markup.Dimension";
        public const String MarkupEditAction = "Markup.EditAction";
        public const String MarkupDeleteAction = "Markup.DeleteAction";
        public const String MarkupEditContents = "Markup.EditContents";
        public const String MarkupEllipse = "Markup.Ellipse";
        public const String MarkupExport = "Markup.Export";
        public const String MarkupFlag = "Markup.Flag";
        public const String MarkupFileAttachment = "Markup.FileAttachment";
        public const String MarkupFlatten = "Markup.Flatten";
        public const String MarkupGroup = "Markup.Group";
        public const String MarkupHighlight = "Markup.Highlight";
        public const String MarkupHyperlink = "Markup.Hyperlink";
        public const String MarkupImage = "Markup.Image";
        public const String MarkupCameraImage = "Markup.CameraImage";
        public const String MarkupAudioRecording = "Markup.AudioRecording";
        public const String MarkupImageFromScanner = "Markup.ImageFromScanner";
        public const String MarkupImport = "Markup.Import";
        public const String MarkupLine = "Markup.Line";
        public const String MarkupNote = "Markup.Note";
        public const String MarkupPen = "Markup.Pen";
        public const String MarkupPolygon = "Markup.Polygon";
        public const String MarkupPolyline = "Markup.Polyline";
        public const String MarkupRebuild = "Markup.Rebuild";
        public const String MarkupRectangle = "Markup.Rectangle";
        public const String MarkupReply = "Markup.Reply";
        public const String MarkupReviewText = "Markup.ReviewText";
        public const String MarkupSendToBack = "Markup.SendToBack";
        public const String MarkupSendBackward = "Markup.SendBackward";
        public const String MarkupSquiggly = "Markup.Squiggly";
        public const String MarkupStamp = "Markup.Stamp";
        public const String MarkupStrikethrough = "Markup.Strikethrough";
        public const String MarkupTextBox = "Markup.TextBox";
        public const String MarkupToggleLock = "Markup.ToggleLock";
        public const String MarkupUngroup = "Markup.UnGroup";
        public const String MarkupUnderline = "Markup.Underline";
        public const String MarkupTypewriter = "Markup.Typewriter";
        public const String MarkupDelete = "Markup.Delete";
        public const String MarkupEscapeInteraction = "Markup.EscapeInteraction";

        /// <summary>
        /// Check and Uncheck call SetCheck on the annotation property manager with true and false.
        /// ClearAllCheckmarks and SetAsDefault go through other handlers.
        /// </summary>
        public const String MarkupCheck = "Markup.Check";
        public const String MarkupUncheck = "Markup.Uncheck";
        public const String MarkupClearAllCheckmarks = "Markup.ClearAllCheckmarks";
        public const String MarkupSetAsDefault = "Markup.SetAsDefault";

        /// <summary>
        /// Keys used with RegisterGroup rather than with single features. Several have short values
        /// with no prefix, such as "Order" here and "Align" for GroupAlignment further down.
        /// </summary>
        public const String GroupMarkupSummary = "Group.MarkupSummary";
        public const String GroupSearchResults = "Group.SearchResults";
        public const String GroupDocumentPublish = "Group.DocumentPublish";

        public const String DeleteItemFromGroup = "DeleteItemFromGroup";
        public const String ResumeCount = "ResumeCount";
        public const String GroupOrder = "Order";
        public const String GroupText = "GroupText";
        public const String GroupPen = "GroupPen";
        public const String GroupLines = "GroupLines";
        public const String GroupShapes = "GroupShapes";
        public const String GroupContent = "GroupContent";

        /// <summary>
        /// Measurement keys. Most values start with "Measure.", but Measure3PointRadius is
        /// "Features.Measure3PointRadius", and only the value is used as the key.
        /// </summary>
        public const string MeasureTool = "Measure.MeasureTool";
        public const string MeasureCalibrate = "Measure.MeasureCalibrate";
        public const string MeasureLength = "Measure.MeasureLength";
        public const string MeasurePerimeter = "Measure.MeasurePerimeter";
        public const string MeasureArea = "Measure.MeasureArea";
        public const string MeasureVolume = "Measure.MeasureVolume";
        public const string MeasureCount = "Measure.MeasureCount";
        public const string MeasureDiameter = "Measure.MeasureDiameter";
        public const string MeasureAngle = "Measure.MeasureAngle";
        public const string MeasureCenterRadius = "Measure.MeasureCenterRadius";
        public const string Measure3PointRadius = "Features.Measure3PointRadius";
        public const string MeasureAreaCutout = "Measure.MeasureAreaCutout";

        /// <summary>
        /// Toggle keys, each registered to a self-contained class. ToggleSync is registered next to
        /// the split-view features, not with the snap and grid toggles.
        /// </summary>
        public const string ToggleSnapToContent = "Toggle.ContentSnap";
        public const string ToggleSnapToMarkup = "Toggle.MarkupSnap";
        public const string ToggleSnapToGrid = "Toggle.GridSnap";
        public const string ToggleShowGrid = "Toggle.ShowGrid";
        public const string ToggleReuse = "Toggle.Reuse";
        public const string ToggleSync = "Toggle.Sync";
        public const string ToggleDimmer = "Toggle.Dimmer";

        /// <summary>
        /// Selection keys. Select and SelectLasso have no prefix, while the text selection keys use
        /// "Edit.". Command+A is fixed to "SelectAll" and the bare G key to "Snapshot".
        /// </summary>
        public const String Select = "Select";
        public const String SelectLasso = "SelectLasso";
        public const String SelectAll = "SelectAll";
        public const String SelectAllText = "Edit.SelectAllText";
        public const String SelectDeselectAllText = "Edit.DeselectAllText";
        public const String SelectText = "Edit.SelectText";
        public const String SelectPrintBox = "SelectPrintBox";
        public const String SnapShot = "Snapshot";
        public const String EraseContent = "EraseContent";
        public const String CutContent = "CutContent";
        /// <summary>
        /// The Search value is also the index into the core's DockTabs that the search handler uses
        /// to find its tab.
        /// </summary>
        public const String Search = "Search";
        public const String SearchHotWord = "Search.HotWord";
        public const String SearchNext = "Search.Next";
        public const String SearchPrevious = "Search.Previous";

        /// <summary>
        /// The handlers for the properties and studio tabs look up their tabs by the literal names
        /// "Properties" and "Studio", not by these key values.
        /// </summary>
        public const String ShowPropertiesTab = "ShowPropertiesTab";
        public const String ShowSearchTab = "ShowSearchTab";
        public const String ShowStudioTab = "ShowStudioTab";

        public const String AddNote = "AddNote";
        public const String AddBookmark = "AddBookmark";
        public const String AutosizeTextBox = "AutosizeTextBox";
        public const String ShowInFinder = "ShowInFinder";
        public const String CopyPathToClipboard = "CopyPathToClipboard";

        /// <summary>
        /// ShowLog, EmailLog and EmailSupport each build the same log path: the Application Support
        /// directory, a fixed subfolder, then the application's LogFileName.
        /// </summary>
        public const String ShowLog = "ShowLog";
        public const String EmailLog = "EmailLog";
        public const String EmailSupport = "EmailSupport";
        public const String EmailSuggestion = "EmailSuggestion";

        public const String ResumeSequence = "ResumeSequence";
        public const String ResetSequence = "ResetSequence";
        public const String CancelOperation = "CancelOperation";

        public const String DeleteBookmark = "DeleteBookmark";
        public const String AddChildBookmark = "AddChildBookmark";
        public const String EditBookmark = "EditBookmark";

        public const String HidePanels = "HidePanels";

        public const String ImportStamp = "ImportStamp";
        public const String ChangeStampFolder = "ChangeStampFolder";
        public const String CreateStamp = "CreateStamp";
        public const String EditStamp = "EditStamp";
        public const String ResetDefaultStampFolder = "ResetDefaultStampFolder";
        public const String Registration = "Registration";
        public const String ApplyToAllPages = "ApplyToAllPages";
        public const String HideCommandBar = "HideCommandBar";
        public const String ShowKeyboardShortcuts = "ShowKeyboardShortcuts";
        public const String ShowGettingStarted = "ShowGettingStarted";
        public const String ShowRevuMacEULA = "ShowRevuMacEULA";
        public const String Fullscreen = "Fullscreen";
        public const string CheckForUpdates = "CheckForUpdates";

        /// <summary>
        /// Alignment keys. The Align group lists fourteen of them in a set order, and its separator
        /// positions are indices into that order, so adding or moving a key in the group means
        /// revisiting both.
        /// </summary>
        public const string AlignFlipHorizontal = "Align.FlipHorizontal";
        public const string AlignFlipVertical = "Align.FlipVertical";
        public const string GroupAlignment = "Align";
        public const string AlignBottom = "Align.Bottom";
        public const string AlignHeight = "Align.Height";
        public const string AlignLeft = "Align.Left";
        public const string AlignCenter = "Align.Center";
        public const string AlignRight = "Align.Right";
        public const string AlignSize = "Align.Size";
        public const string AlignTop = "Align.Top";
        public const string AlignMiddle = "Align.Middle";
        public const string AlignWidth = "Align.Width";
        public const string AlignDistributeHorizontally = "Align.SpacingHorizontal";
        public const string AlignDistributeVertically = "Align.SpacingVertical";
        public const string AlignCenterDocument = "Align.CenterDocument";

        /// <summary>
        /// Registers every feature and group in one pass. Each Register call pairs a key with a
        /// feature object, usually built from the same key, an icon resource (String.Empty where
        /// there is none), a label and a handler. Handlers run later, when the command is invoked,
        /// and read the application's active state at that moment. That is why most handlers first
        /// check for a missing view manager or document context and then do nothing.
        /// </summary>
        public Features(Mirilix.Foundation.Core.Features.IFeatureManager pFeatureManager)
        {
            // Opens the shared open panel, limited to PDF and common image extensions and with
            // multiple selection on, then hands each chosen file to the application's file-open
            // handler.
            pFeatureManager.Register(OpenFileFeature, new Feature(OpenFileFeature, Mirilix.MacCommon.Properties.ResourcesMac.OpenFileImage, Apple.Resources.Resources.StrOpen, delegate (Object sender, EventArgs e)
            {
                var openPanel = BBOpenPanel.OpenPanel;
                openPanel.AllowedFileTypes = new[] { "pdf", "tiff", "tif", "jpeg", "jpg", "png", "gif" };
                openPanel.AllowsMultipleSelection = true;

                // RunModal returns 1 for the AppKit OK response. A cancelled panel, or a null URL
                // list, opens nothing.
                var result = openPanel.RunModal();
                if (result == 1 && openPanel.Urls != null)
                {
                    // The file-open handler is fetched once and reused for every selected URL.
                    // Files are opened one by one in the order the panel returns them, using each
                    // URL's Path.
                    var fileOpenerHandler = Mirilix.Framework.Redline.Factory.GetFileOpenHandler();

                    foreach (var openedUrl in openPanel.Urls)
                    {
                        fileOpenerHandler.Open(openedUrl.Path);
                    }
                }

            }));

            // The previous and next view features, and the page navigation features below, are
            // self-contained classes that take no constructor arguments.
            pFeatureManager.Register(ViewPreviousFeature, new PreviousViewFeature());
            pFeatureManager.Register(ViewNextFeature, new NextViewFeature());

            // Sets the layout to one full page without passing a scale type. ViewScrollingPages
            // below also asks for fit-width. With no active view manager, the command does
            // nothing.
            pFeatureManager.Register(ViewOneFullPage, new Feature(ViewOneFullPage, Mirilix.MacCommon.Properties.ResourcesMac.OneFullPage, Apple.Resources.Resources.StrOneFullPage, delegate (Object sender, EventArgs e)
            {
                ViewManager viewManager = AApplicationMac.Core.ActiveViewManager;
                if (viewManager != null)
                    viewManager.DocumentView.SetPageLayoutAndScaleType(PageLayoutEnum.OneFullPage);
            }));

            pFeatureManager.Register(ViewScrollingPages, new Feature(ViewScrollingPages, Mirilix.MacCommon.Properties.ResourcesMac.ScrollingPages, Apple.Resources.Resources.StrScrollingPages, delegate (Object sender, EventArgs e)
            {
                ViewManager viewManager = AApplicationMac.Core.ActiveViewManager;
                if (viewManager != null)
                    viewManager.DocumentView.SetPageLayoutAndScaleType(PageLayoutEnum.ScrollingPages, Mirilix.Core.Framework.DocumentView.ZoomFitEnu.FitWidth);
            }));

            // Every interaction feature in this constructor passes the same mode name both to
            // SetCurrentInteraction and as the last constructor argument. Here the name is the
            // literal "PanZoom", while Zoom and the markup tools turn
            // AInputManager.InputManagerModes values into strings.
            pFeatureManager.Register(Pan, new FeatureInteraction(Pan, Mirilix.MacCommon.Properties.ResourcesMac.Pan, Apple.Resources.Resources.StrPan, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction("PanZoom");
            }, "PanZoom"));

            // Zoom starts the ZoomRectangle interaction. The scale changes only when that
            // interaction acts on input, unlike Zoom.In and Zoom.Out, which rescale at once.
            pFeatureManager.Register(Zoom, new FeatureInteraction(Zoom, Mirilix.MacCommon.Properties.ResourcesMac.Zoom, Apple.Resources.Resources.StrZoom, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.ZoomRectangle.ToString());
            }, AInputManager.InputManagerModes.ZoomRectangle.ToString()));

            pFeatureManager.Register(ViewPageFirst, new FirstPageFeature());

            pFeatureManager.Register(ViewPageLast, new LastPageFeature());

            pFeatureManager.Register(ViewPageNext, new NextPageFeature());

            pFeatureManager.Register(ViewPagePrevious, new PreviousPageFeature());

            pFeatureManager.Register(ViewPageUp, new PageUpFeature());

            pFeatureManager.Register(ViewPageDown, new PageDownFeature());

            pFeatureManager.Register(ViewRotateClockwise, new Feature(ViewRotateClockwise, Mirilix.MacCommon.Properties.ResourcesMac.RotateClockwise, Apple.Resources.Resources.StrFeatureRotateViewClockwise, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Rotate View Clockwise");
            }));

            pFeatureManager.Register(ViewRotateCounterClockwise, new Feature(ViewRotateCounterClockwise, Mirilix.MacCommon.Properties.ResourcesMac.RotateCounterClockwise, Apple.Resources.Resources.StrFeatureRotateViewCounterClockwise, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Rotate View Counter Clockwise");
            }));

            pFeatureManager.Register(ViewGoToPage, new GoToPageFeature());

            pFeatureManager.Register(ViewDocumentNext, new Feature(ViewDocumentNext, String.Empty, Apple.Resources.Resources.StrFeaturePreviousDocument, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Previous Document...");
            }));

            pFeatureManager.Register(ViewDocumentPrevious, new Feature(ViewDocumentPrevious, String.Empty, Apple.Resources.Resources.StrFeatureNextDocument, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Next Document...");
            }));

            // ActualSize, FitPage and FitWidth change only the zoom of the active document context
            // through ZoomFit and leave the page layout alone. They need a document context, not a
            // view manager.
            pFeatureManager.Register(ViewActualSize, new Feature(ViewActualSize, Mirilix.MacCommon.Properties.ResourcesMac.ActualSize, Apple.Resources.Resources.StrFeatureActualSize, delegate (Object sender, EventArgs e)
            {
                IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
                if (context != null)
                    context.ZoomFit(Mirilix.Core.Framework.DocumentView.ZoomFitEnu.ActualSize);
            }));

            pFeatureManager.Register(ViewFitPage, new Feature(ViewFitPage, Mirilix.MacCommon.Properties.ResourcesMac.FitPage, Apple.Resources.Resources.StrFeatureFitPage, delegate (Object sender, EventArgs e)
            {
                IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
                if (context != null)
                    context.ZoomFit(Mirilix.Core.Framework.DocumentView.ZoomFitEnu.FitPage);
            }));

            pFeatureManager.Register(ViewFitWidth, new Feature(ViewFitWidth, Mirilix.MacCommon.Properties.ResourcesMac.FitWidth, Apple.Resources.Resources.StrFeatureFitWidth, delegate (Object sender, EventArgs e)
            {
                IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
                if (context != null)
                    context.ZoomFit(Mirilix.Core.Framework.DocumentView.ZoomFitEnu.FitWidth);
            }));

            // ViewSingle and ViewContinuous change the layout but keep the zoom mode by passing
            // the active context's current ScaleType. Both the view manager and the document
            // context must be present or nothing changes. This differs from ViewOneFullPage and
            // ViewScrollingPages, which choose their own scale behaviour.
            pFeatureManager.Register(ViewSingle, new Feature(ViewSingle, Mirilix.MacCommon.Properties.ResourcesMac.SinglePage, Apple.Resources.Resources.StrFeatureViewSingle, delegate (Object sender, EventArgs e)
            {
                ViewManager viewManager = AApplicationMac.Core.ActiveViewManager;
                if (viewManager != null)
                {
                    if (AApplicationMac.Core.ActiveDocumentContext != null)
                    {
                        viewManager.DocumentView.SetPageLayoutAndScaleType(PageLayoutEnum.OneFullPage, AApplicationMac.Core.ActiveDocumentContext.ScaleType);
                    }
                }
            }));

            pFeatureManager.Register(ViewContinuous, new Feature(ViewContinuous, Mirilix.MacCommon.Properties.ResourcesMac.ContinuousPage, Apple.Resources.Resources.StrFeatureViewContinuous, delegate (Object sender, EventArgs e)
            {
                ViewManager viewManager = AApplicationMac.Core.ActiveViewManager;
                if (viewManager != null)
                {
                    if (AApplicationMac.Core.ActiveDocumentContext != null)
                    {
                        viewManager.DocumentView.SetPageLayoutAndScaleType(PageLayoutEnum.ScrollingPages, AApplicationMac.Core.ActiveDocumentContext.ScaleType);
                    }
                }
            }));

            // Refresh redraws the active canvas. The context's DocumentCanvas is cast to
            // IDocumentCanvas to reach Refresh, the same pattern the zoom commands use after
            // rescaling.
            pFeatureManager.Register(Refresh, new Feature(Refresh, String.Empty, Apple.Resources.Resources.StrFeatureRefresh, delegate (Object sender, EventArgs e)
            {
                IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
                if (context != null)
                {
                    var documentCanvas = context.DocumentCanvas as IDocumentCanvas;
                    documentCanvas.Refresh();
                }
            }));

            // The CSV, XML, PDF and capture summaries are each a dedicated class built from the
            // key, no icon and a localized label.
            pFeatureManager.Register(DocumentSummaryCSV, new CSVSummaryFeature(DocumentSummaryCSV, String.Empty, Apple.Resources.Resources.StrCSVSummary));

            pFeatureManager.Register(DocumentSummaryXML, new XMLSummaryFeature(DocumentSummaryXML, String.Empty, Apple.Resources.Resources.StrXMLSummary));

            pFeatureManager.Register(DocumentSummaryPDF, new PDFSummaryFeature(DocumentSummaryPDF, String.Empty, Apple.Resources.Resources.StrPdfSummary));

            pFeatureManager.Register(DocumentSummaryPrint, new Feature(DocumentSummaryCSV, String.Empty, "Summary Print", delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Document Summary Print");
            }));

            pFeatureManager.Register(DocumentSummaryCapture, new CaptureSummaryFeature(DocumentSummaryCapture, String.Empty, Apple.Resources.Resources.StrCaptureSummary));

            // Groups the CSV and PDF summary keys under the markup summary label and the Summary
            // icon. The member keys are passed as an array of strings, so the group refers to
            // features by key.
            pFeatureManager.RegisterGroup(GroupMarkupSummary, Apple.Resources.Resources.StrMarkupSummary, Mirilix.MacCommon.Properties.ResourcesMac.Summary, String.Empty,
                new string[] { DocumentSummaryCSV, DocumentSummaryPDF });

            pFeatureManager.Register(DocumentNew, new Feature(DocumentNew, Mirilix.MacCommon.Properties.ResourcesMac.DocumentNew, Apple.Resources.Resources.StrFeatureNew, delegate (Object sender, EventArgs e)
            {
                var dialog = new CreateNewDocumentDialog();
                dialog.RunModal();
            }));

            pFeatureManager.Register(DocumentInsertBlankPage, new AddBlankPageDialogFeature());

            pFeatureManager.Register(DocumentInsertBlankPageNoDialog, new AddBlankPageFeature());

            pFeatureManager.Register(DocumentInsertPages, new InsertPagesFeature());

            pFeatureManager.Register(CombinePDFsFeature, new CombineDocumentsFeature());

            // The features for reduce file size, change permissions, compare documents and delete
            // cutout receive the application core, and for the first two also a dialog service
            // object, through their constructors. The other classes take no arguments.
            pFeatureManager.Register(DocumentReduceFileSize, new ReduceFileSizeFeature(AApplicationMac.Core, new ReduceFileSizeDialogService()));

            pFeatureManager.Register(DocumentHeadersAndFooters, new HeadersAndFootersFeature());

            pFeatureManager.Register(DocumentHeadersAndFootersAdd, new HeadersAndFootersAddFeature());
            pFeatureManager.Register(DocumentHeadersAndFootersEdit, new HeadersAndFootersEditFeature());

            pFeatureManager.Register(DocumentOverlayPages, new OverlayFeature());

            pFeatureManager.Register(DocumentCompareDocuments, new CompareDocumentsFeature(AApplicationMac.Core));

            pFeatureManager.Register(DocumentSplit, new Feature(DocumentSplit, String.Empty, Apple.Resources.Resources.StrFeatureSplit, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Document Split..");
            }));

            pFeatureManager.Register(DocumentReplacePages, new ReplacePagesFeature());

            pFeatureManager.Register(DocumentDeletePages, new DeletePagesFeature());

            pFeatureManager.Register(DocumentRotatePages, new Feature(DocumentRotatePages, Mirilix.MacCommon.Properties.ResourcesMac.DocumentRotatePages, Apple.Resources.Resources.StrFeatureRotatePages, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Insert Blank Page...");
            }));

            pFeatureManager.Register(DocumentNumberPages, new Feature(DocumentNumberPages, Mirilix.MacCommon.Properties.ResourcesMac.DocumentNumberPages, Apple.Resources.Resources.StrFeatureNumberPages, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Insert Blank Page...");
            }));

            pFeatureManager.Register(DocumentChangePermissions, new ChangePermissionsFeature(AApplicationMac.Core, new DocumentSecurityDialogService()));

            pFeatureManager.Register(EditCopy, new CopyFeature());

            pFeatureManager.Register(EditCut, new CutFeature());

            pFeatureManager.Register(EditPaste, new PasteFeature());

            pFeatureManager.Register(EditPasteInPlace, new PasteInPlaceFeature());

            pFeatureManager.Register(EditDelete, new DeleteFeature());

            // FunctionDelete gets a second, separate DeleteFeature instance, so Backspace
            // ("Delete") and Forward Delete ("FunctionDelete") run the same class under different
            // keys.
            pFeatureManager.Register(FunctionDelete, new DeleteFeature());

            pFeatureManager.Register(DeleteItemFromGroup, new DeleteItemFromGroupFeature());

            pFeatureManager.Register(ResumeCount, new ResumeCountFeature());

            pFeatureManager.Register(EditPreferences, new Feature(EditPreferences, Mirilix.MacCommon.Properties.ResourcesMac.EditPreferences, Apple.Resources.Resources.StrFeatureEditPreferences, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.MenuGeneral.LaunchPreferences();
            }));

            pFeatureManager.Register(MarkupImport, new MarkupImportFeature());

            pFeatureManager.Register(MarkupExport, new MarkupExportFeature());

            // Shape tools. Each MarkupInteractionFeature switches the input manager to an Add
            // mode, and the mode name does not always follow the key: MarkupEllipse starts
            // AddCircle.
            pFeatureManager.Register(MarkupEllipse, new MarkupInteractionFeature(MarkupEllipse, Mirilix.MacCommon.Properties.ResourcesMac.Ellipse, Apple.Resources.Resources.StrFeatureEllipse, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddCircle.ToString());
            }, AInputManager.InputManagerModes.AddCircle.ToString()));

            pFeatureManager.Register(MarkupRectangle, new MarkupInteractionFeature(MarkupRectangle, Mirilix.MacCommon.Properties.ResourcesMac.Rectangle, Apple.Resources.Resources.StrFeatureRectangle, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddRectangle.ToString());
            }, AInputManager.InputManagerModes.AddRectangle.ToString()));

            pFeatureManager.Register(MarkupStamp, new MarkupInteractionFeature(MarkupStamp, Mirilix.MacCommon.Properties.ResourcesMac.Stamp, Apple.Resources.Resources.StrFeatureStamp, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddStamp.ToString());
            }, AInputManager.InputManagerModes.AddStamp.ToString()));

            pFeatureManager.Register(MarkupCloud, new MarkupInteractionFeature(MarkupCloud, Mirilix.MacCommon.Properties.ResourcesMac.Cloud, Apple.Resources.Resources.StrFeatureCloud, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddCloud.ToString());
            }, AInputManager.InputManagerModes.AddCloud.ToString()));

            pFeatureManager.Register(MarkupCloudPlus, new MarkupInteractionFeature(MarkupCloudPlus, Mirilix.MacCommon.Properties.ResourcesMac.CloudPlus, Apple.Resources.Resources.StrFeatureCloudPlus, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddCloudPlus.ToString());
            }, AInputManager.InputManagerModes.AddCloudPlus.ToString()));

            // The polygon starts AddPolygon, while the polyline's mode is spelled AddPolyLine with
            // a capital L. The string comes from the enum member name, so it follows that
            // spelling.
            pFeatureManager.Register(MarkupPolygon, new MarkupInteractionFeature(MarkupPolygon, Mirilix.MacCommon.Properties.ResourcesMac.Polygon, Apple.Resources.Resources.StrFeaturePolygon, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddPolygon.ToString());
            }, AInputManager.InputManagerModes.AddPolygon.ToString()));

            pFeatureManager.Register(MarkupPolyline, new MarkupInteractionFeature(MarkupPolyline, Mirilix.MacCommon.Properties.ResourcesMac.Polyline, Apple.Resources.Resources.StrFeaturePolyline, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddPolyLine.ToString());
            }, AInputManager.InputManagerModes.AddPolyLine.ToString()));

            // There are several different features for different parts of measure.
            // This calls the last measure action.
            pFeatureManager.Register(MeasureTool, new Feature(MeasureTool, Mirilix.MacCommon.Properties.ResourcesMac.MeasureTool, Apple.Resources.Resources.StrFeatureMeasureTool, delegate (Object sender, EventArgs e)
            {
                // LastMeasureType is used directly as an interaction name. When it is null or
                // empty the command does nothing, and the current interaction stays as it was.
                string lastMeasureType = AApplicationMac.Core.MeasurementManager.LastMeasureType;
                if (!string.IsNullOrEmpty(lastMeasureType))
                {
                    AApplicationMac.Core.InputManager.SetCurrentInteraction(lastMeasureType);
                }
            }));

            // Calibration has its own class. Area, volume, length, perimeter and center radius are
            // MeasurementFeature tools that each switch to a Measure mode. Cutout and count
            // further down use MarkupInteractionFeature with their own Measure modes.
            pFeatureManager.Register(MeasureCalibrate, new CalibrateFeature());

            pFeatureManager.Register(MeasureArea, new MeasurementFeature(MeasureArea, Mirilix.MacCommon.Properties.ResourcesMac.Area, Apple.Resources.Resources.StrFeatureArea, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.MeasureArea.ToString());
            }, AInputManager.InputManagerModes.MeasureArea.ToString()));

            pFeatureManager.Register(MeasureVolume, new MeasurementFeature(MeasureVolume, Mirilix.MacCommon.Properties.ResourcesMac.Volume, Apple.Resources.Resources.StrFeatureVolume, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.MeasureVolume.ToString());
            }, AInputManager.InputManagerModes.MeasureVolume.ToString()));

            pFeatureManager.Register(MeasureLength, new MeasurementFeature(MeasureLength, Mirilix.MacCommon.Properties.ResourcesMac.MeasureLinear, Apple.Resources.Resources.StrLength, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.MeasureLength.ToString());
            }, AInputManager.InputManagerModes.MeasureLength.ToString()));

            pFeatureManager.Register(MeasurePerimeter, new MeasurementFeature(MeasurePerimeter, Mirilix.MacCommon.Properties.ResourcesMac.Perimeter, Apple.Resources.Resources.StrFeaturePerimeter, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.MeasurePerimeter.ToString());
            }, AInputManager.InputManagerModes.MeasurePerimeter.ToString()));

            pFeatureManager.Register(MeasureDiameter, new Feature(MeasureDiameter, Mirilix.MacCommon.Properties.ResourcesMac.MeasureDiameter, Apple.Resources.Resources.StrFeatureMeasureDiameter, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Measure Diameter...");
            }));

            pFeatureManager.Register(MeasureAngle, new Feature(MeasureAngle, Mirilix.MacCommon.Properties.ResourcesMac.MeasureAngle, Apple.Resources.Resources.StrFeatureMeasureAngle, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Measure Angle...");
            }));

            // Center radius starts the MeasureRadius mode. The three-point radius key registered
            // next shares the MeasureRadius icon but is a plain Feature whose handler starts no
            // interaction.
            pFeatureManager.Register(MeasureCenterRadius, new MeasurementFeature(MeasureCenterRadius, Mirilix.MacCommon.Properties.ResourcesMac.MeasureRadius, Apple.Resources.Resources.StrFeatureMeasureCenterRadius, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.MeasureRadius.ToString());
            }, AInputManager.InputManagerModes.MeasureRadius.ToString()));

            pFeatureManager.Register(Measure3PointRadius, new Feature(Measure3PointRadius, Mirilix.MacCommon.Properties.ResourcesMac.MeasureRadius, Apple.Resources.Resources.StrFeatureMeasure3PointRadius, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Measure 3-Point Radius...");
            }));

            // Area cutout and count are measurement modes registered through
            // MarkupInteractionFeature rather than MeasurementFeature. They start
            // MeasureAreaCutout and MeasureCount.
            pFeatureManager.Register(MeasureAreaCutout, new MarkupInteractionFeature(MeasureAreaCutout, Mirilix.MacCommon.Properties.ResourcesMac.MeasureAreaCutout, Apple.Resources.Resources.StrCutout, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.MeasureAreaCutout.ToString());
            }, AInputManager.InputManagerModes.MeasureAreaCutout.ToString()));

            pFeatureManager.Register(MeasureCount, new MarkupInteractionFeature(MeasureCount, Mirilix.MacCommon.Properties.ResourcesMac.Count, Apple.Resources.Resources.StrCount, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.MeasureCount.ToString());
            }, AInputManager.InputManagerModes.MeasureCount.ToString()));

            // The snap, grid, reuse and dimmer toggles are self-contained classes, each under its
            // own Toggle key.
            pFeatureManager.Register(ToggleSnapToContent, new SnapToContentFeature());

            pFeatureManager.Register(ToggleSnapToMarkup, new SnapToMarkupFeature());

            pFeatureManager.Register(ToggleShowGrid, new ShowGridFeature());

            pFeatureManager.Register(ToggleSnapToGrid, new SnapToGridFeature());

            pFeatureManager.Register(ToggleReuse, new ReuseFeature());

            pFeatureManager.Register(ToggleDimmer, new DimmerFeature());

            // Line-family tools: arc, line, arrow and dimension. Dimension starts the
            // AddLeaderLine mode and uses the LeaderLine icon, so its mode name differs from its
            // key.
            pFeatureManager.Register(MarkupArc, new MarkupInteractionFeature(MarkupArc, Mirilix.MacCommon.Properties.ResourcesMac.Arc, Apple.Resources.Resources.StrArc, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddArc.ToString());
            }, AInputManager.InputManagerModes.AddArc.ToString()));

            pFeatureManager.Register(MarkupLine, new MarkupInteractionFeature(MarkupLine, Mirilix.MacCommon.Properties.ResourcesMac.Line, Apple.Resources.Resources.StrFeatureLine, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddLine.ToString());
            }, AInputManager.InputManagerModes.AddLine.ToString()));

            pFeatureManager.Register(MarkupArrow, new MarkupInteractionFeature(MarkupArrow, Mirilix.MacCommon.Properties.ResourcesMac.LineArrow, Apple.Resources.Resources.StrArrow, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddArrow.ToString());
            }, AInputManager.InputManagerModes.AddArrow.ToString()));

            pFeatureManager.Register(MarkupDimension, new MarkupInteractionFeature(MarkupDimension, Mirilix.MacCommon.Properties.ResourcesMac.LeaderLine, Apple.Resources.Resources.StrFeatureDimension, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddLeaderLine.ToString());
            }, AInputManager.InputManagerModes.AddLeaderLine.ToString()));

            pFeatureManager.Register(MarkupCallout, new MarkupInteractionFeature(MarkupCallout, Mirilix.MacCommon.Properties.ResourcesMac.Callout, Apple.Resources.Resources.StrFeatureCallout, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddCallout.ToString());
            }, AInputManager.InputManagerModes.AddCallout.ToString()));

            // The handler is an anonymous delegate with no parameter list, which C# allows
            // wherever an EventHandler is expected; it behaves like the others. The text box
            // starts the AddFreeText mode.
            pFeatureManager.Register(MarkupTextBox, new MarkupInteractionFeature(MarkupTextBox, Mirilix.MacCommon.Properties.ResourcesMac.Text, Apple.Resources.Resources.StrFeatureTextBox, delegate
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddFreeText.ToString());
            }, AInputManager.InputManagerModes.AddFreeText.ToString()));

            pFeatureManager.Register(MarkupTypewriter, new MarkupInteractionFeature(MarkupTypewriter, Mirilix.MacCommon.Properties.ResourcesMac.TypeWriter, Apple.Resources.Resources.StrTypewriter, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddTypewriter.ToString());
            }, AInputManager.InputManagerModes.AddTypewriter.ToString()));

            // Pen and highlighter start the ink modes AddInk and AddInkHighlight, and the two are
            // later grouped under GroupPen.
            pFeatureManager.Register(MarkupPen, new MarkupInteractionFeature(MarkupPen, Mirilix.MacCommon.Properties.ResourcesMac.Pen, Apple.Resources.Resources.StrFeaturePen, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddInk.ToString());
            }, AInputManager.InputManagerModes.AddInk.ToString()));

            pFeatureManager.Register(MarkupHighlight, new MarkupInteractionFeature(MarkupHighlight, Mirilix.MacCommon.Properties.ResourcesMac.Highlighter, Apple.Resources.Resources.StrFeatureHighlighter, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddInkHighlight.ToString());
            }, AInputManager.InputManagerModes.AddInkHighlight.ToString()));

            // The note tool starts AddText, the same mode name FeatureAddNote uses to fetch the
            // default annotation. The image tool starts AddBBImage.
            pFeatureManager.Register(MarkupNote, new MarkupInteractionFeature(MarkupNote, Mirilix.MacCommon.Properties.ResourcesMac.Note, Apple.Resources.Resources.StrFeatureNote, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddText.ToString());
            }, AInputManager.InputManagerModes.AddText.ToString()));

            pFeatureManager.Register(MarkupImage, new MarkupInteractionFeature(MarkupImage, Mirilix.MacCommon.Properties.ResourcesMac.Image, Apple.Resources.Resources.StrFeatureImage, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddBBImage.ToString());
            }, AInputManager.InputManagerModes.AddBBImage.ToString()));

            pFeatureManager.Register(MarkupCameraImage, new MarkupCaptureFromCameraFeature());

            pFeatureManager.Register(MarkupCaptureFromFile, new MarkupCaptureFromFileFeature());

            pFeatureManager.Register(MarkupFileAttachment, new MarkupInteractionFeature(MarkupFileAttachment, Mirilix.MacCommon.Properties.ResourcesMac.FileAttachment, Apple.Resources.Resources.StrFeatureFileAttachment, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddFileAttachment.ToString());
            }, AInputManager.InputManagerModes.AddFileAttachment.ToString()));

            // FeatureInteractionEnabled adds an enabled predicate. The && chain short-circuits, so
            // the annotation state provider and the active document are read only once a document
            // context exists. The hyperlink tool needs both CanComment and the document's CanEdit
            // flag.
            pFeatureManager.Register(MarkupHyperlink, new FeatureInteractionEnabled(MarkupHyperlink, Mirilix.MacCommon.Properties.ResourcesMac.Hyperlink, Apple.Resources.Resources.StrFeatureHyperlink, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddLink.ToString());
            }, AInputManager.InputManagerModes.AddLink.ToString(), () => (AApplicationMac.Core.ActiveDocumentContext != null && AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment && AApplicationMac.Core.ActiveDocument.DocSecurityFlags.CanEdit)));

            // Select starts the SelectRectangle mode. SelectLasso below uses its own key string,
            // "SelectLasso", as the interaction name as well.
            pFeatureManager.Register(Select, new FeatureInteraction(Select, Mirilix.MacCommon.Properties.ResourcesMac.Pointer, Apple.Resources.Resources.StrFeatureSelect, delegate
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.SelectRectangle.ToString());
            }, AInputManager.InputManagerModes.SelectRectangle.ToString()));

            pFeatureManager.Register(SelectLasso, new FeatureInteraction(SelectLasso, Mirilix.MacCommon.Properties.ResourcesMac.Lasso, Apple.Resources.Resources.StrFeatureSelectLasso, delegate
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(SelectLasso);
            }, SelectLasso));

            pFeatureManager.Register(SelectAll, new SelectAllFeature());

            pFeatureManager.Register(SelectText, new FeatureInteraction(SelectText, Mirilix.MacCommon.Properties.ResourcesMac.SelectText, Apple.Resources.Resources.StrFeatureSelectText, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.SelectText.ToString());
            }, AInputManager.InputManagerModes.SelectText.ToString()));

            // Selecting and deselecting all text are ActiveDocumentFeature commands. They call the
            // input manager directly instead of switching the current interaction.
            pFeatureManager.Register(SelectAllText, new ActiveDocumentFeature(SelectAllText, String.Empty, Apple.Resources.Resources.StrFeatureSelectAllText, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SelectAllText();
            }));

            pFeatureManager.Register(SelectDeselectAllText, new ActiveDocumentFeature(SelectDeselectAllText, String.Empty, Apple.Resources.Resources.StrFeatureSelectDeselectAllText, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.DeselectAllText();
            }));

            // Print window selection starts the GetPrintWindow mode, and its label is a literal
            // string rather than a resource. SelectPrintWindowFeature carries the same key and
            // mode string with a print-permission check of its own.
            pFeatureManager.Register(SelectPrintBox, new FeatureInteraction(SelectPrintBox, Mirilix.MacCommon.Properties.ResourcesMac.Select, "Select Print Window", delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.GetPrintWindow.ToString());
            }, AInputManager.InputManagerModes.GetPrintWindow.ToString()));

            pFeatureManager.Register(SnapShot, new SnapshotFeature());

            // The search results group passes its two member keys directly after the label, with
            // no icon argument.
            pFeatureManager.RegisterGroup(GroupSearchResults, Apple.Resources.Resources.StrFeatureSearchResults, SearchNext, SearchPrevious);

            // Brings the search dock tab forward and seeds its field with the text currently
            // selected in the text manager. If the entry under the Search key is missing or is not
            // a SearchTab, nothing happens.
            pFeatureManager.Register(Search, new Feature(Search, Mirilix.MacCommon.Properties.ResourcesMac.Search, Apple.Resources.Resources.StrFeatureSearch,  delegate (Object sender, EventArgs e)                                 
            {
                SearchTab tab = Mirilix.Framework.Redline.Core.DockTabs[Search] as SearchTab;
                if (tab != null)
                {
                    tab.ShowTab();
                    tab.ActivateSearchField(AApplicationMac.Core.TextManager.SelectedText);
                }
            }));          

            pFeatureManager.Register(MarkupReviewText, new MarkupInteractionFeature(MarkupReviewText, Mirilix.MacCommon.Properties.ResourcesMac.ReviewText, Apple.Resources.Resources.StrFeatureReviewText, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.ReviewText.ToString());
            }, AInputManager.InputManagerModes.ReviewText.ToString()));

            pFeatureManager.Register(MarkupUnderline, new MarkupInteractionFeature(MarkupUnderline, Mirilix.MacCommon.Properties.ResourcesMac.TextUnderline, Apple.Resources.Resources.StrFeatureUnderline, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddUnderline.ToString());
            }, AInputManager.InputManagerModes.AddUnderline.ToString()));

            pFeatureManager.Register(MarkupSquiggly, new MarkupInteractionFeature(MarkupSquiggly, Mirilix.MacCommon.Properties.ResourcesMac.Squiggly, Apple.Resources.Resources.StrFeatureSquiggly, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddSquiggly.ToString());
            }, AInputManager.InputManagerModes.AddSquiggly.ToString()));

            pFeatureManager.Register(MarkupStrikethrough, new MarkupInteractionFeature(MarkupStrikethrough, Mirilix.MacCommon.Properties.ResourcesMac.Strikethrough, Apple.Resources.Resources.StrFeatureStrikethrough, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.AddStrikeOut.ToString());
            }, AInputManager.InputManagerModes.AddStrikeOut.ToString()));

            pFeatureManager.Register(DocumentMarkupSpellingMistakes, new Feature(DocumentMarkupSpellingMistakes, Mirilix.MacCommon.Properties.ResourcesMac.SpellingMistakes, Apple.Resources.Resources.StrFeatureSpellingMistakes, delegate (Object sender, EventArgs e)
            {
                System.Console.WriteLine("Markup Spelling Mistakes...");
            }));

            pFeatureManager.Register(DocumentFlatten, new DocumentFlattenFeature());

            pFeatureManager.Register(DocumentUnflatten, new DocumentUnflattenFeature());

            pFeatureManager.Register(DocumentSave, new SaveDocumentFeature());

            pFeatureManager.Register(DocumentSaveAs, new SaveAsFeature());

            pFeatureManager.Register(DocumentSaveAll, new SaveAllFeature());

            pFeatureManager.Register(MarkupReply, new MarkupReplyFeature());

            // The tab is found in the core's DockTabs under the literal name "Properties" (and
            // "Studio" below). A missing tab, or one that is not a DockTab, leaves the command
            // doing nothing.
            pFeatureManager.Register(ShowPropertiesTab, new Feature(ShowPropertiesTab, Mirilix.MacCommon.Properties.ResourcesMac.PropertiesTab, Apple.Resources.Resources.StrShowPropertiesFeature, delegate (Object sender, EventArgs e)
            {
                DockTab tab = Mirilix.Framework.Redline.Core.DockTabs["Properties"] as DockTab;
                if (tab != null)
                    tab.ShowTab();
            }));

            pFeatureManager.Register(ShowStudioTab, new Feature(ShowStudioTab, Mirilix.MacCommon.Properties.ResourcesMac.Studio32, Apple.Resources.Resources.StrStudio, delegate (Object sender, EventArgs e)
            {
                DockTab tab = Mirilix.Framework.Redline.Core.DockTabs["Studio"] as DockTab;
                if (tab != null)
                    tab.ShowTab();
            }));
            
            // CheckmarkFeature wraps SetCheck(true) and SetCheck(false) on the annotation property
            // manager. Clearing all checkmarks and toggling the lock use CanCommentFeature
            // instead.
            pFeatureManager.Register(MarkupCheck, new CheckmarkFeature(MarkupCheck, String.Empty, Apple.Resources.Resources.StrMarkupCheckFeature, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.AnnotationPropertyManager.SetCheck(true);
            }));

            pFeatureManager.Register(MarkupUncheck, new CheckmarkFeature(MarkupUncheck, String.Empty, Apple.Resources.Resources.StrUncheckFeature, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.AnnotationPropertyManager.SetCheck(false);
            }));

            pFeatureManager.Register(MarkupClearAllCheckmarks, new CanCommentFeature(MarkupClearAllCheckmarks, String.Empty, Apple.Resources.Resources.StrClearAllCheckmarksFeature, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.AnnotationPropertyManager.ClearAllCheckmarks();
            }));

            pFeatureManager.Register(MarkupToggleLock, new CanCommentFeature(MarkupToggleLock, String.Empty, Apple.Resources.Resources.StrToggleLockFeature, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.AnnotationPropertyManager.ToggleLock();
            }));

            // AddNote uses the FeatureAddNote method below, wrapped in an EventHandler, and shares
            // the Note icon with the MarkupNote tool. Unlike MarkupNote, it places a note at the
            // pointer at once instead of starting an interaction.
            pFeatureManager.Register(AddNote, new CanCommentFeature(AddNote, Mirilix.MacCommon.Properties.ResourcesMac.Note, Apple.Resources.Resources.StrFeatureAddNote, new EventHandler(FeatureAddNote)));

            pFeatureManager.Register(AddBookmark, new AddBookmarkFeature());

            pFeatureManager.Register(DeleteBookmark, new DeleteBookmarkFeature());

            pFeatureManager.Register(AddChildBookmark, new AddChildBookmarkFeature());

            pFeatureManager.Register(EditBookmark, new EditBookmarkFeature());

            pFeatureManager.Register(EditUndo, new UndoFeature());

            pFeatureManager.Register(EditRedo, new RedoFeature());

            // The arrow keys only set the input manager's key pan direction. The Shift variants
            // call SetKeyPanDirection with the same directions as the plain keys, and no shift
            // state is passed from here.
            pFeatureManager.Register(ArrowUp, new Feature(ArrowUp, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Up);
            }));

            pFeatureManager.Register(ArrowDown, new Feature(ArrowDown, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Down);
            }));

            pFeatureManager.Register(ArrowLeft, new Feature(ArrowLeft, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Left);
            }));

            pFeatureManager.Register(ArrowRight, new Feature(ArrowRight, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Right);
            }));

            pFeatureManager.Register(ArrowUpShift, new Feature(ArrowUpShift, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Up);
            }));

            pFeatureManager.Register(ArrowDownShift, new Feature(ArrowDownShift, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Down);
            }));

            pFeatureManager.Register(ArrowLeftShift, new Feature(ArrowLeftShift, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Left);
            }));

            pFeatureManager.Register(ArrowRightShift, new Feature(ArrowRightShift, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetKeyPanDirection(AInputManager.KeyPanDirectionEnu.Right);
            }));

            // Zooms about the screen centre by multiplying the current scale by 1.333333, so 0.75
            // becomes about 1.0 and 1.0 becomes about 1.333. Zoom out multiplies by 0.75, close to
            // the inverse: 1.0 zoomed in and then out gives 0.99999975 rather than exactly 1.0.
            // The canvas is refreshed after the scale changes.
            pFeatureManager.Register(ZoomIn, new Feature(ZoomIn, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
                if (context != null)
                {
                    var documentCanvas = context.DocumentCanvas as IDocumentCanvas;
                    context.ZoomToCenterScreen(context.Scale * 1.333333f);
                    documentCanvas.Refresh();
                }
            }));

            pFeatureManager.Register(ZoomOut, new Feature(ZoomOut, String.Empty, String.Empty, delegate (Object sender, EventArgs e)
            {
                IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
                if (context != null)
                {
                    var documentCanvas = context.DocumentCanvas as IDocumentCanvas;
                    context.ZoomToCenterScreen(context.Scale * 0.75f);
                    documentCanvas.Refresh();
                }
            }));

            pFeatureManager.Register(ShowLog, new Feature(ShowLog, Mirilix.MacCommon.Properties.ResourcesMac.Pan, Apple.Resources.Resources.StrShowLog, delegate (Object sender, EventArgs e)
            {
                // The log lives under the Application Support folder in "Mirilix Software", and
                // the file name comes from the application. The workspace opens that file with its
                // default application.
                string appSupportFolder = UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(BBFolders.ApplicationSupport).DirectoryPath + "/Mirilix Software/" + AApplicationMac.Core.LogFileName;
                // The workspace opens the path with the default application for its file type.
                // OpenFile's boolean result is not checked, so a missing log file gives no message
                // here.
                NSWorkspace.SharedWorkspace.OpenFile(appSupportFolder);
            }));

            // Builds the same log path as ShowLog, asks LaunchServices for the default application
            // registered for mailto, and passes the log file to that application through the
            // workspace. Any exception is reported through PDFUtil.Report.Err and not rethrown.
            pFeatureManager.Register(EmailLog, new Feature(EmailLog, Mirilix.MacCommon.Properties.ResourcesMac.Pan, Apple.Resources.Resources.StrEmailLog, delegate (Object sender, EventArgs e)
            {
                string logFile = UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(BBFolders.ApplicationSupport).DirectoryPath + "/Mirilix Software/" + AApplicationMac.Core.LogFileName;

                try
                {
                    var defaultApplication = LaunchServices.GetDefaultApplicationName("mailto://");
                    NSWorkspace.SharedWorkspace.OpenFile(logFile, defaultApplication);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }));

            // Prepares a support email with product details and, where possible, the log attached.
            // Everything sits in one try block, so a failure at any step, such as reading product
            // info, is reported and swallowed.
            pFeatureManager.Register(EmailSupport, new Feature(EmailSupport, String.Empty, Apple.Resources.Resources.StrTechnicalSupprt, delegate (Object sender, EventArgs e)
            {
                try
                {
                    string logFile = UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(BBFolders.ApplicationSupport).DirectoryPath + "/Mirilix Software/" + AApplicationMac.Core.LogFileName;

                    NSSharingService shareService = NSSharingService.GetSharingService(NSSharingServiceName.ComposeEmail);

                    var productInfo = AApplicationMac.Core.GetLicensingProductInfo();

                    // A null or empty serial number is replaced by the literal "SN", used in both
                    // the subject and the body.
                    var serialNumber = string.IsNullOrEmpty(productInfo.SerialNumber) ? "SN" : productInfo.SerialNumber;

                    // The subject is the inquiry label, the serial and today's short date joined
                    // by " - ". The body puts product name, version, serial and OS version on
                    // lines separated by carriage returns.
                    var subject = Apple.Resources.Resources.StrTechnicalSupportInquiry + " - " + serialNumber + " - " + DateTime.Now.ToShortDateString();
                    var body = Apple.Resources.Resources.StrProductColon + " " + productInfo.ProductName + "\r" + Apple.Resources.Resources.VersionLabel + " " + productInfo.VersionNumber + "\r" + Apple.Resources.Resources.StrSerialNumberColon + " " + serialNumber + "\r" + Apple.Resources.Resources.StrOperatingSystemColon + " " + "Mac OS X " + NSProcessInfo.ProcessInfo.OperatingSystemVersion;

                    if (shareService == null)
                    {
                        //does not have Mail account, open email url instead
                        var mailUrl = "mailto:" + Apple.Resources.Resources.TechnicalSupportEmail + "?subject=" + WebUtil.BBUrlPathEncode(subject, false) + "&body=" + WebUtil.BBUrlPathEncode(body, false);
                        // A mailto URL carries only text, so on this path the log is not attached.
                        // Subject and body go through WebUtil.BBUrlPathEncode before being placed
                        // in the query string.
                        NSWorkspace.SharedWorkspace.OpenUrl(NSUrl.FromString(mailUrl));
                    }
                    else
                    {
                        // With the compose service, the recipient is given as an NSString and the
                        // items are the body text followed by the log file URL. The service
                        // receives the log as a file URL, not as text.
                        shareService.Recipients = new NSObject[] { new NSString(Apple.Resources.Resources.TechnicalSupportEmail) };
                        shareService.Subject = subject;
                        NSObject[] items = new NSObject[]
                            {
                            new NSString (body),
                            NSUrl.FromFilename(logFile)
                            };

                        shareService.PerformWithItems(items);

                        var test = shareService.AttachmentFileUrls;
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }));

            // Opens a fixed mailto address for suggestions through the workspace, with no subject
            // or body. Errors are reported rather than thrown.
            pFeatureManager.Register(EmailSuggestion, new Feature(EmailSuggestion, String.Empty, Apple.Resources.Resources.StrMakeASuggestion, delegate (Object sender, EventArgs e)
            {
                try
                {
                    var defaultApplication = LaunchServices.GetDefaultApplicationName("mailto://");
                    NSWorkspace.SharedWorkspace.OpenUrl(NSUrl.FromString("mailto:suggestions@feedback.example"));
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }));

            // The label is the literal "Esc". The input manager decides which operation, if any,
            // is cancelled.
            pFeatureManager.Register(CancelOperation, new Feature(CancelOperation, String.Empty, "Esc", delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.CancelOperation();
            }));

            // Asks the shared Sparkle updater to check now, passing a new NSObject as the sender
            // argument.
            pFeatureManager.Register(CheckForUpdates, new Feature(CheckForUpdates, String.Empty, Apple.Resources.Resources.StrCheckForUpdates, delegate (Object sender, EventArgs e)
            {
                SUUpdater.SharedUpdater.CheckForUpdates(new NSObject());
            }));

            // Erase content needs a document context, comment rights and edit permission. Cut
            // content below adds a CanCopy check to the same chain.
            pFeatureManager.Register(EraseContent, new FeatureInteractionEnabled(EraseContent, Mirilix.MacCommon.Properties.ResourcesMac.EraseContent, Apple.Resources.Resources.StrEraseContent, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.EraseContent.ToString());
            }, AInputManager.InputManagerModes.EraseContent.ToString(),
                () => (AApplicationMac.Core.ActiveDocumentContext != null && AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment && AApplicationMac.Core.ActiveDocument.DocSecurityFlags.CanEdit)));

            pFeatureManager.Register(CutContent, new FeatureInteractionEnabled(CutContent, Mirilix.MacCommon.Properties.ResourcesMac.CutContent, Apple.Resources.Resources.StrCutContent, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.InputManager.SetCurrentInteraction(AInputManager.InputManagerModes.CutContent.ToString());
            }, AInputManager.InputManagerModes.CutContent.ToString(),
                () => (AApplicationMac.Core.ActiveDocumentContext != null && AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment && AApplicationMac.Core.ActiveDocument.DocSecurityFlags.CanCopy && AApplicationMac.Core.ActiveDocument.DocSecurityFlags.CanEdit)));

            pFeatureManager.Register(DocumentEmail, new EmailDocumentFeature());

            // The publish group lists DocumentFlattenAs and the two publish keys, and the order
            // group lists the four stacking keys. These members are registered further down in
            // this constructor, after the groups that name them.
            pFeatureManager.RegisterGroup(GroupDocumentPublish, Apple.Resources.Resources.StrPublish, string.Empty, string.Empty, new String[] { DocumentFlattenAs, DocumentPublishCompressed, DocumentPublishUncompressed });

            pFeatureManager.RegisterGroup(GroupOrder, Apple.Resources.Resources.StrOrder, string.Empty, string.Empty, new String[] { MarkupBringToFront, MarkupSendToBack, MarkupBringForward, MarkupSendBackward });

            pFeatureManager.RegisterGroup(GroupContent, Apple.Resources.Resources.StrContent, Mirilix.MacCommon.Properties.ResourcesMac.AddBookmark, String.Empty, new String[] { CutContent, EraseContent });

            pFeatureManager.Register(MarkupGroup, new GroupMarkupsFeature());

            pFeatureManager.Register(MarkupUngroup, new UnGroupMarkupsFeature());

            pFeatureManager.Register(MarkupFlatten, new MarkupFlattenFeature());

            pFeatureManager.Register(MarkupSetAsDefault, new MarkupSetAsDefaultFeature());            
            // "Markup.AddToToolchest" is registered by literal string with no constant in this
            // class, so any other code that looks it up must use the same literal.
            pFeatureManager.Register("Markup.AddToToolchest", new MarkupAddToToolchestFeature());

            pFeatureManager.Register(AutosizeTextBox, new AutoSizeTextboxFeature());

            pFeatureManager.Register(ViewCloseTab, new CloseTabFeature());

            pFeatureManager.Register(ViewCloseOther, new CloseOtherTabsFeature());

            pFeatureManager.Register(ShowInFinder, new ShowInFinderFeature());

            pFeatureManager.Register(CopyPathToClipboard, new CopyPathToClipboardFeature());

            pFeatureManager.Register(ResumeSequence, new ResumeSequenceFeature());

            pFeatureManager.Register(ResetSequence, new ResetSequenceFeature());

            pFeatureManager.Register(DocumentPrint, new PrintDocumentFeature());

            pFeatureManager.Register(DocumentPrintView, new PrintDocumentViewFeature());

            pFeatureManager.Register(DocumentPublishCompressed, new PublishAsCompressed());

            pFeatureManager.Register(DocumentPublishUncompressed, new PublishAsUncompressedFeature());

            pFeatureManager.Register(DocumentFlattenAs, new PublishAsFlattenedFeature());

            pFeatureManager.Register(MarkupBringToFront, new BringToFrontFeature());

            pFeatureManager.Register(MarkupBringForward, new BringForward());

            pFeatureManager.Register(MarkupSendToBack, new SendToBackFeature());

            pFeatureManager.Register(MarkupSendBackward, new SendBackwardFeature());

            pFeatureManager.Register(DocumentRotatePageClockwise, new RotatePageClockwiseFeature());

            pFeatureManager.Register(DocumentRotatePageCounterclockwise, new RotatePageCounterClockwise());

            pFeatureManager.Register(DocumentExtractPages, new ExtractPagesFeature());

            pFeatureManager.Register(HidePanels, new HidePanelsFeature());

            pFeatureManager.Register(AddControlPoint, new AddControlPointFeature());

            pFeatureManager.Register(SubControlPoint, new SubtractControlPointFeature());

            pFeatureManager.Register(ControlPoint, new ControlPointFeatureGroup());

            pFeatureManager.Register(ConvertToArc, new ConvertToArcFeature());

            pFeatureManager.Register(DeleteCutout, new DeleteCutoutFeature(AApplicationMac.Core));

            pFeatureManager.Register(AddLeader, new AddLeaderFeature());

            pFeatureManager.Register(DeleteLeader, new DeleteLeaderFeature());

            pFeatureManager.Register(CreateStamp, new CreateStampFeature());

            pFeatureManager.Register(ImportStamp, new ImportStampFeature());

            pFeatureManager.Register(EditStamp, new EditStampFeature());

            pFeatureManager.Register(ChangeStampFolder, new ChangeStampFolderFeature());

            pFeatureManager.Register(ResetDefaultStampFolder, new ResetDefaultStampFolderFeature());

            pFeatureManager.Register(DocumentPastePages, new PastePagesFeature());

            pFeatureManager.Register(DocumentCutPages, new CutPagesFeature());

            pFeatureManager.Register(DocumentCopyPages, new CopyPagesFeature());

            pFeatureManager.Register(Registration, new RegistrationFeature());

            // Toggles native full screen on the main window, passing the window itself as the
            // sender argument.
            pFeatureManager.Register(Fullscreen, new Feature(Fullscreen, String.Empty, Apple.Resources.Resources.StrFullscreen, delegate (Object sender, EventArgs e)
            {
                AApplicationMac.Core.MainViewController.Window.ToggleFullScreen(AApplicationMac.Core.MainViewController.Window);
            }));

            // Both split keys use SplitFeature with an orientation value. ViewSplit pairs
            // SplitOrientation.Horizontal with the SplitVertical icon and label, and
            // ViewSplitVertical pairs Vertical with the SplitHorizontal ones.
            pFeatureManager.Register(ViewSplit, new SplitFeature(ViewSplit, Mirilix.MacCommon.Properties.ResourcesMac.SplitVertical, Apple.Resources.Resources.StrSplitVertical, SplitOrientation.Horizontal));

            pFeatureManager.Register(ViewSplitVertical, new SplitFeature(ViewSplitVertical, Mirilix.MacCommon.Properties.ResourcesMac.SplitHorizontal, Apple.Resources.Resources.StrSplitHorizontal, SplitOrientation.Vertical));

            pFeatureManager.Register(ToggleSync, new SyncViewFeature());

            pFeatureManager.Register(Unsplit, new UnsplitFeature());

            // "View.OpenStudioProjectTab", the two DMS keys further down and "ShowAnalyticsOptIn"
            // are registered by literal string only.
            pFeatureManager.Register("View.OpenStudioProjectTab", new ViewOpenStudioProjectTab());

            pFeatureManager.Register(ApplyToAllPages, new ApplyToAllPagesFeature());

            // Tool groups for text, pen, lines and shapes. Each lists keys registered earlier in
            // the order given here, with a group label and icon resource.
            pFeatureManager.RegisterGroup(GroupText, Apple.Resources.Resources.StrFeatureText, Mirilix.MacCommon.Properties.ResourcesMac.MarkupText, String.Empty, new String[] { MarkupTextBox, MarkupCallout, MarkupTypewriter, MarkupNote });
            pFeatureManager.RegisterGroup(GroupPen, Apple.Resources.Resources.StrFeaturePen, Mirilix.MacCommon.Properties.ResourcesMac.Pen, String.Empty, new String[] { MarkupPen, MarkupHighlight });
            pFeatureManager.RegisterGroup(GroupLines, Apple.Resources.Resources.StrFeatureLines, Mirilix.MacCommon.Properties.ResourcesMac.Lines, String.Empty, new String[] { MarkupLine, MarkupArrow, MarkupArc, MarkupPolyline, MarkupDimension });
            pFeatureManager.RegisterGroup(GroupShapes, Apple.Resources.Resources.StrFeatureShapes, Mirilix.MacCommon.Properties.ResourcesMac.Shapes, String.Empty, new String[] { MarkupRectangle, MarkupEllipse, MarkupPolygon, MarkupCloud, MarkupCloudPlus });

            pFeatureManager.Register(LayerRename, new RenameLayerFeature());

            pFeatureManager.Register(LayerShow, new ShowLayerFeature());

            pFeatureManager.Register(LayerShowAll, new ShowAllLayersFeature());

            pFeatureManager.Register(LayerIsolate, new IsolateLayerFeature());

            pFeatureManager.Register(LayerMarkupLayer, new SetMarkupLayerFeature());

            pFeatureManager.Register(DocumentDMSCheckOut, new CheckoutProjectFileFeature());

            pFeatureManager.Register(DocumentDMSCheckIn, new CheckinProjectFileFeature());

            pFeatureManager.Register(DocumentDMSEditOffline, new EditProjectFileOfflineFeature());

            pFeatureManager.Register(DocumentDMSOpenProjectCopy, new OpenProjectCopyFeature());

            pFeatureManager.Register(DocumentDMSRevertChanges, new RevertProjectFileFeature());

            pFeatureManager.Register(DocumentDMSUpdateServerCopy, new UpdateServerCopyFeature());

            pFeatureManager.Register(DocumentDMSUndoCheckOut, new UndoCheckoutFeature());

            pFeatureManager.Register(DocumentDMSRevisionHistory, new ProjectFileRevisionHistory());

            pFeatureManager.Register(DocumentDMSDiscardChanges, new DiscardChangesProjectFileFeature());
            pFeatureManager.Register("Document.DMSReplaceFile", new ProjectFileReplaceFileFeature());
            pFeatureManager.Register("Document.DMSShareLink", new ProjectFileShareLinkFeature());

            pFeatureManager.Register(ShowGettingStarted, new ShowGettingStartedFeature());

            pFeatureManager.Register(ShowKeyboardShortcuts, new ShowKeyboardShortcutsFeature());

            pFeatureManager.Register(ShowRevuMacEULA, new ShowRevuMacEULAFeature());
            pFeatureManager.Register("ShowAnalyticsOptIn", new ShowAnalyticsOptInFeature());

            pFeatureManager.Register(DocumentSecurity, new DocumentSecurityFeature());

            pFeatureManager.Register(DocumentPageLabelRename, new RenamePageLabelFeature());

            pFeatureManager.Register(HideCommandBar, new HideCommandBarFeature());

            // The flip features share FlipAnnotationFeature and differ only in key, icon, label
            // and the AnnotationMarkup.MirrorModeEnum value.
            pFeatureManager.Register(AlignFlipVertical, new FlipAnnotationFeature(AlignFlipVertical, Mirilix.MacCommon.Properties.ResourcesMac.FlipVerticallyIcon, Apple.Resources.Resources.StrFlipVertical, AnnotationMarkup.MirrorModeEnum.Vertical));
            pFeatureManager.Register(AlignFlipHorizontal, new FlipAnnotationFeature(AlignFlipHorizontal, Mirilix.MacCommon.Properties.ResourcesMac.FlipHorizontallyIcon, Apple.Resources.Resources.StrFlipHorizontal, AnnotationMarkup.MirrorModeEnum.Horizontal));

            pFeatureManager.RegisterGroup(GroupAlignment, Apple.Resources.Resources.StrAlignment, string.Empty, String.Empty, new String[] { AlignLeft,  AlignCenter, AlignRight, AlignTop, AlignMiddle, AlignBottom, AlignWidth, AlignHeight, AlignSize, AlignDistributeHorizontally, AlignDistributeVertically, AlignFlipHorizontal, AlignFlipVertical, AlignCenterDocument });
            // GetGroup must follow RegisterGroup so the group exists. Counted from zero, 3, 6, 9,
            // 11 and 13 are the indices of AlignTop, AlignWidth, AlignDistributeHorizontally,
            // AlignFlipHorizontal and AlignCenterDocument in the array above, each the first of a
            // set of related commands. Reordering that array shifts which items these numbers fall
            // on.
            pFeatureManager.GetGroup(GroupAlignment).SetSeparatorLocations(new[] { 3, 6, 9, 11, 13 });

            // Export As Image
            pFeatureManager.Register(DocumentExportAsGIF, new DocumentExportAsImageFeature(DocumentExportAsGIF, String.Empty, Apple.Resources.Resources.StrGIF));
            pFeatureManager.Register(DocumentExportAsPNG, new DocumentExportAsImageFeature(DocumentExportAsPNG, String.Empty, Apple.Resources.Resources.StrPNG));
            pFeatureManager.Register(DocumentExportAsJPEG, new DocumentExportAsImageFeature(DocumentExportAsJPEG, String.Empty, Apple.Resources.Resources.StrJPEG));
            pFeatureManager.Register(DocumentExportAsTIFF, new DocumentExportAsImageFeature(DocumentExportAsTIFF, String.Empty, Apple.Resources.Resources.StrTIFF));

            // Center in document has its own class. The nine alignment keys below share
            // GroupAlignmentFeature and differ only in key, icon, label and AnnotationAlignmentEnu
            // value.
            pFeatureManager.Register(AlignCenterDocument, new CenterInDocumentFeature());

            pFeatureManager.Register(AlignTop, new GroupAlignmentFeature(AlignTop, Mirilix.MacCommon.Properties.ResourcesMac.AlignTopIcon, Apple.Resources.Resources.StrAlignTop, AnnotationAlignmentEnu.Top));
            pFeatureManager.Register(AlignSize, new GroupAlignmentFeature(AlignSize, Mirilix.MacCommon.Properties.ResourcesMac.AlignSizeIcon, Apple.Resources.Resources.StrAlignSize, AnnotationAlignmentEnu.Size));
            pFeatureManager.Register(AlignLeft, new GroupAlignmentFeature(AlignLeft, Mirilix.MacCommon.Properties.ResourcesMac.AlignLeftIcon, Apple.Resources.Resources.StrAlignLeft, AnnotationAlignmentEnu.Left));
            pFeatureManager.Register(AlignWidth, new GroupAlignmentFeature(AlignWidth, Mirilix.MacCommon.Properties.ResourcesMac.AlignWidthIcon, Apple.Resources.Resources.StrAlignWidth, AnnotationAlignmentEnu.Width));
            pFeatureManager.Register(AlignRight, new GroupAlignmentFeature(AlignRight, Mirilix.MacCommon.Properties.ResourcesMac.AlignRightIcon, Apple.Resources.Resources.StrAlignRight, AnnotationAlignmentEnu.Right));
            pFeatureManager.Register(AlignMiddle, new GroupAlignmentFeature(AlignMiddle, Mirilix.MacCommon.Properties.ResourcesMac.AlignMiddleIcon, Apple.Resources.Resources.StrAlignMiddle, AnnotationAlignmentEnu.Middle));
            pFeatureManager.Register(AlignBottom, new GroupAlignmentFeature(AlignBottom, Mirilix.MacCommon.Properties.ResourcesMac.AlignBottomIcon, Apple.Resources.Resources.StrAlignBottom, AnnotationAlignmentEnu.Bottom));
            pFeatureManager.Register(AlignHeight, new GroupAlignmentFeature(AlignHeight, Mirilix.MacCommon.Properties.ResourcesMac.AlignHeightIcon, Apple.Resources.Resources.StrAlignHeight, AnnotationAlignmentEnu.Height));
            pFeatureManager.Register(AlignCenter, new GroupAlignmentFeature(AlignCenter, Mirilix.MacCommon.Properties.ResourcesMac.AlignCenterIcon, Apple.Resources.Resources.StrAlignCenter, AnnotationAlignmentEnu.Center));

            // The two distribute keys use DistributeMarkupFeature with the distribute values of
            // the same AnnotationAlignmentEnu.
            pFeatureManager.Register(AlignDistributeVertically, new DistributeMarkupFeature(AlignDistributeVertically, Mirilix.MacCommon.Properties.ResourcesMac.DistributeVerticallyIcon, Apple.Resources.Resources.StrDistributeVertically, AnnotationAlignmentEnu.DistributeVertically));
            pFeatureManager.Register(AlignDistributeHorizontally, new DistributeMarkupFeature(AlignDistributeHorizontally, Mirilix.MacCommon.Properties.ResourcesMac.DistributeHorizontallyIcon, Apple.Resources.Resources.StrDistributeHorizontally, AnnotationAlignmentEnu.DistributeHorizontally));


        }
        /// <summary>
        /// Handler for AddNote. It creates a text annotation on the active page at the pointer,
        /// fills it from the stored AddText defaults, makes it the active annotation and shows its
        /// popup. With no active document context, it returns without changes.
        /// </summary>
        void FeatureAddNote(Object sender, EventArgs e)
        {
            IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
            if (context == null)
                return;

            // The pointer position is read first, in PDF coordinates, so the note lands where the
            // cursor was when the command ran.
            BBPointF inputMouseLocation = AApplicationMac.Core.InputManager.CurrentPDFPoint;
            Page activePage = context.ActivePage;
            Mirilix.PDF.Document document = activePage.Document;
            // The default annotation for AddText is stored in the shared
            // Redline.Core.TempAnnotation slot and cleared once its data has been copied.
            Redline.Core.TempAnnotation = AApplicationMac.Core.DefaultsManager.GetDefaultAnnotation(AInputManager.InputManagerModes.AddText.ToString());

            AnnotationText tanno = null;

            try
            {
                // Begin and End bracket the change with the document and the command label. End
                // sits in finally, so the batch is closed even if adding or rebuilding throws.
                Redline.Core.BatchAnnotationManager.Begin(document, Apple.Resources.Resources.StrFeatureAddNote);

                tanno = activePage.Annotations.Add(AnnotationTypeEnu.Text) as AnnotationText;
                // Defaults are copied only when the stored default is an AnnotationText. Otherwise
                // the new note keeps whatever Add gave it.
                if (Redline.Core.TempAnnotation is AnnotationText)
                    tanno.SetData(Redline.Core.TempAnnotation.GetData(false), false, false);
                Redline.Core.TempAnnotation = null;

                // Rebuild runs after the data and position are set. The note then becomes the
                // context's active annotation before its popup is shown.
                tanno.PointF = inputMouseLocation;
                tanno.Rebuild();
                context.ActiveAnnotation = tanno;
                AApplicationMac.Core.ShowPopup(tanno, false);
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(document);
            }
        }

        /// <summary>
        /// Left empty: this class keeps no display state of its own to redraw.
        /// </summary>
        public override void RefreshDisplay()
        {
        }
    }
}
