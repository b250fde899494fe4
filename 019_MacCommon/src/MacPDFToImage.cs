using Mirilix.Apple.Resources;
using System.IO;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Mirilix.Core.Utilities;
using MacUIControl.Interop;
using Mirilix.Core.Application;

namespace Mac.Common
{
    /// <summary>
    /// Mac implementation of the page-to-image export. Frame appending and file writing are
    /// delegated to the image info object.
    /// </summary>
    public class MacPDFToImage : APDFToImage
    {
        #region Constructors
        public MacPDFToImage(PDFToImageDescriptor pDescriptor) : base (pDescriptor)
        {
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Appends an image to an existing TIFF image.
        /// </summary>
        /// <param name="pBaseImageInfo">Base image.</param>
        /// <param name="pImageStream">Image stream.</param>
        protected override void AppendTIFFImage (IBBImageInfo pBaseImageInfo, MemoryStream pImageStream)
        {
            pBaseImageInfo.AddFrame (pImageStream);
        }

        /// <summary>
        /// Creates the encoder parameters for differently formatted images. This differs by platform.
        /// </summary>
        /// <param name="pImageType">The type of image being converted.</param>
        protected override void CreateEncoderParameters (ImageType pImageType)
        {
            //Since this has to do with conversion type and not image type this would be 
            //a matter of context and will not be handled here.
        }

        /// <summary>
        /// Left empty; the TIFF frames are written through SaveImageToFile.
        /// </summary>
        protected override void SaveTIFFBaseImage (IBBImageInfo pBaseImageInfo, string pFilePath)
        {
        }

        protected override void CancelPDFToImage (List<string> pOutputFilePaths)
        {
            //intentionally left blank

        }

        protected override void OpenOutputImageFiles(List<string> pOutputFiles)
        {
            // With no output files there is nothing to open, and urlArray[0] below would throw.
            if (pOutputFiles.Count == 0)
            {
                return;
            }

            NSUrl[] urlArray = new NSUrl[pOutputFiles.Count];
            for (int i = 0; i < urlArray.Length; i++)
            {
                urlArray [i] = NSUrl.FromFilename (pOutputFiles[i]);
            }

            // The default app is looked up for the first file only, and every exported file is
            // opened in that same app.
            string defaultAppName = LaunchServices.GetDefaultApplicationName (urlArray [0].AbsoluteString);
            string bundle = NSBundle.FromPath (defaultAppName).BundleIdentifier;
            // NewInstance starts a separate instance of that app to open all of the files.
            NSWorkspace.SharedWorkspace.OpenUrls (urlArray, bundle, NSWorkspaceLaunchOptions.NewInstance, new NSAppleEventDescriptor (), null);
        }

        protected override void SaveImageToFile(IBBImageInfo pImageInfo, string pFilePath, ImageType pImageType)
        {
            pImageInfo.WriteToFile(pFilePath, pImageType);
        }
        #endregion
    }
}
