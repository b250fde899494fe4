/*
 * Captures a region of the active PDF page and puts it on the pasteboard, either as a bitmap or,
 * when the app supports it and the preference asks for it, as a bitmap plus a serialized copy item
 * holding a stamp annotation. TakeSnapShot clips the requested polygon to the crop box, or uses
 * the whole crop box, and stores it in m_oPDFFlashPoly. It then calls copyThreadFunc, which reads
 * that field and renders the page into a Core Graphics bitmap clipped to the polygon. The vector
 * path copies the active page into a temporary document, optionally flattens its filtered markups,
 * and turns it into a stamp, reporting progress through Documents_OnProgressLoad. The pasteboard
 * writes are marshalled onto the main thread or the worker invoker's thread.
 */
using System;
using System.Collections.Generic;
using PlatformCommon.Support.Undo;
using CoreGraphics;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Adapter;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using Mirilix.PDF.Util.Clipping;
using BBMath = Mirilix.Core.Graphics.BBMath;
using Mirilix.Types.Core;
using Mirilix.Core.Utilities;
using Mirilix.Framework;

namespace PlatformCommon.Input.Snapshot
{
    /// <summary>
    /// Takes a snapshot of the document.
    /// </summary>
    public class SnapShotTaker
    {
        #region Static Fields

        //Progress ID for the snapshot rendering, so we don't update other progress bars.
        private static readonly  Int32 PROGRESS_ID = UniqueID.Get();

        #endregion
        #region Delegates

        /// <summary>
        /// A pPageHandler for setting the image.
        /// </summary>
        /// <param name="pCPI">The copy item</param>
        private delegate void SetVectorDelegate(BBCopyItem pCPI, CGImage pImage);

        #endregion
        #region Private Fields

        /// <summary>
        /// The document to which to save the snapshot.
        /// </summary>
        private IDocumentContext m_oCachedDocumentContext;

        /// <summary>
        /// The polygon to flash around the snapshot area.
        /// </summary>
        private List<BBPointF> m_oPDFFlashPoly;

        /// <summary>
        /// Has the snap shot been canceled.
        /// </summary>
        private bool m_bCancel;

        #endregion
        #region Public Events

        /// <summary>
        /// Occurs when a snapshot starts to be taken.
        /// </summary>
        public event Handler OnSnapShotStart;

        /// <summary>
        /// Occurs when a snapshot has been taken.
        /// </summary>
        public event Handler OnSnapShotEnd;

        #endregion
        #region Constructors

        /// <summary>
        /// The constructor.
        /// </summary>
        public SnapShotTaker()
        {
            // Nothing to do
        }

        #endregion
        #region Public functions

        /// <summary>
        /// Take a snapshot, user either clipping region.
        /// Expected to be called from the main thread.
        /// </summary>
        /// <param name="pPoints">PDF Coordinates</param>
        public void TakeSnapShot(List<BBPointF> pPoints)
        {
            // Nothing is captured, and no start or end event is raised, when there is no active
            // page.
            Mirilix.PDF.Page oActivePage = AApplicationBase.Core.ActiveDocumentContext.ActivePage;
            if(oActivePage == null)
            {
                return;
            }

            //Points will already have been converted to the PDF page space
            if(pPoints != null)
            {
                // Only the part of the user polygon that lies on the crop box is kept. A polygon
                // wholly off the page gives a null or empty result, and the snapshot stops before
                // any event is raised.
                Polygon oPoly = Polygon.Clip(new Polygon(pPoints), Polygon.FromRectangle(oActivePage.CropBox), PolygonClipModeEnu.Intersection);
                if(oPoly == null || oPoly.IsEmpty())
                {
                    //No overlap
                    return;
                }

                // Any vertex coordinate equal to 0 is moved to 0.1, so a corner at (0, 50) becomes
                // (0.1, 50) and (0, 0) becomes (0.1, 0.1). All other values pass unchanged.
                m_oPDFFlashPoly = oPoly.ToPointFs();
    			for (int i = 0; i < m_oPDFFlashPoly.Count; i++)
    			{
    				BBPointF oPoint = m_oPDFFlashPoly[i];
    				if(BBMath.Equals(oPoint.X, 0))
    				    oPoint.X = .1f;

    				if(BBMath.Equals(oPoint.Y, 0))
    					oPoint.Y = .1f;

                    m_oPDFFlashPoly[i] = oPoint;
            	}
            }
            else
            {
                // With no points given, the polygon is the crop box's four corners in the order
                // bottom-left, bottom-right, top-right, top-left.
                m_oPDFFlashPoly = new List<BBPointF>();

                BBRectangleF oRect = oActivePage.CropBox;
                m_oPDFFlashPoly.Add(new BBPointF(oRect.Left, oRect.Bottom));
                m_oPDFFlashPoly.Add(new BBPointF(oRect.Right, oRect.Bottom));
                m_oPDFFlashPoly.Add(new BBPointF(oRect.Right, oRect.Top));
                m_oPDFFlashPoly.Add(new BBPointF(oRect.Left, oRect.Top));
            }

            // Rendering runs inline on the caller's thread, and the polygon reaches it only
            // through m_oPDFFlashPoly.
            copyThreadFunc();
        }

        #endregion
        #region Private Functions

        /// <summary>
        /// Copies the image to the clip board.
        /// </summary>
        private void copyThreadFunc()
        {
            // The finally raises OnSnapShotEnd even after the early returns below and after caught
            // exceptions, so a listener can receive an end without a matching start.
            try
            {

				List<BBPointF> oPoints = null;

				oPoints = m_oPDFFlashPoly;

                if(oPoints == null)
                {
                    return;
                }

                // The bounding box is in PDF space. oClipPoly is the rectangle later handed to
                // SetVector, while oClip has its location converted below for the pixel math.
                BBRectangleF oClip = GraphicUtil.FindBoundingBoxPoints(oPoints);
                BBRectangleF oClipPoly = oClip;
                IDocumentContext oDocContext = AApplicationBase.Core.ActiveDocumentContext;
                if(oDocContext == null)
                {
                    return;
                }

                Mirilix.PDF.Page oPage = oDocContext.ActivePage;
                if(oPage == null)
                {
                    return;
                }

                IPDFGraphicsFactory oGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
                APDFGraphics oPDFGraphics = new PDFGraphicsCG(oGraphicsFactory, null);
                float iResolution = APreferences.Keg.SnapshotResolution;
                IPDFGraphicsPath oGraphicsPath = oPDFGraphics.CreateGraphicsPath();
                // Each consecutive pair of points becomes a segment, and CloseFigure joins the
                // last point back to the first. A list of fewer than two points adds no segments.
                for(int i = 1; i < oPoints.Count; i++)
                {
                    oGraphicsPath.AddLine(oPoints[i - 1], oPoints[i]);
                }
                oGraphicsPath.CloseFigure();

                oClip.Location = oPage.ConvertFromPDF(oClip.X, oClip.Y);
                // Pixel size is PDF points times resolution over 72, rounded to the nearest pixel.
                // For example, 144 points at 150 dpi gives 144*150/72 + 0.5 = 300.5, which
                // truncates to 300.
                int iWidth = (int)((oClip.Width * iResolution) / 72.0f + 0.5f);
                int iHeight = (int)((oClip.Height * iResolution) / 72.0f + 0.5f);
                // A region under about half a pixel on either side stops here, and only
                // OnSnapShotEnd fires.
                if(iWidth == 0 || iHeight == 0)
                {
                    return;
                }

                // A 144 dpi preference gives fScale 2, meaning one PDF point maps to two pixels.
                float fScale = iResolution/72.0f;

                AGraphicsAdapter oGraphicsAdapter = PlatformAdapter.GraphicsAdapter;

                if(OnSnapShotStart != null)
                {
                    OnSnapShotStart();
                }

                // Each case creates an RGB bitmap with 8 bits per component and 4 bytes per pixel,
                // so the row stride is width*4. For 90 and 270 the width and height are swapped.
                // The transforms flip Y so the origin is top-left, apply fScale, then shift so the
                // clip region lands at the bitmap origin. A rotation outside these four values
                // creates no background bitmap.
                switch (oPage.Rotate)
                {
                    case 0:
                        ((PDFGraphicsCG)oPDFGraphics).CreateBackgroundGraphics(iWidth, iHeight, 8, iWidth*4, CGColorSpace.CreateDeviceRGB());
                        oPDFGraphics.ScaleTransform(1, -1f);
                        oPDFGraphics.TranslateTransform(0, -iHeight);
                        oPDFGraphics.ScaleTransform(fScale, fScale);
                        oPDFGraphics.TranslateTransform(-oClip.X, -(oPage.Height - oClip.Y - oClip.Height));
                        break;

                    case 90:
                        ((PDFGraphicsCG)oPDFGraphics).CreateBackgroundGraphics(iHeight, iWidth, 8, iHeight*4, CGColorSpace.CreateDeviceRGB());
                        oPDFGraphics.ScaleTransform(1, -1f);
                        oPDFGraphics.TranslateTransform(0, -iWidth);
                        oPDFGraphics.ScaleTransform(fScale, fScale);
                        oPDFGraphics.TranslateTransform(-oClip.X, -(oPage.Height - oClip.Y));
                        break;

                    case 180:
                        ((PDFGraphicsCG)oPDFGraphics).CreateBackgroundGraphics(iWidth, iHeight,  8, iWidth*4, CGColorSpace.CreateDeviceRGB());
                        oPDFGraphics.ScaleTransform(1, -1f);
                        oPDFGraphics.TranslateTransform(0, -iHeight);
                        oPDFGraphics.ScaleTransform(fScale, fScale);
                        oPDFGraphics.TranslateTransform(-oClip.X + oClip.Width, -(oPage.Height - oClip.Y));
                        break;

                    case 270:
                        ((PDFGraphicsCG)oPDFGraphics).CreateBackgroundGraphics(iHeight, iWidth, 8, iHeight*4, CGColorSpace.CreateDeviceRGB());
                        oPDFGraphics.ScaleTransform(1, -1f);
                        oPDFGraphics.TranslateTransform(0, -iWidth);
                        oPDFGraphics.ScaleTransform(fScale, fScale);
                        oPDFGraphics.TranslateTransform(-oClip.X + oClip.Height, -(oPage.Height - oClip.Y - oClip.Width));
                        break;
                }

                // This cancels the fScale set above. The path matrix below applies fScale itself,
                // and DrawPage also receives fScale.
                oPDFGraphics.ScaleTransform(1f/fScale, 1f/fScale);

                // This maps the PDF-space path into render space. It scales, moves to the page
                // centre, rotates by the page rotation, flips Y, and then moves the crop box so
                // its centre sits at the origin. Rotate % 360 turns 450 into 90.
                BBMatrix oPdfToSnapShotMatrix = BBMatrix.Identity;
                float w = oPage.Width;
                float h = oPage.Height;
                oPdfToSnapShotMatrix.Scale(fScale, fScale);
                oPdfToSnapShotMatrix.Translate(w / 2, h / 2);
                oPdfToSnapShotMatrix.Rotate(oPage.Rotate % 360);
                oPdfToSnapShotMatrix.Scale(1, -1);
                oPdfToSnapShotMatrix.Translate(-oPage.CropBox.X, -oPage.CropBox.Y);
                oPdfToSnapShotMatrix.Translate(oPage.CropBox.Width / -2, oPage.CropBox.Height / -2);
                oGraphicsPath.Transform(oPdfToSnapShotMatrix);    // Translate the clip from PDF space to render space.
                // Drawing is limited to the inside of the polygon. The crop box is filled white
                // first, so areas without page content come out white.
                oPDFGraphics.ClipPathIntersect(oGraphicsPath);
                oPDFGraphics.ClearRectangle(BBColor.White, oPage.CropBox);

                bool bDrawn = false;
                bool bLocked = false;

				try
				{
					// The page collection is locked before rendering; the exit in finally runs
					// once the lock was entered, even when DrawPage throws.
					bLocked = oPage.Document.Pages.PriorityLockEnter(1.0f, oPage, true);
					// If the lock is not obtained, bDrawn stays false, nothing reaches the
					// pasteboard, and OnSnapShotEnd still fires.
					if (bLocked)
					{
						// Whether markups are drawn follows the SnapshotIncludeMarkups preference,
						// and the same preference decides flattening in SetVector.
						bDrawn = AApplicationBase.Core.PageRenderer.DrawPage(oPDFGraphics, oPage, BBRectangleF.Empty, 0, 0, fScale, Mirilix.Framework.Redline.BaseScaleX, APreferences.Keg.SnapshotIncludeMarkups, false, true);
					}
				}
				finally
				{
					if (bLocked)
						oPage.Document.Pages.PriorityLockExit(1.0f);
				}


                if(bDrawn)
                {
                    // The bitmap image is used on both paths. The vector path also places it on
                    // the pasteboard next to the serialized copy item.
                    CGImage oImage = (oPDFGraphics.RawGraphics as CGBitmapContext).ToImage();

                    // The vector copy is made only when the app supports it and the
                    // SnapshotTakeVector preference is on. Otherwise only the bitmap is placed.
                    if(AApplicationBase.Core.SupportsVectorSnapshot() && APreferences.Keg.SnapshotTakeVector)
                    {
                        SetVector(oDocContext, oClipPoly, oPoints, oImage);

                    }
                    else
                    {
                        SetImage(oImage);
                    }
                }
            }
            catch(System.Exception e)
            {
                // Failures are reported silently and swallowed, so the caller never sees an
                // exception.
                PDFUtil.Report.ErrSilent(e);
            }
            finally
            {
                if(OnSnapShotEnd != null)
                {
                    OnSnapShotEnd();
                }
            }

        }


        /// <summary>
        /// Sets the image to the graphics pasteboard.
        /// </summary>
        /// <param name="pImage">The image.</param>
        private  void SetImage(CGImage pImage)
        {
            // The pasteboard assignment is queued to the main thread, so it can complete after
            // this method returns.
            MainThreadInvoker.ExecuteOnMainThread(
                () => { 
                    AApplicationBase.Core.Pasteboard.Image = PlatformAdapter.GraphicsAdapter.FromCGImage(pImage);
                }
            );
        }


        /// <summary>
        /// Sets the image to the graphics pasteboard.
        /// </summary>
        /// <param name="pClipRectangle">The clip rectangle.</param>
        /// <param name="pClipPath">The clip path.</param>
        private void SetVector(
            IDocumentContext pDocumentContext,
            BBRectangleF pClipRectangle,
            List<BBPointF> pClipPath,
            CGImage pImage)
        {
            
            try
            {
                if(pDocumentContext == null)
                {
                    return;
                }

                // The local flag starts from m_bCancel and is also set when stamp creation fails.
                // The copy item is built only when neither flag is set.
                bool bCancel = m_bCancel;

                // The cached context is what Documents_OnProgressLoad and ResetProgress use to
                // route progress.
                m_oCachedDocumentContext = pDocumentContext;
                // The temporary document receives a copy of the active page at index 0. It is
                // closed near the end of this method.
                Mirilix.PDF.Document oDoc = Mirilix.Framework.Redline.Core.Documents.CreateTempDocument("temp.pdf");
                List<int> oPageIndexSrc = new List<int>();
                oPageIndexSrc.Add(pDocumentContext.ActivePageIndex);
                oDoc.DocCatalog.Pages.Insert(0,
                    pDocumentContext.Document,
                    oPageIndexSrc,
                    false,
                    false,
                    false,
                    true,
                    false,
                    -1,
                    false);
                Mirilix.PDF.Page oTempPage = oDoc.DocCatalog.Pages[0];

                if (APreferences.Keg.SnapshotIncludeMarkups)
                {
                    // Loading annotations and setting their Filtered flags run through the worker
                    // invoker. Each markup takes its flag from the markup list for the source
                    // context, and flattening with MarkupSet set to filtered then merges them into
                    // the page content.
                    PDFFactory.Worker.GetInvoker().Invoke(
                        () =>
                        {
                            oTempPage.Annotations.Load(false, true);
                            foreach (Annotation oAnnot in oTempPage.Annotations)
                            {
                                AnnotationMarkup oMarkup = oAnnot as AnnotationMarkup;
                                if (oMarkup != null)
                                {
                                    oAnnot.Filtered = AApplicationBase.Core.MarkupList.IsFiltered(pDocumentContext, oMarkup);
                                }
                            }
                        }
                    );
                
                    FlattenMarkupOptions oFlattenMerge = new FlattenMarkupOptions(Mirilix.Framework.Redline.Core.Documents, false);
                    oFlattenMerge.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.filtered;
                    oFlattenMerge.FlattenFormFields = true;
                    oFlattenMerge.Flatten3D = true;
                    oTempPage.FlattenMarkups(oFlattenMerge, true, -1, false);
                }

                if (!m_bCancel)
                {
                    //Create the annotation
                    //It's kind of bad that we are forced to use a progress dialog, when it doesn't
                    //need to take very long
                    Mirilix.Framework.Redline.Core.Documents.OnProgressLoad += new HandlerPageProgress(Documents_OnProgressLoad);
                    // The progress handler is subscribed before SetPageAsStamp, so progress tagged
                    // with PROGRESS_ID reaches the progress bar while the stamp is built.
                    AnnotationBRXStamp oStamp = oTempPage.Annotations.Add(AnnotationTypeEnu.Stamp) as AnnotationBRXStamp;
                    oStamp.Snapshot = true;

                    if(!oStamp.SetPageAsStamp(oTempPage,
                        pClipRectangle,
                        pClipPath,
                        true,
                        PROGRESS_ID,
                        true))
                    {
                        // A failed stamp is removed from the temporary page and the copy item is
                        // skipped.
                        oTempPage.Annotations.Delete(oStamp, false);
                        bCancel = true;
                    }
                    // Unsubscribing with a new delegate instance works because delegates compare
                    // equal by target and method.
                    Mirilix.Framework.Redline.Core.Documents.OnProgressLoad -= new HandlerPageProgress(Documents_OnProgressLoad);
                    AApplicationBase.Core.ResetProgress(m_oCachedDocumentContext);

                    if(!bCancel)
                    {
                        // The copy item is anchored on the current active page with the PDF-space
                        // clip rectangle. Global resources are stored before the item is
                        // serialized.
                        BBCopyItem oCPI = new BBCopyItem(AApplicationBase.Core.ActiveDocumentContext.ActivePage, pClipRectangle);
                        oCPI.AddItem(oStamp, oStamp.RectangleF);
                        oCPI.StoreGlobalResources();
                        SetVector(oCPI, pImage);
                    }
                }

                // The temporary document is closed whether the stamp succeeded or was cancelled.
                Mirilix.Framework.Redline.Core.Documents.Close(oDoc, true);

            }
            catch(System.Exception e)
            {
                // Unlike copyThreadFunc, failures here go through Err rather than ErrSilent.
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// When called off the invoker's thread, this overload re-invokes itself through
        /// SetVectorDelegate, so the pasteboard is written only on that thread.
        /// </summary>
        private void SetVector(BBCopyItem pCPI, CGImage pImage)
        {
            //Runs on main thread
            var oInvoker = PDFFactory.Worker.GetInvoker();
            if(oInvoker.InvokeRequired)
            {
                oInvoker.Invoke(new SetVectorDelegate(SetVector), pCPI, pImage);
            }
            else
            {
                var oPasteboard = AApplicationBase.Core.Pasteboard;
                var oImage = PlatformAdapter.GraphicsAdapter.FromCGImage(pImage);
                // The serialized copy item is stored under the full type name of BBCopyItem, and
                // readers look it up by that key. The bitmap is added in the same call.
                var oData = PlatformCommonUtilities.ObjectToByteArray(pCPI);
                Dictionary<String, byte[]> oDataTable = new Dictionary<String, byte[]>();
                oDataTable.Add(typeof(BBCopyItem).FullName, oData);
                oPasteboard.AddItems(oDataTable, oImage);
            }
        }



        /// <summary>
        /// Progress update from annotation stamp creation.
        /// </summary>
        /// <param name="pPage">The page.</param>
        /// <param name="pProgress">The amount of progress in [0.0f, 1.0f].</param>
        /// <param name="pProgressID">The page being shown.</param>
        private void Documents_OnProgressLoad(Mirilix.PDF.Page pPage, float pProgress, Int32 pProgressID)
        {
            // Only events carrying this class's PROGRESS_ID are forwarded. Progress is turned into
            // a truncated percentage, so 0.437 becomes 43.
            if(PROGRESS_ID == pProgressID && m_oCachedDocumentContext != null)
            {
                AApplicationBase.Core.SetProgress(m_oCachedDocumentContext, ProgressModeEnu.Snapshot, (Int32)(pProgress*100.0f));
            }
        }

        #endregion

    }
}
