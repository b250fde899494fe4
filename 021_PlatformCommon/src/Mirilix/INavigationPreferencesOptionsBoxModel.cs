/*
 * Navigation options box with a Mode drop-down plus flags for view synchronizing, horizontal and
 * left-side scrollbars, a full-screen crosshair and locking panning in fit-width.
 */
using PDF = Mirilix.PDF;
using View = Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		public interface INavigationPreferencesOptionsBoxModel : IBoxPanel, IModel
		{
            bool SynchronizeViews { get; set; }

            Tabs.Properties.IDropDownList Mode { get; set; }

            bool EnableHorizontalScrollbar { get; set; }

			bool ShowVerticalScrollbarOnLeft { get; set; }

			bool ShowFullScreenCrosshair { get; set; }

            bool LockPanningInFitWidth { get; set; }
		}
	}
}
