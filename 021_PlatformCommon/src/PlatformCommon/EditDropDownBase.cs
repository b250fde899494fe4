/*
 * Base interaction for editing choice form fields. Init binds only when the current input
 * annotation is a widget whose field is an AcroFormFieldChoice. Otherwise it reverts to the
 * default interaction and skips both policy and base initialization. Subclasses supply the
 * platform policy, and RowSelected writes the chosen index into the field and redraws the canvas.
 */
using Mirilix.PDF.Forms;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Security;

namespace PlatformCommon
{
    public abstract class EditDropdownBase : AInteractionBase
    {
        public EditDropdownBase(string pKey)
            : base(pKey)
        { }

        protected virtual IEditDropDownPolicy PlatformPolicy { get; set; }

        public AnnotationWidget AnnotationWidget { get; set; }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Editing is allowed only when the document's security flags permit filling form
            // fields.
            return pDocSecurityFlags.CanFillFormFields;
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public override bool AllowAnnotationTriggers
        {
            get { return true; }
        }
        public override void Init()
        {
            // With no active document nothing is bound, and neither the policy nor the base is
            // initialized.
            if (AApplicationBase.Core.ActiveDocumentContext == null)
            {
                return;
            }

            AnnotationWidget = AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation as AnnotationWidget;

            if (AnnotationWidget == null)
            {
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
                return;
            }

            AcroFormFieldChoice tField = AnnotationWidget.FormField as AcroFormFieldChoice;
            if (tField == null)
            {
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
                return;
            }

            // The policy is initialized before the base interaction.
            PlatformPolicy.Init();
            base.Init();
        }

        public override void Reset()
        {
            PlatformPolicy.Reset();
            base.Reset();
            // Clearing the widget turns RowSelected into a no-op until the next Init.
            AnnotationWidget = null;
        }

        public void RowSelected(int pIndex)
        {
            if (AnnotationWidget != null)
            {
                AcroFormFieldChoice tField = AnnotationWidget.FormField as AcroFormFieldChoice;
                // pIndex is written as given, with no range check here.
                tField.SelectedIndex = pIndex;
                AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas.Refresh();
            }
        }
    }
}
