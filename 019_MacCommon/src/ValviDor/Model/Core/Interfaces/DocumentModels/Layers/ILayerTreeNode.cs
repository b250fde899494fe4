namespace ValviDor.Model.Core.Interfaces.DocumentModels.Layers
{
    /// <summary>
    /// A layer as a node of the layer tree, under the title the tree shows.
    /// </summary>
    public interface ILayerTreeNode
    {
        string Title { get; }
        ILayerModel Layer { get; }
    }
}
