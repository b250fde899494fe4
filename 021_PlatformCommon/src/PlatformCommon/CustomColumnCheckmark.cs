/*
 * Markup-list column that shows a boolean value as a checkbox instead of text. The checked state
 * of an annotation comes from its column data at this column's DisplayOrder, then from the
 * column's default value, then false. Drawing and header drawing both use CheckBoxDrawer inside a
 * pushed graphics state. ToggleCheckmark writes back the inverted state through the base column's
 * edit path. Filtering compares parsed booleans.
 */
using System;
using System.Linq;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;
using Mirilix.PDF.ContentEditor;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Path;
using Mirilix.PDF.PDFGraphics.Rendering;
using CoreGraphics;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for CustomColumnCheckmark.
	/// </summary>
	public class CustomColumnCheckmark : CustomColumn
	{
		//
		// Members
		//
		CheckBoxDrawer m_oCheckboxDrawer;

		//
		// Construct/Destruct
		//
		public CustomColumnCheckmark(int pDisplayOrder,
		                             NORLANIAColumnItem pColumnItem,
		                             int pWidth,
		                             bool pVisible) : base(pDisplayOrder, pColumnItem, pWidth, pVisible)
		{
			m_oCheckboxDrawer = new CheckBoxDrawer();
		}

		//
		// Accessors
		//

		public override bool DrawsText
		{
			get
			{
				return false;
			}
		}

		public override void Draw(APDFGraphics pGraphics,
		                          IAnnotationNode pAnnotation,
		                          BBRectangleF pRect,
		                          bool pDrawImage)
		{
			if (pAnnotation.ShouldDraw)
			{
				DrawColumnImage(pGraphics, pRect, pAnnotation, pDrawImage);
				// The state pushed here is popped after the checkbox is drawn, so the translation
				// below only affects the checkbox.
				pGraphics.PushGS(GSCloneEnum.CloneAll);

				var oRectangle = GetDrawingRect(new BBRectangleF(0, 0, Width, 0), pDrawImage);

				// Shifts the checkbox right by half of the drawing width minus 12. For example, a
				// width of 40 shifts it by 14.
				pGraphics.TranslateTransform((oRectangle.Width - 12) / 2, 0);

				m_oCheckboxDrawer.DrawCheckBox(pGraphics, IsChecked(pAnnotation.Annotation), GetDrawingRect(pRect, pDrawImage), CheckImage);

				pGraphics.PopGS();
			}
		}

		public override void DrawHeader(APDFGraphics pGraphics,
		                                IAnnotationNode pAnnotation,
		                                BBRectangleF pRect,
		                                string pNumber)
		{
			pGraphics.PushGS(GSCloneEnum.CloneAll);

			// Centers the checkbox vertically in the header. For example, a height of 20 moves it
			// down by 4.
			pGraphics.TranslateTransform(0, (pRect.Height - 12) / 2);

			m_oCheckboxDrawer.DrawCheckBox(pGraphics, IsChecked(pAnnotation.Annotation), pRect, CheckImage);
			pGraphics.PopGS();

			// Header text starts 22 units from the left, and its width is reduced by the same
			// amount.
			int nLeft = 22;

			// Draw the column text
			DrawHeaderText(pGraphics, new BBRectangleF(nLeft, pRect.Y, pRect.Width-nLeft, pRect.Height), pNumber);
		}

		/// <summary>
		/// ElementAtOrDefault yields null when the data list is shorter than DisplayOrder, and
		/// TryParse on null fails, so a short list or text such as "yes" falls through to the
		/// default value. For example, data ["True"] with DisplayOrder 0 gives true.
		/// </summary>
		public bool IsChecked(AnnotationMarkup pAnnotation)
		{
			if (pAnnotation.NORLANIAColumnData != null &&
			    bool.TryParse(pAnnotation.NORLANIAColumnData.ElementAtOrDefault(DisplayOrder), out bool bIsChecked))
				return bIsChecked;

			if (ColumnItem.HasDefaultValue &&
			    bool.TryParse(ColumnItem.DefaultValue, out bIsChecked))
				return bIsChecked;

			return false;
		}
		
		public IBBImage CheckImage	
		{									
			get
			{
				// The image is loaded from file on every read of this property.
				return PlatformAdapter.GraphicsAdapter.FromFile("Images/Check Mark No Padding.png");
			}
		}

		//
		// Methods
		//
		public void ToggleCheckmark(IAnnotationNode pAnnotation)
		{
			// Stores the opposite of the current effective state. An unchecked annotation that has
			// no data of its own therefore becomes true.
			EditColumnValue(pAnnotation, !IsChecked(pAnnotation.Annotation));
		}

        public override object FilterObject(string pData)
        {
            // An empty or null string filters as false. Any other text that is not "true" or
            // "false" (case-insensitive) makes Boolean.Parse throw a FormatException.
            return string.IsNullOrEmpty(pData) ? false : Boolean.Parse(pData);
        }

        public override string Type
        {
            get
            {
                return "Checkmark";
            }
        }
	}
}
