/*
 * Units box for grid and snap, holding the unit choice as a drop-down list.
 */
using PDF = Mirilix.PDF;
using Mirilix.PDF.User.Preferences;
using View = Mirilix.View;
using tabs = Mirilix.Tabs;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		public interface IGridSnapUnitsBoxModel: IBoxPanel, IModel
		{
			tabs.Properties.IDropDownList Units { get; set; }
		}
	}
}
