/*
 * Panel view models hold an IModel and offer Load and Update. They answer per-property queries
 * either by reflected PropertyInfo (can execute, hidden, disabled) or by name (supported).
 * OnPanelChanged reports changes with a single untyped parameter.
 */
using System.Reflection;
using Mirilix.View.Panels;

namespace Mirilix.Tabs.Properties
{
	public interface IPanelViewModel
	{
		event PanelChangedHandler OnPanelChanged;
		IModel Model { get; set; }
		void Update();
		void Load();
		bool CanExecute(PropertyInfo pProperty);
		bool IsHidden(PropertyInfo pProperty);
		bool IsDisabled(PropertyInfo pProperty);
		bool IsPropertySupported(string pPropertyName);
	}
	
	public delegate void PanelChangedHandler(object pParameter);
}
