/*
 * Shows a bound model property of command type as a rounded push button that runs the command when
 * clicked. The title comes from the property name, or from the CommandAttribute's display text
 * when one is present, passed through the main bundle's localization.
 */
using Foundation;
using SelleTro.Attributes;
using System.Windows.Input;
using System.Reflection;
using AppKit;

namespace Mac.Common.Dock.Properties
{
	/// <summary>
	/// Command type of Control
	/// </summary>
	public class PanelCommandControl : PanelControl
	{
		#region members

		private NSButton m_oButton;

		#endregion

		public PanelCommandControl (IPanelControlSettings pSettings) : base(pSettings)
		{
			AddButton ();
		}

		public override void Load()
		{
			
		}

		private void AddButton()
		{
			string lTitle = PropertyInfo.Name;
			var lAttribute = PropertyInfo.GetCustomAttribute<CommandAttribute>();

			if(lAttribute != null)
			{
				lTitle = lAttribute.DisplayText;
			}

			// When the bundle has no entry, the key itself comes back, so an untranslated title
			// still shows.
			lTitle = NSBundle.MainBundle.LocalizedString (lTitle, string.Empty, string.Empty);

			m_oButton = ControlFactory.CreateButton ();
			m_oButton.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oButton.Title = lTitle;
			m_oButton.BezelStyle = NSBezelStyle.Rounded;
			m_oButton.Activated += (sender, e) => {
				// The command is read from the model on every click, so replacing it on the model
				// takes effect without rebuilding the button. When there is no command, the click
				// does nothing.
				var lCommand = PropertyInfo.GetValue(Model) as ICommand;

				if (lCommand != null)
				{
					FocusControl ();
					if (lCommand.CanExecute (null))
					{
						lCommand.Execute (new object());
					}
				}
			};
			Control.AddSubview (m_oButton);
		}

		public override void LayoutControls()
		{
			base.LayoutControls ();
			AddControlsToControlView (new NSString[]{ new NSString ("Button"), },  new NSView[]{ m_oButton }, "|-[Button]-|", Control);
		}

		public override void RefreshEnabled()
		{
			m_oButton.Enabled = Enabled;
		}

		/// <summary>
		/// Used by custom commands to perform the click.  This ensures the action is called.
		/// </summary>
		public void Click()
		{
			if (m_oButton != null) {
				m_oButton.PerformClick (m_oButton);
			}
		}
	}
}
