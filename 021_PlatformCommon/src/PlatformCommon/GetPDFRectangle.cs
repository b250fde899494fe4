/*
 * Rectangle selection that reports its result to a one-shot callback. SetCompletion stores the
 * handler. CompleteCreation passes it the bounding rectangle and the active page, while Reset
 * passes an empty rectangle and a null page. Both paths clear the handler before invoking it, so
 * it runs at most once. Init allows document switching, so a context change does not reset to the
 * default interaction.
 */
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;

namespace PlatformCommon
{
    public class GetPDFRectangle : SelectRectangle
    {
        public delegate void RectangleCompletion(BBRectangleF pRect, Page pPage);

        private RectangleCompletion m_oCompletionHandler;

        public GetPDFRectangle(string pKey) : base(pKey)
        {
        }

        public bool AllowDocumentSwitching { get; set; }

        public override void Init()
        {
            base.Init();
            AllowDocumentSwitching = true;
        }

        public override ICursor Cursor => GetCursor(CursorEnum.Crosshair);

        public void SetCompletion(RectangleCompletion pCompletion)
        {
            m_oCompletionHandler = pCompletion;
        }

        public override void Reset()
        {
            base.Reset();
            // Clearing the field before invoking means a handler that triggers Reset is not called
            // twice, and a Reset after a finished selection calls nothing.
            var handler = m_oCompletionHandler;
            m_oCompletionHandler = null;
            handler?.Invoke(BBRectangleF.Empty, null);
        }

        protected override void CompleteCreation(Annotation pAnn)
        {
            if (m_oCompletionHandler != null)
            {
                var handler = new RectangleCompletion(m_oCompletionHandler);
                m_oCompletionHandler = null;

                handler(GetBoundingRectangle(), DocumentCanvas.DocumentContext.ActivePage);
            }
        }

        public override bool AllowAnnotationSelection => false;

        /// <summary>
        /// Returns false while switching is allowed, which keeps this interaction active across
        /// document changes.
        /// </summary>
        public override bool ShouldResetToDefaultInteractionOnContextChange(IDocumentContextCore pDocumentContext)
        {
            return !AllowDocumentSwitching;
        }
    }
}
