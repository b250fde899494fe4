/*
 * Empty polygon model subclass, created as the model of the cloud properties view model.
 */
namespace Mac.Common
{
    public class AnnotationCloudPlusModelMac : Platform.Common.Dock.Properties.AnnotationPolygonModel
    {
        public AnnotationCloudPlusModelMac()
        {
        }
    }
}
