using Mirilix.PDF;
using Mirilix.Core.PDF;
using Mirilix.Core.Application;
using Mac.Common.Application;
using Mirilix.Core.PDF.Dependencies;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// Policy that defines a Review Text annotation for consolidation.
    /// </summary>
    public class ReviewTextPolicyMac : IReviewTextPolicy
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReviewTextPolicyMac()
            : base()
        {

        }
        /// <summary>
        /// No setup is needed, so this does nothing.
        /// </summary>
        public void Init() { }

    }
}
