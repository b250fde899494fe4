/*
 * Panel model group exposing a float Size and an Invert flag.
 */
namespace Mirilix
{
	namespace Tabs
	{
		namespace Properties
		{
			public interface IAnnotationRectangleCloudModel: IPanelModelGroup
			{
				float Size { get; set; }
				bool Invert { get; set; }
			}
		}
	}
}
