/*
 * Menu feature in the File group that starts a new studio project. It runs the studio connect
 * command, and once that completes it creates a project through the recents view model only if the
 * user is logged in.
 */
using System;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using Mirilix.Core.Utilities.Threading;
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Framework.User;
using Mirilix.Types.Core.Enums;
using Mac.Common.Application;
using Mac.Common.User;

namespace Mac.Common
{
    public class CreateNewProjectFeature : Feature
    {
        public CreateNewProjectFeature() : base("CreateNewProject", new ThemedIcon(ResourcesMac.CreateProjectIcon, null, ResourcesMac.CreateProjectMenuIcon), Resources.StrNewStudioProject, null, FeatureToolbarType.None, FeatureGroups.File) { }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var studioVM = AApplicationMac.Core.StudioViewModel;

            studioVM.ConnectCommand.ExecuteAsync(null)
               .ContinueWithinContext((task) =>
               {
                   if (studioVM.IsLoggedIn)
                   {
                       studioVM.RecentsViewModel.CreateProjectCommand.Execute(null);
                   }
               });
        }

        /// <summary>
        /// The getter ignores any stored value and always reports enabled. The setter still
        /// forwards to the base.
        /// </summary>
        public override bool Enabled { get => true; set => base.Enabled = value; }

    }
}
