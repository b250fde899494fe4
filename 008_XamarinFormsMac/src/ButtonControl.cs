using AppKit;
using System;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// Implements the IControl interface by providing delegation by proxy to the NSButton.
    /// </summary>
    public class ButtonControl : IControl
    {
        NSButton _button;

        /// <summary>
        /// The bindable button to be used for driving the IControl interface.
        /// </summary>
        /// <param name="pButton">The NSButton to bind everything to.</param>
        public ButtonControl(NSButton pButton)
        {
            _button = pButton;
        }

        /// <summary>
        /// Whether or not this control is currently enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return _button.Enabled; }
            set { _button.Enabled = value; }
        }

        /// <summary>
        /// Called when ready to hookup the execute action (to simulate performing a button press
        /// action on behalf of the user).
        /// </summary>
        /// <param name="pExecuteAction">The action to execute.</param>
        public void HookupExecuteAction(Action pExecuteAction)
        {
            // Each call adds another handler; handlers are never removed.
            _button.Activated += (object sender, EventArgs e) => pExecuteAction.Invoke();
        }
    }
}
