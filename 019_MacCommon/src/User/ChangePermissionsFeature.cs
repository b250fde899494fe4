/*
 * Starts the change-permissions flow for the active document and builds one menu item per saved
 * preset. Enabled and the handler each create a fresh DocumentSecurityViewModel and defer to its
 * command, so availability always matches the command's CanExecute. Each preset item is a
 * TemporaryFeature. Its action applies that preset through a ChangePermissionsViewModel, and its
 * enabled state mirrors this feature's, looked up by key.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Framework.Menu;
using Mirilix.PDF;
using Mac.Common.Application;
using Mac.Common.User;
using PlatformCommon;
using System;
using System.Collections.Generic;
using Mirilix.Apple.Resources;

namespace Mac.Common.User
{
    public class ChangePermissionsFeature : Feature
    {
        #region Fields
        private AApplicationMac _container;
        private IDocumentSecurityDialogService _dialogService;
        #endregion

        public ChangePermissionsFeature (AApplicationMac pContainer, IDocumentSecurityDialogService pDialogService) : base("Document.ChangePermissions", string.Empty, Mirilix.Apple.Resources.Resources.StrChangePermissions)
        {
            _container = pContainer;
            _dialogService = pDialogService;
            Handler = ChangePermissionsHandler;
        }

        #region Properties
        public override bool Enabled
        {
            get
            {
                var d = _container.ActiveDocumentContext;
                if(d == null)
                {
                    // With no active document context, no view model is built and the feature is
                    // disabled.
                    return false;
                }
                Document doc = d.Document;
                DocumentSecurityViewModel viewModel = new DocumentSecurityViewModel (doc, _dialogService);
                // A new view model is built on each read, so the result reflects the document's
                // current security state.
                return viewModel.ChangePermissionsButtonCommand.CanExecute (null);
            }
            set
            {
                base.Enabled = value;
            }
        }
        #endregion

        #region Private Methods
        void ChangePermissionsHandler(object sender, EventArgs e)
        {
            Document document = _container.ActiveDocument;
            DocumentSecurityViewModel viewModel = new DocumentSecurityViewModel (document, _dialogService);
            viewModel.ChangePermissionsButtonCommand.Execute(null);
        }

        public List<IMenuItem> BuildPresetsMenuItems()
        {
            List<IMenuItem> items = new List<IMenuItem> ();
            List<IChangePermissionsModel> models = _container.ChangePermissionsManager.SavedModels;
            var featureManager = _container.FeatureManager;

            foreach(var i in models)
            {
                // A per-iteration copy is captured so each menu action refers to its own preset.
                IChangePermissionsModel m = i;

                if (i.Name == Resources.StrNewCustom)
                {
                    // The reserved custom entry gets no menu item.
                    continue;
                }
                        
                IMenuItem item = new TemporaryFeature (null, i.Name, (sender, e) =>
                {
                    Document d = AApplicationMac.Core.ActiveDocument;
                    ChangePermissionsViewModel viewModel = new ChangePermissionsViewModel (d, AApplicationMac.Core.ChangePermissionsManager, new DocumentSecurityDialogService ());
                    // The index is found at click time in the same list object the menu was built
                    // from. The custom entry still counts toward it, so [Custom, P1, P2] gives P2
                    // the index 2.
                    int pos = models.IndexOf (m);
                    viewModel.CurrentSettingIndex = pos;
                    viewModel.OkPressedCommand.Execute (null);
                }, () =>
                {
                    // Each preset item is enabled exactly when the main change-permissions feature
                    // is, checked on every read.
                    return featureManager["Document.ChangePermissions"].Enabled;
                }).BuildMenuItem();

                items.Add (item);
            }
            return items;
        }
        #endregion
    }
}
