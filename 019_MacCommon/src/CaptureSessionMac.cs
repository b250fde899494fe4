/*
 * Wraps an AVFoundation capture session for photo and video capture: it builds inputs and outputs
 * for the chosen mode, records movies to temporary files, writes photos as JPEG, and reports audio
 * levels and elapsed time through events. ReloadSession must run before StartSession, recording or
 * photo calls, since it creates the output those calls cast and use. Recording start and stop
 * calls the AVFoundation file-output delegate methods, which signal a ManualResetEventSlim that
 * StartRecording and StopRecording wait on for up to one second. Dispose stops and releases
 * everything and nulls the session, so the next ReloadSession builds a new one; a finished
 * recording also triggers Dispose.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using AVFoundation;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Util;
using Mirilix.PDF.Util;
using CoreFoundation;
using CoreGraphics;
using Foundation;
using static Mirilix.Framework.Redline;
using ObjCRuntime;
using Platform.Common;
using PlatformCommon;
using VeldaTix;

namespace Mac.Common
{
    /// <summary>
    /// Acts as its own movie recording delegate, passing itself to StartRecordingToOutputFile so
    /// the start and finish callbacks arrive here.
    /// </summary>
    public class CaptureSessionMac : NSObject, ICaptureSession, IAVCaptureFileOutputRecordingDelegate
    {
        #region Data Members

        private bool _recording;
        private AVCaptureSession _captureSession;
        /// <summary>
        /// Either an AVCaptureVideoDataOutput (photo mode) or an AVCaptureMovieFileOutput (video
        /// mode). Other methods use its type to tell which mode the session was built for.
        /// </summary>
        private AVCaptureOutput _output;
        private AVCaptureVideoDataOutputSampleBufferDelegate _videoBufferOutputDelegate;
        private AVCaptureDeviceInput _computerMic;

        /// <summary>
        /// Only set in video mode; it stays null in photo mode or when no microphone input was
        /// added.
        /// </summary>
        private AVCaptureConnection _audioConnection;

        public const float MAX_AUDIO_CHANNEL_POWER = 60f;
        /// <summary>
        /// Level conversion is dB * 1.33333334 + 60. For example, -45 dB gives 0 and 0 dB gives 60,
        /// matching the meter's 0..60 range.
        /// </summary>
        const float AUDIO_RATIO = 1.33333334f;

        //Timers
        NSTimer _recordingTimer;
        NSTimer _soundTimer;
        int _recordingElapsedSeconds;
        bool _muted;

        //Delegates
        ManualResetEventSlim _recordingToggledEventSlim;
        CameraPreferencesViewModel _cameraPreferences;

        #endregion Data Members

        #region Construction / Destruction

        public CaptureSessionMac()
        {
            _captureSession = new AVCaptureSession();
            _recording = false;
            _recordingElapsedSeconds = 0;
            _muted = false;
            // The camera preferences view model is looked up by the "Camera" key and supplies the
            // photo and video resolution choices.
            _cameraPreferences = Mirilix.Framework.Redline.Factory.PreferencesFactory.PreferencesViewModel.GetEntity("Camera").ViewModel as CameraPreferencesViewModel;
        }

        #endregion Construction / Destruction

        #region Events / Delegates

        /// <summary>
        /// Represents an action to take when a new audio level file is present
        /// </summary>
        /// <param name="newAudioLevel">The new audio level.</param>
        public event ReportAudioLevels AudioLevelsChanged;
        public event ReportRecordingTime RecordingTimeChanged;

        /// <summary>
        /// Occurs when muted changed.
        /// </summary>
        public event EventHandler MutedChanged;

        #endregion Events / Delegates

        #region Properties

        public AVCaptureSession CaptureSession 
        {
            get { return _captureSession; }
        }

        /// <summary>
        /// Setting this property also raises RecordingTimeChanged, so resetting it to 0 refreshes
        /// the listener's timer display.
        /// </summary>
        int ElapsedRecordingTimeInSeconds
        {
            get
            {
                return _recordingElapsedSeconds;
            }
            set
            {
                _recordingElapsedSeconds = value;
                ReportRecordingTimeChanged();
            }
        }

        public bool Recording
        {
            get { return _recording; }
            private set { _recording = value; }
        }

        /// <summary>
        /// When muted the audio track gets disabled
        /// </summary>
        public bool Muted
        {
            get { return _muted; }
            set
            {
                _muted = value;
                // Without an audio connection (photo mode or no microphone) only the state is stored.
                if (_audioConnection != null)
                    _audioConnection.Enabled = ! _muted;
                if (MutedChanged != null)
                    MutedChanged(this, null);
            }
        }

        #endregion Properties

        #region Methods

        void ReportAudioLevels()
        {
            // Nothing is reported while muted, because the Muted setter disables the connection.
            if (_audioConnection == null || !_audioConnection.Enabled)
                return;

            foreach (var channel in _audioConnection?.AvailableAudioChannels)
            {
                // Raises one event per available audio channel, so with two channels the listener
                // receives two values per tick and keeps the last one.
                var audioLevelConvertedTo0100 = channel.AveragePowerLevel * AUDIO_RATIO + MAX_AUDIO_CHANNEL_POWER;

                if (AudioLevelsChanged != null)
                {
                    AudioLevelsChanged(audioLevelConvertedTo0100);
                }
            }
        }

        void ReportRecordingTimeChanged()
        {
            RecordingTimeChanged(_recordingElapsedSeconds);
        }


        public void StartRecording()
        {
            // When muted, the disabled audio connection is removed from the session before
            // recording, so the movie is written without it.
            if (_audioConnection != null && !_audioConnection.Enabled)
            {
                _captureSession.BeginConfiguration();
                _captureSession.RemoveConnection(_audioConnection);
                _captureSession.CommitConfiguration();
            }

            _recordingToggledEventSlim = new ManualResetEventSlim(false);
            ElapsedRecordingTimeInSeconds = 0;

            //Recording is handled by the capture output which in this case is a AVCaptureOutput. 
            var  output = _captureSession.Outputs.First(o => o is AVCaptureMovieFileOutput) as AVCaptureMovieFileOutput;

            string filename = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + ".mp4";
            // A new GUID-based name is drawn until it does not already exist in the temp folder.
            while (File.Exists(filename))
                filename = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + ".mp4";

            output.StartRecordingToOutputFile(NSUrl.FromFilename(filename), this);
            // Blocks for up to one second until DidStartRecording signals the event; recording
            // then continues even if it timed out.
            _recordingToggledEventSlim.Wait(TimeSpan.FromSeconds(1));
            StartRecordTimer();
        }

        void StartRecordTimer()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                var output = _output as AVCaptureMovieFileOutput;

                Recording = true;
                // Ticks once per second and reads the output's recorded duration, truncated to
                // whole seconds, so 3.9 s is shown as 3.
                _recordingTimer = NSTimer.CreateRepeatingScheduledTimer(1, (timer) =>
                {
                    ElapsedRecordingTimeInSeconds = (int)output.RecordedDuration.Seconds;
                });
            }, false);
        }

        public string StopRecording()
        {
            // The event is reset before stopping so the wait below only ends on
            // FinishedRecording's signal or the one second timeout.
            _recordingToggledEventSlim.Reset();

            Recording = false;

            var output = _output as AVCaptureMovieFileOutput;
            // The path is read before stopping because FinishedRecording disposes the outputs.
            string path = output.OutputFileURL.Path;
            output.StopRecording();

            _recordingToggledEventSlim.Wait(TimeSpan.FromSeconds(1));
            return path;
        }

        public async Task<string> TakePhoto()
        {
            // Returns null outside photo mode, where the output is a movie file output.
            var output = _output as AVCaptureVideoDataOutput;

            if (output == null)
                return null;

            var captureCallback = output.SampleBufferDelegate as CameraVideoDataBufferDelegate;
            var image = await captureCallback.TakePhoto();

            if (image == null)
                return null;

            // GetTempFileName creates the file, and the JPEG bytes are then written into it.
            string fileName = Path.GetTempFileName();

            NSData imageData;
                
            imageData = new NSBitmapImageRep(image).RepresentationUsingTypeProperties(NSBitmapImageFileType.Jpeg);
        
            imageData.Save(fileName, false);

            return fileName;
        }

        public bool ReloadSession(CaptureStateEnum pCaptureState)
        {
            // Dispose nulls the session, so a reload after teardown starts from a new
            // AVCaptureSession.
            if (_captureSession == null)
                _captureSession = new AVCaptureSession();

            _captureSession.BeginConfiguration();

            if (!IsCameraDeviceAvailable())
                return false;

            var videoDevices = AVCaptureDevice.DevicesWithMediaType(AVMediaType.Video);

            //Only support one video device
            NSError err;
            // Only the first video device in the list is used.
            var input = new AVCaptureDeviceInput(videoDevices[0], out err);

            if (err != null)
            {
                PDFUtil.Report.Err(err.DebugDescription);
                return false;
            }

            LoadSessionPreset(pCaptureState);

            if (pCaptureState == CaptureStateEnum.Photo)
            {
                var output = new AVCaptureVideoDataOutput();
                _videoBufferOutputDelegate = new CameraVideoDataBufferDelegate();
                // Sample buffers go to the frame delegate on its own dispatch queue, and TakePhoto
                // later asks that delegate for an image.
                output.SetSampleBufferDelegate(_videoBufferOutputDelegate, new DispatchQueue(("videoOutputQueue")));

                // discard late frames
                output.AlwaysDiscardsLateVideoFrames = true;
                _output = output;
            }
            else if (pCaptureState == CaptureStateEnum.Video)
            {
                _output = new AVCaptureMovieFileOutput();

                if (IsAudioDeviceAvailable())
                {
                    var audioDevice = AVCaptureDevice.DefaultDeviceWithMediaType(AVMediaType.Audio);

                    _computerMic = new AVCaptureDeviceInput(audioDevice, out err);
                    if (err != null)
                    {
                        PDFUtil.Report.Err(err.DebugDescription);
                        return false;
                    }

                    // The microphone is added only when an audio device exists, so a video session
                    // without one has no audio connection.
                    _captureSession.AddInput(_computerMic);
                }
            }

            _captureSession.AddInput(input);
            _captureSession.AddOutput(_output);

            if (pCaptureState == CaptureStateEnum.Video)
            {
                // The audio connection exists only after the movie output has been added.
                // Reassigning Muted applies the stored mute state to the new connection and raises
                // MutedChanged.
                _audioConnection = _output.ConnectionFromMediaType(AVMediaType.Audio);
                Muted = _muted;
                StartAudioLevelMonitoring();
            }

            _captureSession.CommitConfiguration();

            // Preference changes to resolution or rotation re-apply the preset while the session
            // lives; Dispose removes this handler.
            _cameraPreferences.PropertyChanged += HandleCameraPreferencesChanged;
            return true;
        }

        void HandleCameraPreferencesChanged(object sender, PropertyChangedEventArgs e)
        {
            // The current mode is inferred from the output type, because the capture state is not
            // stored.
            CaptureStateEnum currentCaptureState = _output is AVCaptureMovieFileOutput ? CaptureStateEnum.Video : CaptureStateEnum.Photo;
            switch (e.PropertyName)
            {
            case "PhotoResolution":
            case "VideoResolution":
            case "PortraitCameraRotation":
                LoadSessionPreset(currentCaptureState);
                break;
            default:
                break;
            }
        }

        private void LoadSessionPreset(CaptureStateEnum captureState)
        {
            if (_captureSession == null)
                return;

            int resolutionPreference = 0;
            if (captureState == CaptureStateEnum.Photo)
            {
                resolutionPreference = _cameraPreferences.PhotoResolution;
            }
            else if (captureState == CaptureStateEnum.Video)
            {
                resolutionPreference = _cameraPreferences.VideoResolution;
            }

            // PresetLow is kept when the preference matches none of the cases. For example, a
            // VideoResolution equal to (int)cameraResolutionEnum.High selects PresetHigh.
            NSString value = AVCaptureSession.PresetLow;
            switch (resolutionPreference)
            {
                case (int)cameraResolutionEnum.Med:
                    value = AVCaptureSession.PresetMedium;
                    break;
                case (int)cameraResolutionEnum.High:
                    value = AVCaptureSession.PresetHigh;
                    break;
                case (int)cameraResolutionEnum.Photo:
                    value = AVCaptureSession.PresetPhoto;
                    break;
                default:
                    break;
            }

            // An unsupported preset is only logged and is not applied.
            if (!_captureSession.CanSetSessionPreset(value))
            {
                PDFUtil.Report.Err(String.Format("Error setting preset for capture session : {0}", value));
                return;
            }

            _captureSession.BeginConfiguration();
            _captureSession.SessionPreset = value;
            _captureSession.CommitConfiguration();
        }

        public void StartSession()
        {
            // Does nothing when no camera is present or the session has been disposed.
            if(IsCameraDeviceAvailable())
            {
                if (_captureSession != null)
                    _captureSession.StartRunning();
            }
        }

        #region IAVCaptureFileOutputRecordingDelegate

        [Export("captureOutput:didStartRecordingToOutputFileAtURL:fromConnections:")]
        public void DidStartRecording(AVCaptureFileOutput captureOutput, NSUrl outputFileUrl, NSObject[] connections)
        {
            try
            {
                //Do nothing
            }
            finally
            {
                // Signalled in finally so StartRecording's wait ends as soon as AVFoundation
                // reports the start.
                _recordingToggledEventSlim.Set();
            }
        }

        public void FinishedRecording(AVCaptureFileOutput captureOutput, NSUrl outputFileUrl, NSObject[] connections, NSError error)
        {
            try
            {
                if (error != null)
                {
                    string s = string.Format("Finished recording with error {0}", error);
                    PDFUtil.Report.Err(s);
                }
            }
            finally
            {
                // Wakes StopRecording and then disposes the whole session, so a new recording
                // needs ReloadSession first.
                _recordingToggledEventSlim.Set();
                Dispose();
            }
        }

        #endregion IAVCaptureFileOutputRecordingDelegate

        public void Dispose()
        {
            // Timers are stopped first so their callbacks do not read outputs that are about to be
            // disposed.
            InvalidateTimers();

            if (_captureSession != null)
            {
                if (_captureSession != null)
                        _captureSession.StopRunning();

                foreach (var input in _captureSession.Inputs)
                    input.Dispose();

                foreach (var output in _captureSession.Outputs)
                    output.Dispose();

                if (_videoBufferOutputDelegate != null)
                    _videoBufferOutputDelegate.Dispose();

                if (_captureSession != null)
                        _captureSession.Dispose();

                // Nulling the field signals ReloadSession to create a new session next time.
                _captureSession = null;
                _cameraPreferences.PropertyChanged -= HandleCameraPreferencesChanged;
            }
        }

        void InvalidateTimers()
        {
            if (_recordingTimer != null)
                _recordingTimer.Invalidate();

            if (_recordingTimer != null)
                _recordingTimer.Dispose();

            if (_soundTimer != null)
                _soundTimer.Invalidate();

            if (_soundTimer != null)
                _soundTimer.Dispose();
        }

        void StartAudioLevelMonitoring()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                // Runs on the main run loop every 0.1 seconds, giving about ten level reports per
                // second per channel.
                _soundTimer = NSTimer.CreateRepeatingScheduledTimer(0.1, (timer) =>
                {
                    ReportAudioLevels();
                });
            }, false);
        }

        public bool CanCaptureFromCamera()
        {
            return IsCameraDeviceAvailable();
        }

        /// <summary>
        /// Static, so availability can be checked without a session instance.
        /// </summary>
        public static bool IsCameraDeviceAvailable()
        {
            var videoDevices = AVCaptureDevice.DevicesWithMediaType(AVMediaType.Video);
            return videoDevices.Length > 0;
        }

        public static bool IsAudioDeviceAvailable()
        {
            var audioDevices = AVCaptureDevice.DevicesWithMediaType(AVMediaType.Audio);
            return audioDevices.Length > 0;
        }

        #endregion Methods
    }
}
