/*
 * Shows one property of a panel's model as a labeled strip of buttons: a label in the label column
 * and a PanelToolStripControl in the control column. The property's current value is treated as a
 * nested model and becomes the strip's model, while the view model, property info, item list and
 * control factory are passed through unchanged. The strip acts as a radio group only when the type
 * of that nested value carries a ToolStripAttribute of the radio group kind.
 */
using System.Reflection;
using MacUIControls;
using AppKit;
using Foundation;
using Mirilix.Core.Application;
using System.Collections.Generic;
using Mirilix.View.Panels;
using SelleTro.Attributes;

namespace Mac.Common.Dock.Properties
{
    /// <summary>
    /// Radio button sub panel for a panel control
    /// </summary>
    public class PanelSubPanelRadioControl : PanelControl
    {
		NSTextField m_oLabel;
		PanelToolStripControl m_oGroup;
		List<PropertyInfo> m_oItems;

		public PanelSubPanelRadioControl(IPanelControlSettings pSettings) : base(pSettings)
		{
			// The items have to be stored before AddGroup runs, because the strip's settings are
			// built from this field.
			m_oItems = pSettings.Items;

			AddLabel();
			AddGroup();
		}

		public bool IsRadioGroup
		{
			get
			{
				// The choice depends on the runtime type of the current value, so a null value or
				// a type without the attribute gives an ordinary strip.
				var lModel = PropertyInfo.GetValue(Model);
				if (lModel != null)
				{
					var lType = lModel.GetType();
					var lAttribute = lType.GetCustomAttribute<ToolStripAttribute>();
					return lAttribute != null && lAttribute.StripType == ToolStripAttribute.ToolStripType.RadioGroup;
				}

				return false;
			}
		}

		public PanelToolStripControl Group
		{
			get
			{
				return m_oGroup;
			}
		}

		public override void RefreshEnabled()
		{
			m_oGroup.Enabled = Enabled;
		}

		public override void Load()
		{
			m_oGroup.Load();
		}

		private void AddLabel()
		{
			m_oLabel = GetLabel(PropertyInfo.Name, true);
			LabelView.AddSubview(m_oLabel);
		}

        private void AddGroup()
        {
            // A value that does not implement IModel reaches the strip as a null model.
            var lModel = PropertyInfo.GetValue(Model) as IModel;
            PanelControl.PanelControlSettings lSettings = new PanelControl.PanelControlSettings
            {
                Model = lModel,
                ViewModel = ViewModel,
                PropertyInfo = PropertyInfo,
                Items = m_oItems,
                ControlFactory = ControlFactory
            };

            m_oGroup = new PanelToolStripControl(lSettings);
			m_oGroup.IsRadioGroup = IsRadioGroup;
            m_oGroup.TranslatesAutoresizingMaskIntoConstraints = false;
            // The starting frame gives the strip a size before any constraints exist; it is loaded
            // at once so its buttons are present before the first layout.
            m_oGroup.Frame = new CoreGraphics.CGRect(0, 0, 100, 32);

			VerticallyCenterControls = false;
            ControlView.AddSubview(m_oGroup);
            m_oGroup.Load();
        }

        public override void LayoutControls()
        {
            base.LayoutControls();

            // Every constraint on the control view is cleared before the strip is pinned to its
            // edges, so repeated layout passes do not pile up duplicate constraints.
            ControlView.RemoveConstraints(ControlView.Constraints);
            if (m_oGroup != null)
            {
                var lMetrics = new NSDictionary();
                var lDict = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { m_oLabel, m_oGroup }, new NSString[] { new NSString("Label"), new NSString("Group") });
                var lHorzConstraint = NSLayoutConstraint.FromVisualFormat("|[Group]|", 0, lMetrics, lDict);
                var lVertConstraint = NSLayoutConstraint.FromVisualFormat("V:|[Group]|", 0, lMetrics, lDict);

                ControlView.AddConstraints(lHorzConstraint);
                ControlView.AddConstraints(lVertConstraint);
                
                m_oGroup.NeedsUpdateConstraints = true;
            }
        }
    }
}
