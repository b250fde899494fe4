/*
 * Handles studio project links: it keeps the project path that follows the studio ID. Both entry
 * points run the login check, join by ID and then open the project hyperlink in that order. The
 * async form also shows the Studio tab first.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.PDF.Actions;

namespace Mac.Common
{
	internal class ProjectFileUrlHandlerMac : StudioUrlHandler
	{
		private string _projectPath;

        public  ProjectFileUrlHandlerMac(string pProjectPath, string pStudioID, StudioViewModel pViewModel) : base(pStudioID, pViewModel)
        {
            // This drops the studio ID and one separator character, so "abc/proj/x" with ID "abc"
            // becomes "proj/x". A path shorter than the ID plus one makes Remove throw.
            _projectPath = pProjectPath.Remove(0, pStudioID.Length + 1);
        }

        public override void HandleUrl()
        {
            // The join and open steps are passed as a callback, so when they run is left to the
            // login check.
            ViewModel.LoginCheckCredentials(async () =>
            {
                await JoinByID();

                await ViewModel.ProjectViewModel.OpenProjectHyperlink(_projectPath);
            });   
        }

        public async override Task HandleUrlAsync(ActionGoToR pActionGoToR, Action pCompletionAction)
        {
            await ViewModel.LoginCheckCredentials();

            // If login does not succeed, nothing else happens and pCompletionAction is not
            // invoked.
            if (ViewModel.IsLoggedIn)
            {
                Application.AApplicationMac.Core.FeatureManager["ShowStudioTab"].Execute(null, EventArgs.Empty);

                await JoinByID();

                await ViewModel.ProjectViewModel.OpenProjectHyperlink(_projectPath);

                pCompletionAction?.Invoke();
            }
        }
    }
}
