using System;
using System.Threading.Tasks;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The platform's camera and microphone: a live session loaded for photos or videos, which
    /// takes a photo or records a video and hands back the file it wrote.
    /// </summary>
    public interface ICaptureSession : IDisposable
    {
        event ReportAudioLevels AudioLevelsChanged;
        event ReportRecordingTime RecordingTimeChanged;
        event EventHandler MutedChanged;

        bool Recording { get; }
        bool Muted { get; set; }

        void StartSession();
        /// <summary>
        /// Reloads the session's outputs for pCaptureState (Photo or Video); false when it could
        /// not.
        /// </summary>
        bool ReloadSession(CaptureStateEnum pCaptureState);
        void StartRecording();
        /// <summary>
        /// Stops recording and returns the path of the video file.
        /// </summary>
        string StopRecording();
        /// <summary>
        /// Returns the path of the photo file, or null when none was taken.
        /// </summary>
        Task<string> TakePhoto();
        bool CanCaptureFromCamera();
    }
}
