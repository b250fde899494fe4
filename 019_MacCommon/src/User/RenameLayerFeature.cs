/*
 * Starts in-place renaming of the layer selected in the Layers tab outline by handing that row's
 * cell view to the tab's EditTextBox. The command is enabled only when a row is selected and the
 * tab's CanEdit allows it.
 */
using System;
using Mirilix.PDF.Framework.User;
using Mirilix.Core.Application;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using static Mirilix.Framework.Redline;

namespace Mac.Common.User
{
    /// <summary>
    /// Command to rename the selected layer in place.
    /// </summary>
    public class RenameLayerFeature : Feature
    {
        public RenameLayerFeature() : base("Layer.Rename", string.Empty, Resources.StrRenameTitle, null, FeatureToolbarType.None)
        {

        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var tab = Core.DockTabs["Layers"] as LayersTab;
            if (tab.Outline.SelectedRow != -1)
            {
                // Reads column 0, and false tells the outline not to create a view, so only a view
                // that already exists is returned.
                var cell = tab.Outline.GetView(0, tab.Outline.SelectedRow, false);
                tab.EditTextBox(cell);
            }
        }

        public override bool Enabled
        {
            get
            {
                var tab = Core.DockTabs["Layers"] as LayersTab;
                return tab.Outline.SelectedRow != -1 && tab.CanEdit();
            }
        }
    }

}
