using Mirilix.FeatureFlags.Core;

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    /// Turns on the queued bitmap render service in place of the older render service.
    /// </summary>
    public static class RenderServiceFeatureFlag
    {
        public static readonly FeatureFlagDefinition FeatureFlagDefinition = new FeatureFlagDefinition("RenderService");
    }
}
