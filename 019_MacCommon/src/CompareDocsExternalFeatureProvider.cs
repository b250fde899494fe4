/*
 * Lets the document-compare feature drive the Mac application's view. Each method queues a lambda
 * through MainThreadInvoker.ExecuteOnMainThread, and that lambda looks up a feature by key in the
 * container's FeatureManager and runs it. Callers can therefore reach the UI without being on the
 * main thread themselves.
 */
using System;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.User;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using ValviDor.Model.Core;
using Mac.Common.Application;
using Mac.Common.User;
using PlatformCommon;

namespace Mac.Common
{
    public class CompareDocsExternalFeatureProvider : ICompareDocsExternalFeatureProvider
    {
        private readonly AApplicationMac _container;

        public CompareDocsExternalFeatureProvider(AApplicationMac pContainer)
        {
            _container = pContainer;
        }

        public void EnableSync()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            { 
                // Toggle.Sync flips the setting, so it runs only while the preference is off.
                // Calling this again once sync is on leaves it on, and the display is refreshed
                // only after a toggle.
                if (!APreferences.Keg.SynchronizeViews)
                {
                    _container.FeatureManager["Toggle.Sync"].Execute(null, EventArgs.Empty);
                    _container.RefreshDisplay();
                }
            }, false);
        }

        public void SplitActiveDocument()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                _container.FeatureManager["View.Split"].Execute(null, new SplitFeatureEventArgs(true));
            }, false);
        }

        public void ViewOneFullPage()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                _container.FeatureManager["View.OneFullPage"].Execute(null, EventArgs.Empty);
            }, false);
        }

        public void EnableDimmer()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                var dimmerFeature = _container.FeatureManager["Toggle.Dimmer"] as DimmerFeature;
                // FeatureSelector is invoked only when the dimmer is not yet selected, so repeated
                // calls never switch it back off.
                if (!dimmerFeature.Selected)
                {
                    dimmerFeature.FeatureSelector();
                }
            }, false);
        }
    }
}
