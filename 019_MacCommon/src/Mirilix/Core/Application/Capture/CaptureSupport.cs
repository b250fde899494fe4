using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.Annotations;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Resources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Attaches photos, videos and other media files to a markup, each as one undoable change of
    /// the markup's document.
    /// </summary>
    public static class CaptureSupport
    {
        /// <summary>
        /// Attaches a photo or video the camera wrote to pFilePath, named after the file with
        /// pExtension (".jpg", ".mp4"); with pDeleteFile the camera's file is removed afterwards.
        /// </summary>
        public static void AttachMediaFromCameraToMarkup(AnnotationMarkup pMarkup, string pFilePath, string pExtension, IBatchAnnotationManager pBatchAnnotationManager, bool pDeleteFile)
        {
            if (pMarkup == null || string.IsNullOrEmpty(pFilePath) || !File.Exists(pFilePath))
                return;
            string name = Path.GetFileNameWithoutExtension(pFilePath) + pExtension;
            Document doc = pMarkup.Document;
            pBatchAnnotationManager.Begin(doc, Resources.StrCapture);
            try
            {
                pMarkup.Attachments.Add(new FileAttachment(name, File.ReadAllBytes(pFilePath)));
            }
            finally
            {
                pBatchAnnotationManager.End(doc);
            }
            if (pDeleteFile)
            {
                try { File.Delete(pFilePath); }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }

        /// <summary>
        /// Attaches the files, in order, on a worker task: pProgress gets the fraction done after
        /// each file and pFinished runs at the end, also when pCancelToken stops the work early
        /// (the files attached until then stay); both are posted to the main thread, as they drive
        /// the progress dialog the caller runs modal once this returns. The files are attached as
        /// they are; pImageResolution is the capture resolution preference the caller read.
        /// </summary>
        public static Task AttachMediaFromFilesToMarkup(AnnotationMarkup pMarkup, List<string> pFilePaths, Mirilix.PDF.APreferences.CameraToolResolutionEnu pImageResolution, IBatchAnnotationManager pBatchAnnotationManager,
                                                        CancellationToken pCancelToken, Action<float> pProgress, Action pFinished)
        {
            return Task.Run(() =>
            {
                Document doc = pMarkup.Document;
                pBatchAnnotationManager.Begin(doc, Resources.StrCapture);
                try
                {
                    for (int i = 0; i < pFilePaths.Count && !pCancelToken.IsCancellationRequested; i++)
                    {
                        string path = pFilePaths[i];
                        if (File.Exists(path))
                            pMarkup.Attachments.Add(new FileAttachment(Path.GetFileName(path), File.ReadAllBytes(path)));
                        float done = (float)(i + 1) / pFilePaths.Count;
                        MainThreadInvoker.ExecuteOnMainThread(() => pProgress?.Invoke(done));
                    }
                }
                finally
                {
                    pBatchAnnotationManager.End(doc);
                    MainThreadInvoker.ExecuteOnMainThread(() => pFinished?.Invoke());
                }
            });
        }
    }
}
