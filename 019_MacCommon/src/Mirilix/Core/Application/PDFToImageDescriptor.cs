using System;
using Mirilix.PDF;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// How pages are turned into images: the resolution in pixels per inch. A page of 72 points
    /// per inch becomes Resolution / 72 pixels per point.
    /// </summary>
    public class PDFToImageDescriptor
    {
        /// <summary>
        /// One pixel per point, the page at its own size, when no resolution is set.
        /// </summary>
        public const float DEFAULT_RESOLUTION = 72f;

        public PDFToImageDescriptor(float pResolution)
        {
            Resolution = pResolution > 0 ? pResolution : DEFAULT_RESOLUTION;
        }

        public float Resolution { get; private set; }

        /// <summary>
        /// The resolution the preferences give for exported images.
        /// </summary>
        public static PDFToImageDescriptor CreateFromPreferences()
        {
            return new PDFToImageDescriptor(APreferences.Keg.ExportImageResolution);
        }
    }
}
