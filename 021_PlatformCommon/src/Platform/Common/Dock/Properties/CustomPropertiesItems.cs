using System.Collections.Generic;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// Used as the listing of custom properties.
    /// </summary>
    public class CustomPropertiesItems<T> : PropertiesTableItems<T> where T : IPropertiesTableItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPropertiesItems{T}"/> class.
        /// </summary>
        public CustomPropertiesItems()
        {
            // Starts with an empty list so enumeration works at once.
            Items = new List<T>();
        }
    }
}
