/*
 * Wraps a panel built from the model inside an NSBox titled from the model, and fits the box into
 * the control. The constructor builds the content through PanelBuilder, using the base class's
 * view model, text colour and control factory. It fills the box's content view with that content,
 * then adds the box as a subview. LayoutControls either fills the control with the box or, when
 * the title is hidden, lifts the box above the top edge and matches only its width.
 */
using Mac.Common.Dock.Properties;
using AppKit;
using MacUIControls;

namespace Mac.Common.Dock.Controls
{
	public class PanelBoxControl : PanelControl
	{
		NSBox m_oBox;
		NSView m_oContentView;
		bool m_bShowTitle;
		#region Constructor
		public PanelBoxControl (PanelControl.IPanelControlSettings pSettings) : base(pSettings)
		{
			m_oBox = new NSBox ();
			// Build the main content
			PanelBuilder.IPanelBuilderSettings oSettings = new PanelBuilder.PanelBuilderSettings () {
				Model = pSettings.Model,
				ViewModel = ViewModel,
				TextColor = TextColor,
				ControlFactory = ControlFactory
			};

			PanelBuilder oBuilder = new PanelBuilder (oSettings);
			m_oContentView = oBuilder.GetPanel ();
			m_oContentView.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oContentView.WantsLayer = true;

			// Build the container
			m_oBox.TranslatesAutoresizingMaskIntoConstraints = false;
			var oBoxContentView = m_oBox.ContentView;
			oBoxContentView.AddSubview (m_oContentView);

			// Connect the constraints
			ConstraintUtilities.ApplyFillConstraint (oBoxContentView, m_oContentView, oBoxContentView);

			// The model must implement IBoxPanel; otherwise the as-cast yields null and reading
			// Title on the next line throws.
			var oBoxPanel = pSettings.Model as Mirilix.View.Panels.IBoxPanel;
			m_oBox.Title = oBoxPanel.Title;
			m_bShowTitle = true;
			m_oBox.WantsLayer = true;
			AddSubview (m_oBox);
		}
		#endregion
		#region Methods
		public void SetShowTitle (bool pShowTitle)
		{
			m_bShowTitle = pShowTitle;
			// Re-runs layout at once, so the new title setting takes effect without waiting for
			// another layout pass.
			LayoutControls ();
		}

		public override void LayoutControls ()
		{
			base.LayoutControls ();
			if (m_bShowTitle) {
				ConstraintUtilities.ApplyFillConstraint (Control, m_oBox, Control);
			} else {
				// With multiplier 1 and constant -15, the box's top equals the control's top minus
				// 15, so it starts 15 points above the visible area; only width is pinned, so
				// height is left to other constraints.
				Control.AddConstraint (NSLayoutConstraint.Create (
					 m_oBox,
					 NSLayoutAttribute.Top,
					 NSLayoutRelation.Equal,
					 Control,
					 NSLayoutAttribute.Top,
					 1.0f,
					 -15f));
				ConstraintUtilities.ApplyEqualWidthConstraint (Control, m_oBox, Control);
			}
		}
		#endregion
	}
}
