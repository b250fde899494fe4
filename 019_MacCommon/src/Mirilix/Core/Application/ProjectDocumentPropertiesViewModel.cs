using System.Collections.Generic;
using Mirilix.Core.Application.ViewModel;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The properties of a Studio project document, shown as label and value rows in the order
    /// they were given.
    /// </summary>
    public class ProjectDocumentPropertiesViewModel : BaseViewModel
    {
        readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        public ProjectDocumentPropertiesViewModel(IEnumerable<KeyValuePair<string, string>> pProperties)
        {
            Labels = new List<string>();
            foreach (var property in pProperties)
            {
                Labels.Add(property.Key);
                _properties[property.Key] = property.Value;
            }
        }

        public IList<string> Labels { get; private set; }

        /// <summary>
        /// The value shown for the label, or an empty string for a label the document lacks.
        /// </summary>
        public string GetProperty(string pLabel)
        {
            string value;
            return _properties.TryGetValue(pLabel, out value) && value != null ? value : string.Empty;
        }
    }
}
