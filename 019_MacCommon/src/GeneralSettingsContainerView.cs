/*
 * Wraps GeneralSessionSettingsView, matching its height and padding it 10 points horizontally.
 * Unhook is forwarded so callers can detach the inner view's handlers through the container.
 */
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using MacUIControls;

namespace Mac.Common
{
	public class GeneralSettingsContainerView : NSView
	{
		#region Constructor

		public GeneralSettingsContainerView (SessionSettingsGeneralViewModel pViewModel)
		{
			SettingsView = new GeneralSessionSettingsView (pViewModel);
			SettingsView.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview (SettingsView);
			ConstraintUtilities.ApplyEqualHeightConstraint (this, SettingsView, this);
			ConstraintUtilities.ApplyHorizontalPaddingConstraint (this, SettingsView, 10);
		}

		public GeneralSessionSettingsView SettingsView
		{
			get; 
			private set;
		}

		public void Unhook()
		{
			SettingsView.Unhook ();
		}

		#endregion
	}
}
