using System;
using System.Diagnostics;
using AppKit;
using CoreGraphics;
using CoreText;
using Foundation;

namespace ElriLio.UIControls
{
    /// <summary>
    /// Loads fonts for font sets. Other classes are expected to use this.
    /// </summary>
    public static class Fonts
    {
        /// <summary>
        /// Loads a font from an embedded resource.
        /// </summary>
        /// <param name="pFontName">Name of embedded resource containing font file.</param>
        /// <param name="pFontSize">Font size.</param>
        internal static NSFont LoadFontFromEmbeddedResource(string pFontName, float pFontSize)
        {
            // The resource must be stored as a byte array; any other type, or a missing name,
            // falls through and returns null.
            var resourceData = Resources.ResourceManager.GetObject(pFontName) as Byte[];

            if (resourceData != null)
            {
                var fontData = NSData.FromArray(resourceData);

                // The CGFont is only needed long enough to register it and read its PostScript
                // name, so it is disposed on leaving this block.
                using (var cgFontFromData = CGFont.CreateFromProvider(new CGDataProvider(fontData)))
                {
                    NSError registerError;
                    // The return value of this seems to be false even when it seems to work. Looking at an NSError shows nothing 
                    // of value. Shorter test programs show this works.
                    CTFontManager.RegisterGraphicsFont(cgFontFromData, out registerError);
                    // Registration failure is only logged, never thrown; lookup by PostScript name
                    // below still runs and may itself yield null.
                    Debug.WriteLineIf(registerError != null, "Error loading font from embedded resource: " + registerError);

                    return NSFont.FromFontName(cgFontFromData.PostScriptName, pFontSize);
                }
            }

            // Callers receive null when the resource is absent, so the branded font fields below
            // can be null.
            return null;
        }


        /// <summary>
        /// The default system font that should be used on all controls.
        /// </summary>
        public static NSFont DefaultSystemFont = NSFont.SystemFontOfSize(NSFont.SystemFontSize);

        /// <summary>
        /// The default system bold font that should be used on all controls.
        /// </summary>
        public static NSFont DefaultBoldSystemFont = NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize);

        /// <summary>
        /// The default branded font that should be used on all controls.
        /// </summary>
        public static NSFont DefaultBBFont = LoadFontFromEmbeddedResource("Roboto-Light", 12);

        /// <summary>
        /// The default branded bold font that should be used on all controls.
        /// </summary>
        public static NSFont DefaultBoldBBFont = LoadFontFromEmbeddedResource("Roboto-Black", 12);

        /// <summary>
        /// The branded font at the given size; the system font of that size when the branded font
        /// cannot be loaded.
        /// </summary>
        public static NSFont BBFontOfSize(nfloat pFontSize)
        {
            return LoadFontFromEmbeddedResource("Roboto-Light", (float)pFontSize) ?? NSFont.SystemFontOfSize(pFontSize);
        }

        /// <summary>
        /// The branded bold font at the given size; the bold system font of that size when the
        /// branded font cannot be loaded.
        /// </summary>
        public static NSFont BBBoldFontOfSize(nfloat pFontSize)
        {
            return LoadFontFromEmbeddedResource("Roboto-Black", (float)pFontSize) ?? NSFont.BoldSystemFontOfSize(pFontSize);
        }
    }
}
