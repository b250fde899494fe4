using System;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.PDF.Actions;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Opens what a Studio link points to, on the Studio given by its ID, through the Studio view
	/// model.
	/// </summary>
	public abstract class StudioUrlHandler
	{
		protected StudioUrlHandler(string pStudioID, StudioViewModel pViewModel)
		{
			StudioID = pStudioID;
			ViewModel = pViewModel;
		}

		public string StudioID { get; private set; }

		public StudioViewModel ViewModel { get; private set; }

		public abstract void HandleUrl();

		/// <summary>
		/// The completion action runs once the target is open; pActionGoToR is the link's action,
		/// when there is one.
		/// </summary>
		public abstract Task HandleUrlAsync(ActionGoToR pActionGoToR, Action pCompletionAction);
	}
}
