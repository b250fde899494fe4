namespace Mirilix.PDF.Dependencies
{
    using Mirilix.Core.Utilities.Dependencies;

    /// <summary>
    /// What the engine's factory answers from the platform's utilities factory.
    /// </summary>
    public static class FactoryComponentsExtensions
    {
        /// <summary>
        /// The product's names, version and log folder, as the utilities factory gives them.
        /// </summary>
        public static IProductInformation GetProductInformation(this AFactoryComponents pFactory)
        {
            return UtilitiesFactory.Worker.GetProductInformation();
        }
    }
}
