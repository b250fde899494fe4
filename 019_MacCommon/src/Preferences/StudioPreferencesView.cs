/*
 * A preferences section that shows a bold studio header above two buttons, one for offline access
 * and one for managing servers. The constructor creates and adds the three subviews first and only
 * then lays them out with the layout helper extensions. Both buttons hand their clicks straight to
 * the view model, which does the actual work. The view only arranges controls and forwards events.
 */
using AppKit;
using System;
using System.Linq;
using ElriLio.UIControls;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using MacUIControls;
using ElriLio.PDF;

namespace Mac.Common.Preferences
{
    public class StudioPreferencesView : NSView
    {
        private StudioPreferencesViewModelMac _viewModel;

        private BBStyledTextLabel _headerLabel;
        private BBStyledButton _offlineAccessButton;
        private BBStyledButton _manageServersButton;

        public StudioPreferencesView(StudioPreferencesViewModelMac pViewModel)
        {
            // With autoresizing-mask constraints turned off, the hosting view can place this
            // section with Auto Layout.
            TranslatesAutoresizingMaskIntoConstraints = false;
            _viewModel = pViewModel;
            // SetupControls must run first, because SetupConstraints works on the fields it
            // assigns.
            SetupControls();
            SetupConstraints();
        }

        private void SetupControls()
        {
            _headerLabel = new BBStyledTextLabel(Resources.StrPreferencePanelStudio);
            _headerLabel.Font = Fonts.DefaultBoldBBFont;
            AddSubview(_headerLabel);

            _offlineAccessButton = new BBStyledButton();
            _offlineAccessButton.Title = Resources.StrOfflineAccessDot3X;
            _offlineAccessButton.Activated += (object sender, EventArgs e) =>
            {
                ShowChangePinDialog();
            };
            AddSubview(_offlineAccessButton);

            _manageServersButton = new BBStyledButton();
            _manageServersButton.Title = Resources.StrManageServersDot3X;
            _manageServersButton.Activated += (object sender, EventArgs e) =>
            {
                ShowManageServersDialog();
            };
            AddSubview(_manageServersButton);
        }

        private void SetupConstraints()
        {
            // The header sits 1 from the top and 17 in from the left. The buttons are indented
            // further, to 37, and are 200 wide.
            this.SetPositionFromTop(_headerLabel, 1);
            this.LeftAlignControls(17, _headerLabel);

            this.LeftAlignControls(37, _offlineAccessButton);
            this.SetComponentWidth(_offlineAccessButton, 200);

            this.LeftAlignControls(37, _manageServersButton);
            this.SetComponentWidth(_manageServersButton, 200);

            var views = new NSView[]
            {
                _headerLabel,
                _offlineAccessButton,
                _manageServersButton
            };

            // Stacks the header and both buttons in array order with a spacing of 10. The last
            // view, the manage-servers button, is then tied to the bottom with -10, which closes
            // the stack against the view's bottom edge.
            this.ArrangeControlsVertically(10,views);

            var lastItem = views.Last();
            this.SetPositionFromBottom(lastItem,-10);
        }

        /// <summary>
        /// Despite its name, this only asks the view model to launch offline access.
        /// </summary>
        private void ShowChangePinDialog()
        {
            _viewModel.LaunchOfflineAccess();
        }

        private void ShowManageServersDialog()
        {
            _viewModel.LaunchManageServers();
        }

    }
}
