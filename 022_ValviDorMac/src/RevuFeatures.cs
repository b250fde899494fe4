/*
 * Revu features: passes the feature manager to the Features base and adds nothing else.
 */
using Mirilix.Core.Application;
using Mirilix.Foundation.Core.Features;
using Mac.Common.User;

namespace ValviDor.Mac
{
    public class RevuFeatures : Features
    {
        public RevuFeatures(IFeatureManager pFeatureManager)
            : base(pFeatureManager)
        {
        }
    }
}
