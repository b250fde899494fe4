/*
 * Mirrors an ILayerModel hierarchy as a tree. Each node wraps one model and recursively builds a
 * child node for every model child, passing itself as the parent. A null model yields a leaf with
 * an empty child list.
 */
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Application;
using Foundation;

namespace Mac.Common
{
    public class LayerTreeNode : NSTreeNode
    {
        public LayerTreeNode(ILayerModel pModel, LayerTreeNode pParent)
        {
            this.Model = pModel;
            this.Children = new List<LayerTreeNode>();
            this.Parent = pParent;
            if (this.Model != null)
            {
                foreach (var layer in this.Model.Children)
                {
                    this.Children.Add(new LayerTreeNode(layer, this));
                }
            }
        }

        public ILayerModel Model { get; private set; }

        public LayerTreeNode Parent { get;  set; }

        public List<LayerTreeNode> Children { get; private set; }
    }
}
