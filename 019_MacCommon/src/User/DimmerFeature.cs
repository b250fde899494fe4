using Mirilix.PDF.Framework.User;
using Mirilix.Apple.Resources;

namespace Mac.Common.User
{
    /// <summary>
    /// A feature for toggling Dimmer mode
    /// </summary>
    public class DimmerFeature : AToggleFeature
    {
        #region Constructors

        /// <summary>
        /// Create an instance of <see cref="DimmerFeature"/>.
        /// </summary>
        public DimmerFeature() : base("Toggle.Dimmer", string.Empty, Resources.StrFeatureDimmer) { }

        #endregion

        #region Properties

        /// <summary>
        /// Toggle the dimmer mode
        /// </summary>
        protected override bool ToggleValue
        {
            get
            {
                // With no open document the toggle reads as off instead of dereferencing a null
                // context.
                if (Common.Application.AApplicationMac.Core.ActiveDocumentContext == null)
                {
                    return false;
                }
                return PlatformCommon.AApplicationBase.Core.ActiveDocumentContext.DimmerViewModel.Enabled;
            }
            // The setter has no null check, so it must only run while a document is active.
            set { PlatformCommon.AApplicationBase.Core.ActiveDocumentContext.DimmerViewModel.Enabled = value; }
        }

        #endregion
    }
}
