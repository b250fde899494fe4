using System;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.PDF.Actions;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;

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
		/// Joins the project the link names, on the active server, as the signed-in user; false
		/// when it could not be joined.
		/// </summary>
		protected Task<bool> JoinByID()
		{
			var projectId = new StudioProjectId(new StudioEndpoint(ViewModel.ActiveServer), StudioID);
			return ViewModel.JoinStudioProject(projectId, ViewModel.StudioUser);
		}

		/// <summary>
		/// The completion action runs once the target is open; pActionGoToR is the link's action,
		/// when there is one.
		/// </summary>
		public abstract Task HandleUrlAsync(ActionGoToR pActionGoToR, Action pCompletionAction);
	}
}
