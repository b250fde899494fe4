using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// Used as the item within the list of custom properties, represents a custom name value pair.
    /// </summary>
    public class CustomPropertiesItem : ICustomPropertiesItem
    {
        /// <summary>
        /// Gets or sets the name of the custom property.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of the custom property.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }
    }
}
