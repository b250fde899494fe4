/*
 * Generic base types for property tables. PropertiesTable holds a single Data object.
 * PropertiesTableItems exposes a list, and both of its enumerators come from Items, so Items must
 * be assigned first, as CustomPropertiesItems does in its constructor.
 */
using System.Collections.Generic;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
    public abstract class PropertiesTable<T> : IPropertiesTable<T> where T : class
    {
        protected PropertiesTable()
        {
        }

        public virtual T Data { get; set; }
    }

    public class PropertiesTableItems<T> : IPropertiesTableItems<T> where T : IPropertiesTableItem
    {
        public PropertiesTableItems()
        {
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        public virtual List<T> Items { get; set; }
    } 
}
