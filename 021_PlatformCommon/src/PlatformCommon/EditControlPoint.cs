using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;
using Mirilix.Core.Graphics.Xamarin;

namespace PlatformCommon
{
	/// <summary>
	/// This class allows point manipulation and control point tagging, removal
	/// </summary>
	public class EditControlPoint : AInteractionBase
	{
		#region Members
        
        public enum EditControlPointEnu
        {
            Add,
            Subtract,
            Convert
        }

        #endregion

        EditControlPointEnu m_eEditType;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public EditControlPoint(string pKey, EditControlPointEnu pEditType) : base(pKey)
        {
			m_eEditType = pEditType;
        }

        #endregion

        #region Overridden Functions

        /// <summary>
        /// Returns whether interaction is enable or not
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // A null flag set disables the interaction.
            return pDocSecurityFlags?.CanComment ?? false;
        }

        /// <summary>
        /// Throwing this on the control point tracker so that we can get properties to guide, for measure tools on E2 and 104
        /// </summary>
        protected override void OnBeforeInteractionModeSwitch(AInteractionBase pNewMode)
        {
            // The mode is passed on only when switching into the poly or area-measure edit
            // interactions; other targets leave the tracker unchanged.
            switch (pNewMode.Key)
            {
                case "EditPoly":
                case "EditMeasureArea":
                    ControlPointTracker.SetEditControlPoint(m_eEditType);
                    break;
            }
        }

        /// <summary>
        /// Overridden to get the interaction of the current selection
        /// </summary>
        public override void OnAnnotationSwitch(List<Annotation> pAnnotations)
        {
            // An empty or null selection leaves nothing to edit, so it counts as a reason to fall
            // back.
            bool bValid = (pAnnotations == null || pAnnotations.Count == 0) ? true : false;
            foreach (Annotation pAnnot in pAnnotations ?? new List<Annotation>())
            {
                // One annotation that is not a poly, or is a count, angle or radius measure, is
                // enough to return to the default interaction.
                if (!(pAnnot is AnnotationPolyBase) ||
                    pAnnot is AnnotationMeasureCount ||
                    pAnnot is AnnotationMeasureAngle ||
                    pAnnot is AnnotationMeasureRadius)
                {
                    bValid = true;
                    break;
                }
            }
            if (bValid)
            {
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(true);
            }
        }

        #endregion
    }
}
