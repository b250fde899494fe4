/*
 * Builds the bottom bar for the capture window while it shows the live camera, and hands the
 * supplied camera preview controller back as the capture view. The constructor subscribes to
 * view-model property changes and to the preview's recording toggle. It then creates three
 * toolstrips, a swap menu on the left, a centered record button and settings on the right, and
 * lays them out with Auto Layout. The swap menu's items switch the view model between photo and
 * video capture, and the resulting CurrentCaptureState change returns through the property-changed
 * handler to update the record and swap button images. While the preview reports that it is
 * recording, the swap and settings buttons are disabled.
 */
using System;
using AppKit;
using AVFoundation;
using AVKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Framework.Menu;
using Mirilix.Framework.Util;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Util;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Mac.Common.Menu;
using Mac.Common.ToolStrip;
using MacUIControls;

namespace Mac.Common
{
    /// <summary>
    /// Handles the Bottom Bar and Controls for the Capture Window when it is in the
    /// Capture From Camera State.
    /// </summary>
    public class CaptureFromCameraView : ICaptureView
    {
        #region Member Variables

        /// <summary>
        /// The view model is used in both directions: this class reads CurrentCaptureState,
        /// executes PresentCaptureFromCameraViewCommand and listens to PropertyChanged.
        /// </summary>
        private CaptureViewModel _viewModel;

        // Views
        private CaptureFromCameraPreviewViewController _captureVideoViewController;

        /// <summary>
        /// Created in CreateBottomBarUI and wrapped by BottomBarViewController; it holds the three
        /// toolstrips as subviews.
        /// </summary>
        private NSView _captureFromCameraBottomBarView;

        // Toolstrips
        private ToolStripView _toolStripViewLeft;
        private ToolStripView _toolStripViewCenter;
        private ToolStripView _toolStripViewRight;

        // Buttons
        private CapturePopover.CaptureToolStripDropDown _swapButton;
        /// <summary>
        /// Its image follows the capture state, the shutter for photo and the record image for
        /// video, as set in ToggleState.
        /// </summary>
        private CapturePopover.CaptureToolStripButton _recordButton;
        private CapturePopover.CaptureToolStripButton _settingsButton;

        #endregion

        #region Constructor

        /// <summary>
        /// Handlers are attached before SetupUI runs, and BottomBarViewController is built last
        /// because it wraps the bottom bar view, so it relies on SetupUI having assigned that view.
        /// </summary>
        public CaptureFromCameraView(CaptureViewModel pViewModel,
                                     CaptureFromCameraPreviewViewController pCameraPreviewViewController)
        {
            // Set View Model as needed
            _viewModel = pViewModel;
            _viewModel.PropertyChanged += HandleViewModelPropertyChanged;

            // Setup Views
            _captureVideoViewController = pCameraPreviewViewController;
            // Each RecordingToggled from the preview re-reads its Recording flag to enable or
            // disable the swap and settings buttons.
            _captureVideoViewController.RecordingToggled += HandleRecordingToggled;

            SetupUI();

            // The camera preview controller is exposed unchanged as the capture view.
            CaptureViewController = _captureVideoViewController;

            BottomBarViewController = new NSViewController {View = _captureFromCameraBottomBarView};
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Handles return of both Preview and Captured Media
        /// </summary>
        public NSViewController CaptureViewController { get; private set; }

        /// <summary>
        /// Handles Return of Bottom Bar View
        /// </summary>
        public NSViewController BottomBarViewController { get; private set; }

        #endregion

        #region UI Creation

        private void SetupUI()
        {
            // Creation and layout run together inside one main-thread call, and layout must follow
            // creation because it measures and constrains the toolstrips created there.
            MainThreadInvoker.ExecuteOnMainThread(() =>
                                                  {
                                                      CreateBottomBarUI();
                                                      LayoutBottomBarUI();
                                                  }, false);
        }

        /// <summary>
        /// Creates UI for Bottom Bar View
        /// </summary>
        private void CreateBottomBarUI()
        {
            // Every view here opts out of autoresizing masks, so only the constraints added in
            // LayoutBottomBarUI decide its frame.
            _captureFromCameraBottomBarView = new NSView {TranslatesAutoresizingMaskIntoConstraints = false};

            // Left and Right toolstrips handle Swap Button and Settings Button
            _toolStripViewLeft = new ToolStripView(32f)
                                 {TranslatesAutoresizingMaskIntoConstraints = false};
            _toolStripViewCenter = new ToolStripView(32f)
                                   {TranslatesAutoresizingMaskIntoConstraints = false};
            _toolStripViewRight = new ToolStripView(32f)
                                  {TranslatesAutoresizingMaskIntoConstraints = false};

            // Swap Button
            _swapButton = new CapturePopover.CaptureToolStripDropDown(GetSwapButtonPhoto(), null,
                                                                      CapturePopover.TOOLSTRIP_BUTTON_RECT,
                                                                      null, null, null)
                          {TranslatesAutoresizingMaskIntoConstraints = false};
            // The swap button is a dropdown whose image shows the current mode. Its two items ask
            // the view model to present the camera view in the photo or video state, and the
            // property change this raises is handled by ToggleState.
            var takePhoto = new NativeMenuItem(
                Mirilix.Apple.Resources.Resources.PhotoCategory,
                ResourcesMac.CaptureTakePhoto,
                pAction: (sender, e) =>
                {
                    _viewModel.PresentCaptureFromCameraViewCommand.Execute(CaptureStateEnum.CaptureStatePhoto);
                });
            _swapButton.AddMenuItem(takePhoto);

            var takeVideo = new NativeMenuItem(
                Mirilix.Apple.Resources.Resources.StrVideo,
                ResourcesMac.CaptureTakeVideo,
                pAction: (sender, e) =>
                {
                    _viewModel.PresentCaptureFromCameraViewCommand.Execute(CaptureStateEnum.CaptureStateVideo);
                });
            _swapButton.AddMenuItem(takeVideo);

            // Record Button
            _recordButton = new CapturePopover.CaptureToolStripButton(ResourcesMac.CaptureTakePhotoShutter,
                                                                      null,
                                                                      CapturePopover.TOOLSTRIP_BUTTON_RECT,
                                                                      RecordButtonClicked,
                                                                      null,
                                                                      null)
                            {TranslatesAutoresizingMaskIntoConstraints = false};

            // Settings Button
            _settingsButton = new CapturePopover.CaptureToolStripButton(ResourcesMac.EditPreferences,
                                                                        Mirilix.Apple.Resources.Resources.StrSettings,
                                                                        CapturePopover.TOOLSTRIP_BUTTON_RECT,
                                                                        SettingsButtonClicked,
                                                                        null,
                                                                        null)
                              {TranslatesAutoresizingMaskIntoConstraints = false};

            // Add Buttons to ToolStrips
            _toolStripViewLeft.Add(_swapButton);
            _toolStripViewCenter.Add(_recordButton);
            _toolStripViewRight.Add(_settingsButton);

            // Add ToolStrips to BottomBar View
            _captureFromCameraBottomBarView.AddSubview(_toolStripViewLeft);
            _captureFromCameraBottomBarView.AddSubview(_toolStripViewCenter);
            _captureFromCameraBottomBarView.AddSubview(_toolStripViewRight);

            // Check for device enumeration error
            if (!_viewModel.PresentCaptureFromCameraViewCommand.CanExecute(null))
            {
                // When the present command cannot execute, checked with a null argument, the swap
                // button is hidden so neither mode can be chosen. The record and settings buttons
                // stay visible.
                _swapButton.Hidden = true;
            }
        }

        /// <summary>
        /// Determines the proper Swap Button Image as either a Photo or Video
        /// </summary>
        private string GetSwapButtonPhoto()
        {
            // Only the photo state gets the photo image; video and every other state fall to the
            // default and get the video image.
            var currentState = _viewModel.CurrentCaptureState;
            switch (currentState)
            {
                case CaptureStateEnum.CaptureStatePhoto:
                    return ResourcesMac.CaptureTakePhoto;
                default:
                    return ResourcesMac.CaptureTakeVideo;
            }
        }

        /// <summary>
        /// Handles Bottom Bar View Layout
        /// </summary>
        private void LayoutBottomBarUI()
        {
            // The keys are the names that the visual format string below uses to refer to these
            // views.
            var views =
                NSMutableDictionary.FromObjectsAndKeys(
                                new NSView[]
                                {_captureFromCameraBottomBarView, _toolStripViewLeft, _toolStripViewCenter, _toolStripViewRight},
                                new NSString[]
                                {
                                    new NSString("bottombar"), new NSString("toolstripLeft"),
                                    new NSString("toolstripCenter"), new NSString("toolstripRight")
                                });

            // Each width is measured from the toolstrip's own buttons, which is why layout has to
            // run after the buttons are added.
            var leftWidth = _toolStripViewLeft.WidthForButtons();
            var centerWidth = _toolStripViewCenter.WidthForButtons();
            var rightWidth = _toolStripViewRight.WidthForButtons();

            // Fixed Width to account for higher res
            var widthsConstraints = NSLayoutConstraint.FromVisualFormat(
                                string.Format(@"H:|[toolstripLeft(=={0})]-(>={1})-[toolstripCenter(=={1})]-(>={1})-[toolstripRight(=={2})]|",
                                              leftWidth,
                                              centerWidth,
                                              rightWidth),
                                NSLayoutFormatOptions.AlignAllCenterY,
                                null,
                                views);

            // For example, widths 40, 56 and 40 produce
            // H:|[toolstripLeft(==40)]-(>=56)-[toolstripCenter(==56)]-(>=56)-[toolstripRight(==40)]|.
            // This pins the side strips to the edges at fixed widths and aligns all three on their
            // vertical centers. The center width also serves as the minimum gap on each side of
            // the center strip.
            _captureFromCameraBottomBarView.AddConstraints(widthsConstraints);

            // Ensure Horizontal Centering of Record Button
            var centerXConstraint = NSLayoutConstraint.Create(_captureFromCameraBottomBarView,
                                                              NSLayoutAttribute.CenterX,
                                                              NSLayoutRelation.Equal,
                                                              _toolStripViewCenter,
                                                              NSLayoutAttribute.CenterX,
                                                              1.0f,
                                                              0);

            // The visual format sets only minimum gaps, so this equality is what centers the
            // record strip in the bar whatever the side widths are.
            _captureFromCameraBottomBarView.AddConstraint(centerXConstraint);

            // Constraints to Ensure Toolstrip Heights
            _captureFromCameraBottomBarView.ApplyVerticalFillConstraint(_toolStripViewLeft);
            _captureFromCameraBottomBarView.ApplyVerticalFillConstraint(_toolStripViewCenter);
            _captureFromCameraBottomBarView.ApplyVerticalFillConstraint(_toolStripViewRight);
        }

        #endregion

        #region Button Actions

        /// <summary>
        /// Handles timing for widgets to occur after a photo has been taken
        /// </summary>
        private async void RecordButtonClicked(object sender, EventArgs e)
        {
            // The highlight is cleared only after the preview's capture has been awaited, so the
            // reset follows the completed capture.
            await _captureVideoViewController.CaptureFromCamera();
            MainThreadInvoker.ExecuteOnMainThread(
                () =>
                {
                    // Clear the highlight on Record button because the mouseExited event is not sent
                    _recordButton.MouseExited(new NSEvent());
                }, false);
        }

        /// <summary>
        /// Handles call from Preview to disable swap and settings buttons while recording
        /// </summary>
        private void HandleRecordingToggled(object sender, EventArgs e)
        {
            // The Recording flag is read when the main-thread action runs, not when the event
            // fired. NeedsDisplay forces a redraw so the new enabled state is shown.
            MainThreadInvoker.ExecuteOnMainThread(
                () =>
                {
                    _swapButton.Enabled = !_captureVideoViewController.Recording;
                    _settingsButton.Enabled = !_captureVideoViewController.Recording;
                    _swapButton.NeedsDisplay = true;
                    _settingsButton.NeedsDisplay = true;
                }, false);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles change in Capture State
        /// </summary>
        private void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only CurrentCaptureState is acted on; every other property name is ignored.
            switch (e.PropertyName)
            {
                case "CurrentCaptureState":
                    ToggleState(this, new EventArgs());
                    break;
            }
        }

        private void SettingsButtonClicked(object sender, EventArgs e)
        {
            // Preferences are opened through the preview controller rather than by this view.
            _captureVideoViewController.LaunchPreferences();
        }

        private void ToggleState(object sender, EventArgs e)
        {
            // Photo and video states pick the record image, and any other state leaves the
            // previous image in place. That image path is set on the calling thread, while the
            // swap image, the redraws and the highlight reset are sent to the main thread.
            var currentState = _viewModel.CurrentCaptureState;
            switch (currentState)
            {
                case CaptureStateEnum.CaptureStatePhoto:
                    _recordButton.ImagePath = ResourcesMac.CaptureTakePhotoShutter;
                    break;
                case CaptureStateEnum.CaptureStateVideo:
                    _recordButton.ImagePath = ResourcesMac.CaptureRecord;
                    break;
            }
            MainThreadInvoker.ExecuteOnMainThread(
                () =>
                {
                    _swapButton.ImagePath = GetSwapButtonPhoto();
                    _swapButton.NeedsDisplay = true;
                    _recordButton.NeedsDisplay = true;
                    // Clear the highlight on Swap button because the mouseExited event is not sent as dropdown closes
                    _swapButton.MouseExited(new NSEvent());
                }, false);
        }

        #endregion
    }
}
