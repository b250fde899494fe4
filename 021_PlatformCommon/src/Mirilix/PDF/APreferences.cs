/*
 * Holds the program's preferences in one shared PreferenceKeg, reached through APreferences.Keg,
 * along with a few preference enums and helpers that turn units into text. The keg stores each
 * preference as a boxed value keyed by its property name: getters read through Get and setters
 * write through Set, which also raises OnUnitsChanged when ApplicationUnits changes.
 * SaveUserSettings writes the stored values as XML elements named after their keys.
 * LoadUserSettings reads them back by matching element names to property names and converting each
 * value to its property's type, then raises OnPreferencesUpdated. Import loads a file and hands
 * its root to LoadUserSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Types.Core.Enums;

namespace Mirilix.PDF
{
	public static partial class APreferences
	{
		/// <summary>
		/// LocationAndZoom is member 0, so an unset SynchronizeViewsMode, which reads default(T),
		/// comes back as LocationAndZoom.
		/// </summary>
		public enum SynchronizeViewsModeEnum { LocationAndZoom, LocationOnly }

		/// <summary>The resolutions the camera takes photos and videos in, and images from files are attached in.</summary>
		public enum CameraToolResolutionEnu { Low, Medium, High }

		/// <summary>What dropping a photo on a page does: attach it to a markup, or link to it.</summary>
		public enum PhotoDragDropBehaviorEnu { AttachPhoto, CreateLink }

		/// <summary>The capture summary's title, from the source file's name ({0}).</summary>
		public const string DEFAULT_CAPTURE_SUMMARY_TITLE = "{0}";

		/// <summary>The preferences the engine and the program read and set.</summary>
		public static PreferenceKeg Keg { get; } = new PreferenceKeg ();

		/// <summary>
		/// Gives the enum's own ToString text, with no mapping to the short names used below.
		/// </summary>
		public static string UnitsEnuToString (UnitsEnu pUnits) => pUnits.ToString ();

		/// <summary>The unit's short name: in, cm, mm, pt, m.</summary>
		public static string UnitsEnuToStringAbbreviated (UnitsEnu pUnits)
		{
			// Several enum members share one abbreviation; for example, Inches, Inch and In all
			// return "in".
			switch (pUnits) {
			case UnitsEnu.Inches: case UnitsEnu.Inch: case UnitsEnu.In: return "in";
			case UnitsEnu.Centimeter: case UnitsEnu.Cm: return "cm";
			// MillimetersCentimeters maps to "mm", not to "cm".
			case UnitsEnu.Millimeter: case UnitsEnu.Mm: case UnitsEnu.MillimetersCentimeters: return "mm";
			case UnitsEnu.M: return "m";
			case UnitsEnu.Points: case UnitsEnu.Point: case UnitsEnu.Pt: return "pt";
			// Any member not listed here returns an empty string instead of throwing.
			default: return string.Empty;
			}
		}
	}

	/// <summary>
	/// The preference keg: values by name. A value never set is its type's default; SaveUserSettings writes the values set as
	/// elements named after them, LoadUserSettings and Import read them back.
	/// </summary>
	public partial class PreferenceKeg
	{
		/// <summary>
		/// Backing store for every property: one boxed value per property name. A name is absent
		/// until its setter or LoadUserSettings stores a value for it, and only that presence tells
		/// an unset preference apart from one set to its default.
		/// </summary>
		readonly Dictionary<string, object> m_oValues = new Dictionary<string, object> ();

		/// <summary>Raised after preferences are loaded or imported.</summary>
		public event Handler OnPreferencesUpdated;
		/// <summary>Raised when the application units change.</summary>
		public event Action<UnitsEnu> OnUnitsChanged;

		/// <summary>
		/// Returns the stored value only when the name is present and the value is a T. A missing
		/// name, a null, or a value of any other type yields default(T) with no exception; for
		/// example, an unset MarkupDimPercent reads 0f and an unset DefaultStateModel reads null.
		/// </summary>
		T Get<T> (string pName) => m_oValues.TryGetValue (pName, out var v) && v is T t ? t : default (T);

		/// <summary>
		/// Every property setter goes through here, which makes it the one place that watches for
		/// unit changes. The value is stored every time, even when it equals the old one.
		/// </summary>
		void Set (string pName, object pValue)
		{
			// Computed before the store so that the old value is still present to compare against.
			// Equals on boxed enums compares by value, so assigning the same unit again raises
			// nothing. For a name never set, Get<object> returns null, so the first explicit
			// assignment of ApplicationUnits always counts as a change, even when the value is
			// Inch.
			bool unitsChanged = pName == nameof (ApplicationUnits) && !Equals (Get<object> (pName), pValue);
			m_oValues [pName] = pValue;
			// Raised after the store, so handlers that read ApplicationUnits already see the new
			// unit. The cast is reached only for the ApplicationUnits name, whose setter always
			// passes a UnitsEnu.
			if (unitsChanged)
				OnUnitsChanged?.Invoke ((UnitsEnu)pValue);
		}

		/// <summary>
		/// Unlike most members, this getter passes Inch as the second argument of a two-argument
		/// Get overload. The setter goes through Set, which is what raises OnUnitsChanged.
		/// </summary>
		public UnitsEnu ApplicationUnits { get => Get (nameof (ApplicationUnits), UnitsEnu.Inch); set => Set (nameof (ApplicationUnits), value); }
		public bool AutoSizeFreeText { get => Get<bool> (nameof (AutoSizeFreeText)); set => Set (nameof (AutoSizeFreeText), value); }
		public int CameraMode { get => Get<int> (nameof (CameraMode)); set => Set (nameof (CameraMode), value); }
		/// <summary>
		/// Unset, these resolution settings read as Low, the first member of
		/// CameraToolResolutionEnu and its default.
		/// </summary>
		public APreferences.CameraToolResolutionEnu CameraToolResolution { get => Get<APreferences.CameraToolResolutionEnu> (nameof (CameraToolResolution)); set => Set (nameof (CameraToolResolution), value); }
		public APreferences.CameraToolResolutionEnu CaptureImageResolution { get => Get<APreferences.CameraToolResolutionEnu> (nameof (CaptureImageResolution)); set => Set (nameof (CaptureImageResolution), value); }
		public bool CopyTextIntoTextMarkups { get => Get<bool> (nameof (CopyTextIntoTextMarkups)); set => Set (nameof (CopyTextIntoTextMarkups), value); }
		public Mirilix.PDF.PDFTypes.ImageTypeEnum DefaultImageEncoding { get => Get<Mirilix.PDF.PDFTypes.ImageTypeEnum> (nameof (DefaultImageEncoding)); set => Set (nameof (DefaultImageEncoding), value); }
		/// <summary>
		/// The page height and width pass 11 and 8.5 to the two-argument Get, as do GridSpacing,
		/// the opacities, MouseWheelSensitivity, SnapshotResolution, ToolSetRecentsMaxRecents and
		/// UserName. Every member that reads through Get&lt;T&gt; alone returns its type's default
		/// until a value is set.
		/// </summary>
		public float DefaultPageHeight { get => Get<float> (nameof (DefaultPageHeight), 11f); set => Set (nameof (DefaultPageHeight), value); }
		public int DefaultPageStyle { get => Get<int> (nameof (DefaultPageStyle)); set => Set (nameof (DefaultPageStyle), value); }
		public float DefaultPageWidth { get => Get<float> (nameof (DefaultPageWidth), 8.5f); set => Set (nameof (DefaultPageWidth), value); }
		public string DefaultStateModel { get => Get<string> (nameof (DefaultStateModel)); set => Set (nameof (DefaultStateModel), value); }
		public bool CombineDocumentsIncludeBookmarks { get => Get<bool> (nameof (CombineDocumentsIncludeBookmarks)); set => Set (nameof (CombineDocumentsIncludeBookmarks), value); }
		public bool CombineDocumentsIncludeFileAttachments { get => Get<bool> (nameof (CombineDocumentsIncludeFileAttachments)); set => Set (nameof (CombineDocumentsIncludeFileAttachments), value); }
		public bool CombineDocumentsMergeDocumentProperties { get => Get<bool> (nameof (CombineDocumentsMergeDocumentProperties)); set => Set (nameof (CombineDocumentsMergeDocumentProperties), value); }
		public bool CombineDocumentsMergeLayers { get => Get<bool> (nameof (CombineDocumentsMergeLayers)); set => Set (nameof (CombineDocumentsMergeLayers), value); }
		public bool CombineDocumentsUseFileNameInPageLabel { get => Get<bool> (nameof (CombineDocumentsUseFileNameInPageLabel)); set => Set (nameof (CombineDocumentsUseFileNameInPageLabel), value); }
		/// <summary>
		/// Each _Default property is a separate entry with a key of its own; setting it leaves its
		/// twin without the suffix unchanged, and the reverse holds too.
		/// </summary>
		public bool CombineDocumentsIncludeBookmarks_Default { get => Get<bool> (nameof (CombineDocumentsIncludeBookmarks_Default)); set => Set (nameof (CombineDocumentsIncludeBookmarks_Default), value); }
		public bool CombineDocumentsIncludeFileAttachments_Default { get => Get<bool> (nameof (CombineDocumentsIncludeFileAttachments_Default)); set => Set (nameof (CombineDocumentsIncludeFileAttachments_Default), value); }
		public bool CombineDocumentsMergeDocumentProperties_Default { get => Get<bool> (nameof (CombineDocumentsMergeDocumentProperties_Default)); set => Set (nameof (CombineDocumentsMergeDocumentProperties_Default), value); }
		public int DocInsertPagesInsertRelativeTo { get => Get<int> (nameof (DocInsertPagesInsertRelativeTo)); set => Set (nameof (DocInsertPagesInsertRelativeTo), value); }
		public int DocInsertPagesPlacement { get => Get<int> (nameof (DocInsertPagesPlacement)); set => Set (nameof (DocInsertPagesPlacement), value); }
		public int DocInsertPagesPlacement_Default { get => Get<int> (nameof (DocInsertPagesPlacement_Default)); set => Set (nameof (DocInsertPagesPlacement_Default), value); }
		public int DocumentContinuousDisplay { get => Get<int> (nameof (DocumentContinuousDisplay)); set => Set (nameof (DocumentContinuousDisplay), value); }
		public int DocumentPageLayout { get => Get<int> (nameof (DocumentPageLayout)); set => Set (nameof (DocumentPageLayout), value); }
		public Document.SaveTypeEnum DocumentSaveMode { get => Get<Document.SaveTypeEnum> (nameof (DocumentSaveMode)); set => Set (nameof (DocumentSaveMode), value); }
		public int DocumentSingleDisplay { get => Get<int> (nameof (DocumentSingleDisplay)); set => Set (nameof (DocumentSingleDisplay), value); }
		public bool ExtractPagesAsSeparateFiles { get => Get<bool> (nameof (ExtractPagesAsSeparateFiles)); set => Set (nameof (ExtractPagesAsSeparateFiles), value); }
		public bool ExtractPagesAsSeparateFiles_Default { get => Get<bool> (nameof (ExtractPagesAsSeparateFiles_Default)); set => Set (nameof (ExtractPagesAsSeparateFiles_Default), value); }
		public bool ExtractPagesDeletePageAfter { get => Get<bool> (nameof (ExtractPagesDeletePageAfter)); set => Set (nameof (ExtractPagesDeletePageAfter), value); }
		public bool ExtractPagesDeletePageAfter_Default { get => Get<bool> (nameof (ExtractPagesDeletePageAfter_Default)); set => Set (nameof (ExtractPagesDeletePageAfter_Default), value); }
		public bool ExtractPagesOpenFiles { get => Get<bool> (nameof (ExtractPagesOpenFiles)); set => Set (nameof (ExtractPagesOpenFiles), value); }
		public bool ExtractPagesOpenFiles_Default { get => Get<bool> (nameof (ExtractPagesOpenFiles_Default)); set => Set (nameof (ExtractPagesOpenFiles_Default), value); }
		public bool ExtractPagesOverwriteExistingFile { get => Get<bool> (nameof (ExtractPagesOverwriteExistingFile)); set => Set (nameof (ExtractPagesOverwriteExistingFile), value); }
		public bool ExtractPagesOverwriteExistingFile_Default { get => Get<bool> (nameof (ExtractPagesOverwriteExistingFile_Default)); set => Set (nameof (ExtractPagesOverwriteExistingFile_Default), value); }
		public bool ExtractPagesUsePageLabel { get => Get<bool> (nameof (ExtractPagesUsePageLabel)); set => Set (nameof (ExtractPagesUsePageLabel), value); }
		public bool ExtractPagesUsePageLabel_Default { get => Get<bool> (nameof (ExtractPagesUsePageLabel_Default)); set => Set (nameof (ExtractPagesUsePageLabel_Default), value); }
		public bool FindHyperlinksInPDF { get => Get<bool> (nameof (FindHyperlinksInPDF)); set => Set (nameof (FindHyperlinksInPDF), value); }
		public float GridSpacing { get => Get (nameof (GridSpacing), 0.5f); set => Set (nameof (GridSpacing), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object ImportImageColorspace { get => Get<object> (nameof (ImportImageColorspace)); set => Set (nameof (ImportImageColorspace), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object ImportImageDPI { get => Get<object> (nameof (ImportImageDPI)); set => Set (nameof (ImportImageDPI), value); }
		public int LayerAddPagesBackgroundColor { get => Get<int> (nameof (LayerAddPagesBackgroundColor)); set => Set (nameof (LayerAddPagesBackgroundColor), value); }
		public BlendModeEnum LayerAddPagesBlendMode { get => Get<BlendModeEnum> (nameof (LayerAddPagesBlendMode)); set => Set (nameof (LayerAddPagesBlendMode), value); }
		public int LayerAddPagesColor1 { get => Get<int> (nameof (LayerAddPagesColor1)); set => Set (nameof (LayerAddPagesColor1), value); }
		public int LayerAddPagesColor2 { get => Get<int> (nameof (LayerAddPagesColor2)); set => Set (nameof (LayerAddPagesColor2), value); }
		public int LayerAddPagesColor3 { get => Get<int> (nameof (LayerAddPagesColor3)); set => Set (nameof (LayerAddPagesColor3), value); }
		public int LayerAddPagesColor4 { get => Get<int> (nameof (LayerAddPagesColor4)); set => Set (nameof (LayerAddPagesColor4), value); }
		public int LayerAddPagesColor5 { get => Get<int> (nameof (LayerAddPagesColor5)); set => Set (nameof (LayerAddPagesColor5), value); }
		public int LayerAddPagesColor6 { get => Get<int> (nameof (LayerAddPagesColor6)); set => Set (nameof (LayerAddPagesColor6), value); }
		public int LayerAddPagesColor7 { get => Get<int> (nameof (LayerAddPagesColor7)); set => Set (nameof (LayerAddPagesColor7), value); }
		public int LayerAddPagesColor8 { get => Get<int> (nameof (LayerAddPagesColor8)); set => Set (nameof (LayerAddPagesColor8), value); }
		/// <summary>Until the user sets it 1, opaque, as the target layer is.</summary>
		public float LayerAddPagesDefaultOpacity { get => Get (nameof (LayerAddPagesDefaultOpacity), 1f); set => Set (nameof (LayerAddPagesDefaultOpacity), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object LayerAddPagesLayerNameType { get => Get<object> (nameof (LayerAddPagesLayerNameType)); set => Set (nameof (LayerAddPagesLayerNameType), value); }
		/// <summary>
		/// Stored as a byte, so a value loaded from XML must parse within 0 to 255. For example,
		/// "300" or "-1" makes Convert.ChangeType throw OverflowException, and LoadUserSettings
		/// then keeps the earlier value.
		/// </summary>
		public byte LayerAddPagesOffsetUnits { get => Get<byte> (nameof (LayerAddPagesOffsetUnits)); set => Set (nameof (LayerAddPagesOffsetUnits), value); }
		public float LayerAddPagesOffsetX { get => Get<float> (nameof (LayerAddPagesOffsetX)); set => Set (nameof (LayerAddPagesOffsetX), value); }
		public byte LayerAddPagesOffsetXFrom { get => Get<byte> (nameof (LayerAddPagesOffsetXFrom)); set => Set (nameof (LayerAddPagesOffsetXFrom), value); }
		public float LayerAddPagesOffsetY { get => Get<float> (nameof (LayerAddPagesOffsetY)); set => Set (nameof (LayerAddPagesOffsetY), value); }
		public byte LayerAddPagesOffsetYFrom { get => Get<byte> (nameof (LayerAddPagesOffsetYFrom)); set => Set (nameof (LayerAddPagesOffsetYFrom), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object LayerAddPagesPageRangeType { get => Get<object> (nameof (LayerAddPagesPageRangeType)); set => Set (nameof (LayerAddPagesPageRangeType), value); }
		public float LayerAddPagesRotation { get => Get<float> (nameof (LayerAddPagesRotation)); set => Set (nameof (LayerAddPagesRotation), value); }
		/// <summary>
		/// Reads 0f until set, because it goes through Get&lt;T&gt; alone; the layer opacity, by
		/// contrast, is given 1.
		/// </summary>
		public float LayerAddPagesScale { get => Get<float> (nameof (LayerAddPagesScale)); set => Set (nameof (LayerAddPagesScale), value); }
		public bool LayerAddPagesScaleAdjustment { get => Get<bool> (nameof (LayerAddPagesScaleAdjustment)); set => Set (nameof (LayerAddPagesScaleAdjustment), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object LayerAddPagesScaleRelative { get => Get<object> (nameof (LayerAddPagesScaleRelative)); set => Set (nameof (LayerAddPagesScaleRelative), value); }
		/// <summary>
		/// The fraction and the percent are stored separately; nothing here keeps one in step with
		/// the other.
		/// </summary>
		public float MarkupDimFraction { get => Get<float> (nameof (MarkupDimFraction)); set => Set (nameof (MarkupDimFraction), value); }
		public float MarkupDimPercent { get => Get<float> (nameof (MarkupDimPercent)); set => Set (nameof (MarkupDimPercent), value); }
		public bool MarkupSummaryAppendToCurrentPDF { get => Get<bool> (nameof (MarkupSummaryAppendToCurrentPDF)); set => Set (nameof (MarkupSummaryAppendToCurrentPDF), value); }
		public bool MarkupSummaryAttachMediaAsLinked { get => Get<bool> (nameof (MarkupSummaryAttachMediaAsLinked)); set => Set (nameof (MarkupSummaryAttachMediaAsLinked), value); }
		public float MarkupSummaryBottomMargin { get => Get<float> (nameof (MarkupSummaryBottomMargin)); set => Set (nameof (MarkupSummaryBottomMargin), value); }
		/// <summary>
		/// A double, while the neighbouring margins are floats. Both are saved with the invariant
		/// culture, so 2.5 is always written as "2.5", and both are read back through
		/// Convert.ChangeType to their own type.
		/// </summary>
		public double MarkupSummaryContentPadding { get => Get<double> (nameof (MarkupSummaryContentPadding)); set => Set (nameof (MarkupSummaryContentPadding), value); }
		public bool MarkupSummaryCreateHyperlinks { get => Get<bool> (nameof (MarkupSummaryCreateHyperlinks)); set => Set (nameof (MarkupSummaryCreateHyperlinks), value); }
		public bool MarkupSummaryExcludeFilteredMarkups { get => Get<bool> (nameof (MarkupSummaryExcludeFilteredMarkups)); set => Set (nameof (MarkupSummaryExcludeFilteredMarkups), value); }
		public bool MarkupSummaryExcludeHiddenColumns { get => Get<bool> (nameof (MarkupSummaryExcludeHiddenColumns)); set => Set (nameof (MarkupSummaryExcludeHiddenColumns), value); }
		public bool MarkupSummaryFormatNumbers { get => Get<bool> (nameof (MarkupSummaryFormatNumbers)); set => Set (nameof (MarkupSummaryFormatNumbers), value); }
		public bool MarkupSummaryIncludeColHeaders { get => Get<bool> (nameof (MarkupSummaryIncludeColHeaders)); set => Set (nameof (MarkupSummaryIncludeColHeaders), value); }
		public bool MarkupSummaryIncludeIDColumns { get => Get<bool> (nameof (MarkupSummaryIncludeIDColumns)); set => Set (nameof (MarkupSummaryIncludeIDColumns), value); }
		public bool MarkupSummaryIncludeMeasurementUnits { get => Get<bool> (nameof (MarkupSummaryIncludeMeasurementUnits)); set => Set (nameof (MarkupSummaryIncludeMeasurementUnits), value); }
		public bool MarkupSummaryIncludePageContent { get => Get<bool> (nameof (MarkupSummaryIncludePageContent)); set => Set (nameof (MarkupSummaryIncludePageContent), value); }
		public bool MarkupSummaryIncludeTotals { get => Get<bool> (nameof (MarkupSummaryIncludeTotals)); set => Set (nameof (MarkupSummaryIncludeTotals), value); }
		public int MarkupSummaryIncludeTotalsStyle { get => Get<int> (nameof (MarkupSummaryIncludeTotalsStyle)); set => Set (nameof (MarkupSummaryIncludeTotalsStyle), value); }
		public float MarkupSummaryLeftMargin { get => Get<float> (nameof (MarkupSummaryLeftMargin)); set => Set (nameof (MarkupSummaryLeftMargin), value); }
		public bool MarkupSummaryOpenFile { get => Get<bool> (nameof (MarkupSummaryOpenFile)); set => Set (nameof (MarkupSummaryOpenFile), value); }
		public int MarkupSummaryOrientation { get => Get<int> (nameof (MarkupSummaryOrientation)); set => Set (nameof (MarkupSummaryOrientation), value); }
		public int MarkupSummaryPageSize { get => Get<int> (nameof (MarkupSummaryPageSize)); set => Set (nameof (MarkupSummaryPageSize), value); }
		public int MarkupSummaryPreviewSize { get => Get<int> (nameof (MarkupSummaryPreviewSize)); set => Set (nameof (MarkupSummaryPreviewSize), value); }
		public float MarkupSummaryRightMargin { get => Get<float> (nameof (MarkupSummaryRightMargin)); set => Set (nameof (MarkupSummaryRightMargin), value); }
		public int MarkupSummaryStyle { get => Get<int> (nameof (MarkupSummaryStyle)); set => Set (nameof (MarkupSummaryStyle), value); }
		public float MarkupSummaryTopMargin { get => Get<float> (nameof (MarkupSummaryTopMargin)); set => Set (nameof (MarkupSummaryTopMargin), value); }
		public bool MarkupSummaryUseCurrentColumnWidths { get => Get<bool> (nameof (MarkupSummaryUseCurrentColumnWidths)); set => Set (nameof (MarkupSummaryUseCurrentColumnWidths), value); }
		public bool MarkupTabUseRichText { get => Get<bool> (nameof (MarkupTabUseRichText)); set => Set (nameof (MarkupTabUseRichText), value); }
		public bool MouseWheelInvert { get => Get<bool> (nameof (MouseWheelInvert)); set => Set (nameof (MouseWheelInvert), value); }
		/// <summary>Until the user sets it 10, which gives the wheel zoom its base step of 1.</summary>
		public int MouseWheelSensitivity { get => Get (nameof (MouseWheelSensitivity), 10); set => Set (nameof (MouseWheelSensitivity), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object MouseWheelZoomContinuous { get => Get<object> (nameof (MouseWheelZoomContinuous)); set => Set (nameof (MouseWheelZoomContinuous), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object MouseWheelZoomSingle { get => Get<object> (nameof (MouseWheelZoomSingle)); set => Set (nameof (MouseWheelZoomSingle), value); }
		/// <summary>
		/// The overlay settings mirror the layer-add settings above but use keys of their own, so
		/// changing one set never touches the other.
		/// </summary>
		public int OverlayPagesBackgroundColor { get => Get<int> (nameof (OverlayPagesBackgroundColor)); set => Set (nameof (OverlayPagesBackgroundColor), value); }
		public BlendModeEnum OverlayPagesBlendMode { get => Get<BlendModeEnum> (nameof (OverlayPagesBlendMode)); set => Set (nameof (OverlayPagesBlendMode), value); }
		public int OverlayPagesColor1 { get => Get<int> (nameof (OverlayPagesColor1)); set => Set (nameof (OverlayPagesColor1), value); }
		public int OverlayPagesColor2 { get => Get<int> (nameof (OverlayPagesColor2)); set => Set (nameof (OverlayPagesColor2), value); }
		public int OverlayPagesColor3 { get => Get<int> (nameof (OverlayPagesColor3)); set => Set (nameof (OverlayPagesColor3), value); }
		public int OverlayPagesColor4 { get => Get<int> (nameof (OverlayPagesColor4)); set => Set (nameof (OverlayPagesColor4), value); }
		public int OverlayPagesColor5 { get => Get<int> (nameof (OverlayPagesColor5)); set => Set (nameof (OverlayPagesColor5), value); }
		public int OverlayPagesColor6 { get => Get<int> (nameof (OverlayPagesColor6)); set => Set (nameof (OverlayPagesColor6), value); }
		public int OverlayPagesColor7 { get => Get<int> (nameof (OverlayPagesColor7)); set => Set (nameof (OverlayPagesColor7), value); }
		public int OverlayPagesColor8 { get => Get<int> (nameof (OverlayPagesColor8)); set => Set (nameof (OverlayPagesColor8), value); }
		/// <summary>Until the user sets it 1, opaque, as the target layer is.</summary>
		public float OverlayPagesDefaultOpacity { get => Get (nameof (OverlayPagesDefaultOpacity), 1f); set => Set (nameof (OverlayPagesDefaultOpacity), value); }
		public bool OverlayPagesIncludeFlattenedMarkups { get => Get<bool> (nameof (OverlayPagesIncludeFlattenedMarkups)); set => Set (nameof (OverlayPagesIncludeFlattenedMarkups), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object OverlayPagesLayerNameType { get => Get<object> (nameof (OverlayPagesLayerNameType)); set => Set (nameof (OverlayPagesLayerNameType), value); }
		public byte OverlayPagesOffsetUnits { get => Get<byte> (nameof (OverlayPagesOffsetUnits)); set => Set (nameof (OverlayPagesOffsetUnits), value); }
		public float OverlayPagesOffsetX { get => Get<float> (nameof (OverlayPagesOffsetX)); set => Set (nameof (OverlayPagesOffsetX), value); }
		public byte OverlayPagesOffsetXFrom { get => Get<byte> (nameof (OverlayPagesOffsetXFrom)); set => Set (nameof (OverlayPagesOffsetXFrom), value); }
		public float OverlayPagesOffsetY { get => Get<float> (nameof (OverlayPagesOffsetY)); set => Set (nameof (OverlayPagesOffsetY), value); }
		public byte OverlayPagesOffsetYFrom { get => Get<byte> (nameof (OverlayPagesOffsetYFrom)); set => Set (nameof (OverlayPagesOffsetYFrom), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object OverlayPagesPageRangeType { get => Get<object> (nameof (OverlayPagesPageRangeType)); set => Set (nameof (OverlayPagesPageRangeType), value); }
		public float OverlayPagesRotation { get => Get<float> (nameof (OverlayPagesRotation)); set => Set (nameof (OverlayPagesRotation), value); }
		public float OverlayPagesScale { get => Get<float> (nameof (OverlayPagesScale)); set => Set (nameof (OverlayPagesScale), value); }
		public bool OverlayPagesScaleAdjustment { get => Get<bool> (nameof (OverlayPagesScaleAdjustment)); set => Set (nameof (OverlayPagesScaleAdjustment), value); }
		/// <summary>Callers only switch on or cast this value, so its type is not known here.</summary>
		public object OverlayPagesScaleRelative { get => Get<object> (nameof (OverlayPagesScaleRelative)); set => Set (nameof (OverlayPagesScaleRelative), value); }
		public int RecentFileMaxCount { get => Get<int> (nameof (RecentFileMaxCount)); set => Set (nameof (RecentFileMaxCount), value); }
		public int RecentFileMaxDays { get => Get<int> (nameof (RecentFileMaxDays)); set => Set (nameof (RecentFileMaxDays), value); }
		public int RenderRate { get => Get<int> (nameof (RenderRate)); set => Set (nameof (RenderRate), value); }
		public bool Reuse { get => Get<bool> (nameof (Reuse)); set => Set (nameof (Reuse), value); }
		public bool ShowGrid { get => Get<bool> (nameof (ShowGrid)); set => Set (nameof (ShowGrid), value); }
		/// <summary>
		/// BBColor does not go through Convert: it is saved as its ToArgb integer and restored with
		/// BBColor.FromArgb.
		/// </summary>
		public BBColor SnapColor { get => Get<BBColor> (nameof (SnapColor)); set => Set (nameof (SnapColor), value); }
		public float SnapSensitivity { get => Get<float> (nameof (SnapSensitivity)); set => Set (nameof (SnapSensitivity), value); }
		public bool SnapToContent { get => Get<bool> (nameof (SnapToContent)); set => Set (nameof (SnapToContent), value); }
		public bool SnapToGrid { get => Get<bool> (nameof (SnapToGrid)); set => Set (nameof (SnapToGrid), value); }
		public bool SnapToMarkup { get => Get<bool> (nameof (SnapToMarkup)); set => Set (nameof (SnapToMarkup), value); }
		public bool SnapshotIncludeMarkups { get => Get<bool> (nameof (SnapshotIncludeMarkups)); set => Set (nameof (SnapshotIncludeMarkups), value); }
		public float ExportImageResolution { get => Get<float> (nameof (ExportImageResolution)); set => Set (nameof (ExportImageResolution), value); }
		/// <summary>Dots per inch; until the user sets it, 72 (the first of the 72, 96, 120 and 150 offered), one pixel a point.</summary>
		public float SnapshotResolution { get => Get (nameof (SnapshotResolution), 72f); set => Set (nameof (SnapshotResolution), value); }
		public bool SnapshotTakeVector { get => Get<bool> (nameof (SnapshotTakeVector)); set => Set (nameof (SnapshotTakeVector), value); }
		/// <summary>
		/// Unset, this reads null, the default of string, not an empty string.
		/// </summary>
		public string StudioURL { get => Get<string> (nameof (StudioURL)); set => Set (nameof (StudioURL), value); }
		public bool SynchronizeViews { get => Get<bool> (nameof (SynchronizeViews)); set => Set (nameof (SynchronizeViews), value); }
		/// <summary>
		/// Enum values are saved by member name, for example "LocationOnly", and read back with
		/// Enum.Parse, which here is case-sensitive and also accepts the member's number.
		/// </summary>
		public APreferences.SynchronizeViewsModeEnum SynchronizeViewsMode { get => Get<APreferences.SynchronizeViewsModeEnum> (nameof (SynchronizeViewsMode)); set => Set (nameof (SynchronizeViewsMode), value); }
		/// <summary>Until the user sets it 12, the first of the limits the tool chest offers (12, 18, 24, 30).</summary>
		public int ToolSetRecentsMaxRecents { get => Get (nameof (ToolSetRecentsMaxRecents), 12); set => Set (nameof (ToolSetRecentsMaxRecents), value); }
		public bool ToolSetRecentsProperiesMode { get => Get<bool> (nameof (ToolSetRecentsProperiesMode)); set => Set (nameof (ToolSetRecentsProperiesMode), value); }
		/// <summary>Until the user sets it, the login name, the program's own user name (AApplicationMac.UserName).</summary>
		public string UserName { get => Get (nameof (UserName), Environment.UserName); set => Set (nameof (UserName), value); }
		public APreferences.CameraToolResolutionEnu VideoToolResolution { get => Get<APreferences.CameraToolResolutionEnu> (nameof (VideoToolResolution)); set => Set (nameof (VideoToolResolution), value); }

		/// <summary>
		/// Writes one child element per stored non-null value at the writer's current position. It
		/// opens no wrapper element itself, so the caller must have started the parent element
		/// whose contents LoadUserSettings later receives. Preferences never set are not written,
		/// so they remain unset after a reload.
		/// </summary>
		public void SaveUserSettings (XmlWriter pWriter)
		{
			// Ordinal key order makes the output identical for identical values, whatever the
			// dictionary order or the current culture; for example, "AutoSizeFreeText" comes
			// before "CameraMode".
			foreach (var kv in m_oValues.Where (v => v.Value != null).OrderBy (v => v.Key, StringComparer.Ordinal)) {
				pWriter.WriteStartElement (kv.Key);
				// The invariant culture keeps the text readable by LoadUserSettings under any
				// locale: 8.5f is written "8.5", never "8,5"; true becomes "True"; and enum values
				// become their member names.
				pWriter.WriteString (kv.Value is BBColor c ? c.ToArgb ().ToString (CultureInfo.InvariantCulture) : Convert.ToString (kv.Value, CultureInfo.InvariantCulture));
				pWriter.WriteEndElement ();
			}
		}

		/// <summary>Reads the values of the keg's preferences from the elements named after them; others are left as they are.</summary>
		public void LoadUserSettings (XElement pNode, bool pRaiseEvents)
		{
			// A null node returns at once, without raising OnPreferencesUpdated.
			if (pNode == null)
				return;
			// Walks the keg's public writable properties by reflection and matches each one to a
			// child element of the same name. Object-typed properties are left out because there
			// is no type to convert their text to, so values that SaveUserSettings wrote for them
			// are not read back.
			foreach (var p in GetType ().GetProperties ().Where (p => p.CanWrite && p.PropertyType != typeof (object))) {
				// Matching is by exact, case-sensitive element name; when no element is found, the
				// property keeps its current value.
				var e = pNode.Element (p.Name);
				if (e == null)
					continue;
				// A value that fails to parse is skipped without notice, the property keeps its
				// earlier value, and the loop continues with the next property.
				try {
					var t = p.PropertyType;
					// Converts to the property's own type so that Get<T> later finds a value of
					// that type: BBColor from its ARGB integer, enums by name or number, and
					// everything else through Convert.ChangeType with the invariant culture. For
					// example, "0.5" for GridSpacing becomes 0.5f, and "True" for ShowGrid becomes
					// true.
					object v = t == typeof (BBColor) ? BBColor.FromArgb (int.Parse (e.Value, CultureInfo.InvariantCulture))
						: t.IsEnum ? Enum.Parse (t, e.Value)
						: Convert.ChangeType (e.Value, t, CultureInfo.InvariantCulture);
					// Stored straight into the dictionary, bypassing Set, so loading a different
					// ApplicationUnits does not raise OnUnitsChanged; listeners learn of it only
					// through OnPreferencesUpdated.
					m_oValues [p.Name] = v;
				} catch (FormatException) {
				} catch (ArgumentException) {
				} catch (OverflowException) {
				}
			}
			// Raised once after the loop whenever a node was given, even if no element matched or
			// every value failed to parse.
			OnPreferencesUpdated?.Invoke ();
		}

		/// <summary>Reads the preferences of an XML file whose root holds them.</summary>
		public void Import (string pPath)
		{
			// Exceptions from XDocument.Load for a missing file or malformed XML reach the caller.
			// The file's root element must be the one whose children are the saved values,
			// matching the parent that SaveUserSettings wrote into.
			LoadUserSettings (XDocument.Load (pPath).Root, true);
		}
	}
}
