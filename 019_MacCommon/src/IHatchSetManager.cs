/*
 * Exposes two string-keyed dictionaries: hatch patterns, and a settable cache of IBBImage
 * previews.
 */
using System;
using System.Collections.Generic;

using AppKit;
using CoreGraphics;
using Foundation;

using Mirilix.Apple.PDF;
using Mirilix.PDF.Util;
using Mirilix.PDF.PDFGraphics.ColorSpace.Patterns.Hatch;

namespace Mac.Common
{
    public interface IHatchSetManager
    {
        Dictionary<String, HatchPattern> HatchPatterns { get; }
        Dictionary<String, IBBImage> PreviewCache { get; set; }
    }
}
