/*
 * Hosts the drawings explorer as the only child controller, filling the whole view, with its
 * DataContext bound to the Explorer member of this controller's DataContext. The root view is
 * layer-backed, and its background is set from the current color theme at load and again on every
 * ColorThemeChanged event.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Studio;
using Foundation;
using Mac.Common.UI.View.Studio.Drawings;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{

    public class DrawingsViewController : BindableViewController
    {
        /// <summary>
        /// Stays null until ExplorerController is first read.
        /// </summary>
        private DrawingsExplorerViewController _explorerController;
       
        public DrawingsViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DrawingsViewController(NSCoder coder) : base(coder)
        {
        }

        public DrawingsViewController()
        {
        }

        public DrawingsExplorerViewController ExplorerController
        {
            get
            {
                if (_explorerController == null)
                {
                    _explorerController = CreateDrawingsExplorerController();
                }
                return _explorerController;
            }
        }

        public override void LoadView()
        {
            // WantsLayer gives View a layer, which LoadTheme sets the background color on.
            View = new NSView() { WantsLayer = true };
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Registered as a child before its view is read and added; reading View loads the
            // child's view.
            AddChildViewController(ExplorerController);
            View.AddSubview(ExplorerController.View);

            var explorerView = ExplorerController.View;
            // The explorer view is pinned to all four edges of the root view with no margins.
            explorerView.TranslatesAutoresizingMaskIntoConstraints = false;

            View.AddConstraint(NSLayoutConstraint.Create(explorerView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0f));
            View.AddConstraint(NSLayoutConstraint.Create(explorerView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(explorerView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(explorerView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, 0));

            // Repaints on later theme changes; the call after this covers the theme current at
            // load.
            DefaultColors.Singleton.ColorThemeChanged += (s, e) =>
            {
                LoadTheme();
            };

            LoadTheme();
        }

        protected DrawingsExplorerViewController CreateDrawingsExplorerController()
        {
            var controller = new DrawingsExplorerViewController();
            SetBinding(controller, "DataContext", "Explorer", null, BindingMode.TwoWay);
            return controller;
        }

        private void LoadTheme()
        {
            // Uses the theme's UIForeground color as the background, which relies on the layer
            // created in LoadView.
            View.Layer.BackgroundColor = DefaultColors.Singleton.ColorTheme.UIForeground.CGColor;
        }

    }

}
