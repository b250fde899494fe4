/*
 * Toolbar command that opens a share-link dialog for the current project file's remote path.
 * CanShareLink gates both visibility and execution. It needs a view model and a document source,
 * then defers to the command's CanExecute for that path, and a missing command counts as false.
 */
using System;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
   public class ProjectFileShareLinkFeature : AProjectFileCommandFeature
    {
        public ProjectFileShareLinkFeature() : base("Document.DMSShareLink", new ThemedIcon(ResourcesMac.IconShare_Dark, ResourcesMac.IconShare_Light, null), CoreLocBind.Strings.StrShareLink)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            if (!CanShareLink())
                return;
            // DocumentSource is cast to IDMSDocumentPaths here and in CanShareLink, so a source of
            // any other type throws InvalidCastException.
            ShareLinkCommand?.Execute(((IDMSDocumentPaths)DocumentSource).RemoteFilePath);
        }

        public ICommand ShareLinkCommand => ViewModel?.PresentShareLinkDialogCommand;
        public override bool Visible => CanShareLink();

        private bool CanShareLink()
        {
            if (ViewModel == null)
                return false;
            if (DocumentSource == null)
                return false;
            return ShareLinkCommand?.CanExecute(((IDMSDocumentPaths)DocumentSource).RemoteFilePath) ?? false;
        }
    }
}
