/*
 * Shows a just-captured photo or video for review, with a bottom bar holding Use and Retake
 * buttons. The constructor builds an empty review view controller and the bottom bar on the main
 * thread. The media arrives later through LoadMediaForReview, which uses the file path and the
 * view model's CurrentCaptureState to create an AVPlayerView or an NSImageView, then fills the
 * review view with it. Use passes the file path to AddCaptureCommand and Retake executes
 * RetakeCommand, and both first detach and release the media view.
 */
using System;
using AppKit;
using AVFoundation;
using AVKit;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Framework.Util;
using Mirilix.PDF.Util;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using MacUIControls;
using Mirilix.Apple.Resources;
using System.Collections.Generic;

namespace Mac.Common
{
    /// <summary>
    /// Handles the Bottom Bar and Controls for the Capture Window when it is in the
    /// Capture Review State.
    /// </summary>
    public class CaptureReviewView : ICaptureView
    {
        #region Member Variables

        private CaptureViewModel _viewModel;

        // Views
        private NSView _capturedMediaView;
        /// <summary>
        /// Set only by LoadMediaForReview. It is read when the media view is built and again when
        /// Use hands the file to the view model.
        /// </summary>
        private string _capturedMediaFilePath;
        private BBViewLayerBacked _bottomBarView;
        private NSView _buttonContainer;

        // Buttons
        private BBButton _useButton;
        private BBButton _retakeButton;

        /// <summary>
        /// Created empty in CreateUI; its view receives the media view each time LoadMediaForReview
        /// runs.
        /// </summary>
        private NSViewController _captureReviewViewController;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates instance of CaptureReviewView
        /// </summary>
        public CaptureReviewView(CaptureViewModel pViewModel)
        {
            // No view-model events are subscribed here; the capture state is read only when media
            // is loaded or disposed.
            _viewModel = pViewModel;

            SetupUI();

            // Both exposed controllers rely on SetupUI having already assigned the review
            // controller and the bottom bar view.
            CaptureViewController = _captureReviewViewController;

            BottomBarViewController = new NSViewController { View = _bottomBarView };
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

        #region Captured Media Loading

        /// <summary>
        /// Loads captured media for review from temporary file path as either VideoPlayer or Image
        /// </summary>
        private NSView LoadMediaFromFile()
        {
            // The state must already be a reviewing state. Video builds a player view for the file
            // and photo builds an image view. Any other state reports an error and returns an
            // empty view, so the caller still has something to add and constrain.
            var currentState = _viewModel.CurrentCaptureState;
            switch (currentState)
            {
                case CaptureStateEnum.CaptureStateReviewingVideo:
                    // The player view gets the player directly, and its layer also receives a
                    // separate AVPlayerLayer on the same player set to aspect fill. The ?. skips
                    // adding that layer if the view has no backing layer.
                    var player = AVPlayer.FromUrl(NSUrl.FromFilename(_capturedMediaFilePath));
                    var playerLayer = AVPlayerLayer.FromPlayer(player);
                    var playerView = new AVPlayerView();
                    playerView.Player = player;
                    playerLayer.VideoGravity = AVLayerVideoGravity.ResizeAspectFill;
                    playerView.WantsLayer = true;
                    playerView.TranslatesAutoresizingMaskIntoConstraints = false;
                    playerView.Layer?.AddSublayer(playerLayer);
                    return playerView;
                case CaptureStateEnum.CaptureStateReviewingPhoto:
                    // The image is scaled into a 640 by 480 rect without cropping, and the image
                    // view starts at that frame. Its final size comes from the fill constraints
                    // added later.
                    var image = ImageUtilities.ScaleImageWithoutCropping(new NSImage(_capturedMediaFilePath), new CGRect(0, 0, 640, 480));
                    var imageView = new NSImageView(new CGRect(0, 0, 640, 480))
                    {
                        TranslatesAutoresizingMaskIntoConstraints = false,
                        Image = image,
                        ImageAlignment = NSImageAlignment.Center,
                    };
                    return imageView;
                default:
                    PDFUtil.Report.Err("Error reviewing captured media");
                    return new NSView { TranslatesAutoresizingMaskIntoConstraints = false };
            }
        }

        /// <summary>
        /// Call from CaptureViewController required to properly layout review view
        /// </summary>
        /// <param name="pCapturedMediaFilePath"></param>
        public void LoadMediaForReview(string pCapturedMediaFilePath)
        {
            // The path must be stored before LoadMediaFromFile reads it, and the media view must
            // exist before it is added and constrained.
            _capturedMediaFilePath = pCapturedMediaFilePath;
            _capturedMediaView = LoadMediaFromFile();
            AddAndLayoutCapturedMedia();
        }

        #endregion

        #region UI Creation

        private void SetupUI()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
                                                  {
                                                      CreateUI();
                                                      LayoutUI();
                                                  }, false);
        }

        private void CreateUI()
        {
            // The review view starts empty and gains media only in AddAndLayoutCapturedMedia.
            _captureReviewViewController = new NSViewController();
            _captureReviewViewController.View = new NSView() { TranslatesAutoresizingMaskIntoConstraints = false };

            _bottomBarView = new BBViewLayerBacked { TranslatesAutoresizingMaskIntoConstraints = false };

            _buttonContainer = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };

            _useButton = new BBButton { TranslatesAutoresizingMaskIntoConstraints = false, Title = Resources.CaptureUse };
            _useButton.Activated += UseButtonClicked;

            _retakeButton = new BBButton { TranslatesAutoresizingMaskIntoConstraints = false, Title = Resources.CaptureRetake };
            _retakeButton.Activated += RetakeButtonClicked;

            _buttonContainer.AddSubview(_useButton);
            _buttonContainer.AddSubview(_retakeButton);
            _bottomBarView.AddSubview(_buttonContainer);
        }

        private void LayoutUI()
        {
            const int kButtonHeight = 32;
            var views =
                NSMutableDictionary.FromObjectsAndKeys(new NSView[] { _bottomBarView, _buttonContainer, _useButton, _retakeButton },
                                new NSString[]
                                {
                                    new NSString("bottombar"), new NSString("buttonContainer"),
                                    new NSString("use"), new NSString("retake")
                                });

            // Set button width to wider of two strings
            List<string> lButtonStrings = new List<string>();
            lButtonStrings.Add(Resources.CaptureUse);
            lButtonStrings.Add(Resources.CaptureRetake);

            // Both buttons get the same width: the wider measured title plus 20. For example,
            // titles measuring 34 and 51 give 71 for each button.
            int buttonWidth = TextRenderingUtilities.MeasureMaximumTextWidth(lButtonStrings, true) + 20;

            // Bottom Bar constraints
            _bottomBarView.VerticallyCenterControls();
            _buttonContainer.VerticallyCenterControls();

            // Horizontal centering of buttonContainer
            NSLayoutConstraint centerXConstraint = NSLayoutConstraint.Create(_bottomBarView,
                NSLayoutAttribute.CenterX,
                NSLayoutRelation.Equal,
                _buttonContainer,
                NSLayoutAttribute.CenterX,
                1f,
                0f);

            // The bar centers the container horizontally, so the pair of buttons stays in the
            // middle however wide the bar grows.
            _bottomBarView.AddConstraint(centerXConstraint);

            // Force taller vertical margins around button container
            _bottomBarView.ApplyVerticalFillConstraint(_buttonContainer);

            // Button Width constraints
            var widthsConstraints = NSLayoutConstraint.FromVisualFormat(
                string.Format(@"H:|-[use(=={0})]-[retake(=={0})]-|",
                buttonWidth),
                NSLayoutFormatOptions.AlignAllCenterY,
                null,
                views);

            // With buttonWidth 71 the format reads H:|-[use(==71)]-[retake(==71)]-|, with standard
            // spacing at both edges and between the buttons. Pinning both edges also sizes the
            // container from its content.
            _buttonContainer.AddConstraints(widthsConstraints);

            // Button Height Constraints
            _buttonContainer.SetComponentHeight(_useButton, kButtonHeight);
            _buttonContainer.SetComponentHeight(_retakeButton, kButtonHeight);
        }

        private void AddAndLayoutCapturedMedia()
        {
            // Adding and constraining happen together on the main thread, because the fill
            // constraint needs the media view to be inside the review view already. The media view
            // itself is created on the caller's thread.
            MainThreadInvoker.ExecuteOnMainThread(() =>
                                                  {
                                                      // Add captured media to View
                                                      _captureReviewViewController.View.AddSubview(_capturedMediaView);

                                                      // Layout Constraints
                                                      _captureReviewViewController.View.ApplyFillConstraint(_capturedMediaView, 10, 10);
                                                  }, false);
        }

        #endregion

        #region Button Actions

        /// <summary>
        /// On user saving Capture
        /// </summary>
        private void UseButtonClicked(object sender, EventArgs e)
        {
            // Runs before the command so the capture state read in DisposeMediaView is still the
            // one that chose the media view.
            DisposeMediaView();

            // The view model receives the file path, not the view, so the view can be released
            // first.
            _viewModel.AddCaptureCommand.Execute(_capturedMediaFilePath);
        }

        /// <summary>
        /// On user retaking Capture
        /// </summary>
        private void RetakeButtonClicked(object sender, EventArgs e)
        {
            DisposeMediaView();

            // Retake passes null. The stored path stays as it is until the next
            // LoadMediaForReview.
            _viewModel.RetakeCommand.Execute(null);
        }

        private void DisposeMediaView()
        {
            // The view is detached first without redrawing its old area. In the reviewing-video
            // state the player is paused, emptied of its item and disposed; every other state
            // disposes the view itself. The as-cast expects an AVPlayerView whenever the state
            // says video, which holds while the state is unchanged since LoadMediaFromFile.
            _capturedMediaView.RemoveFromSuperviewWithoutNeedingDisplay();
            var currentState = _viewModel.CurrentCaptureState;
            switch (currentState)
            {
                case CaptureStateEnum.CaptureStateReviewingVideo:
                    // Clean up Player
                    AVPlayerView capturedVideoPlayer = _capturedMediaView as AVPlayerView;
                    capturedVideoPlayer.Player.Pause();
                    capturedVideoPlayer.Player.ReplaceCurrentItemWithPlayerItem(null);
                    capturedVideoPlayer.Player.Dispose();
                    break;
                default:
                    _capturedMediaView.Dispose();
                    break;
            }
        }
        #endregion
    }
}
