namespace Mirilix.Core.Application
{
    /// <summary>
    /// Callbacks of a capture session and its manager.
    /// </summary>
    public static class CaptureDelegates
    {
        /// <summary>
        /// A photo or video was taken and saved at pFilePath.
        /// </summary>
        public delegate void CameraMediaCaptured(string pFilePath);
    }

    /// <summary>
    /// The microphone level while recording, from 0 to about 100.
    /// </summary>
    public delegate void ReportAudioLevels(float pAudioLevel);

    /// <summary>
    /// Seconds recorded so far.
    /// </summary>
    public delegate void ReportRecordingTime(int pElapsedSeconds);
}
