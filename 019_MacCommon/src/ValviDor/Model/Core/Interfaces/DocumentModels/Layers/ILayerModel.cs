namespace ValviDor.Model.Core.Interfaces.DocumentModels.Layers
{
    /// <summary>
    /// A markup layer; two models are the same layer when their keys match.
    /// </summary>
    public interface ILayerModel
    {
        string Key { get; }
    }
}
