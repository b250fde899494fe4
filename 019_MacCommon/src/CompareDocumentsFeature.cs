/*
 * Adds a menu feature that compares documents. On each run it builds a fresh view model from the
 * application container and shows it modally through that view model's own dialog service.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.MacCommon.Properties;
using Mac.Common.Application;
using Mac.Common.User;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.CompareDocuments;
using Mirilix.Studio.Client.SDK;
using Mirilix.Types;

namespace Mac.Common
{
    public class CompareDocumentsFeature : Feature
    {
        private readonly AApplicationMac _container;

        #region Constructors
        public CompareDocumentsFeature(AApplicationMac pContainer) : base ("Document.CompareDocuments",  ResourcesMac.ComparisonIcon, Resources.StrCompareDocumentsFeature)
        {
            _container = pContainer;
            // The handler is assigned here instead of overriding FeatureHandler, so execution goes
            // straight to OnFeatureExecuted.
            Handler = OnFeatureExecuted;
        }
        #endregion

        #region Private Methods
        private void OnFeatureExecuted(object sender, EventArgs e)
        {
            var builder = new CompareDocumentsViewModelBuilder(_container);
            var vm = builder.GetViewModel();
            vm.DialogService.ShowModal(vm);
        }
        #endregion
    }
}
