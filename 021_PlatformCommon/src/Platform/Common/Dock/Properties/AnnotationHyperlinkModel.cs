/*
 * Defines the hyperlink entry of the properties dock: an empty model plus a view model that
 * registers four properties and decides, from the borders of the active annotations, which of
 * those properties are greyed out.
 */
using Mirilix.Framework;
using Mirilix.PDF.Annotations;
using Mirilix.Tabs.Properties;
using Mirilix.Apple.Resources;
using System.Reflection;

namespace Platform.Common.Dock.Properties
{
	public class AnnotationHyperlinkModel: AppearancePropertiesModel, IAnnotationHyperlinkModel
	{
        public AnnotationHyperlinkModel()
		{
        }			
	}

    public class AnnotationHyperlinkViewModel: AppearancePropertiesViewModel, IAnnotationHyperlinkViewModel
    {
        public AnnotationHyperlinkViewModel (Mirilix.Core.Application.Annotations.IAnnotationPropertyProvider pPropertyProvider):
			base(pPropertyProvider) {
            this.SetupSupportedProperties ();
        }
            
        /// <summary>
        /// This is virtual and called from the constructor, so an override runs before any derived
        /// constructor body. Each call replaces Model with a fresh model.
        /// </summary>
        public virtual void SetupSupportedProperties ()
		{
				Model = new AnnotationHyperlinkModel ();
				SupportProperty ("Color");
				SupportProperty ("LineWidth");
				SupportProperty ("HyperlinkStyle");
				SupportProperty ("Visible");
        }

        /// <summary>
        /// Returns true when the property is disabled. With no active annotations, both flags stay
        /// true, so Color and HyperlinkStyle are enabled and LineWidth is disabled. Any annotation
        /// with zero border width disables all three. LineWidth is enabled only when every width is
        /// above zero and at least one BorderStyle is not NONE. Names outside the switch stay
        /// disabled.
        /// </summary>
        public override bool IsDisabled (PropertyInfo pInfo)
		{
				bool disabled = base.IsDisabled (pInfo);
				if (!disabled) {
						bool hasLineWidth = true;
						bool hasNonSolidBorder = true;

						foreach (var ann in ActiveAnnotations) {
		                hasNonSolidBorder &= (ann.BorderStyle == Annotation.BorderStyleEnu.NONE);
		                hasLineWidth &= ann.BorderWidth > 0;
		            }

						switch (pInfo.Name) {
		            case "Color":
		            case "HyperlinkStyle":
								return !hasLineWidth;
		            case "LineWidth":
								if (hasLineWidth && !hasNonSolidBorder) {
										return false;
								}
		                break;
		            case "Visible":
								return false;
						}
				}

				return true;
		}
	}
}
