/*
 * Empty text box model subclass, created as the model of the callout properties view model.
 */
namespace Mac.Common
{
    public class AnnotationCloudPlusCalloutModelMac : Platform.Common.Dock.Properties.AnnotationTextBoxModel
    {
        public AnnotationCloudPlusCalloutModelMac()
        {
        }
    }
}
