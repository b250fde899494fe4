using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Util;
using Mirilix.PDF;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Exports pages as images in the format the chosen file's extension names. Exporting is for
    /// registered users: when the registration check declines, nothing is written.
    /// </summary>
    public class FileExporterHandler
    {
        private static readonly Dictionary<string, ImageType> s_oExtensions = new Dictionary<string, ImageType>(StringComparer.OrdinalIgnoreCase)
        {
            { ".png", ImageType.Png },
            { ".jpg", ImageType.Jpg },
            { ".jpeg", ImageType.Jpg },
            { ".gif", ImageType.Gif },
            { ".tif", ImageType.Tif },
            { ".tiff", ImageType.Tif },
            { ".bmp", ImageType.Bmp },
        };

        private readonly APDFToImage m_oRenderer;
        private readonly Func<bool> m_oShowRegistration;
        private readonly HandlerString m_oErrorHandler;

        public FileExporterHandler(APDFToImage pRenderer, Func<bool> pShowRegistration, HandlerString pErrorHandler)
        {
            m_oRenderer = pRenderer;
            m_oShowRegistration = pShowRegistration;
            m_oErrorHandler = pErrorHandler;
        }

        /// <summary>
        /// The extensions a file may be saved with.
        /// </summary>
        public List<string> SupportedExtensions
        {
            get { return new List<string>(s_oExtensions.Keys); }
        }

        /// <summary>
        /// The format a file name's extension names; Unknown for any other.
        /// </summary>
        public static ImageType GetImageType(string pFileName)
        {
            ImageType type;
            return s_oExtensions.TryGetValue(Path.GetExtension(pFileName ?? string.Empty), out type) ? type : ImageType.Unknown;
        }

        /// <summary>
        /// Writes the pages in the background; the progress view model follows the pages and is
        /// told on the main thread when the export has finished, and its cancel stops it. The task
        /// gives whether every page was written. An error, or pages of which no file was written
        /// (the file's name), is handed to the error handler.
        /// </summary>
        public Task<bool> Export(Document pDocument, string pFileName, List<int> pPageIndices, bool pOpenOutputFiles, ProgressDialogViewModel pProgress)
        {
            if (m_oShowRegistration != null && !m_oShowRegistration())
            {
                return Task.FromResult(false);
            }

            ImageType type = GetImageType(pFileName);
            if (type == ImageType.Unknown)
            {
                m_oErrorHandler?.Invoke(Path.GetFileName(pFileName ?? string.Empty));
                return Task.FromResult(false);
            }

            int count = pPageIndices == null ? 0 : pPageIndices.Count;
            return Task.Run(() =>
            {
                try
                {
                    var files = m_oRenderer.Convert(pDocument, pFileName, pPageIndices, type, pOpenOutputFiles,
                        () => pProgress != null && pProgress.UserCancelled,
                        i => { if (pProgress != null && count > 0) pProgress.Increment = (i + 1) / (float)count; });
                    if (files != null && files.Count == 0 && count > 0)
                    {
                        m_oErrorHandler?.Invoke(Path.GetFileName(pFileName));
                        return false;
                    }
                    return files != null;
                }
                catch (Exception ex)
                {
                    m_oErrorHandler?.Invoke(ex.Message);
                    return false;
                }
                finally
                {
                    if (pProgress != null)
                    {
                        // Told on the main thread, after this run: there the progress dialog is open by
                        // then if the caller found the export still running.
                        MainThreadInvoker.ExecuteOnMainThread(() => pProgress.Finished = true);
                    }
                }
            });
        }
    }
}
