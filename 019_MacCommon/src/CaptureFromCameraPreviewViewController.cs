/*
 * Shows a live camera preview for a CaptureViewModel, with a translucent bottom bar that appears
 * only in video mode and holds a recording icon, an elapsed-time label, a mute button and an audio
 * level meter. The constructor builds and constrains the views once. ViewDidAppear disposes and
 * rebuilds the shared capture session for the current mode, attaches an AVCaptureVideoPreviewLayer
 * to it, starts it, and then adds or removes the bar along with its session event handlers.
 * CaptureFromCamera either takes a photo or toggles video recording. A finished photo or video is
 * handed to the view model's review commands, and then the session is torn down through
 * ViewWillDisappear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using AppKit;
using AVFoundation;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Util;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Util;
using CoreFoundation;
using CoreGraphics;
using CoreMedia;
using Foundation;
using Mac.Common.Application;
using MacUIControls;
using ObjCRuntime;
using Platform.Common;
using PlatformCommon;
using Xamarin.Forms.Platform.MacOS;

namespace Mac.Common
{
    /// <summary>
    /// View controller whose root view is the preview container. The camera preview, the bar and
    /// the controls are driven by the view model's ICaptureSession, which must be a
    /// CaptureSessionMac at runtime because the preview layer needs its AVCaptureSession.
    /// </summary>
    public class CaptureFromCameraPreviewViewController : NSViewController
    {
        NSView _captureFromCameraPreviewContainer;
        NSView _capturePreviewView;

        NSView _capturePreviewBottomBar;
        NSImageView _recordingIcon;
        BBLabel _timerLabel;
        NSButton _soundButton;
        NSLevelIndicator _soundLevelIndicator;
        /// <summary>
        /// Used as a custom numeric format, so 0.ToString(TIMER_FORMAT) gives "00:00". That initial
        /// text also sets the timer label's width.
        /// </summary>
        const string TIMER_FORMAT = "00:00";

        /// <summary>
        /// Taken from the view model rather than created here, so the view model and this
        /// controller act on the same session.
        /// </summary>
        ICaptureSession _captureSession;
        CaptureViewModel _viewModel;

        public CaptureFromCameraPreviewViewController(CaptureViewModel pViewModel)
        {
            // The views must exist and be constrained before the container is assigned as View.
            _viewModel = pViewModel;
            _captureSession = pViewModel.CaptureSession;

            SetupCaptureView();
            LayoutCaptureView();

            View = _captureFromCameraPreviewContainer;
        }

        /// <summary>
        /// Raised after every start or stop of a video recording in CaptureFromCamera.
        /// </summary>
        public event EventHandler RecordingToggled;
        public bool Recording
        {
            // Read straight from the session, so it only changes when the session's recording
            // state changes.
            get { return _captureSession.Recording; }
        }

        /// <summary>
        /// Setups the capture view.
        /// </summary>
        void SetupCaptureView()
        {
            _captureFromCameraPreviewContainer = new NSView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                WantsLayer = true
            };
            _capturePreviewView = new NSView();
            _capturePreviewView.TranslatesAutoresizingMaskIntoConstraints = false;
            _capturePreviewView.WantsLayer = true;

            _captureFromCameraPreviewContainer.AddSubview(_capturePreviewView);

            //Bottom bar properties and subviews
            _capturePreviewBottomBar = new NSView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                WantsLayer = true
            };
            // Forces the layer to exist before its background is set to black at 60% opacity, so
            // the preview shows through the bar.
            _capturePreviewBottomBar.MakeBackingLayer();
            _capturePreviewBottomBar.Layer.BackgroundColor = new CGColor(0f, 0f, 0f, 0.6f);

            _soundButton = new NSButton
            {
                Image = ResourcesMac.CaptureVolume.GetImage(),
                TranslatesAutoresizingMaskIntoConstraints = false,
                Action = new Selector("soundClicked"),
                Target = this
            };
            _soundButton.Cell.BackgroundColor = NSColor.Clear;
            _soundButton.Cell.Bordered = false;
            _capturePreviewBottomBar.AddSubview(_soundButton);

            _recordingIcon = new NSImageView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Image = ResourcesMac.CaptureRecording.GetImage(),
                Hidden = true
            };
            _capturePreviewBottomBar.AddSubview(_recordingIcon);

            _timerLabel = new BBLabel(string.Empty)
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                TextColor = NSColor.White,
                Alignment = NSTextAlignment.Center,
                BackgroundColor = NSColor.Clear,
                Hidden = true,
                StringValue = 0.ToString(TIMER_FORMAT)
            };
            _capturePreviewBottomBar.AddSubview(_timerLabel);

            // The width is measured from "00:00" and padded by 10, so the label keeps a fixed
            // width as the digits change.
            var textWidth = TextRenderingUtilities.MeasureMaximumTextWidth(new List<string> { _timerLabel.StringValue }, false);

            _timerLabel.PreferredMaxLayoutWidth = textWidth + 10; //To make it look pretty

            _soundLevelIndicator = new NSLevelIndicator
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                LevelIndicatorStyle = NSLevelIndicatorStyle.ContinuousCapacity,
                MinValue = 0,
                MaxValue = 60
            };
            _capturePreviewBottomBar.AddSubview(_soundLevelIndicator);

            // Added here only so the layout code can constrain its subviews. AddOrRemoveOverlay
            // later re-adds it above the preview in video mode, or removes it in photo mode.
            _captureFromCameraPreviewContainer.AddSubview(_capturePreviewBottomBar);
        }

        void LayoutCaptureView()
        {
            // The preview view fills the container; the preview layer is attached to it later, in
            // ViewDidAppear.
            _captureFromCameraPreviewContainer.ApplyFillConstraint(_capturePreviewView, _capturePreviewView);

            // These keys are the names used in the visual format strings below.
            var viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { _recordingIcon, _timerLabel, _soundButton, _soundLevelIndicator }, new NSString[] { new NSString("record"), new NSString("timer"), new NSString("soundicon"), new NSString("soundlevel") });

            //Top level horizontal constraits
            var horizontalConstraints = NSLayoutConstraint.FromVisualFormat(string.Format("H:|[record]-[timer(=={0})]", (int)_timerLabel.PreferredMaxLayoutWidth), NSLayoutFormatOptions.AlignAllCenterY, null, viewsDictionary);
            _capturePreviewBottomBar.AddConstraints(horizontalConstraints);


            // The level meter is 50 points wide and pinned to the trailing edge, with the sound
            // button just before it, all centred vertically.
            var soundConstraints = NSLayoutConstraint.FromVisualFormat(string.Format("H:[soundicon]-[soundlevel(=={0})]|", 50), NSLayoutFormatOptions.AlignAllCenterY, null, viewsDictionary);
            _capturePreviewBottomBar.AddConstraints(soundConstraints);

            //vertical constraints in the bottom bar (they override the top level ones above)
            _capturePreviewBottomBar.ApplyVerticalFillConstraint(_timerLabel);
            _capturePreviewBottomBar.ApplyVerticalFillConstraint(_recordingIcon);
            _capturePreviewBottomBar.ApplyVerticalFillConstraint(_soundButton);
            _capturePreviewBottomBar.ApplyVerticalFillConstraint(_soundLevelIndicator);
        }

        /// <summary>
        /// Toggles the recording label and tiemr on main thread.
        /// </summary>
        /// <param name="recording">If set to <c>true</c> recording.</param>
        void ToggleBottomBarIcons(bool pRecording)
        {
            // Updates are sent to the main thread because this runs after awaited capture work
            // that may resume off it.
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                _recordingIcon.Hidden = !pRecording;
                _timerLabel.Hidden = !pRecording;
                _soundButton.Enabled = !pRecording;

                _recordingIcon.NeedsDisplay = true;
                _timerLabel.NeedsDisplay = true;
                _soundButton.NeedsDisplay = true;
            }, false);
        }

        #region NSViewController Overrides

        public override void ViewDidAppear()
        {
            // Disposing first clears the session so that ReloadSession builds a fresh one for the
            // current mode. The preview layer can only be created after that reload, and the
            // session is started before the overlay is hooked to its events.
            _captureSession.Dispose();
            SetupCaptureInputOutput();
            AddPreviewLayer();
            _captureSession.StartSession();
            AddOrRemoveOverlay();
            _captureSession.MutedChanged += HandleMutedChanged;
            // Called once straight away so the button image and meter match the stored mute state
            // before any change occurs.
            HandleMutedChanged(this, null);
            base.ViewDidAppear();
        }

        void AddPreviewLayer()
        {
            // Replaces the view's layer with a new preview layer bound to the freshly built
            // AVCaptureSession, filling the view and cropping to keep the aspect ratio.
            _capturePreviewView.Layer = new AVCaptureVideoPreviewLayer((_captureSession as CaptureSessionMac).CaptureSession)
            {
                VideoGravity = AVLayerVideoGravity.ResizeAspectFill
            };
        }

        /// <summary>
        /// Also called directly from CaptureFromCamera once a photo or video has been handed off,
        /// so the same teardown runs in both paths.
        /// </summary>
        public override void ViewWillDisappear()
        {
            _captureSession.MutedChanged -= HandleMutedChanged;
            //Dispose instead of stop session so the Mac will shut off the physical camera light.
            _captureSession.Dispose();
            // Detaches the preview layer so ViewDidAppear can attach a new one for the next
            // session.
            _capturePreviewView.Layer.RemoveFromSuperLayer();
        }

        void SetupCaptureInputOutput()
        {
            _captureSession.ReloadSession(_viewModel.CurrentCaptureState);
        }

        void AddOrRemoveOverlay()
        {
            // In video mode the bar is stacked above the preview and pinned to its bottom, left
            // and right edges with a height of 20, and the level and timer handlers are
            // subscribed. Photo mode removes the bar and unsubscribes both handlers.
            if (_viewModel.CurrentCaptureState == CaptureStateEnum.Video)
            {
                _captureFromCameraPreviewContainer.AddSubview(_capturePreviewBottomBar, NSWindowOrderingMode.Above, _capturePreviewView);
                _captureFromCameraPreviewContainer.AddConstraint(NSLayoutConstraint.Create(_capturePreviewBottomBar, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, _capturePreviewView, NSLayoutAttribute.Bottom, 1, 0));
                _captureFromCameraPreviewContainer.AddConstraint(NSLayoutConstraint.Create(_capturePreviewBottomBar, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _capturePreviewView, NSLayoutAttribute.Right, 1, 0));
                _captureFromCameraPreviewContainer.AddConstraint(NSLayoutConstraint.Create(_capturePreviewBottomBar, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _capturePreviewView, NSLayoutAttribute.Left, 1, 0));
                _captureFromCameraPreviewContainer.AddConstraint(NSLayoutConstraint.Create(_capturePreviewBottomBar, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, 20));

                _captureSession.AudioLevelsChanged += HandleAudioLevelsChanged;
                _captureSession.RecordingTimeChanged += HandleRecordingTimeChanged;
            }
            else //photo capture time
            {
                _capturePreviewBottomBar.RemoveFromSuperview();
                _captureSession.AudioLevelsChanged -= HandleAudioLevelsChanged;
                _captureSession.RecordingTimeChanged -= HandleRecordingTimeChanged;
            }
        }

        void HandleAudioLevelsChanged(float newAudioLevel)
        {
            // Called from the session's 0.1 second audio timer with a value already scaled to the
            // meter's 0..60 range.
            _soundLevelIndicator.FloatValue = newAudioLevel;
        }

        /// <summary>
        /// The elapsed seconds are shown as minutes and seconds in the "00:00" layout, so 75
        /// seconds shows as "01:15".
        /// </summary>
        void HandleRecordingTimeChanged(int elapsedTimeInSeconds)
        {
            _timerLabel.StringValue = string.Format("{0:00}:{1:00}", elapsedTimeInSeconds / 60, elapsedTimeInSeconds % 60);
        }

#endregion NSViewController Overrides

        #region Public Methods

        public async Task CaptureFromCamera()
        {
            if (_viewModel.CurrentCaptureState == CaptureStateEnum.Photo)
            {
                // A null result means no image was produced or the session is not in photo mode;
                // the preview then stays live.
                var photoResult = await _captureSession.TakePhoto();
                if (photoResult != null)
                {
                    _viewModel.ReviewPhotoCommand.Execute(photoResult);
                    // Tears down the session once the photo file has gone to the review command.
                    ViewWillDisappear();
                }
            }
            else if (_viewModel.CurrentCaptureState == CaptureStateEnum.Video)
            {
                if (_captureSession.Recording)
                {
                    // Returns the path of the movie file the session was recording to.
                    var video = _captureSession.StopRecording();

                    _viewModel.ReviewVideoCommand.Execute(video);
                    ViewWillDisappear();
                }
                else
                {
                    // Begins a new recording to a temporary file, and the timer label is reset to
                    // 00:00.
                    _captureSession.StartRecording();
                }

                if (RecordingToggled != null)
                    RecordingToggled(this, new EventArgs());

                // The icons follow the session's Recording value read after the toggle, not the
                // branch that was taken.
                ToggleBottomBarIcons(_captureSession.Recording);
            }
        }

        [Export("soundClicked")]
        void ToggleSound()
        {
            // The session's Muted setter raises MutedChanged, which runs HandleMutedChanged to
            // swap the button image.
            _captureSession.Muted = !_captureSession.Muted;
        }

        void HandleMutedChanged(object sender, EventArgs e)
        {
            if (_captureSession.Muted)
            {
                _soundButton.Image = ResourcesMac.CaptureVolumeMute.GetImage();
                // The meter is zeroed because the session stops reporting levels while the audio
                // connection is disabled.
                _soundLevelIndicator.IntValue = 0;
            }
            else
            {
                _soundButton.Image = ResourcesMac.CaptureVolume.GetImage();
            }
        }

        public void LaunchPreferences()
        {
            //Disabling the Camera and detaching the Preview during the preferences workflow.
            //When the user changes the camera settings, the camera preview LAYER will have to re-instatiated from scratch and re-added to the NSView or things will go boom. 
            //We have to disable the connection during the prefs window because that is what enables the 'Hardware' camera light.

            var layer = _capturePreviewView.Layer as AVCaptureVideoPreviewLayer;
            var conn = layer.Connection;
            layer.Session.BeginConfiguration();
            conn.Enabled = false;

            // The connection is re-enabled and the configuration committed only after this call
            // returns.
            AApplicationMac.Core.MenuGeneral.LaunchPreferences();

            conn.Enabled = true;
            layer.Session.CommitConfiguration();

        }

        #endregion Public Methods
    }
}
