/*
 * Base class for document-management commands on a project file. ViewModel and DocumentSource are
 * looked up from the application on every access; they return null when there is no studio view
 * model or no active document. The revision and copy flags read false unless the source is a
 * ProjectDocumentSource. Enabled follows Visible, so a subclass decides availability in its
 * Visible getter alone.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;

namespace Mac.Common.User
{
    public abstract class AProjectFileCommandFeature : Feature
    {
        public AProjectFileCommandFeature(string pKey, string pImagePath, string pDisplayString) : base(pKey, pImagePath, pDisplayString)
        {
        }

        public AProjectFileCommandFeature(string pKey, ThemedIcon pIcon, string pDisplayString) : base(pKey, pIcon, pDisplayString)
        {
        }

        public StudioProjectViewModel ViewModel => GetProjectViewModel();

        public IDocumentSource DocumentSource => GetDocumentSource();

        public bool IsRevisionDocument => (DocumentSource as ProjectDocumentSource)?.IsRevisionDocument ?? false;

        public bool IsProjectCopy => (DocumentSource as ProjectDocumentSource)?.IsProjectCopy ?? false;

        public override bool Enabled
        {
            // Setting Enabled still goes to the base, but reading it returns Visible.
            get => Visible;
            set => base.Enabled = value;
        }

        private StudioProjectViewModel GetProjectViewModel()
        {
            var studioViewModel = AApplicationMac.Core.StudioViewModel;
            if (studioViewModel == null)
            {
                return null;
            }

            return studioViewModel.ProjectViewModel;
        }

        private IDocumentSource GetDocumentSource()
        {
            var activeDocument = AApplicationMac.Core.ActiveDocument;
            if (activeDocument == null)
            {
                return null;
            }

            return activeDocument.DMSDocument;
        }
    }
}
