using Mirilix.Apple.PDF;
using Mirilix.PDF.Dependencies;

namespace ValviDor.Tests.PDF
{
    /// <summary>A platform factory whose licence checks never pass; its graphics are the Apple layer's.</summary>
    class RenderFactory : AFactoryComponents
    {
        public override bool RegistrationCheck() => false;
        public override bool RegistrationShow() => false;
        public override IPDFGraphicsFactory CreatePDFGraphicsFactory() => ApplePDFGraphicsFactory.Instance;
    }
}
