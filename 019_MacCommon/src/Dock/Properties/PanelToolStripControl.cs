/*
 * Shows a row of icon-only tool strip buttons, one for each PropertyInfo in the settings' Items
 * that has a CommandAttribute. A click reads the property from the model as an ICommand and
 * executes it. Load syncs the toggle state of buttons whose property value is an
 * IReactorToggleCommand. The strip fills Control, and LayoutControls is overridden empty, so the
 * base label and control layout is never applied.
 */
using AppKit;
using VeldaTix;
using SelleTro.Attributes;
using Mac.Common.ToolStrip;
using Mac.Common.User;
using MacUIControls;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;

namespace Mac.Common.Dock.Properties
{
    public class PanelToolStripControl : PanelControl
    {
        private ToolStripView m_oToolStrip;
        private List<PropertyInfo> m_oItems;

        public PanelToolStripControl(IPanelControlSettings pSettings) : base(pSettings)
        {
            // Items is copied into a new list, so later changes to the settings' list do not
            // affect the buttons.
            this.m_oItems = new List<PropertyInfo>(pSettings.Items);
            this.AddToolbar();
        }

        public bool IsRadioGroup
        {
            get;
            set; 
        }

        public ToolStripView ToolStrip
        {
            get
            {
                return m_oToolStrip;
            }
        }

        public override void Load()
        {
            // iter counts only properties that have a CommandAttribute, matching the order in
            // which AddToolbar added buttons. For Items [A with attribute, B without, C with], A
            // maps to button 0 and C to button 1.
            int iter = 0;
            foreach (var command in m_oItems)
            {
                CommandAttribute commandAttribute = command.GetCustomAttribute<CommandAttribute>();
                if (commandAttribute != null)
                {
                    var cmd = command.GetValue(this.Model) as IReactorToggleCommand;
                    if (cmd != null)
                    {
                        (this.m_oToolStrip.Items[iter] as ToolStripButton).SetToggled(cmd.GetToggledState());
                    }
                    ++iter;
                }
            }
        }

        public override void RefreshEnabled()
        {
            // Enables or disables the whole strip at once.
            this.m_oToolStrip.SetEnabled(this.Enabled);
        }

        private void AddToolbar()
        {
            this.m_oToolStrip = new Mac.Common.ToolStrip.ToolStripView(32);
            this.m_oToolStrip.TranslatesAutoresizingMaskIntoConstraints = false;

            this.Control.AddSubview(m_oToolStrip);
            foreach (var command in m_oItems)
            {
                CommandAttribute commandAttribute = command.GetCustomAttribute<CommandAttribute>();
                if (commandAttribute != null)
                {
                    var button = new ToolStripButton(commandAttribute.ImagePath, commandAttribute.DisplayText, (sender, e) =>
                                                    {
                                                        // The command is read from the model on each click,
                                                        // so a command replaced on the model after creation
                                                        // is the one executed; a new object is passed as the
                                                        // parameter.
                                                        var icommand = command.GetValue(this.Model) as ICommand;
                                                        if (icommand != null)
                                                        {
                                                            FocusControl();
                                                            icommand.Execute(new object());
                                                        }
                                                    }, null, commandAttribute.DisplayText);
                    // Shows only the image on the button.
                    button.ShowText = false;
                    m_oToolStrip.Add(button);
                }
            }

            // The strip fills Control; these are the only constraints it gets, since
            // LayoutControls adds none.
            this.Control.ApplyFillConstraint(m_oToolStrip, this.Control);
            m_oToolStrip.NeedsUpdateConstraints = true;
        }

        /// <summary>
        /// The empty override keeps the base from clearing this view's constraints and building the
        /// label and control row, so the fill constraint from AddToolbar stays.
        /// </summary>
        public override void LayoutControls()
        {
        }
    }
}
