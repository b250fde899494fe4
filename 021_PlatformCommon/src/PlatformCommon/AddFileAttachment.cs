/*
 * Drops a file attachment annotation where the user taps or left-clicks. The caller first sets
 * Filename. The next touch or click passes that field by reference to PlaceFileAttachment, which
 * snaps the point into PDF space, creates the annotation inside a batch, copies settings from a
 * temporary file attachment if one exists, picks an icon from the extension and attaches the file.
 * The batch is ended on success and cancelled otherwise, and in every case the filename is cleared
 * and the default interaction restored. The constructor empties a shared temp folder, and a
 * platform policy created on first use follows Init and Reset.
 */
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Util;
using Mirilix.PDF.Security;
using System;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.PDFGraphics.Rendering;
using System.IO;

namespace PlatformCommon
{
    public class AddFileAttachment : AInteractionBase, IAddAnnotation
    {
        /// <summary>
        /// Path of the file to attach; null means nothing is pending, and a tap then does nothing.
        /// </summary>
        protected string m_sFileName;
        private IAddFileAttachmentPolicy m_oPolicy;
        /// <summary>
        /// Shared temp folder under the system temp path; every new instance deletes the files in
        /// it.
        /// </summary>
        protected static string TMP_DIRECTORY = Path.Combine(System.IO.Path.GetTempPath(), @"Example Software/Revu/TmpFileAttachments/");

        public AddFileAttachment(string pKey) : base(pKey)
        {
            m_sFileName = null;
            m_oPolicy = null;

            if (!Directory.Exists(TMP_DIRECTORY))
            {
                Directory.CreateDirectory(TMP_DIRECTORY);
            }

            //clean up any temp files we have
            string[] sFiles = Directory.GetFiles(TMP_DIRECTORY);
            // Only files directly inside the folder are removed; subfolders are left in place.
            foreach (string sFile in sFiles)
            {
                File.Delete(sFile);
            }
        }

        /// <summary>
        /// Created through the input manager on first access and then cached. If the factory
        /// returns null, nothing is cached and the next access asks again, which is why Init and
        /// Reset check for null.
        /// </summary>
        protected virtual IAddFileAttachmentPolicy PlatformPolicy
        {
            get
            {
                if (m_oPolicy == null)
                {
                    m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateAddFileAttachmentPolicy(this);
                }
                return m_oPolicy;
            }
        }

        public override ICursor Cursor => GetCursor(CursorEnum.Crosshair);

        public String Filename { get => m_sFileName; set => m_sFileName = value; }

        private static Dictionary<String, int> so;

        /// <summary>
        /// Requires security flags that permit commenting; null flags give false.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags?.CanComment == true;
        }

        public override void Init()
        {
            base.Init();
            if (PlatformPolicy != null)
            {
                PlatformPolicy.Init();
            }
        }

        public override void Reset()
        {
            base.Reset();
            if (PlatformPolicy != null)
            {
                PlatformPolicy.Reset();
            }
        }

        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }

        public override bool IsMarkup => true;

        /// <summary>
        /// Returns at once when no file is pending or the canvas has no document context. Past
        /// those checks, pFileName is cleared and the default interaction is restored even if
        /// placement fails or throws.
        /// </summary>
        public static void PlaceFileAttachment(AInteractionBase pInteraction, BBPointF pTouchPoint, Annotation pAnnotation, ref string pFileName) {
            if (pFileName == null) {
                return;
            }

            IDocumentCanvas documentCanvas = pInteraction.DocumentCanvas;
            var context = documentCanvas.DocumentContext;
            if (context == null) {
                return;
            }

            try {
                // The touch point is converted from screen to PDF space and then snapped, so the
                // annotation sits on the snapped PDF point.
                BBPointF annotationPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(documentCanvas, documentCanvas.ScreenToPDF(pTouchPoint));

                AnnotationFileAttachment attachment = null;

                bool bPlaced = false;
                try {
                    // Creation, icon and attachment are grouped into one batch, so they are either
                    // committed together under a name built from the attachment's display text or
                    // cancelled as a whole.
                    Redline.Core.BatchAnnotationManager.Begin(context.Document, string.Empty);

                    attachment = context.ActivePage.Annotations.Add(AnnotationTypeEnu.AnnotationFileAttachment) as AnnotationFileAttachment;

                    // A temporary file attachment, as built by BuildTempAnnotation, carries the
                    // chosen settings. Its data is copied before the icon is set, so the icon
                    // picked from the extension is applied after the copy.
                    if (Core.TempAnnotation is AnnotationFileAttachment) {
                        attachment.SetData(Core.TempAnnotation.GetData(false), false, update: false);
                    }

                    SetAnnotationIcon(attachment, ref pFileName);

                    // The result of AttachFile decides both whether the annotation is kept and
                    // whether the batch is ended or cancelled.
                    bPlaced = attachment.AttachFile(pFileName);

                    if (bPlaced) {
                        attachment.PointF = annotationPoint;
                        attachment.Rebuild();
                    } else {
                        // CancelAdd discards the half-built annotation when the file could not be
                        // attached.
                        attachment.CancelAdd();
                    }
                } finally {
                    // Because this runs in finally, an exception thrown before bPlaced becomes
                    // true still cancels the batch.
                    if (bPlaced) {
                        Redline.Core.BatchAnnotationManager.End(context.Document, "Add " + attachment.DisplayText);
                    } else {
                        Redline.Core.BatchAnnotationManager.Cancel(context.Document);
                    }
                }

                if (bPlaced) {
                    context.ActiveAnnotation = attachment;
                }
            } catch (Exception e) {
                // The exception is reported by its stack trace and not rethrown, so callers see no
                // failure.
                string sStackTrace = e.StackTrace;
                PDFUtil.Report.Err(sStackTrace);
            } finally {
                // Clearing through the ref parameter also clears the caller's field, so a second
                // tap does nothing until Filename is set again.
                pFileName = null;
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
            }
        }

        /// <summary>
        /// Picks the icon from the text after the last period, ignoring case. Listed media and
        /// image extensions give Image, any other extension gives Graph, and a name without a
        /// period leaves the icon as it was; for example "Plan.PDF" yields ".pdf" and gets Graph.
        /// pFileName must be non-null whenever pAnnotation is non-null.
        /// </summary>
        public static void SetAnnotationIcon(AnnotationFileAttachment pAnnotation, ref string pFileName) {
            if (pAnnotation != null) {
                int lastPeriod = pFileName.LastIndexOf(".");

                if (lastPeriod >= 0) {
                    string type = pFileName.Substring(lastPeriod, pFileName.Length - lastPeriod);

                    switch (type.ToLower()) {
                        case ".mp4":
                        case ".mov":
                        case ".wav":
                        case ".png":
                        case ".jpg":
                        case ".gif":
                        case ".tif":
                        case ".tiff":
                        case ".jpeg":
                        case ".bmp":
                            pAnnotation.Icon = AnnotationFileAttachment.FileAttachmentIconEnum.Image;
                            break;
                        default:
                            pAnnotation.Icon = AnnotationFileAttachment.FileAttachmentIconEnum.Graph;
                            break;
                    }
                }
            }
        }

        public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
            // Touch and left click go through the same placement code, and the field is passed by
            // reference so that it is cleared afterwards.
            PlaceFileAttachment(this, e.Location, pAnnotation, ref m_sFileName);
        }

        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            PlaceFileAttachment(this, e.Location, pAnnotation, ref m_sFileName);
        }

        /// <summary>
        /// Creates the temporary file attachment on the temp page once, with an Image icon and the
        /// file name hidden. An existing one is kept, so settings made on it survive until
        /// PlaceFileAttachment copies them.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (!(Core.TempAnnotation is AnnotationFileAttachment))
            {
                Core.TempAnnotation = Core.TempPage.Annotations.Add(AnnotationTypeEnu.AnnotationFileAttachment);
                AnnotationFileAttachment fileAttachment = Core.TempAnnotation as AnnotationFileAttachment;
                fileAttachment.Icon = AnnotationFileAttachment.FileAttachmentIconEnum.Image;
                fileAttachment.ShowFileName = false;

                fileAttachment.Rebuild();
            }
        }
    }
}
