namespace Mirilix.FeatureFlags.Core
{
    /// <summary>
    /// Names one feature flag, which the flags collection holds on or off.
    /// </summary>
    public class FeatureFlagDefinition
    {
        public static readonly FeatureFlagDefinition EnableSpaces = new FeatureFlagDefinition("EnableSpaces");
        public static readonly FeatureFlagDefinition ViewportsAndScales = new FeatureFlagDefinition("ViewportsAndScales");

        public FeatureFlagDefinition(string pName)
        {
            Name = pName;
        }

        public string Name { get; private set; }
    }
}
