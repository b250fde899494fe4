/*
 * Holds the startup preferences data as one nested box object with the fixed title "Startup" and
 * two on/off options, each carrying a PropertyLabel attribute text.
 */
using Mirilix.PDF.User.Preferences;
using Mirilix.PDF;
using SelleTro.Attributes;
using Mirilix.View.Panels;

namespace PlatformCommon.Preferences
{
    public class StartupPreferencesModel : IStartupPreferencesModel
    {
        public StartupPreferencesModel()
        {
            Box = new StartupPreferencesBoxModel();
        }
        
        /// <summary>
        /// Publicly settable, so callers can replace the box created in the constructor with
        /// another IStartupPreferencesBoxModel.
        /// </summary>
        public IStartupPreferencesBoxModel Box
        {
            get;
            set;
        }

        /// <summary>
        /// Private, so other code reaches it only through IStartupPreferencesBoxModel; both options
        /// start as false, the bool default.
        /// </summary>
        private class StartupPreferencesBoxModel : IStartupPreferencesBoxModel
        {
            public StartupPreferencesBoxModel()
            {
                Title = "Startup";
            }

            [PropertyLabel("Show Recent Files On Open")]
            public bool ShowRecentFilesOnOpen
            {
                get;
                set;
            }

            [PropertyLabel("Reopen Files From Last Session")]
            public bool ReopenFilesFromLastSession
            {
                get;
                set;
            }

            /// <summary>
            /// Marked Ignore, which sets it apart from the two labelled option properties.
            /// </summary>
            [Ignore]
            public string Title
            {
                get;
                set;
            }
        }
    }
}
