/*
 * Wraps the general preferences box: each model creates a new GeneralPreferencesBoxModel, and the
 * public setter lets it be replaced afterwards.
 */
using Mirilix.PDF.User.Preferences;
using Mirilix.Core.Framework;
using Mirilix.PDF.Database;
using Mirilix.Core.Framework.DocumentView;
using VeldaTix;
using Mirilix.Core.Utilities;

namespace PlatformCommon.Preferences
{
	public class GeneralPreferencesModel : IGeneralPreferencesModel
	{
        #region Constructors

        public GeneralPreferencesModel()
        {
            Box = new GeneralPreferencesBoxModel();
        }

        #endregion

        #region IGeneralPreferencesModel implementation
        public IGeneralPreferencesBoxModel Box { get; set; }

		#endregion
	}
}
