using AppKit;
using System;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// Implements the IControl interface by providing delegation by proxy to the NSMenuItem.
    /// </summary>
    public class MenuItemControl : IControl
    {
        NSMenuItem _item;

        /// <summary>
        /// The bindable menu item to be used for driving the IControl interface.
        /// </summary>
        /// <param name="pItem">The NSMenuItem to bind everything to.</param>
        public MenuItemControl(NSMenuItem pItem)
        {
            _item = pItem;
        }

        /// <summary>
        /// Whether or not this control is currently enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return _item.Enabled; }
            set { _item.Enabled = value; }
        }

        /// <summary>
        /// Called when ready to hookup the execute action (to simulate performing a button press
        /// action on behalf of the user).
        /// </summary>
        /// <param name="pExecuteAction">The action to execute.</param>
        public void HookupExecuteAction(Action pExecuteAction)
        {
            // Each call adds another handler; handlers are never removed.
            _item.Activated += (object sender, EventArgs e) => pExecuteAction.Invoke();
        }
    }
}
