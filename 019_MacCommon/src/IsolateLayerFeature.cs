/*
 * Shows only the layer selected in the Layers tab outline, together with the groups that lead to
 * it, and hides the rest of the tree. The handler reads the selected row's LayerTreeNode.
 * IsolateRecursive then walks the tree from the view model's root, asking ContainsLayer for each
 * child whether the selected layer sits in its subtree.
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
    /// Command to show only the selected layer.
    /// </summary>
    public class IsolateLayerFeature : User.Feature
    {
        public IsolateLayerFeature() : base("Layer.Isolate", string.Empty, Resources.StrIsolate, null, FeatureToolbarType.None)
        {

        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var tab = Core.DockTabs["Layers"] as LayersTab;
            var item = tab.Outline.ItemAtRow(tab.Outline.SelectedRow) as LayerTreeNode;
            var model = item.Model;
            IsolateRecursive(tab.ViewModel.LayerTree, model);
        }

        /// <summary>
        /// Shows pIsolated and the groups that contain it, and hides every other layer in the tree,
        /// descending into all branches, including pIsolated's own children, which get hidden.
        /// </summary>
        void IsolateRecursive(ILayerModel pModel, ILayerModel pIsolated)
        {
            foreach (var child in pModel.Children)
            {
                // Example: if the root's children are A, which holds B, and C, isolating B makes A
                // and B visible and hides C; B's own children fail this test and are hidden.
                if (ContainsLayer(child, pIsolated))
                {
                    child.Visible = true;
                }
                else if (child.Visible)
                {
                    child.Visible = false;
                }
                IsolateRecursive(child, pIsolated);
            }
        }

        private static bool ContainsLayer(ILayerModel pModel, ILayerModel pTarget)
        {
            // Compares by reference, and a match anywhere below ends the search early.
            if (pModel == pTarget)
                return true;
            foreach (var child in pModel.Children)
            {
                if (ContainsLayer(child, pTarget))
                    return true;
            }
            return false;
        }

        public override bool Enabled
        {
            get
            {
                var tab = Core.DockTabs["Layers"] as LayersTab;
                return tab.Outline.SelectedRow != -1;
            }
        }
    }
}
