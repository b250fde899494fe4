/*
 * Builds the Forms preferences page as a chain: the entity creates the view model, the view model
 * creates the model, and the model creates the single box whose labeled properties carry the form
 * settings. Each link is built in its owner's constructor, so the whole chain exists as soon as
 * the entity does.
 */
using Mirilix.PDF.User.Preferences;
using Mirilix.View.Panels;
using SelleTro.Attributes;

namespace PlatformCommon.Preferences
{
    public class FormsPreferencesViewModel : PreferencesPanelViewModel<IFormsPreferencesModel>, IFormsPreferencesViewModel
    {
        public FormsPreferencesViewModel()
            : base()
        {
            Model = new FormsPreferencesModel();
        }
    }

    public class FormsPreferencesModel : IFormsPreferencesModel
    {
        public FormsPreferencesModel()
        {
            Box = new FormsPreferencesBoxModel();
        }

        public IFormsPreferencesBoxModel Box { get; set; }

        /// <summary>
        /// Nested and private, so outside code reaches it only through IFormsPreferencesBoxModel
        /// via Box. The constructor sets only Title, so both flags start false, the opacity starts
        /// at zero and the color starts at its type's default.
        /// </summary>
        class FormsPreferencesBoxModel : IFormsPreferencesBoxModel
        {
            public FormsPreferencesBoxModel()
                : base()
            {
                Title = "Forms";
            }

            [PropertyLabel("Enable Single Key Shortcuts With Form Fields")]
            public bool EnableSingleKeyShortcutsWithFormFields { get; set; }

            [PropertyLabel("Enable JaveScript")]
            public bool EnableJavaScript { get; set; }

            [PropertyLabel("Highlight Color")]
            public Mirilix.Core.Graphics.BBColor HighlightColor { get; set; }

            [PropertyLabel("Highlight Opacity")]
            public float HighlightOpacity { get; set; }

            #region IBoxPanel

            /// <summary>
            /// Marked Ignore, unlike the labeled settings above; it holds the box heading that the
            /// constructor sets to "Forms".
            /// </summary>
            [Ignore]
            public string Title { get; set; }

            #endregion // IBoxPanel
        }
    }

    public class FormsPreferencesEntity : IPreferenceEntity
    {
        /// <summary>
        /// KEY is also the value the constructor assigns to Name.
        /// </summary>
        public const string KEY = "Forms";

        public FormsPreferencesEntity()
        {
            Name = KEY;
            ViewModel = new FormsPreferencesViewModel();
        }

        #region IPreferencesEntity

        /// <inheritdoc/>
        public string Name { get; private set; }

        /// <inheritdoc/>
        public IPreferencesPanelViewModel ViewModel { get; private set; }

        #endregion //IPreferencesEntity
    }
}
