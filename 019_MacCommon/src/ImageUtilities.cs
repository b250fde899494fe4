/*
 * Loads images from the application's main bundle and derives other images from them: wrapped,
 * greyed, file-type icons and aspect-fit resized copies. GetImage is the shared loader. Its
 * failures come back as null, so every caller that builds on it must handle a missing image. It
 * also provides the list of supported file extensions and a helper that centres a size within a
 * rectangle.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ImageIO;
using Mac;
using System.Collections.Generic;
using System.IO;
using Mirilix.Apple.PDF;
using ElriLio.PDF.Adapter;
using Mirilix.Core.Graphics;
using Mirilix.MacCommon.Properties;
using Xamarin;
using Mirilix.PDF.Util;

namespace Mac.Common
{
    public static class ImageUtilities
    {
        /// <summary>
        /// The list is filled once, in the static constructor, and each entry includes the leading
        /// dot.
        /// </summary>
        public static readonly List<String> SUPPORTED_EXTENSIONS;

        static ImageUtilities()
        {
            var nList = new List<String>();
            nList.Add(".jpg");
            nList.Add(".png");
            nList.Add(".gif");
            nList.Add(".bmp");
            nList.Add(".tif");
            nList.Add(".tiff");
            nList.Add(".jpeg");

            SUPPORTED_EXTENSIONS = nList;
        }

        public static NSImage GetImage(this String pPath)
        {
            if(String.IsNullOrEmpty(pPath))
                return null;
			
            NSImage nImage = null;

            try
            {
                // Only the first two dot-separated parts are used as resource name and type;
                // "a.b.png" looks up name "a" with type "b". A path with no dot throws here and
                // ends in the catch, which returns null.
                string [] nStringParts = pPath.Split(new char[] { '.' });
                String nArtPath = NSBundle.MainBundle.PathForResource(nStringParts[0], nStringParts[1]);

				 // A missing file is only reported silently; execution continues, and a null
				 // resource path then leaves the image null.
				 if(!File.Exists(nArtPath))
				 {
				 	var errorString = "Path does not exist for image: " + pPath;
					
					PDFUtil.Report.MsgSilent(errorString);
				 }
				
				
				if(!String.IsNullOrEmpty(nArtPath))
				{
					// The image is first looked up by resource name. When that fails, the file's
					// first image is decoded through ImageIO, and an empty CGSize lets NSImage
					// take the CGImage's own size.
					nImage = NSBundle.MainBundle.ImageForResource(nStringParts[0]);
					
					if (nImage == null) {
                        using (CGDataProvider nDataProvider = CGDataProvider.FromFile(nArtPath))
                        {
                            using (CGImage nCGImage = CGImageSource.FromDataProvider(nDataProvider).CreateImage(0, null))
                            {
                                nImage = new NSImage(nCGImage, CGSize.Empty);
                            }
                        }
                    }
				}
            }
            catch(Exception oException)
            {
                Dictionary<string, string> oParams = new Dictionary<String,String>();
                oParams.Add("Path", pPath);
                // Exceptions are sent to Insights with the requested path as a warning and then
                // swallowed, so the caller receives null.
                Xamarin.Insights.Report(oException, oParams, Insights.Severity.Warning);
                Console.WriteLine(oException);
                return null;
            }

            return nImage;
        }

        public static IBBImage GetBBImage(String pPath)
        {
            // The image is wrapped even when loading failed, so the wrapper may hold null.
            return new BBImageMac(GetImage(pPath));
        }

        public static float ToolStripImageSize
        {
            get { return 20f; }
        }

        public static BBRectangleF GetCenterRectangle(BBRectangleF pDirtyRect, BBSizeF pSize)
        {
            // The result is relative to the rectangle's own origin, because pDirtyRect's X and Y
            // are ignored; centring 20x20 in 100x40 gives (40, 10, 20, 20).
            return new BBRectangleF(
                pDirtyRect.Width / 2 - pSize.Width / 2,
                pDirtyRect.Height / 2 - pSize.Height / 2,
                pSize.Width,
                pSize.Height);
        }

        public static CGImage GetDisabledIcon(String pPath)
        {
            // Get the NSImage.
            NSImage nImage = GetImage(pPath);
            // A missing image yields null rather than a greyed icon.
            if (nImage == null)
                return null;

            // Get the CGImage
            return PlatformCommon.PlatformCommonUtilities.GetDisabledImage(nImage.CGImage);
        }

        public static NSImage GetSystemFileIcon(String pPath)
        {
            // Need the actual file extension (includes the leading ".").
            String nExtension = Path.GetExtension(pPath);

            // PDFs are all shown the same, but others are seen in their apps.
            return nExtension.ToLower() == ".pdf" ? 
                ImageUtilities.GetImage(ResourcesMac.FileAccessRecentsIcon) : 
                NSWorkspace.SharedWorkspace.IconForFileType(nExtension);
        }
		
		/// <summary>
		/// Fits inside the target while keeping aspect, e.g. 200x100 into 50x50 gives 50x25; only
		/// the target rect's size counts, the image is drawn at the new image's origin.
		/// </summary>
		public static NSImage ScaleImageWithoutCropping(NSImage image, CGRect pRectToResizeTo)
		{
			CGSize sourceSize = image.Size;

			CGRect targetSize = pRectToResizeTo;

			CGRect finalSize = targetSize;

			nfloat width = sourceSize.Width;
			nfloat height = sourceSize.Height;
			nfloat targetWidth = targetSize.Width;
			nfloat targetHeight = targetSize.Height;


			// Aspect ratio as width over height; the smaller fit ratio decides which side is kept.
			// For example, 100x200 into 50x50 gives widthRatio 0.5 and heightRatio 0.25, so the
			// width becomes 50 * 0.5 = 25.
			nfloat scaleFactor = width / height;
			
			nfloat widthRatio = targetWidth / width;
			nfloat heightRatio = targetHeight / height;

			if (widthRatio < heightRatio)
				finalSize.Height = targetWidth / scaleFactor;
			else
				finalSize.Width = targetHeight * scaleFactor;
			
			// We should have our number now

			var newSize = new NSImage (finalSize.Size);
			// LockFocus makes the new image the drawing target, so the source is rendered into it
			// at the fitted size.
			newSize.LockFocus ();
			image.Draw (new CGRect (CGPoint.Empty, finalSize.Size));
			newSize.UnlockFocus ();
			
			return newSize;
		}
    }
}
