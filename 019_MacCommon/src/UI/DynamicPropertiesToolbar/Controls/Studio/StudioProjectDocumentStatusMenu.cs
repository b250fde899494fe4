/*
 * A flyout menu of six document actions (check out, check in, undo check out, update server copy,
 * replace file and revert changes), each built from the feature manager by a string key. BuildMenu
 * removes all items and then adds the six again in a fixed order.
 */
using Mirilix.Foundation.Core.Features;
using Mirilix.Framework.Menu;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Flyout;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Studio
{
	public class StudioProjectDocumentStatusMenu : NativeMenu, IFlyoutMenu
	{
		private readonly IFeatureManager _featureManager;

		/// <summary>
		/// Titled, so the menu keeps the placeholder that a pull-down shows as its title, and its
		/// first item, Check Out, is listed.
		/// </summary>
		public StudioProjectDocumentStatusMenu(IFeatureManager pManager) : base(string.Empty)
		{
			_featureManager = pManager;
		}

		public void BuildMenu()
		{
			// Rebuilding from empty keeps repeated calls from duplicating items.
			RemoveAllItems();
			// The feature is looked up by its key string. The order of the AddMenuItem calls sets
			// the order of the items in the menu.
			IMenuItem checkOutItem = _featureManager["Document.DMSCheckOut"].BuildMenuItemAllowInvisible();
			AddMenuItem(checkOutItem);

			IMenuItem checkInItem = _featureManager["Document.DMSCheckIn"].BuildMenuItemAllowInvisible();
			AddMenuItem(checkInItem);

			IMenuItem undoCheckOutItem = _featureManager["Document.DMSUndoCheckOut"].BuildMenuItemAllowInvisible();
			AddMenuItem(undoCheckOutItem);

			IMenuItem updateServerCopyItem = _featureManager["Document.DMSUpdateServerCopy"].BuildMenuItemAllowInvisible();
			AddMenuItem(updateServerCopyItem);

			IMenuItem replaceFileItem = _featureManager["Document.DMSReplaceFile"].BuildMenuItemAllowInvisible();
			AddMenuItem(replaceFileItem);

			IMenuItem revertChangesItem = _featureManager["Document.DMSRevertChanges"].BuildMenuItemAllowInvisible();
			AddMenuItem(revertChangesItem);
		}
	}
}
