/*
 * Toggles which layer of the active document receives new markups, based on the row selected in
 * the Layers tab. The handler sets the document's ActiveOCGroup to the selected layer's OCGroup,
 * or clears it when that group is already active, and then reloads the outline. Enabled and
 * Selected read the same selection. The command is offered only for editable layers that have an
 * OCGroup, and it shows as selected while that group is active.
 */
using System;
using Mirilix.PDF.Framework.User;
using Mirilix.Core.Application;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using static Mirilix.Framework.Redline;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;

namespace Mac.Common
{
    /// <summary>
    /// Command to set the selected layer as the layer for new markups.
    /// </summary>
    public class SetMarkupLayerFeature : User.Feature
    {
        public SetMarkupLayerFeature() : base("Layer.MarkupLayer", ResourcesMac.MarkupLayerIcon, Resources.StrMarkupLayer, null, FeatureToolbarType.None)
        {

        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var tab = Core.DockTabs["Layers"] as LayersTab;
            if (tab.Outline.SelectedRow != -1)
            {
                Document doc = AApplicationMac.Core.ActiveDocument;

                var item = tab.Outline.ItemAtRow(tab.Outline.SelectedRow) as LayerTreeNode;
                var model = item.Model as LayerModel;
                // Choosing the current markup layer again clears ActiveOCGroup to null. Choosing
                // another layer switches to it and shows an OK alert that can be suppressed,
                // naming the layer by its Title.
                if (model.Layer.OCGroup != doc.ActiveOCGroup)
                {
                    doc.ActiveOCGroup = model.Layer.OCGroup;
                    AApplicationMac.Core.Alerter.PresentAlertViewOKWithSuppression(
                        Resources.StrMarkupLayer, String.Format(Resources.StrAddMarkupLayerText, model.Title),
                        () => { }
                    );
                }
                else
                {
                    doc.ActiveOCGroup = null;
                }
            }
            // Runs even without a selection, so the outline redraws after every invocation.
            tab.Outline.ReloadData();
        }

        public override bool Enabled
        {
            get
            {
                var tab = Core.DockTabs["Layers"] as LayersTab;
                return tab.Outline.SelectedRow != -1 && tab.CanEdit() && ((tab.Outline.ItemAtRow(tab.Outline.SelectedRow) as LayerTreeNode).Model as LayerModel).Layer.OCGroup != null;
            }
        }

        public override bool Selected
        {
            get
            {
                var tab = Core.DockTabs["Layers"] as LayersTab;
                if (tab.Outline.SelectedRow != -1)
                {
                    Document doc = AApplicationMac.Core.ActiveDocument;

                    var model = (tab.Outline.ItemAtRow(tab.Outline.SelectedRow) as LayerTreeNode).Model as LayerModel;
                    if (model.Layer.OCGroup != null)
                    {
                        return doc.ActiveOCGroup == model.Layer.OCGroup;
                    }
                }
                return false;
            }
        }
    }
}
