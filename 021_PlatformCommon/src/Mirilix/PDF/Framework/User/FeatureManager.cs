/*
 * Registry of features keyed by string, plus a two-way map between keyboard shortcuts and feature
 * keys. Features and groups enter through Register or RegisterGroup, and both refuse a key that is
 * already present; lookups through the indexer or TryGetValue give null or false for unknown keys.
 * LoadKeyboardShortCuts must run before PerformKeyboardShortcut or GetShortCut, because only that
 * call fills the shortcut map. A shortcut resolves to a key, the key resolves to a feature, and
 * the feature runs only if it is enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Mirilix.Foundation.Core.Features;
using static Mirilix.Framework.Redline;
using SelleTro;

namespace Mirilix.PDF.Framework.User
{
    public class FeatureManager : IFeatureManager, IEnumerable<AFeature>
    {
        #region Fields

        /// <summary>
        /// Maps feature keys to features; the group objects built by RegisterGroup are stored here
        /// as well.
        /// </summary>
        private Dictionary<string, AFeature> m_oFeatureMap;

        /// <summary>
        /// Stays null until LoadKeyboardShortCuts runs; the shortcut methods below throw before
        /// then.
        /// </summary>
        private BiDirectionalDictionary<IKeyboardShortCut, string> m_oKeyboardShortcuts;

        /// <summary>
        /// The constructor creates this as the XML-based loader, and each LoadKeyboardShortCuts
        /// call replaces the whole shortcut map with its result.
        /// </summary>
        private IKeyboardShortcutLoader m_oKeyboardShortCutLoader;

        #endregion


        #region Constructor

        public FeatureManager()
        {
            m_oFeatureMap = new Dictionary<string, AFeature>();
            m_oKeyboardShortCutLoader = new XMLKeyboardShortCutLoader();
        }


        #endregion

        #region Methods
        /// <summary>
        /// A duplicate key throws instead of overwriting; a null key throws from Dictionary.Add.
        /// </summary>
        public void Register(string pKey, AFeature pFeature)
        {
            if (m_oFeatureMap.ContainsKey(pKey))
            {
                throw new Exception("Feature already registered");
            }
            m_oFeatureMap.Add(pKey, pFeature);
        }

        /// <summary>
        /// Gets an AFeature using the index operator  
        /// </summary>
        /// <param name="pKey"></param>
        public AFeature this[string pKey]
        {
            get
            {
                AFeature oFeature;
                if(m_oFeatureMap.TryGetValue(pKey, out oFeature))
                {
                    return oFeature;
                }
                return null;
            }
        }
        /// <summary>
        /// Executes the command associated with a keyboard shortcut
        /// </summary>
        /// <param name="pShortcut"></param>
        public bool PerformKeyboardShortcut(IKeyboardShortCut pShortcut)
        {
            string oFeature;
            // Returns false when the shortcut has no mapped key, when the key names no registered
            // feature, or when the feature is disabled; the manager itself is passed as the
            // sender.
            if(m_oKeyboardShortcuts.TryGetValue(pShortcut, out oFeature))
            {
                AFeature oAFeature = this[oFeature];
                if (oAFeature != null && oAFeature.Enabled == true)
                {
                    oAFeature.Execute(this, EventArgs.Empty);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the keyboardshortcut associated with a feature
        /// </summary>
        /// <returns>The short cut.</returns>
        /// <param name="pFeature">P feature.</param>
        public IKeyboardShortCut GetShortCut(string pFeature)
        {
            IKeyboardShortCut shortcut;
            // Reverse lookup: here the map is searched by feature key rather than by shortcut.
            if (m_oKeyboardShortcuts.TryGetValue(pFeature, out shortcut)) {
                return shortcut;
            }
            return null;
        }

        /// <summary>
        /// Loads the keybaord short cuts.
        /// </summary>
        public void LoadKeyboardShortCuts()
        {
            m_oKeyboardShortcuts = m_oKeyboardShortCutLoader.GetKeyboardShortcuts();
        }
        #endregion

        #region Implements IFeatureManager

        public bool TryGetValue(string pKey, out AFeature pFeature)
        {
            pFeature = null;
            return m_oFeatureMap.TryGetValue(pKey, out pFeature);
        }

        public void RegisterGroupWithoutIcon(string pKey, string pDisplayString, params string[] pFeatures)
        {
            throw new NotSupportedException();
        }

        public void RegisterGroupWithIcon(string pKey, string pDisplayString, string pIcon, params string[] pFeatures)
        {
            throw new NotSupportedException();
        }

        public void RegisterGroup(string pKey, string pDisplayString, string pIcon, string pIconDark, params string[] pFeatures)
        {
            if (m_oFeatureMap.ContainsKey(pKey))
            {
                throw new Exception("Feature already registered");
            }
            // Only the key, display string, icon and member keys reach the factory; if the result
            // is not an AFeature, the cast gives null and null is what gets stored.
            var group = Factory.GetFeatureGroup(pKey, pDisplayString, pIcon, pFeatures) as AFeature;
            m_oFeatureMap.Add(pKey, group);
        }

        public IFeatureGroup GetGroup(string pKey)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown key, and a
            // registered feature that is not a group yields null.
            return m_oFeatureMap[pKey] as IFeatureGroup;
        }

        /// <summary>
        /// Features come back in the dictionary's own order of values.
        /// </summary>
        public IEnumerator<AFeature> GetEnumerator()
        {
            foreach (var f in m_oFeatureMap.Values)
            {
                yield return f;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var f in m_oFeatureMap.Values)
            {
                yield return f;
            }
        }
        #endregion

    }
}
