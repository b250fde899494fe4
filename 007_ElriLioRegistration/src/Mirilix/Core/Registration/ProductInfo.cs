namespace Mirilix.Core.Registration
{
    using System;

    /// <summary>
    /// What the licence of one product code tells about the product.
    /// </summary>
    public class ProductInfo
    {
        public String ProductName { get; set; }

        public String VersionNumber { get; set; }

        public String SerialNumber { get; set; }
    }
}
