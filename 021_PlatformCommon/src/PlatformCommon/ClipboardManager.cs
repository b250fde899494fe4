/*
 * Provides copy, cut, delete and paste for the active document. CanCopyItem derives permissions
 * from the document security flags and from either the selected annotations or the selected page
 * text. CopyItem serializes the selected annotations into a BBCopyItem byte array, keyed on the
 * pasteboard by the type's name, and adds a preview image when the primary annotation is an image.
 * CutItem copies and then deletes. Paste tries, in order, serialized annotations, then an image,
 * then text, and creates annotations on the active page. The active page may first switch to the
 * page nearest the paste point. CanPasteItem runs the same paste path with pAdd false, so it
 * checks permissions and content without adding anything. The rich text editor's selection takes
 * precedence over annotations when deleting.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Security;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.Core.Application;
using EventsCore = Mirilix.Core.Application.EventsCore;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.Apple.PDF;
#endregion // Using Directives

namespace PlatformCommon
{
    /// <summary>
    /// Summary description for ClipboardManager.
    /// </summary>
    public class ClipboardManager : IClipboardManager
    {                
        /// <summary>
        /// Set to zero at construction and reset on every document page switch.
        /// </summary>
        private int m_iStaggerCount;
        public ClipboardManager()
        {
            m_iStaggerCount = 0;            
            // Subscribes to page-switch events so the counter restarts whenever the user changes
            // page.
            EventsCore.Dispatcher.OnDocumentContextPageSwitch += DocumentContextPageSwitch;
        }

        private void DocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
        {
            m_iStaggerCount = 0;
        }       

        /// <summary>
        /// All three outputs start false and stay false when there is no document context, or when
        /// nothing is selected and no text is selected.
        /// </summary>
        public void CanCopyItem(out bool pCanCopy, out bool pCanCut, out bool pCanDelete)
        {
            pCanCopy = false;
            pCanCut = false;
            pCanDelete = false;
            RichTextEditor editor = Redline.Core.RichTextManager.ActiveEditor;
            var context = AApplicationBase.Core.ActiveDocumentContext;
            if (context != null)
            {                
                DocSecurityFlags flags = context.Document.DocSecurityFlags;
                var selectedAnnots = context.ActiveAnnotations;
                if (selectedAnnots.Count == 0)
                {                                       
                    if (AApplicationBase.Core.TextManager.IsTextSelected())
                    {
                        pCanCopy = flags.CanCopy;
                        // Text can be cut only in the "EditText" interaction, and delete follows
                        // cut. Example: text selected in another interaction with CanCopy true
                        // gives copy true and cut and delete false.
                        pCanCut = pCanCopy && AApplicationBase.Core.InputManagerInterface.CurrentInteraction.Key == "EditText";
                        pCanDelete = pCanCut;
                        return;
                    }
                }
                else
                {                 
                    bool canComment = flags.CanComment;
                    bool bContainsHyper = false;
                    bool bReadOnlyLocked = false;
                    bool bContainsPDFItem = false;

                    foreach (Annotation annot in selectedAnnots)
                    {
                        bool bContainsMeasureCount = false;
                        var widget = annot as AnnotationWidget;
                        bool bIsHyper = false;
                        if (annot is AnnotationHyperlink)
                        {
                            bIsHyper = true;
                        }
                        AnnotationMarkup markup = annot as AnnotationMarkup;
                        // An annotation that is neither markup nor hyperlink ends the method at
                        // once, leaving all three outputs false for the whole selection.
                        if (markup == null && !bIsHyper && !bContainsMeasureCount)
                        {
                            return;
                        }
                        if (bIsHyper)
                        {                            
                            // A hyperlink in the selection needs both edit and save-remote
                            // permission. Otherwise comment permission is withdrawn for the whole
                            // selection.
                            if ((!flags.CanEdit) || (!flags.CanSaveRemote))
                            {
                                canComment = false;
                            }
                        }
                        if (annot.Locked || annot.ReadOnly)
                        {
                            bReadOnlyLocked = true;
                        }
                        if (markup != null)
                        {
                            // Text markup, measure-count annotations and annotations with a
                            // toolchest feature block copy and cut but not delete.
                            if (markup.IsTextMarkup || markup is AnnotationMeasureCount || markup.HasToolchestFeature)
                            {
                                bContainsPDFItem = true;
                            }
                        }
                    }

                    // Example with comment permission: one locked, unlocked-free cloud markup
                    // gives copy true, cut false (it is locked), and delete = false || (true &&
                    // false) = false. An unlocked highlight gives copy false, cut false, and
                    // delete true through the second term.
                    pCanCopy = canComment && !bContainsHyper && !bContainsPDFItem;
                    pCanCut = pCanCopy && !bReadOnlyLocked;
                    pCanDelete = pCanCut || (canComment && !bReadOnlyLocked);
                }
            }
        }

        private static Guid EXTENDED_INK_GUID = new Guid("80CF4490-7622-4de2-98F8-0E644989E19C");
        /// <summary>
        /// Recomputes the permissions and refuses at once when copying is denied.
        /// </summary>
        public bool CopyItem()
        {
            bool bCanCopy;
            bool bCanCut;
            bool bCanDelete;
            CanCopyItem(out bCanCopy, out bCanCut, out bCanDelete);
            if (!bCanCopy)
                return false;
            try
            {
                RichTextEditor editor = Redline.Core.RichTextManager.ActiveEditor;

                // now check annotations
                var context = AApplicationBase.Core.ActiveDocumentContext;
                if (context != null)
                {
                    var annotations = context.ActiveAnnotations;
                    if (annotations.Count == 0)
                    {
                        // With no annotations selected, selected page text is copied through the
                        // text manager instead.
                        if (AApplicationBase.Core.TextManager.IsTextSelected())
                        {
                            AApplicationBase.Core.TextManager.CopyText();
                            return true;
                        }
                    }
                    else
                    {
                        // One bounding box over all control points is computed and passed to every
                        // AddItem call. The first annotation's page becomes the copy item's page.
                        BBRectangleF controlBounds = Annotation.FindBoundingBoxControlPoints(annotations);
                        BBCopyItem item = new BBCopyItem(annotations[0].Page, controlBounds);
                        bool bIsAllInk = true;

                        foreach (Annotation annot in annotations)
                        {
                            item.AddItem(annot, controlBounds);
                            bIsAllInk &= annot is AnnotationInk;
                        }
                        // Sorting and storing the global resources must happen before
                        // serialization, because only the byte array reaches the pasteboard.
                        item.SortAnnotations();
                        item.StoreGlobalResources();
                        byte[] outBytes = PlatformCommonUtilities.ObjectToByteArray(item);
                        IBBPasteboard pb = AApplicationBase.Core.Pasteboard;

                        #region preview av4u
                        // get thumbnail for apple
                        IBBImage img = null;
                        // A preview is built only when the primary annotation is an image
                        // annotation. Otherwise a null image goes to the pasteboard.
                        AnnotationBBImage primaryImage = (item.PrimaryAnnotation as AnnotationBBImage);
                        if (primaryImage != null)
                        {
                            img = PlatformAdapter.GraphicsAdapter.FromCGImage((primaryImage.PDFBitmap as ADrawImage).Image);
                        }
                        #endregion

                        Dictionary<string, byte[]> dict = new Dictionary<string, byte[]>();
                        // The key is the type's name string, the same key PasteItem looks for.
                        dict[typeof(BBCopyItem).ToString()] = outBytes;
                        pb.AddItems(dict, img);
                        return true;
                    }
                }

                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Deletes only after a successful copy. It returns true even if the delete removes nothing
        /// because an annotation is locked or read-only.
        /// </summary>
        public bool CutItem()
        {
            if (CopyItem())
            {
                DeleteItem();
                return true;
            }
            return false;
        }

        /// <summary>
        /// An active rich text editor takes precedence: only its text selection is deleted, and the
        /// annotations are left alone.
        /// </summary>
        public void DeleteItem()
        {
            RichTextEditor editor = Redline.Core.RichTextManager.ActiveEditor;
            if (editor != null)
            {
                editor.DeleteSelection();
            }
            else
            {
                // now check annotations
                var context = AApplicationBase.Core.ActiveDocumentContext;
                if (context != null)
                {
                    DocSecurityFlags flags = context.Document.DocSecurityFlags;
                    var annotations = context.ActiveAnnotations;
                    if (annotations.Count > 0)
                    {
                        if (flags.CanComment)
                        {
                            // All or nothing: a single read-only or locked annotation keeps the
                            // whole selection from being deleted. The canvas is refreshed whenever
                            // the selection is non-empty, even when nothing was removed.
                            bool bReadonlyOrLocked = false;
                            foreach (Annotation annot in annotations)
                            {
                                if (annot.ReadOnly || annot.Locked)
                                {
                                    bReadonlyOrLocked = true;
                                    break;
                                }
                            }
                            if (!bReadonlyOrLocked)
                            {
                                context.DeleteAnnotations();
                            }
                        }
                        (AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas).Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the paste path with pAdd false. That path skips page switching, snapping and
        /// creation, and reports whether usable content and permission exist.
        /// </summary>
        public bool CanPasteItem()
        {
            var context = AApplicationBase.Core.ActiveDocumentContext;
            if (context != null)
            {
                return PasteItem(false, BBPointF.Empty, false);
            }
            return false;
        }

        public void PasteItem(PasteModeEnum pMode, bool pCenter = true)
        {                
            BBPointF currentPDFPoint = AApplicationBase.Core.InputManagerInterface.CurrentPDFPoint;
            // Default and CurrentPosition paste at the current PDF point. InPlace keeps the items'
            // stored offset. Any other mode does nothing.
            switch (pMode)
            {
                case PasteModeEnum.Default:
                case PasteModeEnum.CurrentPosition:
                    {
                        PasteItem(currentPDFPoint, pCenter);
                    }
                    break;
                case PasteModeEnum.InPlace:
                    {
                        PasteItem(true, currentPDFPoint, true, pCenter);
                    }
                    break;
            }                                                      
        }
       
        public void PasteItem(BBPointF pPoint)
        {
            PasteItem(pPoint, true);
        }

        /// <summary>
        /// Refreshes the canvas only when the paste placed something.
        /// </summary>
        public void PasteItem(BBPointF pPoint, bool pCenter)
        {
            IDocumentContext docContext = AApplicationBase.Core.ActiveDocumentContext;
            if (docContext != null)
            {
                if (PasteItem(true, pPoint, false, pCenter))
                {
                    IDocumentCanvas canvas = docContext.DocumentCanvas as IDocumentCanvas;
                    canvas.Refresh();
                }
            }
        }

        private bool PasteItem(bool pAdd, BBPointF pPoint, bool pPasteInPlace)
        {
            return PasteItem(pAdd, pPoint, pPasteInPlace, true);
        }

        /// <summary>
        /// pAdd false only tests. pPasteInPlace makes serialized items keep their stored offset.
        /// pCenter centers the pasted content on the point.
        /// </summary>
        private bool PasteItem(bool pAdd, BBPointF pPoint, bool pPasteInPlace, bool pCenter)
        {
            try
            {
                IBBPasteboard pasteboard = AApplicationBase.Core.Pasteboard;
                RichTextEditor editor = Redline.Core.RichTextManager.ActiveEditor;

                IDocumentContext docContext = AApplicationBase.Core.ActiveDocumentContext;
                if (docContext == null)
                    return false;
                var canvas = (docContext.DocumentCanvas as IDocumentCanvas);

                // now check annotations
                DocSecurityFlags flags = docContext.Document.DocSecurityFlags;
                // Without comment permission nothing can be pasted, and CanPasteItem reports
                // false.
                if (!flags.CanComment)
                    return false;

                Page origPage = docContext.ActivePage;
                Page newPage;
                BBPointF outPoint;
                // When the point lies nearer another page, that page becomes active and the point
                // is replaced by its position on that page, before any snapping.
                if (pAdd && PlatformCommonUtilities.TryFindNearestPage(docContext, pPoint, out newPage, out outPoint) && origPage != newPage)
                {
                    PlatformCommonUtilities.SetPage(docContext, newPage);
                    origPage = newPage;
                    pPoint = outPoint;
                }
                // Snapping runs only when adding, and after the page has been resolved, so it
                // works on the final page's coordinates.
                if (pAdd)
                {
                    // Just snap it now to keep it clean
                    pPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(canvas, pPoint, true, true, false);
                }

                // First see if we can paste Revu annotations
                string[] types = new string[] { typeof(BBCopyItem).ToString() };
                // The order of the checks sets the priority: serialized annotations win over an
                // image, and an image wins over text.
                if (pasteboard.Contains(types))
                {
                    BBCopyItem item = null;
                    // Without edit and save-remote permission, the payload is deserialized so that
                    // any hyperlink entry can cancel the whole paste. This also makes CanPasteItem
                    // false, which matches the hyperlink rule in CanCopyItem.
                    if (!flags.CanEdit || !flags.CanSaveRemote)
                    {
                        byte[] data = pasteboard.DataForType(typeof(BBCopyItem).ToString());
                        item = PlatformCommonUtilities.ByteArrayToObject(data) as BBCopyItem;

                        foreach (BBCopyItemItem it in item.CopyItemItems)
                        {
                            switch (it.Type)
                            {
                                case "Mirilix.PDF.Annotations.AnnotationHyperlink":
                                    return false;
                            }
                        }
                    }

                    if (pAdd)
                    {
                        Page page = docContext.ActivePage;
                        bool bPlaced = false;
                        if (page != null)
                        {
                            // Deserializes only if the permission check has not already done so.
                            if (item == null)
                            {
                                byte[] data = pasteboard.DataForType(typeof(BBCopyItem).ToString());
                                item = PlatformCommonUtilities.ByteArrayToObject(data) as BBCopyItem;
                            }

                            if (item != null)
                            {
                                // SPEC: if we're pasting in place, we don't want to move the object at all, they should stay in place even if it's off page
                                List<Annotation> annots;
                                if (pPasteInPlace)
                                {
                                    // The stored offset replaces the requested point, and
                                    // centering is turned off so the offset is used as it is.
                                    pPoint = item.GetOffset(page).ToBBPointF();
                                    pCenter = false;
                                }
                                // Whether the pasted markup gets selected depends on the current
                                // interaction. The list of created annotations is not used here.
                                bPlaced = item.PasteItem(page, docContext, pPoint, AApplicationBase.Core.InputManagerInterface.CurrentInteraction.SelectMarkupAfterPaste, false, out annots, pCenter);
                            }
                        }
                        // False when there is no active page or the data did not deserialize to a
                        // BBCopyItem.
                        return bPlaced;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (pasteboard.Image != null)
                {
                    if (pAdd)
                    {
                        IBBImage img = pasteboard.Image;
                        return ProcessPasteBitmap(docContext, img, pPoint, pCenter);
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (pasteboard.ContainsText())
                {
                    if (pAdd)
                    {
                        // Cleans the text. It is truncated to 2000 characters before anything
                        // else, CRLF becomes CR, every tab is removed, and one trailing CR is
                        // dropped. Example: "a\tb\r\n" becomes "a\tb\r", then "ab\r", then "ab".
                        string txt = pasteboard.GetText();
                        if (txt.Length > 2000)
                        {
                            txt = txt.Substring(0, 2000);
                        }
                        txt = txt.Replace("\r\n", "\r");
                        int iTabIndex = txt.IndexOf('\t');
                        while (iTabIndex >= 0)
                        {
                            txt = txt.Remove(iTabIndex, 1);
                            iTabIndex = txt.IndexOf('\t');

                        }
                        if (txt.EndsWith("\r"))
                            txt = txt.Remove(txt.Length - 1);

                        Page page = docContext.ActivePage;
                        AnnotationFreeText annot = null;
                        if (page != null)
                        {
                            // Begin and End group the creation into one batch. End sits in
                            // finally, so the batch is closed even if building the annotation
                            // throws.
                            Redline.Core.BatchAnnotationManager.Begin(page.Document, String.Empty);
                            try
                            {
                                annot = page.Annotations.Add(AnnotationTypeEnu.FreeText) as AnnotationFreeText;
                                // Uses the stored defaults for "AddFreeText" when they exist.
                                // Otherwise it uses red 12-point text, a transparent fill and no
                                // border.
                                Annotation defaultAnnot = AApplicationBase.Core.DefaultsManager.GetDefaultAnnotation("AddFreeText");
                                if (defaultAnnot != null) {
                                    annot.SetData(defaultAnnot.GetData(false), false, false);
                                } else {
                                    annot.LineColor = BBColor.Red;
                                    annot.Color = BBColor.Transparent;
                                    annot.BorderWidth = 0.0f;
                                    annot.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSizePts, 12.0f);
                                    annot.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.Red);
                                    annot.SetSubject();
                                }
                                // Starts from a 360 by 10 rectangle. The contents are set, then
                                // AutosizeTextBox and Rebuild run before PositionNormalized places
                                // the box at the point.
                                annot.RectangleF = new BBRectangleF(0, 0, 360, 10);
                                annot.Contents = txt;
                                annot.AutosizeTextBox();
                                annot.Rebuild();
                                annot.PositionNormalized(pPoint, false);
                            }
                            finally
                            {
                                Redline.Core.BatchAnnotationManager.End(page.Document, "Add " + annot.DisplayText);
                            }
                            
                            // if current interaction is SelectText, don't set active annot, in this case stay in SelectText
                            if (!(AApplicationBase.Core.InputManagerInterface.CurrentInteraction is SelectText))
                                docContext.ActiveAnnotation = annot;
                        }						

                        // True exactly when an active page existed and the annotation was created.
                        return (annot != null);
                    }
                    else
                    {
                        return true;
                    }
                }
                // The pasteboard holds none of the three supported kinds.
                return false;				
            }
            catch (Exception ex)
            {
                // Any failure is reported and treated as nothing pasted, so CanPasteItem also
                // returns false.
                Mirilix.PDF.Util.PDFUtil.Report.Err(ex);
                return false;
            }
        }
        
        /// <summary>
        /// Creates an image annotation on the active page from pasteboard image data, inside a
        /// "Paste Image" batch. It places the image at the point, optionally centered, and makes it
        /// active.
        /// </summary>
        private bool ProcessPasteBitmap(IDocumentContext pDocumentContext, IBBImage pData, BBPointF pPoint, bool pCenter)
        {
            Annotation annot = null;
            if (pDocumentContext != null)
            {
                Redline.Core.BatchAnnotationManager.Begin(pDocumentContext.Document, "Paste Image");
                annot = pDocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.BBImage);
                AnnotationBBImage bbImage = annot as AnnotationBBImage;
                // Uses the "AddImage" defaults when they exist. Otherwise it uses a red color with
                // zero border width.
                Annotation defaultAnnot = AApplicationBase.Core.DefaultsManager.GetDefaultAnnotation("AddImage");
                if (defaultAnnot != null) {
                    bbImage.SetData(defaultAnnot.GetData(false), false, false);
                } else {
                    bbImage.Color = BBColor.Red;
                    bbImage.BorderWidth = 0.0f;
                    bbImage.SetSubject();
                }
                IPDFGraphicsFactory graphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
                // The image is converted to an ARGB32 bitmap before being assigned, so the
                // annotation stores it in that pixel format.
                var imageBitmap = pData.ToADrawImage(graphicsFactory);
                imageBitmap.PixelFormat = Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.ARGB32;
                bbImage.PDFBitmap = imageBitmap;
                bbImage.ImageType = Mirilix.PDF.PDFTypes.ImageTypeEnum.Normal;

                var imageSize = pData.Size;
                // Scales pixel size by 72 divided by SnapshotResolution. Example: a 300-pixel-wide
                // image at a resolution of 150 becomes 300 * 72 / 150 = 144 units wide.
                bbImage.RectangleF = new BBRectangleF(0, 0, imageSize.Width * (72.0f / APreferences.Keg.SnapshotResolution), 
                    imageSize.Height * (72.0f / APreferences.Keg.SnapshotResolution));
                // Set it back to default since this is always a one shot thing.
                if (AApplicationBase.Core.InputManagerInterface.CurrentInteraction.ReturnToDefaultAfterPaste)
                {
                    AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
                }

                annot.PositionNormalized(pPoint, false);
                var markup = annot as AnnotationMarkup;
                var boundingPath = markup.GetBoundingPath(pDocumentContext.Rotation, pDocumentContext.Scale, Mirilix.Framework.Redline.BaseScaleX);
                BBPointF midpointOffset = BBPointF.Empty;
                // When centering, the midpoint of opposite bounding-path corners is measured
                // against the point, and MoveTo shifts the rectangle back by that offset. Example:
                // point (100,100) and midpoint (130,120) give an offset of (30,20), so the
                // rectangle moves by (-30,-20). Without centering the offset is zero and the
                // rectangle stays put.
                if (pCenter)
                {
                    // go to the corners so it accounts for anything that's rotated
                    var midpoint = Mirilix.PDF.Util.GraphicUtil.MidPoint(boundingPath[0], boundingPath[2]);
                    midpointOffset = new BBPointF(midpoint.X - pPoint.X, midpoint.Y - pPoint.Y);
                }
                annot.MoveTo(new BBPointF(annot.Rect.X - midpointOffset.X, annot.Rect.Y - midpointOffset.Y), true, true);

                // The new image becomes the active annotation before the batch is closed.
                pDocumentContext.ActiveAnnotation = annot;
                Redline.Core.BatchAnnotationManager.End(pDocumentContext.Document);
            }

            return (annot != null);
        }
    }
}
