/*
 * Declares a collapsible bar of keyed, titled button groups with one active group, and a provider
 * interface that only supplies a group list. Collapse state is read through Collapsed and reported
 * as a boolean by OnBarCollapsed.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF;

namespace Mirilix.Foundation.Core.ButtonBar
{
	public interface IButtonBarProvider
	{
		List<IButtonGroup> Groups { get; }
	}

	public interface IButtonBar : IEnumerable<IButtonGroup>
	{
		int PreferredTabRowHeight { get; }
		IButtonGroup Active { get; set; }
		List<IButtonGroup> Groups { get; }
		IButtonGroup FirstOrDefaultGroup ();
		IButtonGroup AddGroup (string pKey, string pTitle);
		BBRectangleF GetButtonBounds (IButtonItem pButtonItem);
		void ToggleCollapsed ();
		bool Collapsed { get; }
		event HandlerBool OnBarCollapsed;
	}
}
