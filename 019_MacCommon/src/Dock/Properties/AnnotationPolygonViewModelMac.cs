/*
 * Supplies the Mac view model for polygon annotations on top of the shared polygon view model.
 */
using Mirilix.Core.Application.Annotations;

namespace Mac.Common.Dock.Properties
{
    public class AnnotationPolygonViewModelMac : Platform.Common.Dock.Properties.AnnotationPolygonViewModel
    {
        public AnnotationPolygonViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
            : base (pPropertyProvider)
        {

        }
    }
}
