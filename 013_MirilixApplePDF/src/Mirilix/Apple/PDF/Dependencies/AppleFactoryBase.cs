namespace Mirilix.Apple.PDF.Dependencies
{
    using Mirilix.Core.Utilities.Cryptography;
    using Mirilix.PDF.Dependencies;
    using Mirilix.PDF.JavaScript;

    /// <summary>
    /// The engine factory of the Apple platforms: what every Apple application supplies to the engine
    /// besides the licence checks, which each application answers itself.
    /// </summary>
    public abstract class AppleFactoryBase : AFactoryComponents
    {
        /// <summary>
        /// Creates the factory.
        /// </summary>
        protected AppleFactoryBase()
        {
        }

        /// <summary>
        /// Resolves the paths of links and launches.
        /// </summary>
        public abstract override IPDFPathResolver GetPDFPathResolver();

        /// <summary>
        /// Sends the HTTP requests of document JavaScript.
        /// </summary>
        public abstract IJSHTTPProvider GetJSHTTPProvider();

        /// <summary>
        /// Supplies the ciphers and hashes of document security.
        /// </summary>
        public abstract IBBCryptographyFactory GetBBCryptographyFactory();

        /// <summary>
        /// The engine draws and renders pages with the Apple graphics.
        /// </summary>
        public override IPDFGraphicsFactory CreatePDFGraphicsFactory()
        {
            return ApplePDFGraphicsFactory.Instance;
        }
    }
}
