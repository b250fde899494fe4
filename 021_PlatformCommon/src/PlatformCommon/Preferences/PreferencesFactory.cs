/*
 * Hands out the preferences view model. The first read creates a PreferencesViewModel and keeps
 * it, so every later read on the same factory returns that instance. Both members are virtual, so
 * a subclass can supply its own.
 */
using System;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
	public class PreferencesFactory : IPreferencesFactory
	{
		private IPreferencesViewModel m_oViewModel;

        #region Constructors

        public PreferencesFactory()
        {
        }

        #endregion
        #region IPreferencesFactory implementation

        /// <summary>
        /// Gets the preferences view model.
        /// </summary>
        /// <value>The preferences view model.</value>
        public virtual IPreferencesViewModel PreferencesViewModel
        {
			get
			{
				if (m_oViewModel == null)
				{
					m_oViewModel = new PreferencesViewModel();
				}
				return m_oViewModel;
			}
        }

        /// <summary>
        /// Gets the preferences utility.
        /// </summary>
        /// <value>The preferences utility.</value>
        public virtual IPreferencesUtility Utility
        {
			get
			{
				throw new NotImplementedException();
			}
        }
        #endregion
    }
}
