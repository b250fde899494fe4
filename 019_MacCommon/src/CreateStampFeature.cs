/*
 * Adds a CreateStamp feature, captioned with StrCreateStampDots and with no toolbar type, that
 * opens the create-stamp dialog. Each time it fires, FeatureHandler builds a new PDFStampCreator
 * over the Documents collection and the stamp folder, plus a UnitsManager and a
 * CreateStampViewModel carrying Keg.UserName. It then asks that view model's dialog service to
 * show it modally.
 */
using System;
using Mirilix.Apple.Resources;
using static Mirilix.PDF.APreferences;
using Mirilix.PDF.Framework.User;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Stamps;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using PlatformCommon;
using PlatformCommon.Stamp;

namespace Mac.Common
{
    /// <summary>
    /// Create stamp feature.
    /// </summary>
    public class CreateStampFeature : User.Feature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Mac.Common.CreateStampFeature"/> class.
        /// </summary>
        public CreateStampFeature() 
            : base("CreateStamp", string.Empty, Resources.StrCreateStampDots, null, FeatureToolbarType.None)
        {
        }

        /// <summary>
        /// Features the handler.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var unitsManager = new UnitsManager();
            IStampCreator creator = new PDFStampCreator(Mirilix.Framework.Redline.Core.Documents, StampUtil.GetStampFolder());
            var viewModel = new CreateStampViewModel(creator, unitsManager, Keg.UserName);
            viewModel.DialogService.ShowModal(viewModel, OnCreateStampClosed);
        }

        /// <summary>
        /// Passed as the close callback; it ignores its arguments, so closing the dialog triggers
        /// nothing further here.
        /// </summary>
        private void OnCreateStampClosed(ClosedEventArgs e)
        {
        }
    }
}
