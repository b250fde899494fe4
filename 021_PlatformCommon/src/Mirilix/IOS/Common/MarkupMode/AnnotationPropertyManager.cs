/*
 * Holds the tables of choices that markup property panels draw on, and applies check and lock
 * state to the active document's annotations. A static constructor fills shared tables once: line
 * styles, line ends, text shapes, end scales, underline modes and a font list with one entry per
 * family. The static lookup methods then map a property flag, or an annotation's border settings,
 * to an entry and its index in those tables. Instance members answer supported-property questions,
 * which subclasses refine through the virtual methods, and RefreshProperties is re-run whenever
 * the temporary-annotation switch event fires. Every document change here is wrapped in a
 * BatchAnnotationManager Begin/End pair on the active document.
 */
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.IOS.Common.SelectionItems;
using AppKit;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.Tools;
using Mirilix.Studio.Client.SDK;
using PlatformCommon;
using PlatformCommon.Localization;
using Mirilix.Apple.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;

namespace Mirilix.IOS.Common.MarkupMode
{
	/// <summary>
	/// Instance state is limited to the supported-property set; everything else is static and
	/// shared by all instances.
	/// </summary>
	public class AnnotationPropertyManager
	{
		#region Public Constants

		public const float MIN_DIMENSION_POINTS = 0.00072f;

		public const string ANNOTATION_PROPERTY_COLOR = "Color";
		public const string ANNOTATION_PROPERTY_FILL_COLOR = "FillColor";

		public const string ANNOTATION_PROPERTY_HIGHLIGHT = "Highlight";
		public const string ANNOTATION_PROPERTY_OPACITY = "Opacity";
		public const string ANNOTATION_PROPERTY_FILL_OPACITY = "FillOpacity";
		public const string ANNOTATION_PROPERTY_LINE_WIDTH = "LineWidth";
		public const string ANNOTATION_PROPERTY_STYLE = "Style";

		public const string ANNOTATION_PROPERTY_SHOW_CAPTION = "ShowCaption";
		public const string ANNOTATION_PROPERTY_SHOW_ALL_MEASUREMENTS = "ShowAllMeasurements";
		public const string ANNOTATION_PROPERTY_SHOW_CAPTION_LEADER_LINE = "ShowCaptionLeaderLine";
		public const string ANNOTATION_PROPERTY_SHOW_CENTROID = "ShowCentroid";

		public const string ANNOTATION_PROPERTY_SIZE = "Size";
		public const string ANNOTATION_PROPERTY_INVERT = "Invert";
		public const string ANNOTATION_PROPERTY_SHAPE = "Shape";

		public const string ANNOTATION_PROPERTY_LINE_START = "LineStart";
		public const string ANNOTATION_PROPERTY_LINE_START_SCALE = "LineStartScale";
		public const string ANNOTATION_PROPERTY_LINE_END = "LineEnd";
		public const string ANNOTATION_PROPERTY_LINE_END_SCALE = "LineEndScale";
		public const string ANNOTATION_PROPERTY_LEADER_FILL_COLOR = "LeaderFillColor";

		public const string ANNOTATION_PROPERTY_FONT_SIZE = "FontSize";
		public const string ANNOTATION_PROPERTY_LINE_SPACE = "LineSpace";
		public const string ANNOTATION_PROPERTY_MARGIN = "Margin";

		public const string ANNOTATION_PROPERTY_TEXT_COLOR = "TextColor";
		public const string ANNOTATION_PROPERTY_HORIZONTAL_ALIGNMENT = "HorizontalAlignment";
		public const string ANNOTATION_PROPERTY_VERTICAL_ALIGNMENT = "VerticalAlignment";

		public const string ANNOTATION_PROPERTY_FONT_STYLE = "FontStyle";
		public const string ANNOTATION_PROPERTY_SCRIPT_STYLE = "ScriptStyle";

		public const string ANNOTATION_PROPERTY_COUNT_SYMBOL_SUB_PANEL = "Symbol";
		public const string ANNOTATION_PROPERTY_SCALE = "Scale";
		public const string ANNOTATION_PROPERTY_ICON = "Icon";
		public const string ANNOTATION_PROPERTY_AUTO_FONT_SIZE = "AutoFontSize";

		public const string ANNOTATION_PROPERTY_UNDERLINE_STYLE = "UnderlineStyle";
		public const string ANNOTATION_PROPERTY_FONT = "Font";

		public const string ANNOTATION_PROPERTY_LINE_END_FILL_COLOR = "LineEndFillColor";
		public const string ANNOTATION_PROPERTY_VISIBLE = "Visible";
		public const string ANNOTATION_PROPERTY_HYPERLINK_STYLE = "HyperlinkStyle";
		public const string ANNOTATION_PROPERTY_EDIT_AND_SHOW_CAPTION = "EditAndShowCaption";

		#region Static Readonly Members

		/// <summary>
		/// Populated by the static constructor rather than inline; these arrays are public and
		/// writable, so every caller shares the same instances.
		/// </summary>
		public static LineStyleItem[] LINE_STYLE_NORMAL_ITEMS;

		public static LineStyleItem[] LINE_STYLE_CLOUD_ITEMS;

		public static LineStyleItem[] LINE_STYLE_FILL_ITEMS;

		public static LineStyleItem[] LINE_STYLE_ALL_ITEMS;

		public static LineEndItem[] LINE_END_ITEMS;

		public static LineEndItem[] LINE_START_ITEMS;

		public static TextShapeItem[] TEXT_SHAPE_ITEMS;

        public static string[] LINE_START_END_SCALES;

        public static UnderlineModeStyle[] UNDERLINE_STYLES;

	    /// <summary>
	    /// Filled in the static constructor: standard fonts first in cache order, then system fonts
	    /// and font collections sorted by family name, with one entry per family.
	    /// </summary>
	    public static List<AFontItem> FONTS; 
	    /// <summary>
	    /// Family names kept out of FONTS; the list also seeds the duplicate check in LoadFonts, so
	    /// it must be built before the fonts are loaded.
	    /// </summary>
	    public static List<string> ExcludedFontFamilies;

		public static LineStyleItem[] HYPERLINK_STYLE_ITEMS;

        static AnnotationPropertyManager()
        {
            // Seven entries: a null pattern marks Solid, and the other arrays are patterns that
            // MatchStyle compares against an annotation's BorderPattern.
            LINE_STYLE_NORMAL_ITEMS = new LineStyleItem[]
            {
                new LineStyleItem("Solid", null),
                new LineStyleItem("Dashed 1", new float[] {2, 2}),
                new LineStyleItem("Dashed 2", new float[] {3, 3}),
                new LineStyleItem("Dashed 3", new float[] {4, 4}),
                new LineStyleItem("Dashed 4", new float[] {4, 3, 2, 3}),
                new LineStyleItem("Dashed 5", new float[] {4, 3, 16, 3}),
                new LineStyleItem("Dashed 6", new float[] {8, 4, 4, 4})
            };

            LINE_STYLE_CLOUD_ITEMS = new LineStyleItem[]
            {
                new LineStyleItem("Cloud", null, 2)
            };

            LINE_STYLE_FILL_ITEMS = new LineStyleItem[]
            {
                new LineStyleItem("Fill", null, -2)
            };

            // Normal plus cloud gives 7 + 1 = 8 entries, with cloud last at index 7;
            // MatchStyleItem relies on this length to report the cloud index.
            LINE_STYLE_ALL_ITEMS = new LineStyleItem[LINE_STYLE_NORMAL_ITEMS.Length + LINE_STYLE_CLOUD_ITEMS.Length];

            Array.Copy(LINE_STYLE_NORMAL_ITEMS, LINE_STYLE_ALL_ITEMS, LINE_STYLE_NORMAL_ITEMS.Length);
            Array.Copy(LINE_STYLE_CLOUD_ITEMS, 0, LINE_STYLE_ALL_ITEMS, LINE_STYLE_NORMAL_ITEMS.Length, LINE_STYLE_CLOUD_ITEMS.Length);

            // The same seven normal styles followed by Fill, so Fill sits at index 7; the Inset
            // branch of MatchStyleItem finds it by its null pattern and -2 intensity.
            HYPERLINK_STYLE_ITEMS = new LineStyleItem[LINE_STYLE_NORMAL_ITEMS.Length + LINE_STYLE_FILL_ITEMS.Length];
            Array.Copy(LINE_STYLE_NORMAL_ITEMS, HYPERLINK_STYLE_ITEMS, LINE_STYLE_NORMAL_ITEMS.Length);
            Array.Copy(LINE_STYLE_FILL_ITEMS, 0, HYPERLINK_STYLE_ITEMS, LINE_STYLE_NORMAL_ITEMS.Length, LINE_STYLE_FILL_ITEMS.Length);


            // The line end and line start tables list the same ten enum values in the same order
            // and differ only in the boolean flag, so an index picked in one list names the same
            // shape in the other.
            LINE_END_ITEMS = new LineEndItem[]
            {
                new LineEndItem(Annotation.LineEndEnum.ROpenArrow, false),
                new LineEndItem(Annotation.LineEndEnum.Butt, false),
                new LineEndItem(Annotation.LineEndEnum.ClosedArrow, false),
                new LineEndItem(Annotation.LineEndEnum.Diamond, false),
                new LineEndItem(Annotation.LineEndEnum.Dot, false),
                new LineEndItem(Annotation.LineEndEnum.OpenArrow, false),
                new LineEndItem(Annotation.LineEndEnum.Square, false),
                new LineEndItem(Annotation.LineEndEnum.Circle, false),
                new LineEndItem(Annotation.LineEndEnum.None, false),
                new LineEndItem(Annotation.LineEndEnum.Slash, false)
            };

            LINE_START_ITEMS = new LineEndItem[]
            {
                new LineEndItem(Annotation.LineEndEnum.ROpenArrow, true),
                new LineEndItem(Annotation.LineEndEnum.Butt, true),
                new LineEndItem(Annotation.LineEndEnum.ClosedArrow, true),
                new LineEndItem(Annotation.LineEndEnum.Diamond, true),
                new LineEndItem(Annotation.LineEndEnum.Dot, true),
                new LineEndItem(Annotation.LineEndEnum.OpenArrow, true),
                new LineEndItem(Annotation.LineEndEnum.Square, true),
               new LineEndItem(Annotation.LineEndEnum.Circle, true),
                new LineEndItem(Annotation.LineEndEnum.None, true),
                new LineEndItem(Annotation.LineEndEnum.Slash, true)

            };


            TEXT_SHAPE_ITEMS = new TextShapeItem[]
            {
                new TextShapeItem(AnnotationFreeText.FreeTextShapeEnu.None),
                new TextShapeItem(AnnotationFreeText.FreeTextShapeEnu.Circle),
                new TextShapeItem(AnnotationFreeText.FreeTextShapeEnu.Cloud)
            };


            // Display strings that GetLineEndScale turns into factors: "Auto" gives 0 and "125%"
            // gives 1.25.
            LINE_START_END_SCALES = new[]
            {
                "Auto", "25%", "50%", "75%", "100%", "125%", "150%", "200%", "400%"
            };

            UNDERLINE_STYLES = new UnderlineModeStyle[]
            {
                new UnderlineModeStyle
                {
                    Mode = AnnotationUnderline.UnderlineModeEnum.Underline,
                    Name = "Underline"
                },
                new UnderlineModeStyle
                {
                    Mode = AnnotationUnderline.UnderlineModeEnum.Squiggly,
                    Name = "Squiggly"
                }
            };

            // Must run before the fonts are filtered, because alreadyContains below is copied from
            // ExcludedFontFamilies.
            BuildExcludedFontList();

		    IReadOnlyDictionary<string, StandardFontItem> standardFonts = PDFFactory.Worker.GetFontCache().Standard14Fonts;
		    IReadOnlyDictionary<string, SystemFontItem> sysFonts = PDFFactory.Worker.GetFontCache().SystemFonts;
		    IReadOnlyDictionary<string, SystemFontItemCollection> sysFontCollections = PDFFactory.Worker.GetFontCache().SystemFontCollections;

		    // System fonts and font collections are merged and sorted by the family of each
		    // entry's first font, so a collection is ordered by its first member.
		    var tempFonts = new List<AFontItem>(sysFonts.Values);
		    tempFonts.AddRange(sysFontCollections.Values);

		    tempFonts.Sort((font1, font2) => string.Compare(GetFirstFont(font1).FamilyName, GetFirstFont(font2).FamilyName));

		    FONTS = new List<AFontItem>();
            // A copy of the excluded list that LoadFonts grows as it adds families; a family
            // already present or excluded is skipped on every later pass.
            var alreadyContains = new List<string>(ExcludedFontFamilies);

		    // Standard fonts load first and unsorted, so when a system font shares a family name,
		    // the standard entry is the one kept.
		    LoadFonts(standardFonts.Values, alreadyContains);
		    LoadFonts(tempFonts, alreadyContains);
	    }

		#endregion

		#endregion

		#region Private Members

		/// <summary>
		/// Created lazily by SupportedProperties and not assigned anywhere else in this class.
		/// </summary>
		private HashSet<AnnotationPropertyEnu> m_oSupportedProperties;

		#endregion

		#region Constructor

		public AnnotationPropertyManager ()
		{
			// Each instance subscribes on construction, and the handler calls the parameterless
			// virtual RefreshProperties, so overrides run on every switch.
			Redline.Core.OnTempAnnotationsSwitch += () => RefreshProperties();
		}

        #endregion

        #region Internal Static Methods

        /// <summary>
        /// Returns a collection's first member, or the item itself for any other font; an empty
        /// collection yields null.
        /// </summary>
        private static AFontItem GetFirstFont(AFontItem pFont)
        {
            var toReturn = pFont;
            var sysFontColl = pFont as Mirilix.PDF.Fonts.Cache.FontItem.SystemFontItemCollection;
            if (sysFontColl != null)
            {
                toReturn = sysFontColl.FontItems.FirstOrDefault();
            }
            return toReturn;
        }

        /// <summary>
        /// Appends to the static FONTS the first face of each font whose family name is non-empty
        /// and not yet in pAlreadyContainsList, then records that family so later duplicates are
        /// dropped, in this call or a later one. Example: two collections whose first faces share a
        /// family add only the first one met.
        /// </summary>
        private static void LoadFonts(IEnumerable<AFontItem> pFonts, List<string> pAlreadyContainsList)
        {
            int pos = 0;
            foreach (AFontItem item in pFonts)
            {
                AFontItem actualFont = GetFirstFont(item);

                if (!pAlreadyContainsList.Contains(actualFont.FamilyName) && !string.IsNullOrEmpty(actualFont.FamilyName))
                {
                    FONTS.Add(actualFont);
                    pos++;
                    pAlreadyContainsList.Add(actualFont.FamilyName);
                }
            }
        }

        /// <summary>
        /// Replaces the excluded list with a fixed set of family names; the names must match
        /// FamilyName exactly, because List.Contains compares with case-sensitive ordinal equality.
        /// </summary>
        private static void BuildExcludedFontList()
        {
            ExcludedFontFamilies = new List<string>();

            //Adding list of font to be excluded
            ExcludedFontFamilies.Add("Kohinoor Devanagari");
            ExcludedFontFamilies.Add("Al Nile");
            ExcludedFontFamilies.Add("Al Tarikh");
            ExcludedFontFamilies.Add("Al Bayan");

            ExcludedFontFamilies.Add("Baghdad");
            ExcludedFontFamilies.Add("Beirut");
            ExcludedFontFamilies.Add("Corsiva Hebrew");
            ExcludedFontFamilies.Add("Damascus");
            ExcludedFontFamilies.Add("DecoType Naskh");

            ExcludedFontFamilies.Add("Devanagari MT");
            ExcludedFontFamilies.Add("Diwan Kufi");
            ExcludedFontFamilies.Add("Farah");
            ExcludedFontFamilies.Add("ITF Devanagari");
            ExcludedFontFamilies.Add("KufiStandardGK");

            ExcludedFontFamilies.Add("Muna");
            ExcludedFontFamilies.Add("Nadeem");
            ExcludedFontFamilies.Add("New Peninim MT");
            ExcludedFontFamilies.Add("Raanana");
            ExcludedFontFamilies.Add("Sana");

            ExcludedFontFamilies.Add("Waseem");
            ExcludedFontFamilies.Add("Apple Symbols");
            ExcludedFontFamilies.Add("Arial Hebrew");
            ExcludedFontFamilies.Add("Geeza Pro");
            ExcludedFontFamilies.Add(".Aqua Kana");
            ExcludedFontFamilies.Add("Heiti TC");
            ExcludedFontFamilies.Add(".HeitiUI TC");

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Never returns null: the set is created on first access and the same instance is returned
        /// afterwards, so callers add to it directly.
        /// </summary>
        public HashSet<AnnotationPropertyEnu> SupportedProperties
		{
			get 
			{ 
				if (m_oSupportedProperties == null)
				{
					m_oSupportedProperties = new HashSet<AnnotationPropertyEnu>();
				}
					
				return m_oSupportedProperties; 
			}
		}

		#endregion

		#region Public Virtual Methods

		/// <summary>
		/// Passes true for pClearActive; the event handler wired in the constructor comes through
		/// this overload.
		/// </summary>
		public virtual void RefreshProperties ()
		{
			this.RefreshProperties(true);
		}

		/// <summary>
		/// The base implementation does nothing with pClearActive.
		/// </summary>
		public virtual void RefreshProperties(bool pClearActive)
		{

		}

		/// <summary>
		/// Ignores pProperty in this class: every property counts as supported exactly when
		/// commenting is allowed.
		/// </summary>
		public virtual bool IsPropertySupported (AnnotationPropertyEnu pProperty, bool pCanComment)
		{
			bool supported = pCanComment;
		
			return supported;
		}

		/// <summary>
		/// With no active document, commenting is assumed allowed; otherwise the document's
		/// security flags decide. The result goes through the two-argument overload so overrides of
		/// it apply.
		/// </summary>
		public virtual bool IsPropertySupported (AnnotationPropertyEnu pProperty)
		{
			bool canComment = true;

			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{
				canComment = AApplicationBase.Core.ActiveDocumentContext.Document.DocSecurityFlags.CanComment;	
			}

			return this.IsPropertySupported(pProperty, canComment);
		}

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Keeps only the LineStyle, LineStart, LineEnd and Shape bits of pPropertyType. The
		/// callers' switches match only when the result equals one of these alone, so a value
		/// carrying two of them falls to their default case.
		/// </summary>
		public static AnnotationPropertyEnu GetLineStyleType(AnnotationPropertyEnu pPropertyType)
		{
			return (pPropertyType & AnnotationPropertyEnu.LineStyle) |
						(pPropertyType & AnnotationPropertyEnu.LineStart) |
						(pPropertyType & AnnotationPropertyEnu.LineEnd) |
						(pPropertyType & AnnotationPropertyEnu.Shape);
		}

		/// <summary>
		/// Example: LineStyle with CloudStyle in pSupportedProperties gives 7 + 1 = 8, and without
		/// it 7; LineStart and LineEnd give 10, Shape gives 3, and anything else gives 0. These
		/// counts line up with the arrays GetStylesForType returns.
		/// </summary>
		public static int GetLineStyleCount(AnnotationPropertyEnu pModelType, AnnotationPropertyEnu pSupportedProperties = 0)
		{
			AnnotationPropertyEnu isLineStyle = GetLineStyleType(pModelType);
			bool isCloudStyle = (pSupportedProperties & AnnotationPropertyEnu.CloudStyle) == AnnotationPropertyEnu.CloudStyle;

			switch (isLineStyle)
			{
			case AnnotationPropertyEnu.LineStyle:
				int count = isCloudStyle ? LINE_STYLE_CLOUD_ITEMS.Length : 0;

				return LINE_STYLE_NORMAL_ITEMS.Length + count;
			
			case AnnotationPropertyEnu.LineStart:
				return LINE_START_ITEMS.Length;

			case AnnotationPropertyEnu.LineEnd:
				return LINE_END_ITEMS.Length;

			case AnnotationPropertyEnu.Shape:
				return TEXT_SHAPE_ITEMS.Length;

			default:
				return 0;
			}
		}

		/// <summary>
		/// Returns the shared static arrays in every case but cloud, which builds a fresh
		/// eight-entry array with the cloud style last, so callers that write into a returned array
		/// change it for everyone. Returns null when the masked type matches no case.
		/// </summary>
		public static AStyleItem[] GetStylesForType(AnnotationPropertyEnu pModelType, AnnotationPropertyEnu pSupportedProperties)
		{
			AnnotationPropertyEnu lineStyleType = GetLineStyleType(pModelType);
			bool isCloudStyle = ((pSupportedProperties & AnnotationPropertyEnu.CloudStyle) == AnnotationPropertyEnu.CloudStyle);

			switch (lineStyleType)
			{
			case AnnotationPropertyEnu.LineStyle:
				if (!isCloudStyle)
				{
					return LINE_STYLE_NORMAL_ITEMS;
				}
				else
				{
					AStyleItem[] itemsWithCloud = new AStyleItem[LINE_STYLE_CLOUD_ITEMS.Length + LINE_STYLE_NORMAL_ITEMS.Length];

					Array.Copy(LINE_STYLE_NORMAL_ITEMS, itemsWithCloud, LINE_STYLE_NORMAL_ITEMS.Length);
					Array.Copy(LINE_STYLE_CLOUD_ITEMS, 0, itemsWithCloud, LINE_STYLE_NORMAL_ITEMS.Length, LINE_STYLE_CLOUD_ITEMS.Length);

					return itemsWithCloud;
				}
			case AnnotationPropertyEnu.LineStart:
				return LINE_START_ITEMS;

			case AnnotationPropertyEnu.LineEnd:
				return LINE_END_ITEMS;

			case AnnotationPropertyEnu.Shape:
				return TEXT_SHAPE_ITEMS;

			default:
				return null;
			}
		}

		/// <summary>
		/// Indexes match GetStylesForType with cloud included: for LineStyle, 0 to 6 are the normal
		/// styles and 7 is Cloud, whether or not CloudStyle is supported. An index outside a
		/// table's range throws IndexOutOfRangeException rather than returning null.
		/// </summary>
		public static AStyleItem GetLineStyleForIndex(int pIndex, AnnotationPropertyEnu pModelType)
		{
			AnnotationPropertyEnu lineStyleType = GetLineStyleType(pModelType);

			switch (lineStyleType)
			{
			case AnnotationPropertyEnu.LineStyle:
				if (pIndex >= 0 && pIndex < LINE_STYLE_NORMAL_ITEMS.Length)
				{
					return LINE_STYLE_NORMAL_ITEMS[pIndex];
				}

				// Index 7 maps to cloud entry 0; a negative index also lands here and throws.
				return LINE_STYLE_CLOUD_ITEMS[pIndex - LINE_STYLE_NORMAL_ITEMS.Length];

			case AnnotationPropertyEnu.LineStart:
				return LINE_START_ITEMS[pIndex];

			case AnnotationPropertyEnu.LineEnd:
				return LINE_END_ITEMS[pIndex];

			case AnnotationPropertyEnu.Shape:
				return TEXT_SHAPE_ITEMS[pIndex];

			default:
				return null;
			}
		}

		/// <summary>
		/// Finds the entry in pLineStyles that shows pAnnotation's border and reports its position;
		/// when nothing matches, the item stays null and pIndex keeps whatever value the branch
		/// left.
		/// </summary>
		public static LineStyleItem MatchStyleItem(LineStyleItem[] pLineStyles, Annotation pAnnotation, out int pIndex)
		{
			pIndex = 0;
			LineStyleItem item = null;

			switch (pAnnotation.BorderStyle)
			{
			// Solid and any unlisted border style are matched by border effect. No effect means a
			// null pattern, which finds Solid at index 0 in the normal tables; other effect values
			// leave null and 0.
			case Annotation.BorderStyleEnu.Solid:
			default:
				switch (pAnnotation.BorderEffect)
				{
				case Annotation.BorderEffectEnum.None:
					item = MatchStyle(pLineStyles, null, out pIndex);
					break;

				case Annotation.BorderEffectEnum.Cloud:
					// The cloud entry comes from the static table, not from pLineStyles, and its
					// index is fixed at LINE_STYLE_ALL_ITEMS.Length - 1 = 7, the last slot of the
					// normal-plus-cloud lists.
					var ironStyle = LINE_STYLE_CLOUD_ITEMS[0];

					item = ironStyle;
					pIndex = LINE_STYLE_ALL_ITEMS.Length - 1;
					break;
				}
				break;

			case Annotation.BorderStyleEnu.Dashed:
				// Dashed styles match by exact pattern; a pattern not in the table yields null
				// with pIndex 0.
				item = MatchStyle(pLineStyles, pAnnotation.BorderPattern, out pIndex);
				break;

			case Annotation.BorderStyleEnu.Inset:
                // pIndex counts the entries skipped before the one with a null pattern and
                // CloudIntensity -2, which in HYPERLINK_STYLE_ITEMS is Fill at 7. If no entry
                // qualifies, pIndex ends at pLineStyles.Length with a null item.
                foreach (LineStyleItem styleItem in pLineStyles)
				{
					if (styleItem.Pattern == null && styleItem.CloudIntensity == -2)
					{
						item = styleItem;
						break;
					}

					pIndex++;
				}
				break;
			}             
                       
			return item;
		}

		/// <summary>
		/// Linear scan that returns the first entry whose pattern equals pPattern, with pIndex set
		/// to its position. No match gives null and pIndex 0, so callers must check the item, not
		/// the index.
		/// </summary>
		private static LineStyleItem MatchStyle(LineStyleItem[] pLineStyles, float[] pPattern, out int pIndex)
		{
			pIndex = 0;
			int i = 0;

            foreach (LineStyleItem item in pLineStyles)
			{
				if (AnnotationPropertyManager.CompareDashArray(item.Pattern, pPattern))
				{
					pIndex = i;

					return item;
				}

				i++;
			}               
			return null;
		}

		/// <summary>
		/// Array.FindIndex gives -1 when no item has pLookup, so the range check fails and the
		/// method returns null with pIndex left at -1.
		/// </summary>
		public static TextShapeItem MatchTextShape(TextShapeItem[] pItems, AnnotationFreeText.FreeTextShapeEnu pLookup, out int pIndex)
		{
			pIndex = Array.FindIndex(pItems, item => pLookup == item.TextShapeEnu);

			if (pIndex >= 0 && pIndex < pItems.Length)
			{
				return pItems[pIndex];
			}

			return null;
		}

		#endregion

		#region Protected Static Methods

		/// <summary>
		/// Two nulls are equal and one null is not; otherwise the lengths must match and each pair
		/// of elements must satisfy BBMath.Equals, in order. Example: {4, 4} against {4, 4} is
		/// true, while {4, 4} against {4, 3, 2, 3} fails on length.
		/// </summary>
		protected static bool CompareDashArray(float[] pArray1, float[] pArray2)
		{
			if (pArray1 == null && pArray2 == null)
			{
				return true;
			}
			else if ((pArray1 == null && pArray2 != null) || (pArray1 != null && pArray2 == null))
			{
				return false;
			}

			if (pArray1.Length != pArray2.Length)
			{
				return false;
			}

			for (int i = 0; i < pArray1.Length; i++)
			{
				if (!BBMath.Equals(pArray1[i], pArray2[i]))
				{
					return false;
				}
			}

			return true;
		}

		#endregion

		#region Public Static Methods
		/// <summary>
		/// Strips every '%' and maps the text to a factor: "Auto" gives 0 and "150%" gives 150 /
		/// 100 = 1.5. Text that Single.TryParse rejects also gives 0, so 0 stands for both Auto and
		/// bad input. A null argument throws at Replace.
		/// </summary>
		static public float GetLineEndScale(string pSelectedValue)
		{
			string string_value = pSelectedValue;
			string_value = string_value.Replace("%", String.Empty);

			if (string_value == "Auto")
				return 0.0f;

			float value;

			if (!Single.TryParse(string_value, out value)) 
				return 0.0f; 

			return value / 100;
		}

		#endregion

		#region ClearAllCheckmarks, CheckStates etc.

		/// <summary>
		/// Clears the check on every top-level markup annotation in the active document, not only
		/// the selection, as one batch.
		/// </summary>
		public void ClearAllCheckmarks()
		{
			var doc = AApplicationBase.Core.ActiveDocumentContext;

			if (doc == null) return;

			try
			{
				Redline.Core.BatchAnnotationManager.Begin(doc.Document, Resources.StrClearAllCheckmarksFeature);

				foreach (var page in doc.Document.DocCatalog.Pages)
				{
					// Each page's annotations are loaded before they are enumerated.
					page.Annotations.Load(false, true);

                    foreach (var annot in page.Annotations)
                    {
                        var markup = annot as AnnotationMarkup;
                        // Grouped children are skipped, and only annotations whose Checked is true
                        // are assigned, so unchanged ones are not touched.
                        if (markup != null && !markup.IsGroupedChild)
                        {
                            if (markup.Checked)
                            {
                                markup.Checked = false;
                            }
                        }
                    }
				}
			}
			finally
			{
				// End runs however the loop exits, so the batch opened above is closed even when a
				// page throws.
				Redline.Core.BatchAnnotationManager.End(doc.Document);
			}
		}

		/// <summary>
		/// Reduces a selection to one tri-state value; any hyperlink gives NotUsed before anything
		/// else is looked at.
		/// </summary>
		public CheckState GetCheckState(List<Annotation> pAnnots)
		{
            foreach(var annot in pAnnots)
            {
                if(annot is AnnotationHyperlink)
                {
                    return CheckState.NotUsed;
                }
            }

			bool oneAnnotChecked = false;
			bool hasCheckMark = false;
			bool multipleStates = false;

            Annotation commonGroup;
            List<AnnotationMarkup> nonGroupedAnnots;

            // When the selection is only a group, the group's own flag is read instead of its
            // members' flags.
            if (AnnotationMarkup.IsGroupOnly(pAnnots, out commonGroup, out nonGroupedAnnots))
            {
                pAnnots = new List<Annotation>();
                pAnnots.Add(commonGroup);
            }

			// Non-markup annotations are ignored. The first markup sets the reference state, and
			// the first one that differs ends the scan. Example: checked, checked, unchecked gives
			// Indeterminate; a list with no markup gives Unchecked.
			foreach (Annotation annot in pAnnots)
			{
				var markup = annot as AnnotationMarkup;
                if (markup != null)
                {
                    bool markupChecked = markup.Checked;

                    if (oneAnnotChecked == false)
                    {
                        hasCheckMark = markupChecked;
                        oneAnnotChecked = true;
                    }
                    else if (markupChecked != hasCheckMark)
                    {
                        multipleStates = true;
                        break;
                    }
                }
			}

			if (multipleStates)
			{
				return CheckState.Indeterminate;
			}
			else if (hasCheckMark)
			{
				return CheckState.Checked;
			}

			return CheckState.Unchecked;
		}

		/// <summary>
		/// True when any item is a top-level AnnotationText with both InReplyToRoot and InReplyTo
		/// set; the loop runs to the end rather than stopping at the first hit.
		/// </summary>
		public bool DoesIncludeReplies(List<Annotation> pAnnots)
		{
			bool doesIncludeReplies = false;

            foreach (var annot in pAnnots)
			{
				var markup = annot as AnnotationText;
                doesIncludeReplies |= markup != null && markup.InReplyToRoot != null && markup.InReplyTo != null && !markup.IsGroupedChild;
			}

			return doesIncludeReplies;
		}

		/// <summary>
		/// Applies pChecked to every non-grouped markup annotation in the current selection inside
		/// one batch named after the action; with no document or an empty selection, nothing
		/// happens.
		/// </summary>
		public void SetCheck(bool pChecked)
		{
			var doc = AApplicationBase.Core.ActiveDocumentContext;

			if (doc == null) return;

			var annots = doc.ActiveAnnotations;

			if (annots.Count > 0)
			{
				try
				{
                    var toDo = pChecked ? Resources.StrMarkupCheckFeature : Resources.StrUncheckFeature;

					Redline.Core.BatchAnnotationManager.Begin(doc.Document, toDo);
                    
					foreach (var annot in annots)
					{
						var markup = annot as AnnotationMarkup;
                        if (markup != null && !markup.IsGroupedChild)
                        {
                            markup.Checked = pChecked;
                        }
					}
				}
				finally
				{
					Redline.Core.BatchAnnotationManager.End(doc.Document);
				}
			}
		}

		/// <summary>
		/// Read-only annotations count as locked. This is the same reduction as GetCheckState, but
		/// over all annotation types: an empty list gives Unchecked and mixed states give
		/// Indeterminate.
		/// </summary>
		public CheckState GetLockState(List<Annotation> pAnnots)
		{
			bool oneAnnotChecked = false;
			bool hasCheckMark = false;
			bool multipleStates = false;

			foreach (var annot in pAnnots)
			{
				bool annotLocked = annot.Locked || annot.ReadOnly;

                if (!oneAnnotChecked)
                {
                    hasCheckMark = annotLocked;
                    oneAnnotChecked = true;
                }
                else if (annotLocked != hasCheckMark)
                {
                    multipleStates = true;
                    break;
                }
			}

			if (multipleStates)
			{
				return CheckState.Indeterminate;
			}
			else if (hasCheckMark)
			{
				return CheckState.Checked;
			}

			return CheckState.Unchecked;
		}

		public void ToggleLock()
		{
			var doc = AApplicationBase.Core.ActiveDocumentContext;

			if (doc == null) return;

			var annots = doc.ActiveAnnotations;

			if (annots.Count > 0)
			{
				// Checked or Indeterminate unlocks, and Unchecked locks. Example: one locked and
				// one unlocked annotation are both unlocked. Because read-only counts as locked, a
				// selection of only read-only annotations asks to unlock, and SetLock then skips
				// them.
				var lockState = GetLockState(annots);
				bool locked = true;

				switch (lockState)
				{
				case CheckState.Checked:
				case CheckState.Indeterminate:
					locked = false;
					break;

				case CheckState.Unchecked:
					locked = true;
					break;
				}

				SetLock(locked);
			}
		}

		/// <summary>
		/// Begin is called before the try, so End runs only once the batch has started.
		/// </summary>
		public void SetLock(bool pLocked)
		{
			var doc = AApplicationBase.Core.ActiveDocumentContext;

			if (doc == null) return;

			var annots = doc.ActiveAnnotations;

			if (annots.Count > 0)
			{
                var toDo = pLocked ? Resources.StrLock : Resources.StrUnlock;

				Redline.Core.BatchAnnotationManager.Begin(doc.Document, toDo);

				try
				{
					foreach (var annot in annots)
					{
						// Read-only annotations and those already in the requested state are left
						// alone; each change is bracketed by Edit and Rebuild.
						if (!annot.ReadOnly && annot.Locked != pLocked)
						{
							annot.Edit();
							annot.Locked = pLocked;
							annot.Rebuild();
						}
					}
				}
				finally
				{
					Redline.Core.BatchAnnotationManager.End(doc.Document);
				}
			}
		}

		#endregion
	}
}
