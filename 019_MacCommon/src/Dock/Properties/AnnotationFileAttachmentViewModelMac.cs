/*
 * Mac subclass of the file attachment view model. It passes the property provider to the base and
 * adds nothing else.
 */
using Mirilix.Core.Application.Annotations;
using Platform.Common.Dock.Properties;

namespace Mac.Common.Dock.Properties
{
	public class AnnotationFileAttachmentViewModelMac : AnnotationFileAttachmentViewModel
	{
		public AnnotationFileAttachmentViewModelMac(IAnnotationPropertyProvider pPropertyProvider)
			: base(pPropertyProvider)
		{
		}
	}
}
