namespace Mirilix.Core.Application
{
    /// <summary>
    /// What the capture popover is doing: taking a photo or a video, reviewing what was taken,
    /// viewing a markup's captures, or offering the choice first (PreviewPickerMenu). The callers
    /// name some states twice (Photo and CaptureStatePhoto, PHOTO); each such set is one value.
    /// Image is the camera-image markup's photo mode.
    /// </summary>
    public enum CaptureStateEnum
    {
        Undefined,
        Photo,
        CaptureStatePhoto = Photo,
        PHOTO = Photo,
        Video,
        CaptureStateVideo = Video,
        VIDEO = Video,
        CaptureStateReviewingPhoto,
        PHOTO_REVIEW = CaptureStateReviewingPhoto,
        CaptureStateReviewingVideo,
        VIDEO_REVIEW = CaptureStateReviewingVideo,
        VIEW,
        PreviewPickerMenu,
        Image
    }
}
