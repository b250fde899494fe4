using Mirilix.Core.Framework.DocumentView;
using Mac.Common.Application;
namespace Mac.Common.User
{
    /// <summary>
    /// Provides some basic features for flatten and unflatten to use.
    /// </summary>
    public abstract class ADocumentFlattenFeature : AFlattenFeature
    {
        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="pFeature">The name of the feature.</param>
        /// <param name="pResource">Default image to use.</param>
        public ADocumentFlattenFeature(string pFeature, string pResource, string pLabel)
            : base(pFeature, pResource, pLabel)
        { }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether or not this feature is enabled.
        /// </summary>
        public override bool Enabled
        {
            // The feature is enabled only when a document is open and its security flags allow
            // editing. The stored base value is ignored when reading.
            get
            {
                var pDC = AApplicationMac.Core.ActiveDocumentContext;
                if (pDC == null)
                {
                    return false;
                }

                if (pDC.Document.DocSecurityFlags.CanEdit)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                base.Enabled = value;
            }
        }
        #endregion
    }
}
