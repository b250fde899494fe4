using Mirilix.Tabs.Properties;

namespace PlatformCommon
{
	/// <summary>
	/// The appearance section shown when two markups are edited together (Cloud+ and its callout).
	/// </summary>
	public interface IMultiAnnotationAppearancePropertiesNode : IPropertiesSectionNode
	{
	}
}
