/*
 * Connects the general preferences panel to its model. The constructor creates the model, seeds
 * the box's default-viewer flag, and wires a command that is always executable and clears all
 * hidden messages.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.User.Preferences;
using VeldaTix;
using Mirilix.View.Panels;
using Mirilix.Core.Utilities;
using Mirilix.PDF.Database;

namespace PlatformCommon.Preferences
{
	public class GeneralPreferencesViewModel : PreferencesPanelViewModel<IGeneralPreferencesModel>, IGeneralPreferencesViewModel
	{
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlatformCommon.Preferences.GeneralPreferencesViewModel"/> class.
        /// </summary>
        public GeneralPreferencesViewModel()
		{
			Model = new GeneralPreferencesModel();
			// A one-time copy read from a virtual property, so a derived override is read before
			// the derived constructor runs. Later changes on either side are not synced here.
			ThisModel.Box.SetAsDefaultPDFViewer = SetAsDefaultPDFViewer;
			ThisModel.Box.ResetHiddenMessages = ReactorCommand.Create((object o) => true, ResetHiddenMessages);
		}

		#endregion

		#region Properties

		public virtual bool SetAsDefaultPDFViewer
		{
			get;
			set;
		}

		#endregion 

		#region Methods

		/// <summary>
		/// Resets the hidden messages.
		/// </summary>
		/// <param name="pParameter">The parameter.</param>
		public void ResetHiddenMessages(object pParameter)
		{
			AApplicationBase.Core.ShowAgainManager.ResetAll();
		}
		#endregion
	}
}
