using Mirilix.View.Panels;

namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// A group of related values inside a panel model (the cloud settings of a rectangle).
	/// </summary>
	public interface IPanelModelGroup : IModel
	{
	}
}
