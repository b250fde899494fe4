using Mirilix.Core.Graphics;
using Mirilix.Core.Framework;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.PDFGraphics.Copy;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.TextTools.Types;
using Mirilix.Framework.Views;

#if iOS
using CoreGraphics;
#endif

namespace Mirilix.Framework.Support.Annotations.RichText
{
    public interface IRichTextEditorContainer
    {
        event RichTextEditor.RichTextHandler OnResize;

        BBRectangleF RectangleF { get; }
        void InvalidateRichText(bool pForCursor);

        /// <summary>
        /// event for when user clicks jump focus key combo
        /// </summary>
        void FocusJump();

        /// <summary>
        /// should we show context menu if we are locked
        /// </summary>
        bool Locked { get; }

        /// <summary>
        /// Should we show the header tab to get to the annotation?
        /// </summary>
        bool ShowContextMenuProperties { get; }

        /// <summary>
        /// flag to show the header tab to get to the annotation
        /// </summary>
        void ShowProperties();

        bool SupportCopy { get; }

        /// <summary>
        /// Called to check for text transformers
        /// </summary>
        /// <param name="pShift"></param>
        /// <param name="pCtrl"></param>
        /// <param name="pText"></param>
        /// <param name="pRichText"></param>
        /// <param name="pSelStart"></param>
        /// <param name="pSelEnd"></param>
        /// <returns></returns>
        bool TransformText(bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd);
        bool SupportRichTextTransform { get; }

        /// <summary>
        /// The last action form a text tranformation
        /// </summary>
        void PostTransformText();
    }
}
