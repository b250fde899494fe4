/*
 * Stands in for the caret past the last rich-text element, reporting formatting from a list of
 * pending style items and, when none applies, from the element before the caret. For each style
 * kind, the latest matching item in the list wins, and ImplicitBold is always false.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.IOS.Common.MarkupMode;
using Mirilix.PDF.Fonts.RichText.Paragraph;
using Mirilix.PDF.Types;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Elements;
using Mirilix.PDF.Fonts.RichText.Layout.Page;
using Mirilix.PDF.Fonts.RichText.Layout.Text;
using Mirilix.PDF.Fonts.Type1.Standard14;
using Mirilix.PDF.PDFGraphics.ColorSpace;
using Mirilix.PDF.PDFGraphics.GraphicsState;

namespace PlatformCommon
{
    /// <summary>
    /// Element for the cursor at the end of rich text markup, displays formatting according to the
    /// pending styles (if any), otherwise from the preceding text
    /// </summary>
    public class EditingTextElement : BoldElement
    {
        List<RichTextStyleItem> m_oTextStyles;
        AElement m_oPreviousElement;

        /// <summary>
        /// The base is built with nulls, so the formatting reported comes from the overrides here.
        /// The given style list is stored as is, not copied.
        /// </summary>
        public EditingTextElement (List<RichTextStyleItem> pStyles, AElement pPreviousElement) : base (null, null, null)
        {
            m_oTextStyles = pStyles;
            m_oPreviousElement = pPreviousElement;
        }

        bool HasStyle (PDFRichText.RichTextStyleSetEnu pStyle)
        {
            // The scan runs from the end of the list, so the most recent item of a kind wins. For
            // example, Underline true followed by Underline false reports false. Style values for
            // these kinds are cast to bool.
            for (int i = m_oTextStyles.Count -1; i >= 0; i--)
            {
                RichTextStyleItem item = m_oTextStyles[i];
                if (item.StyleEnu == pStyle)
                    return (bool)item.Style;
            }

            // If no style is pending, the preceding element's formatting carries on, when one
            // exists. It is null for empty text.
            return PreviousElementHasStyle (pStyle);
        }

        bool PreviousElementHasStyle (PDFRichText.RichTextStyleSetEnu pStyle)
        {
            // A missing previous element, as with empty text, reports every style as off.
            if (m_oPreviousElement == null)
                return false;
            switch (pStyle)
            {
                case PDFRichText.RichTextStyleSetEnu.Strikeout:
                    return m_oPreviousElement.LineThrough;
                case PDFRichText.RichTextStyleSetEnu.Subscript:
                    return m_oPreviousElement.Subscript;
                case PDFRichText.RichTextStyleSetEnu.Superscript:
                    return m_oPreviousElement.Superscript;
                case PDFRichText.RichTextStyleSetEnu.Underline:
                    return m_oPreviousElement.Underline;
                default:
                    // Style kinds other than these four are never taken from the previous element.
                    return false;
            }
        }
        public override Standard14.FontStyleEnu FontStyle
        {
            get
            {
                for (int i = m_oTextStyles.Count -1; i >= 0; i--)
                {
                    RichTextStyleItem item = m_oTextStyles[i];
                    if (item.StyleEnu == PDFRichText.RichTextStyleSetEnu.FontStyle)
                        return (Standard14.FontStyleEnu)item.Style;
                }

                // With no pending FontStyle and no previous element, the enum's default value is
                // returned.
                return m_oPreviousElement != null ? m_oPreviousElement.FontStyle : default (Standard14.FontStyleEnu);
            }
        }

        public override bool ImplicitBold
        {
            get
            {
                return false;
            }
        }

        public override bool Underline
        {
            get
            {
                return HasStyle (PDFRichText.RichTextStyleSetEnu.Underline);
            }
        }

        public override bool LineThrough
        {
            get
            {
                return HasStyle (PDFRichText.RichTextStyleSetEnu.Strikeout);
            }
        }

        public override bool Subscript
        {
            get
            {
                return HasStyle (PDFRichText.RichTextStyleSetEnu.Subscript);
            }
        }

        public override bool Superscript
        {
            get
            {
                return HasStyle (PDFRichText.RichTextStyleSetEnu.Superscript);
            }
        }


    }
}
