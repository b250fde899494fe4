/*
 * A view controller that keeps the button bar it belongs to and creates a ButtonTabsView with
 * itself as that view's delegate.
 */
using Mac.Common.Util;
using Mac.Common.Application;
using Mac.Common.Controls;
using AppKit;

namespace Mac.Common.GUI.Bar
{
    using API = Mirilix.Foundation.Core.ButtonBar;

    public class ButtonTabs : BBViewController, ButtonTabsView.IButtonTabsViewDelegate, API.IButtonTabs
    {
        API.IButtonBar m_oButtonBar;

        public ButtonTabs(API.IButtonBar pBar)
        {
            m_oButtonBar = pBar;
            View = new ButtonTabsView(this);
            TabsView.BackgroundColor = NSColor.Clear;
        }

        /// <summary>
        /// Null if View is replaced with anything other than a ButtonTabsView.
        /// </summary>
        public ButtonTabsView TabsView { get { return View as ButtonTabsView; } }

        public API.IButtonBar ButtonBar { get { return m_oButtonBar; } }
    }
}
