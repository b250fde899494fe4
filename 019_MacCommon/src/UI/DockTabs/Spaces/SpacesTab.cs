/*
 * Dock tab that shows the spaces panel: it builds a SpacesViewController over a SpacesViewModel
 * created from the core RevuContextModel and pins that controller's view to fill the tab's content
 * view.
 */
using AppKit;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Spaces;
using Mac.Common.Dock;
using MacUIControls;
using Mac.Common.Application;
using PlatformCommon;
using ElriLio.UIControls;
using Xamarin.Forms.Mac;


namespace Mac.Common.UI.DockTabs.Spaces
{
    public class SpacesTab : DockTab
    {
        public SpacesTab(string pText) : base(pText)
        {
            // Reading View here makes AppKit load the nib, so AwakeFromNib runs with the view
            // model already set; turning off autoresizing-mask translation keeps the fill
            // constraints below from conflicting with generated ones.
            var spacesVC = new SpacesViewController(new SpacesViewModel(AApplicationBase.Core.RevuContextModel))
            {
                View = { TranslatesAutoresizingMaskIntoConstraints = false }
            };
            ContentView.AddSubview(spacesVC.View);
            ContentView.ApplyFillConstraint(spacesVC.View, ContentView);
        }

        public const string DOCK_TAB_KEY = "Spaces";
    }
}
