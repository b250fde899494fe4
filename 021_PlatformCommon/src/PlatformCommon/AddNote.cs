/*
 * An input interaction that drops a text note where the user presses. On press it adds a text
 * annotation to the active page at the converted PDF point and makes it the active annotation. If
 * the temp annotation is a text annotation, its data is copied first as a template. On release it
 * opens the note's popup and switches to the "EditMarkup" interaction, handing it the new note.
 * Release depends on the field set during press, so the two must come in that order.
 * BuildTempAnnotation makes sure the temp annotation is a text annotation so it can serve as that
 * template.
 */
#region Using Directives
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.Framework.Views;
using Mirilix.Core.Framework.DocumentView;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.PDF.Security;
using Mirilix.Core.Application;
#endregion // Using Directives

namespace PlatformCommon
{
    public class AddNote : AInteractionBase, IAddAnnotation
    {
        #region Fields
        /// <summary>
        /// Carries the note created on press over to the release handler.
        /// </summary>
        private AnnotationMarkup m_oAnnotationMarkup;
        #endregion

        #region Constructors
        public AddNote(string pKey) : base(pKey)
        {
        }
        #endregion

        #region Properties
        public override ICursor Cursor 
        { 
            get { return this.GetCursor(CursorEnum.Note); } 
        }

        /// <summary>
        /// Requires comment permission. Null flags deny the interaction.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags != null ? pDocSecurityFlags.CanComment : false;
        }

        // Overrides of base properties
        public override bool AllowAnnotationSelection { get { return false; } }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Touch and left mouse input share one path. The annotation under the pointer is ignored.
        /// </summary>
        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e, pAnnotation);
        }
        
        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputDown(e, pAnnotation);
        }

        private void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
        {
            IDocumentCanvas dc = DocumentCanvas; // Resolve the cast.
            IDocumentContextCore context = dc.DocumentContext;
            // With no document context nothing is created, and the field keeps its previous value.
            if (context == null)
                return;
                    
            // The template data is applied first. The pressed location and Rebuild come after it,
            // so the note ends up at the point where the user pressed.
            AnnotationText text = context.ActivePage.Annotations.Add(AnnotationTypeEnu.Text) as AnnotationText;
            if (Redline.Core.TempAnnotation is AnnotationText)
            {
                text.SetData(Redline.Core.TempAnnotation.GetData(false), false, false);
            }
            text.PointF = dc.ScreenToPDF(e.Location);
            text.Rebuild();

            // Making the note active here selects it before the release handler opens its popup.
            context.ActiveAnnotation = text;

            m_oAnnotationMarkup = text;
        }

        public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputUp(e, pAnnotation);
        }

        public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            InputUp(e, pAnnotation);
        }

        /// <summary>
        /// Works only on the note stored by the last press that created one.
        /// </summary>
        private void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
        {
            AnnotationMarkup annot = m_oAnnotationMarkup;
            AApplicationBase.Core.ShowPopup(annot, false);
            // The interaction is switched before SetAnnotation, so the note is given to the new
            // "EditMarkup" interaction and not to this one.
            AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction("EditMarkup");
            AApplicationBase.Core.InputManagerInterface.CurrentInteraction.SetAnnotation(annot);
        }
        #endregion // Event Handlers

        #region Methods
        /// <summary>
        /// An existing text temp annotation is kept, along with its settings. Any other kind is
        /// replaced by a new text annotation added to the temp page and rebuilt.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (!(Redline.Core.TempAnnotation is AnnotationText))
            {
                Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Text);
                Redline.Core.TempAnnotation.Rebuild();
            }
        }
        #endregion // Methods
    }
}
