using System;
using CoreGraphics;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;

using Mirilix.Core.Utilities;
using Mirilix.Framework.Views;
using Mirilix.Apple.PDF;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{

    /// <summary>
    /// Abstract Base class for markup columns in the markup list table view
    /// </summary>
    public abstract class AMarkupColumn
    {
        /// <summary>
        /// Horizontal inset in points used for the icon and for the text beside it.
        /// </summary>
        private const int INDENTATION = 6;
		/// <summary>
		/// Floor for SetWidth, so a column can never be narrowed below 50 points through that
		/// method.
		/// </summary>
		public const int MINIMUM_COLUMN_WIDTH = 50;

        private IPlatformColumnDrawer m_oPlatformColumnDrawer;

        /// <summary>
        /// Base for every markup list column. Subclasses supply the display string, and sorting,
        /// filtering, searching and summaries all derive from it unless overridden.
        /// </summary>
        public abstract string GetStringValue(Mirilix.Framework.Views.IAnnotationNode pAnnotation);

		/// <summary>
		/// Creates an instance of an Annotation column that will be displayed in the markup list
		/// </summary>
		/// <param name="pName">Name of the column</param>
		/// <param name="pWidth">Width of the column in the table view</param>
        /// <param name="pVisible">Visibility of the column in the table view</param>
        /// <param name="pColumnType">Column type</param>
        public AMarkupColumn(string pName, int pWidth, bool pVisible, MarkupListColumnType pColumnType)
        : this(pName, pName, pWidth, pVisible, pColumnType)
        {
        }

        /// <summary>
        /// The serialization key is kept apart from the display name. The shorter constructor uses
        /// the name for both.
        /// </summary>
        public AMarkupColumn (string pName, string pSerializationKey, int pWidth, bool pVisible, MarkupListColumnType pColumnType)
        {
            Name = pName;
            SerializationKey = pSerializationKey;
            Width = pWidth;
            Visible = pVisible;
            ColumnType = pColumnType;
        }

		/// <summary>
		/// Getter for the Name of the column
		/// </summary>
		public string Name
        {
			get;
			private set;
        }

        /// <summary>
        /// Getter for the column's serialization key
        /// </summary>
        public virtual string SerializationKey
        {
            get;
            private set;
        }

        /// <summary>
        /// Width of the text table column in pts
        /// </summary>
        public int Width
        {
            get;
            set;
        }

        /// <summary>
        /// Visibility of the items in this column
        /// </summary>
        public bool Visible
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether items from this column are currently filtered out
        /// </summary>
        public bool Filtered
        {
            get;
            set;
        }

        /// <summary>
        /// Determines the type of the column (check, number, etc)
        /// </summary>
        public MarkupListColumnType ColumnType
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to false, returns true in the case of the CheckBoxColumn
        /// </summary>
        public virtual bool CenterHeader
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the description used for an edit of this column
        /// </summary>
        protected virtual string EditString
        {
            get
            {
                return "Edit Markup Column";
            }
        }

        /// <summary>
        /// Platform level interface for drawing on the Markup List
        /// </summary>
        protected IPlatformColumnDrawer PlatformColumnDrawer
        {
            get
            {
                if (m_oPlatformColumnDrawer == null)
                {
                    // The drawer is made by the platform factory on first use and then reused for
                    // this column.
                    m_oPlatformColumnDrawer = (Mirilix.Framework.Redline.Factory as IPlatformCommonFactory).CreateColumnDrawer();
                }
                return m_oPlatformColumnDrawer;
            }
        }

        /// <summary>
        /// Gets whether or not this column draws as text or as a visually indicative graphic. Text columns are the ones that are searchable.
        /// </summary>
        public virtual bool DrawsText
        {
            get
            {
                return true;
            }
        }

        public virtual object GetFilterObject(IAnnotationNode pAnnotation)
        {
            // Filtering uses the sort string by default, so a column that changes its sort value
            // also changes its filter value.
            return GetStringValueForSorting(pAnnotation);
        }

        /// <summary>
        /// Gets the units of the measurement from a node
        /// </summary>
        /// <param name="pAnnotation">Annotation Node</param>
        /// <returns>The units</returns>
        public virtual string GetUnitsValue(IAnnotationNode pAnnotation)
        {
            return string.Empty;
        }

        /// <summary>
        /// Sets the width of the column
        /// </summary>
        /// <param name="pWidth">The new width</param>
        public void SetWidth(int pWidth)
        {
            // Example: SetWidth(30) and SetWidth(50) both store 50, while SetWidth(51) stores 51.
            if (pWidth > MINIMUM_COLUMN_WIDTH)
            {
                Width = pWidth;
            }
            else
            {
                Width = MINIMUM_COLUMN_WIDTH;
            }
        }

        /// <summary>
        /// Formats a measurement to be used in the list
        /// Given 1.2 will turn to 1
        /// </summary>
        /// <param name="pMeasurement">The measurement to format</param>
        /// <param name="pPrecision">the precision of the measurement</param>
        /// <param name="pTargetUnits">The target units</param>
        /// <param name="pIncludeUnits">if the units should be included</param>
        protected string FormatMeasurement(float pMeasurement, int pPrecision, string pTargetUnits, bool pIncludeUnits = true)
        {
            // A zero measurement shows as blank rather than "0", and no units are appended.
            if (pMeasurement == 0f)
            {
                return string.Empty;
            }

            // Example: 1.26 with precision 1 gives 1.3, shown as "1.3 ft" when units "ft" are
            // included. Round here uses .NET's default banker's rounding at midpoints.
            var displayWithPrecision = (float)System.Math.Round(pMeasurement, pPrecision);

            if (pIncludeUnits && !string.IsNullOrEmpty(pTargetUnits))
            {
                return displayWithPrecision.ToString() + " " + pTargetUnits;
            }

            return displayWithPrecision.ToString();
        }

        /// <summary>
        /// Drawing method for the column
        /// </summary>
        /// <param name="pRect">Rectangle where to draw</param>
        /// <param name="pDrawImage">Indicates whether the image for the column should be drawn</param>
        public virtual void Draw(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect, bool pDrawImage) 
        {
            DrawColumnImage(pGraphics, pRect, pAnnotation, pDrawImage);

            var text = GetSummaryString(pAnnotation);
            PlatformColumnDrawer.DrawText(pGraphics, text, GetDrawingRect(pRect, pDrawImage), false);
        }

        /// <summary>
        /// Drawing method for the header
        /// </summary>
        /// <param name="pRect">Rectangle where to draw</param>
        /// <param name="pNumber">Number to draw</param>
        public virtual void DrawHeader(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect, string pNumber) 
        {
            var text = GetStringValueForSorting(pAnnotation);

            // Header text is the sort value followed by the count, for example "Text (3)".
            text = text + " (" + pNumber + ")";
            PlatformColumnDrawer.DrawText(pGraphics, text, pRect, false);
        }

        /// <summary>
        /// Draws the number in the header
        /// </summary>
        /// <param name="pGraphics">Gfx object</param>
        /// <param name="pRect">Bounds to draw in</param>
        /// <param name="pNumber">Number to draw</param>  
        protected void DrawHeaderText(APDFGraphics pGraphics, BBRectangleF pRect, string pNumber) 
        {
            var text = " (" + pNumber + ")";

            PlatformColumnDrawer.DrawText(pGraphics, text, pRect, false);
        }

        /// <summary>
        /// Gets the height to use for the given table cell in the view
        /// </summary>
        /// <returns>The height for the cell</returns>
        public virtual int GetHeight(IAnnotationNode pAnnotation, bool pWithImage)
        {
            return 0;
		}

		/// <summary>
		/// Compare two annotations and return the comparason
		/// </summary>
		/// <param name="pAnn1">The first annotation</param>
		/// <param name="pAnn2">The second annotation</param>
		/// <returns>a compariason value</returns>
		public virtual int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
		{
			// Ordinal-aware culture comparison of sort strings. A null sort string sorts before
			// any non-null one.
			return string.Compare(GetStringValueForSorting(pAnn1), GetStringValueForSorting(pAnn2));
		}

		/// <summary>
		/// Checks if this column specifies the section should be sorted 
		/// </summary>
		/// <returns>bool</returns>
		public virtual bool NeedsSectionSorting()
        {
			return false;
        }

        /// <summary>
        /// Used for sorting - some values will have a different value depending on the desired sorting
        /// </summary>
		/// <returns>String Value</returns>
		public virtual string GetStringValueForSorting(IAnnotationNode pAnnotation)
		{
			return GetStringValue(pAnnotation);
		}

		/// <summary>
		/// Edits the column value to the specified value
		/// </summary>
		/// <param name="pAnnotation">The annotation</param>
		/// <param name="pNewValue">The new value</param>
        public virtual void EditColumnValue(IAnnotationNode pAnnotation, object pNewValue)
		{
			// End runs in finally even when CanEditColumn is false and Begin was never called. It
			// also runs if Edit or the column's EditValue throws.
			try
			{
				if (CanEditColumn(pAnnotation))
				{
					var doc = pAnnotation.EditAnnotation.Document;
					// The edit, the value change, the measurement reformat and the rebuild are
					// grouped in one batch under EditString as its description.
					Redline.Core.BatchAnnotationManager.Begin(doc, EditString);
					pAnnotation.EditAnnotation.Edit();
					EditValue(pAnnotation, pNewValue);
					// The measurement is reformatted after the value is set and before Rebuild, so
					// the rebuilt appearance reflects the new value.
					pAnnotation.EditAnnotation.ReformatMeasure(false);
					pAnnotation.EditAnnotation.Rebuild();
				}

			}
			finally
			{
                Redline.Core.BatchAnnotationManager.End(pAnnotation.EditAnnotation.Document);
			}
        }

        /// <summary>
        /// Virtual Edit value for the given column
        /// </summary>
        protected virtual void EditValue(IAnnotationNode pAnnotation, object pNewValue)
        {
        }

        /// <summary>
        /// Gets the string value that is used for the edit string
        /// Some cases, (count/measure) need to return a different value when editing (size value instead of the size / value)
        /// </summary>
        /// <returns>String Value</returns>
        public virtual string GetStringValueForEditing(IAnnotationNode pAnnotation)
        {
            return GetStringValue(pAnnotation);
        }

        /// <summary>
        /// Virtual Can Edit Value 
        /// </summary>
        public virtual bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return pAnnotation.CanEdit();
        }

        /// <summary>
        /// Sees if the passed in column contains the text
        /// </summary>
        /// <param name="pAnnotation">The annotation</param>
        /// <param name="pText">The text to search for</param>
        /// <returns>if the column contains the text</returns>
        public virtual bool ContainsText(IAnnotationNode pAnnotation, string pText)
        {
            var stringValue = GetStringValue(pAnnotation);
            if (string.IsNullOrEmpty(stringValue))
            {
                return false;
            }

            // Case-insensitive ordinal substring match. A null or empty column value never
            // matches, even for empty search text.
            return stringValue.IndexOf(pText, StringComparison.OrdinalIgnoreCase) > -1;
        }

        /// <summary>
        /// Gets the image rectangle for the given rect
        /// </summary>
        /// <returns>Bounds of the rect</returns>
        public BBRectangleF GetIconRect(BBRectangleF pRect)
        {
            // The icon is a square of ImageWidth, inset by INDENTATION, placed at the bottom of
            // the rect's height. It is meant for the flipped transform set up in DrawColumnImage.
            return new BBRectangleF(pRect.X + INDENTATION, pRect.Height - PlatformColumnDrawer.ImageWidth, PlatformColumnDrawer.ImageWidth, PlatformColumnDrawer.ImageWidth);
        }

        /// <summary>
        /// Gets the drawing rect dependent on if the image is drawn in the cell
        /// </summary>
        public BBRectangleF GetDrawingRect(BBRectangleF pRect, bool pDrawImage)
        {
            if (pDrawImage)
            {
                // Text moves right by the image width plus the subject buffer plus the indent. The
                // width is reduced only by the image width and indent, not by the buffer.
                return new BBRectangleF(pRect.X + PlatformColumnDrawer.ImageWidth + PlatformColumnDrawer.SubjectTextBuffer + INDENTATION, pRect.Y, pRect.Width - PlatformColumnDrawer.ImageWidth - INDENTATION, pRect.Height);
            }

            return pRect;
        }

        /// <summary>
        /// Draws the column image if it needs to be drawn
        /// </summary>
        protected void DrawColumnImage(APDFGraphics pGraphics, BBRectangleF pRect, IAnnotationNode pAnnotation, bool pDrawImage)
        {
            if (pDrawImage)
            {
                // The state is pushed so the vertical flip below is undone by PopGS and does not
                // leak into the text drawing that follows.
                pGraphics.PushGS(GSCloneEnum.Default);

                // Flips the y axis and shifts by the rect height so the image draws upright within
                // the cell.
                pGraphics.ScaleTransform(1, -1);
                pGraphics.TranslateTransform(0, -pRect.Height);

                var image = pAnnotation.GetImage();
                if (image != null)
                {
                    pGraphics.DrawImage(image.ToADrawImage(pGraphics.PDFGraphicsFactory), GetIconRect(pRect), true);
                }

                if (pAnnotation.HasReplies)
                {
                    PlatformColumnDrawer.DrawReply(pGraphics, GetIconRect(pRect));
                }

                pGraphics.PopGS();
            }
        }

        /// <summary>
        /// Returns the string based on the column type and what should be displayed in the header of the table view
        /// </summary>
        public virtual string GetSectionHeaderString(ISectionNode pNode)
        {
            return string.Empty;
        }

		/// <summary>
		///	Gets the string of the Column Summary to be drawn
		/// </summary>
		///	<param name="pAnnotationNode">Annotation Node</param>
		/// <param name="pFormat">Should the result in this string be formatted</param>
		/// <param name="pIncludeUnits">Should the result in this string include units (if they are relevent and applicable</param>
		/// <returns>String</returns>
		public virtual string GetSummaryString(IAnnotationNode pAnnotationNode, bool pFormat = true, bool pIncludeUnits = true)
		{
			var result = GetStringValue(pAnnotationNode);

			// Whitespace-only values become empty so no units are shown on their own.
			if (string.IsNullOrWhiteSpace(result))
			{
				return string.Empty;
			}

			if (pIncludeUnits)
			{
				// Trim drops the trailing space when the units are empty.
				return (result + " " + GetUnitsValue(pAnnotationNode)).Trim();
			}

			return result;
		}

        /// <summary>
        /// Checks if the current annotation is marked up by a property
        /// </summary>
        protected static bool IsPropertySupported(IAnnotationNode pAnn, AnnotationPropertyEnu pProperty)
        {
            // True only when every flag bit in pProperty is supported, not merely any one of them.
            return (pAnn.Annotation.SupportedProperties & pProperty) == pProperty;
        }
    }
}
