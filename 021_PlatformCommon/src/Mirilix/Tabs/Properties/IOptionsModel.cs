/*
 * Properties model extended with four settable commands: add to tool set, set as default, group
 * and ungroup.
 */
using System.Reactive;
using System.Windows.Input;
using Mirilix.View.Panels;

namespace Mirilix.Tabs.Properties
{
	public interface IOptionsModel : IPropertiesModel
	{
		ICommand AddToToolSet { get; set;}
		ICommand SetAsDefault { get; set;}
		ICommand Group { get; set;}
		ICommand Ungroup { get; set;}
	}
}
