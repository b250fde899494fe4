/*
 * A 32-point-high horizontal toolbar on a dark grey background holding the markup tool buttons,
 * which are added by key in the fixed order listed. It subscribes to three application-wide
 * notifications: interaction-mode switches, display refreshes and annotation-state refreshes. Each
 * handler simply calls Refresh, so the buttons' state follows those changes, and one Refresh also
 * runs at the end of construction, after all items and subscriptions exist.
 */
using System.Collections.Generic;
using AppKit;
using Mac.Common.Application;
using Mac.Common.GUI;
using Mac.Common.ToolStrip;
using Mirilix.PDF;
using VeldaTix;
using Mirilix.Framework.Menu;
using CoreGraphics;
using Mirilix.Foundation.Core.DockTabs;

namespace Mac.Common.Markup.Toolbar
{
	public class MarkupToolbar : ToolStripView
	{
        private List<IToolStripItem> m_oToolstripItems;
		
		public MarkupToolbar () : base (32.0f)
		{
			TranslatesAutoresizingMaskIntoConstraints = false;
			m_oToolstripItems = new List<IToolStripItem>();

			BackgroundColor = Constants.DARK_GREY;

            Orientation = TabOrientation.Horizontal;

			// The buttons appear in this call order; every tool passes the same false second
			// argument.
			Add ("Markup.TextBox", false);
			Add ("Markup.Typewriter", false);
			Add ("Markup.Note", false);
			Add ("Markup.Pen", false);
			Add ("Markup.Highlight", false);
			Add ("Markup.Line", false);
			Add ("Markup.Arrow", false);
			Add ("Markup.Arc", false);
			Add ("Markup.Polyline", false);
			Add ("Markup.Callout", false);
			Add ("Markup.Dimension", false);
			Add ("Markup.Rectangle", false);
			Add ("Markup.Ellipse", false);
			Add ("Markup.Polygon", false);
			Add ("Markup.Cloud", false);
			Add ("Markup.CloudPlus", false);

            Mac.Common.Application.AApplicationMac.Core.InputManager.OnAfterInteractionModeSwitch += HandleOnAfterInteractionModeSwitch;
            Mac.Common.Application.AApplicationMac.Core.OnRefreshDisplay += HandleOnRefreshDisplay;
            Mac.Common.Application.AApplicationMac.Core.ActiveAnnotationsStateProvider.OnStateRefresh += HandleOnStateRefresh;
            
            Refresh ();
		}

        void HandleOnStateRefresh()
        {
            Refresh ();
        }

        void HandleOnRefreshDisplay()
        {
            Refresh ();
        }

        /// <summary>
        /// The mode string is ignored; any switch triggers a full refresh.
        /// </summary>
        void HandleOnAfterInteractionModeSwitch(string pStr)
        {
            Refresh ();
        }
	}
}
