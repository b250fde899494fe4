/*
 * Supplies the path resolver and cryptography factory exposed through the base factory. Each is
 * created lazily on first request and then reused for the life of this factory instance.
 * ShouldBlend defers to the application-wide Redline factory.
 */
using System;

namespace PlatformCommon
{
    public abstract class AppleFactory : Mirilix.Apple.PDF.Dependencies.AppleFactoryBase
    {
        /// <summary>
        /// Lazy&lt;T&gt; built from a delegate defaults to thread-safe execution, so concurrent
        /// first calls still share a single instance.
        /// </summary>
        private Lazy<ApplePathResolver> m_oPathResolver = new Lazy<ApplePathResolver>(() => new ApplePathResolver());
        private Lazy<Mirilix.Core.Utilities.Cryptography.IBBCryptographyFactory> m_oCryptographyFactory = new Lazy<Mirilix.Core.Utilities.Cryptography.IBBCryptographyFactory>(() => new Mirilix.Common.Utilities.Cryptography.BBCryptographyFactory());

        public AppleFactory()
            : base()
        { }

        public override Mirilix.PDF.Dependencies.IPDFPathResolver GetPDFPathResolver()
        {
            return m_oPathResolver.Value;
        }

        public override bool ShouldBlend
        {
            get { return Mirilix.Framework.Redline.Factory.ShouldBlend; }
        }

        public override Mirilix.PDF.JavaScript.IJSHTTPProvider GetJSHTTPProvider()
        {
            throw new NotImplementedException();
        }

        public override Mirilix.Core.Utilities.Cryptography.IBBCryptographyFactory GetBBCryptographyFactory()
        {
            return m_oCryptographyFactory.Value;
        }
    }
}
