/*
 * Node of the properties panel tree that pairs a properties model with its view model, reports a
 * height and hands out its view as any requested reference type through GetView.
 */
using Mirilix.View.Panels;

namespace Mirilix.Tabs.Properties
{
	public interface IPropertiesPanelNode
	{
		IPropertiesModel Model { get; set; }
		IPanelViewModel ViewModel { get; set; }
		float Height { get; }
		void Load();
		T GetView<T>() where T : class;
	}
}
