using System;
using Mirilix.MacCommon.Properties;
using ElriLio.UIControls;
using CoreGraphics;
using AppKit;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Note
{
	/// <summary>
	/// A dropdown button that contains the note types.
	/// </summary>
	public class NoteIconDropdownButton : ABBStyledDropdownButton<NoteTypeDropdownListItem>
	{
		private readonly Action _viewRefreshAction;

		/// <summary>
		/// Create a new note icon dropdown button.
		/// </summary>
		public NoteIconDropdownButton(Action pViewRefreshAction) : base(new BBStyledDropdownCell())
		{
			_viewRefreshAction = pViewRefreshAction;
			// Each activation calls the refresh action. The handler is removed in Dispose.
			Activated += DoViewRefresh;
		}

		/// <summary>
		/// Performs app-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unsubscribed only on explicit disposal, while the managed event is still
				// reachable.
				Activated -= DoViewRefresh;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A bit more squishy than the original.
		/// </summary>
		public override CGSize IntrinsicContentSize => new CGSize(50, base.IntrinsicContentSize.Height);


		/// <summary>
		/// Create a new menu item for the specified dropdown item.
		/// </summary>
		/// <param name="pItem">The item to represent.</param>
		/// <returns>The new menu item.</returns>
		protected override NSMenuItem CreateMenuItem(NoteTypeDropdownListItem pItem)
		{
			// Assumes a non-null item; a null icon falls back to the delete image.
			return new NSMenuItem
			{
				Image = pItem.Icon?.GetImage() ?? ImageUtilities.GetImage(ResourcesMac.MarkupListDelete),
				Title = string.Empty,
			};
		}

		/// <summary>
		/// refreshes the component
		/// </summary>
		private void DoViewRefresh(object sender, EventArgs e)
		{
			// The refresh action may be null, in which case activation does nothing extra.
			_viewRefreshAction?.Invoke();
		}
	}
}
