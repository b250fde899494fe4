using ValviDor.Model.Core.Interfaces.DocumentModels.Layers;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources
{
    /// <summary>
    /// One entry of a layer dropdown: the layer's node, how deep it is in the tree, and whether
    /// it can be chosen.
    /// </summary>
    public class LayerItem
    {
        /// <summary>
        /// The entry for "no layer"; it has no node.
        /// </summary>
        public static readonly LayerItem NoneLayerItem = new LayerItem(null, 0, true);

        public LayerItem(ILayerTreeNode pLayerNode, int pLevel, bool pIsSelectable)
        {
            LayerNode = pLayerNode;
            Level = pLevel;
            IsSelectable = pIsSelectable;
        }

        public ILayerTreeNode LayerNode { get; }
        public int Level { get; }
        public bool IsSelectable { get; }
    }
}
