/*
 * Holds two Layers tab commands that act on layer visibility. ShowLayerFeature flips the Visible
 * flag of the selected row's model and reports that flag as its Selected state.
 * ShowAllLayersFeature walks the view model's layer tree and makes every node below the root
 * visible, and it is always enabled.
 */
using System;
using Mirilix.PDF.Framework.User;
using Mirilix.Core.Application;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using static Mirilix.Framework.Redline;

namespace Mac.Common
{
    /// <summary>
    /// Command to toggle visibility of selected content group.
    /// </summary>
    public class ShowLayerFeature : User.Feature
    {
        public ShowLayerFeature() : base("Layer.Show", string.Empty, Resources.StrShowLayer, null, FeatureToolbarType.None)
        {

        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var tab = Core.DockTabs["Layers"] as LayersTab;
            if (tab.Outline.SelectedRow != -1)
            {
                var item = tab.Outline.ItemAtRow(tab.Outline.SelectedRow) as LayerTreeNode;
                var model = item.Model;
                // Toggles this one node only; its children keep their own flags.
                model.Visible = !model.Visible;
            }
        }

        public override bool Enabled
        {
            get
            {
                var tab = Core.DockTabs["Layers"] as LayersTab;
                return tab.Outline.SelectedRow != -1;
            }
        }

        public override bool Selected
        {
            get
            {
                var tab = Core.DockTabs["Layers"] as LayersTab;
                if (tab.Outline.SelectedRow != -1)
                {
                    var item = tab.Outline.ItemAtRow(tab.Outline.SelectedRow) as LayerTreeNode;
                    var model = item.Model;
                    return model.Visible;
                }
                // With no row selected, the command reads as not selected.
                return false;

            }
        }
    }

    /// <summary>
    /// Command to show all layers.
    /// </summary>
    public class ShowAllLayersFeature : User.Feature
    {
        public ShowAllLayersFeature() : base("Layer.ShowAll", string.Empty, Resources.StrShowAll, null, FeatureToolbarType.None)
        {

        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var tab = Core.DockTabs["Layers"] as LayersTab;
            ShowAllRecursive(tab.ViewModel.LayerTree);
        }

        /// <summary>
        /// Depth-first: each child is handled before its own children, and the node passed in is
        /// left unchanged, since only its Children are visited.
        /// </summary>
        void ShowAllRecursive(ILayerModel pModel)
        {
            foreach (var child in pModel.Children)
            {
                // Only hidden nodes are written, so already visible ones never have their Visible
                // setter called.
                if (!child.Visible)
                {
                    child.Visible = true;
                }
                ShowAllRecursive(child);
            }
        }

        /// <summary>
        /// Needs no selection, because it acts on the whole tree.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return true;
            }
        }
    }
}
