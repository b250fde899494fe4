using System;
using Mirilix.PDF;

namespace Mirilix.Core.Application.Thumbnails
{
    /// <summary>
    /// One page thumbnail of the thumbnail dock; the platform factory creates it.
    /// </summary>
    public interface IThumbnailModel
    {
        Page Page { get; }

        int PageIndex { get; }

        /// <summary>
        /// The thumbnail's size in points: the page fitted into the view's box.
        /// </summary>
        float Width { get; }

        float Height { get; }

        string PageLabel { get; }

        void SetPageLabel(string pLabel);

        bool IsSelected { get; set; }

        /// <summary>
        /// Set while the thumbnail's image is being built.
        /// </summary>
        bool IsLoading { get; set; }

        /// <summary>
        /// Turns the page by an angle in radians, rounded to quarter turns.
        /// </summary>
        void RotatePageBy(float pRadians);

        /// <summary>
        /// Builds the page's low resolution image at the thumbnail's scale; false while it cannot
        /// be built yet.
        /// </summary>
        bool BuildCachedImage(int pDeviceScale, Action pCompleted = null);
    }
}
