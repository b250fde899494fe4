/*
 * Maps annotations to their list icons in two steps: the annotation overload picks an
 * AnnotationTypeEnu value from the runtime type and a few properties, and the enum overload loads
 * the matching file from the platform's markup icons folder. Grouped parents get a shared group
 * icon, cached in a static field after its first load, unless they are carets or counts. Any
 * exception in the first step is reported and yields null. The second step falls back to a generic
 * markup image when no case matches or when loading returns null.
 */
using System;
using Mirilix.PDF.Annotations;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Adapter;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
    public static class AnnotationImages
    {
        #region Static Methods

        /// <summary>
        /// Cached group icon, loaded lazily and shared by every grouped parent whichever dark flag
        /// is requested.
        /// </summary>
        private static IBBImage s_oGroupMarkupImage;

        /// <summary>
        /// Light lookup that still honours grouping.
        /// </summary>
        public static IBBImage GetImage(Annotation pAnnotation)
        {
            return GetImage(pAnnotation, false);
        }

        /// <summary>
        /// pIgnoreGroup lets a grouped parent be shown by its own type instead of the group icon.
        /// </summary>
        public static IBBImage GetImage(Annotation pAnnotation, bool pDark, bool pIgnoreGroup = false)
        {
            // This is fetched before the try block, so a failure here propagates to the caller
            // instead of being reported.
            AGraphicsAdapter oAdapter = Adapters.PlatformAdapter.GraphicsAdapter;

            try
            {
                // Null input gives null without reporting anything.
                if (pAnnotation == null)
                {
                    return null;
                }

                // Grouped parents whose cloud-plus item type is Callout skip this branch and fall
                // through to the per-type mapping.
                if (pAnnotation.IsGroupedParent && !pIgnoreGroup && AInteractionBase.DetermineCloudPlusItemType(pAnnotation) != CloudPlusItemType.Callout)
                {
                    // Caret and count groups keep a type-specific icon; a grouped caret gets
                    // ReplaceText, while a single caret further down gets InsertText.
                    if (pAnnotation is AnnotationCaret)
                    {
                        return GetImage(AnnotationTypeEnu.ReplaceText, pDark);
                    }
                    else if (pAnnotation is AnnotationMeasureCount)
                    {
                        return GetImage(AnnotationTypeEnu.Count, pDark);
                    }

                    // If loading returned null, the field stays null and the next grouped call
                    // tries to load again.
                    if (s_oGroupMarkupImage == null)
                    {
                        // The path is the icons folder with the group icon name appended directly
                        // to it.
                        s_oGroupMarkupImage = oAdapter.FromFile(Adapters.PlatformAdapter.MarkupIconsFolderPath + Adapters.PlatformAdapter.GroupMarkupIcon);
                    }

                    return s_oGroupMarkupImage;
                }

                // Matching uses the full type name string, so only these exact classes match; a
                // subclass has a different name, leaves the switch and ends in the null return.
                switch (pAnnotation.GetType().ToString())
                {
                    case "Mirilix.PDF.Annotations.AnnotationCircle":
                        return GetImage(AnnotationTypeEnu.Circle, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationMeasureDiameter":
                        return GetImage(AnnotationTypeEnu.DiameterMeasure, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationArc":
                        return GetImage(AnnotationTypeEnu.Arc, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationFreeText":
                        // For free text the subtype picks the icon, with Note mapping to the
                        // Cloud9 icon and any unlisted subtype sharing the textbox icon.
                        switch ((pAnnotation as AnnotationFreeText).FreeTextType)
                        {
                            default:
                            case AnnotationFreeText.FreeTextTypeEnu.FreeText:
                                return GetImage(AnnotationTypeEnu.Textbox, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.Typewriter:
                                return GetImage(AnnotationTypeEnu.Typewriter, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.Callout:
                                return GetImage(AnnotationTypeEnu.Callout, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.BBFlag:
                                return GetImage(AnnotationTypeEnu.Flag, pDark);
                            case AnnotationFreeText.FreeTextTypeEnu.Note:
                                return GetImage(AnnotationTypeEnu.Cloud9, pDark);
                                   
                        }

                    case "Mirilix.PDF.Annotations.AnnotationHyperlink":
                        return GetImage(AnnotationTypeEnu.Link, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationInk":
                        return (pAnnotation as AnnotationInk).Highlight ? GetImage(AnnotationTypeEnu.Highlighter, pDark) : GetImage(AnnotationTypeEnu.Pen, pDark); 
                    case "Mirilix.PDF.Annotations.AnnotationLine":
                        switch ((pAnnotation as AnnotationLine).LineType)
                        {
                            default:
                            case AnnotationLine.LineTypeEnum.Standard:
                                return GetImage(AnnotationTypeEnu.Line, pDark);
                            case AnnotationLine.LineTypeEnum.MeasureArrow:
                                // A measure arrow counts as a length measurement when IsMeasure is
                                // set, and as a leader line otherwise.
                                return (pAnnotation as AnnotationLine).IsMeasure ? GetImage(AnnotationTypeEnu.LengthMeasure, pDark) : GetImage(AnnotationTypeEnu.LeaderLine, pDark);
                            case AnnotationLine.LineTypeEnum.Arrow:
                                return GetImage(AnnotationTypeEnu.ArrowLine, pDark);
                        }
                    case "Mirilix.PDF.Annotations.AnnotationMarkup":
                        return GetImage(AnnotationTypeEnu.Markup, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationPolygon":
                        // Only cloud polygons differ; every other polygon type uses the plain
                        // polygon icon.
                        if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud)
                        {
                            return GetImage(AnnotationTypeEnu.Cloud, pDark);
                        }
                        else
                        {
                            return GetImage(AnnotationTypeEnu.Polygon, pDark);
                        }
                    case "Mirilix.PDF.Annotations.AnnotationPolyline":
                        return GetImage(AnnotationTypeEnu.Polyline, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationMeasurePerimeter":
                        // A Cloud intent on a perimeter measure shows the sketch polyline icon;
                        // Polygon and any unlisted intent show the perimeter icon.
                        switch ((pAnnotation as AnnotationMeasurePerimeter).MeasureIntent)
                        {
                            default:
                            case PolylineMeasureIntentEnum.Polygon:
                                return GetImage(AnnotationTypeEnu.PerimeterMeasure, pDark);
                            case PolylineMeasureIntentEnum.Cloud:
                                return GetImage(AnnotationTypeEnu.SketchPolyline, pDark);
                        }
                    case "Mirilix.PDF.Annotations.AnnotationMeasureAngle":
                        return GetImage(AnnotationTypeEnu.AngleMeasure, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationMeasureRadius":
                        return GetImage(AnnotationTypeEnu.RadiusMeasure, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationPopup":
                        return GetImage(AnnotationTypeEnu.Popup, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationSquare":
                        return GetImage(AnnotationTypeEnu.Rectangle, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationText":
                        return GetImage(AnnotationTypeEnu.Note, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationBBImage":
                        return GetImage(AnnotationTypeEnu.Image, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationMeasureArea":
                        // DistanceX, DistanceY and DistanceZ map to the sketch polygon, rectangle
                        // and ellipse icons, and unlisted intents fall back to the area icon.
                        switch ((pAnnotation as AnnotationMeasureArea).MeasureIntent)
                        {
                            default:
                            case PolygonMeasureIntentEnum.Polygon:
                                return GetImage(AnnotationTypeEnu.AreaMeasure, pDark);
                            case PolygonMeasureIntentEnum.Volume:
                                return GetImage(AnnotationTypeEnu.VolumeMeasure, pDark);
                            case PolygonMeasureIntentEnum.DistanceX:
                                return GetImage(AnnotationTypeEnu.SketchPolygon, pDark);
                            case PolygonMeasureIntentEnum.DistanceY:
                                return GetImage(AnnotationTypeEnu.SketchRectangle, pDark);
                            case PolygonMeasureIntentEnum.DistanceZ:
                                return GetImage(AnnotationTypeEnu.SketchEllipse, pDark); 
                        }
                    // This case and the grouped-parent branch both end in the Count icon.
                    case "Mirilix.PDF.Annotations.AnnotationMeasureCount":
                        return GetImage(AnnotationTypeEnu.Count, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationFileAttachment":
                        return GetImage(AnnotationTypeEnu.FileAttachment, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationRedact":
                        return GetImage(AnnotationTypeEnu.Redact, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationBRXStamp":
                        // Stamps flagged as Snapshot get the snapshot icon; every other stamp gets
                        // the stamp icon.
                        return (pAnnotation as AnnotationBRXStamp).Snapshot ? GetImage(AnnotationTypeEnu.Snapshot, pDark) : GetImage(AnnotationTypeEnu.Stamp, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationHighlight":
                        return GetImage(AnnotationTypeEnu.TextHighlight, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationUnderline":
                        // Any underline mode other than Underline is shown as squiggly.
                        return (pAnnotation as AnnotationUnderline).Mode == AnnotationUnderline.UnderlineModeEnum.Underline ? GetImage(AnnotationTypeEnu.Underline, pDark) : GetImage(AnnotationTypeEnu.Squiggly, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationStrikeOut":
                        return GetImage(AnnotationTypeEnu.StrikeThru, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationCaret":
                        return GetImage(AnnotationTypeEnu.InsertText, pDark);
                    case "Mirilix.PDF.Annotations.AnnotationMeasurePolylength":
                        return GetImage(AnnotationTypeEnu.PolylineMeasure, pDark);
                }
            }
            catch (Exception oExc)
            {
                // Exceptions from the type checks, from property reads on the cast annotation or
                // from icon loading are logged, and control falls through to return null.
                PDFUtil.Report.Err(oExc);
            }

            // Also reached when the type name matches no case.
            return null;
        }

        /// <summary>
        /// Every call loads its file again, because nothing is cached on this path.
        /// </summary>
        public static IBBImage GetImage(AnnotationTypeEnu pAnnType, bool pDark)
        {
            string oIconPath = Adapters.PlatformAdapter.MarkupIconsFolderPath;
            AGraphicsAdapter oAdapter = Adapters.PlatformAdapter.GraphicsAdapter;

            IBBImage oImage = oAdapter.FromFile("Images/MarkupList/markup.png");

            // Icon names are appended to the folder path as plain strings, so the folder path must
            // already end with a separator.
            switch (pAnnType)
            {
                case AnnotationTypeEnu.Line:
                    oImage = oAdapter.FromFile(oIconPath + "line.png");
                    break;
                case AnnotationTypeEnu.LeaderLine:
                    oImage = oAdapter.FromFile(oIconPath + "leader-line.png");
                    break;
                case AnnotationTypeEnu.ArrowLine:
                    oImage = oAdapter.FromFile(oIconPath + "arrow-line.png");
                    break;
                case AnnotationTypeEnu.Rectangle:
                    oImage = oAdapter.FromFile(oIconPath + "rectangle.png");
                    break;
                case AnnotationTypeEnu.Circle:
                    oImage = oAdapter.FromFile(oIconPath + "circle.png");
                    break;
                case AnnotationTypeEnu.DiameterMeasure:
                    oImage = oAdapter.FromFile(oIconPath + "measure-diameter.png");
                    break;
                case AnnotationTypeEnu.Count:
                    oImage = oAdapter.FromFile(oIconPath + "measure-counter.png");
                    break;
                case AnnotationTypeEnu.Arc:
                    oImage = oAdapter.FromFile(oIconPath + "arc.png");
                    break;
                case AnnotationTypeEnu.Polyline:
                    oImage = oAdapter.FromFile(oIconPath + "polyline.png");
                    break;
                case AnnotationTypeEnu.PerimeterMeasure:
                    oImage = oAdapter.FromFile(oIconPath + "measure-perimeter.png");
                    break;
                case AnnotationTypeEnu.AngleMeasure:
                    oImage = oAdapter.FromFile(oIconPath + "measure-angle.png");
                    break;
                case AnnotationTypeEnu.RadiusMeasure:
                    oImage = oAdapter.FromFile(oIconPath + "measure-radius.png");
                    break;
                case AnnotationTypeEnu.PolylineMeasure:
                    oImage = oAdapter.FromFile(oIconPath + "measure-polylength.png");
                    break;
                case AnnotationTypeEnu.Polygon:
                    oImage = oAdapter.FromFile(oIconPath + "polygon.png");
                    break;
                case AnnotationTypeEnu.Cloud:
                    oImage = oAdapter.FromFile(oIconPath + "cloud.png");
                    break;
                // Cloud9 and SketchCloud share one icon.
                case AnnotationTypeEnu.Cloud9:
                case AnnotationTypeEnu.SketchCloud:
                    oImage = oAdapter.FromFile(oIconPath + "cloud9.png");
                    break;
                case AnnotationTypeEnu.Pen:
                    oImage = oAdapter.FromFile(oIconPath + "pen.png");
                    break;
                case AnnotationTypeEnu.Textbox:
                    oImage = oAdapter.FromFile(oIconPath + "text.png");
                    break;
                case AnnotationTypeEnu.Typewriter:
                    oImage = oAdapter.FromFile(oIconPath + "typewriter.png");
                    break;
                case AnnotationTypeEnu.Callout:
                    oImage = oAdapter.FromFile(oIconPath + "callout.png");
                    break;
                case AnnotationTypeEnu.Flag:
                    oImage = oAdapter.FromFile(oIconPath + "flag.png");
                    break;
                // Note and Popup both use the post-it icon.
                case AnnotationTypeEnu.Note:
                    oImage = oAdapter.FromFile(oIconPath + "post-it.png");
                    break;
                case AnnotationTypeEnu.Image:
                    oImage = oAdapter.FromFile(oIconPath + "image.png");
                    break;
                case AnnotationTypeEnu.AreaMeasure:
                    oImage = oAdapter.FromFile(oIconPath + "measure-area.png");
                    break;
                case AnnotationTypeEnu.VolumeMeasure:
                    oImage = oAdapter.FromFile(oIconPath + "measure-volume.png");
                    break;
                case AnnotationTypeEnu.LengthMeasure:
                    oImage = oAdapter.FromFile(oIconPath + "measure-length.png");
                    break;
                case AnnotationTypeEnu.FileAttachment:
                    oImage = oAdapter.FromFile(oIconPath + "file-attachment.png");
                    break;
                case AnnotationTypeEnu.Snapshot:
                    oImage = oAdapter.FromFile(oIconPath + "snapshot.png");
                    break;
                case AnnotationTypeEnu.Stamp:
                    oImage = oAdapter.FromFile(oIconPath + "stamp.png");
                    break;
                case AnnotationTypeEnu.Highlighter:
                    oImage = oAdapter.FromFile(oIconPath + "highlighter.png");
                    break;
                case AnnotationTypeEnu.TextHighlight:
                    oImage = oAdapter.FromFile(oIconPath + "text-highlight.png");
                    break;
                case AnnotationTypeEnu.Underline:
                    oImage = oAdapter.FromFile(oIconPath + "text-underline.png");
                    break;
                case AnnotationTypeEnu.Squiggly:
                    oImage = oAdapter.FromFile(oIconPath + "text-squigly.png");
                    break;
                case AnnotationTypeEnu.StrikeThru:
                    oImage = oAdapter.FromFile(oIconPath + "text-strikeout.png");
                    break;
                case AnnotationTypeEnu.InsertText:
                    oImage = oAdapter.FromFile(oIconPath + "text-insert.png");
                    break;
                case AnnotationTypeEnu.ReplaceText:
                    oImage = oAdapter.FromFile(oIconPath + "text-replace.png");
                    break;
                case AnnotationTypeEnu.Popup:
                    oImage = oAdapter.FromFile(oIconPath + "post-it.png");
                    break;
                case AnnotationTypeEnu.SketchPolygon:
                    oImage = oAdapter.FromFile(oIconPath + "sketch-polygon.png");
                    break;
                case AnnotationTypeEnu.SketchRectangle:
                    oImage = oAdapter.FromFile(oIconPath + "sketch-rectangle.png");
                    break;
                case AnnotationTypeEnu.SketchEllipse:
                    oImage = oAdapter.FromFile(oIconPath + "sketch-ellipse.png");
                    break;
                case AnnotationTypeEnu.SketchPolyline:
                    oImage = oAdapter.FromFile(oIconPath + "sketch-polyline.png");
                    break;
                // Unlisted types use the generic markup image, which is loaded from its own path
                // rather than from the icons folder.
                default:
                    oImage = oAdapter.FromFile("Images/MarkupList/markup.png");
                    break;
            }

            // If the chosen file could not be loaded, this falls back to the generic image; if
            // that load also gives null, null is returned.
            if (oImage == null)
            {
                oImage = oAdapter.FromFile("Images/MarkupList/markup.png");
            }

            return oImage;
        }
        #endregion
    }
}
