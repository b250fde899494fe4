using System;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// One capture session's view models and its viewer on screen.
    /// </summary>
    public interface ICaptureManager
    {
        event CaptureDelegates.CameraMediaCaptured OnImageCaptured;
        event CaptureDelegates.CameraMediaCaptured OnVideoCaptured;

        CaptureViewModel CaptureViewModel { get; }
        /// <summary>
        /// Null when the capture is not for a markup.
        /// </summary>
        CaptureViewerViewModel CaptureViewerViewModel { get; }

        Action OnCaptureSuccess { get; set; }
        Action OnViewerClosedByUser { get; set; }

        void ShowViewer();
        void CloseViewer();
    }
}
