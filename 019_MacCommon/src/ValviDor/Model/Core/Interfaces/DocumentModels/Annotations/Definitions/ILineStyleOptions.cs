namespace ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions
{
    /// <summary>
    /// The options a cloud line style carries: the size of its arcs and whether they turn
    /// inwards.
    /// </summary>
    public interface ILineStyleOptions
    {
        double CloudSize { get; set; }
        bool Inverted { get; set; }
    }
}
