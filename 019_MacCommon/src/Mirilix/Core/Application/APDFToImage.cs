using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Turns pages of a document into image files. Each page is drawn at the descriptor's
    /// resolution; the platform reads the drawing as an image and writes it in the format asked
    /// for. TIFF puts every page into one file as its frames; any other format writes one file per
    /// page, named after the chosen file with the page number added when there are several. Only
    /// the files written are given back.
    /// </summary>
    public abstract class APDFToImage
    {
        protected APDFToImage(PDFToImageDescriptor pDescriptor)
        {
            Descriptor = pDescriptor;
        }

        public PDFToImageDescriptor Descriptor { get; private set; }

        /// <summary>
        /// Writes the pages (indices into the document's pages) as images of pImageType at
        /// pFilePath. pIsCancelled is asked before each page and pPageDone told after it; a
        /// cancelled conversion hands what it wrote to CancelPDFToImage and gives null. Otherwise
        /// the files written (none where the format could not be written) are given, after being
        /// opened when pOpenOutputFiles is set.
        /// </summary>
        public List<string> Convert(Document pDocument, string pFilePath, List<int> pPageIndices, ImageType pImageType, bool pOpenOutputFiles, Func<bool> pIsCancelled, Action<int> pPageDone)
        {
            List<string> outputFiles = new List<string>();
            if (pDocument == null || pPageIndices == null || pPageIndices.Count == 0)
            {
                return outputFiles;
            }

            CreateEncoderParameters(pImageType);
            IBBImageInfo tiffImage = null;
            for (int i = 0; i < pPageIndices.Count; i++)
            {
                if (pIsCancelled != null && pIsCancelled())
                {
                    CancelPDFToImage(outputFiles);
                    return null;
                }

                MemoryStream pageImage = RenderPage(pDocument.DocCatalog.Pages[pPageIndices[i]]);
                if (pImageType == ImageType.Tif)
                {
                    if (tiffImage == null)
                    {
                        tiffImage = UtilitiesFactory.Worker.GetImageInfo(pageImage);
                    }
                    else
                    {
                        AppendTIFFImage(tiffImage, pageImage);
                    }
                }
                else
                {
                    string filePath = pPageIndices.Count == 1 ? pFilePath : GetPageFilePath(pFilePath, pPageIndices[i]);
                    if (SaveImage(UtilitiesFactory.Worker.GetImageInfo(pageImage), filePath, pImageType))
                    {
                        outputFiles.Add(filePath);
                    }
                }

                if (pPageDone != null)
                {
                    pPageDone(i);
                }
            }

            if (tiffImage != null)
            {
                SaveTIFFBaseImage(tiffImage, pFilePath);
                if (SaveImage(tiffImage, pFilePath, pImageType))
                {
                    outputFiles.Add(pFilePath);
                }
            }

            if (pOpenOutputFiles)
            {
                OpenOutputImageFiles(outputFiles);
            }
            return outputFiles;
        }

        /// <summary>
        /// Saves the image through SaveImageToFile, which does not tell whether it wrote the file:
        /// true when the file is there and was written now (one it replaces had another time).
        /// </summary>
        private bool SaveImage(IBBImageInfo pImageInfo, string pFilePath, ImageType pImageType)
        {
            DateTime? before = File.Exists(pFilePath) ? File.GetLastWriteTimeUtc(pFilePath) : (DateTime?)null;
            SaveImageToFile(pImageInfo, pFilePath, pImageType);
            return File.Exists(pFilePath) && File.GetLastWriteTimeUtc(pFilePath) != before;
        }

        /// <summary>
        /// "plan.png" for the page at index 2 gives "plan_3.png", beside it.
        /// </summary>
        public static string GetPageFilePath(string pFilePath, int pPageIndex)
        {
            string folder = Path.GetDirectoryName(pFilePath) ?? string.Empty;
            return Path.Combine(folder, Path.GetFileNameWithoutExtension(pFilePath) + "_" + (pPageIndex + 1) + Path.GetExtension(pFilePath));
        }

        /// <summary>
        /// Draws the page, rotated as it is shown, on a surface of its size at the descriptor's
        /// resolution, and gives the surface as a PNG stream.
        /// </summary>
        protected virtual MemoryStream RenderPage(Page pPage)
        {
            float scale = Descriptor.Resolution / 72f;
            int width = Math.Max(1, (int)(pPage.Width * scale + 0.5f));
            int height = Math.Max(1, (int)(pPage.Height * scale + 0.5f));

            IPDFGraphicsFactory factory = PDFFactory.Worker.CreatePDFGraphicsFactory();
            MemoryStream stream = new MemoryStream();
            using (IRenderSurface surface = factory.CreateRenderSurface(width, height))
            {
                APDFGraphics graphics = factory.CreatePDFGraphics(surface, APDFGraphicsType.AntiAliased);
                pPage.Draw(graphics, BBRectangleF.Empty, -1, pPage.Rotate, scale, 1f, true, true);
                surface.Save(stream, PDFImageFormat.PNG);
            }
            stream.Position = 0;
            return stream;
        }

        protected abstract void AppendTIFFImage(IBBImageInfo pBaseImageInfo, MemoryStream pImageStream);

        protected abstract void CreateEncoderParameters(ImageType pImageType);

        protected abstract void SaveTIFFBaseImage(IBBImageInfo pBaseImageInfo, string pFilePath);

        protected abstract void CancelPDFToImage(List<string> pOutputFilePaths);

        protected abstract void OpenOutputImageFiles(List<string> pOutputFiles);

        protected abstract void SaveImageToFile(IBBImageInfo pImageInfo, string pFilePath, ImageType pImageType);
    }
}
