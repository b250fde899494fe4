using System.Collections.Generic;
using System.Linq;
using ValviDor.ViewModel.Core.Interfaces;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Application's auto complete manager.
    /// </summary>
    public class AutoCompleteManagerMac : IAutoCompleteManager
    {
        #region private members

        /// <summary>
        /// The auto complete sources.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> m_oAutoCompleteSources;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCompleteManagerMac"/> class.
        /// </summary>
        public AutoCompleteManagerMac()
        {
            m_oAutoCompleteSources = new Dictionary<string, HashSet<string>>();
        }

        #endregion

        #region IAutoCompleteManager

        /// <summary>
        /// Adds a new auto complete entry for the specified category.
        /// </summary>
        public void Add(string pKey, string pText)
        {
            // Null or empty text is ignored. A null key would throw on the dictionary lookup.
            if (string.IsNullOrEmpty(pText))
            {
                return;
            }

            HashSet<string> openList;

            // Each key's set is created lazily on its first non-empty entry.
            if (!m_oAutoCompleteSources.TryGetValue(pKey, out openList))
            {
                openList = new HashSet<string>();
                m_oAutoCompleteSources[pKey] = openList;
            }

            // HashSet drops exact duplicates, and its comparison is case-sensitive, so "Abc" and
            // "abc" are both kept.
            openList.Add(pText);
        }

        /// <summary>
        /// Clears the auto complete manager sources.
        /// </summary>
        public void Clear()
        {
            m_oAutoCompleteSources.Clear();
        }

        /// <summary>
        /// Populates the auto complete dropdown.
        /// </summary>
        /// <returns>The auto complete dropdown.</returns>
        /// <param name="pAutoCompleteDropdown">Auto complete view model.</param>
        /// <param name="pKey">Key.</param>
        public void PopulateAutoCompleteDropdown(IAutoCompleteDropdownViewModel pAutoCompleteDropdown, string pKey)
        {
            // The dropdown is cleared first, so an unknown key leaves it empty rather than stale.
            pAutoCompleteDropdown.Clear();
            if (!m_oAutoCompleteSources.TryGetValue(pKey, out var textValues))
            {
                return;
            }
            List<string> sortedList = textValues.ToList();
            // Items are sorted with the default string comparer every time the dropdown is
            // populated.
            sortedList.Sort();
            foreach (var textValue in sortedList)
            {
                pAutoCompleteDropdown.AddDropdownItem(textValue);
            }
            
        }


        #endregion
    }
}
