/*
 * Supplies the Mac platform behaviour for annotation interaction: mapping each abstract cursor
 * kind to an AppKit cursor, forwarding press and release input to the interaction object, and
 * answering a few layout and geometry queries with fixed values. Every cursor is built once, in
 * the static constructor, and stored in static readonly fields shared by all instances. Custom
 * cursors come from named image resources through LoadCursor, which wraps two NSCursor objects
 * with different hotspots in a MacCursor. GetCursor then only selects among these prebuilt
 * objects, so asking for a cursor never loads an image. Most touch, magnifier and drawing hooks of
 * the interface have empty bodies here.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using Mirilix.Core.Utilities;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Util;
using PlatformCommon;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using SelleTro.Framework;
using Mirilix.Framework.View.Input;

namespace Mac.Common
{
    public class AInteractionPolicyMac : IAInteractionPolicy
    {
        /// <summary>
        /// Plain arrow cursor, and also what GetCursor returns for any CursorEnum value that has no
        /// case of its own.
        /// </summary>
        public static readonly ICursor CURSOR_DEFAULT;

        //Gesture cursors
        public static readonly ICursor CURSOR_HANDWHEEL_ZOOM;
        public static readonly ICursor CURSOR_HANDWHEEL_SCROLL;

        /// <summary>
        /// Like every cursor field here, this is assigned only in the static constructor and shared
        /// by all instances, so callers get the same object every time they ask for that cursor
        /// kind.
        /// </summary>
        public static readonly ICursor CURSOR_MARKUP_SELECT;
        public static readonly ICursor CURSOR_MOVE_POINT_ALL;
        public static readonly ICursor CURSOR_MOVE_POINT_LEFTRIGHT;
        public static readonly ICursor CURSOR_MOVE_POINT_UPDOWN;
        public static readonly ICursor CURSOR_MOVE_POINT_ROTATION;
        public static readonly ICursor CURSOR_ZOOM_IN;
        public static readonly ICursor CURSOR_ZOOM_OUT;
        public static readonly ICursor CURSOR_DRAG;
        public static readonly ICursor CURSOR_DENIED;
        public static readonly ICursor CURSOR_ELLIPSE;
        public static readonly ICursor CURSOR_RECTANGLE;
        public static readonly ICursor CURSOR_CLOUD;
        public static readonly ICursor CURSOR_CLOUD_PLUS;
        public static readonly ICursor CURSOR_POLYGON;
        public static readonly ICursor CURSOR_CROSSHAIR;
        public static readonly ICursor CURSOR_MEASURE;
        public static readonly ICursor CURSOR_LEADER;
        public static readonly ICursor CURSOR_CALLOUT;
        public static readonly ICursor CURSOR_FREETEXT;
        public static readonly ICursor CURSOR_TYPEWRITER;
        public static readonly ICursor CURSOR_HIGHLIGHT;
        public static readonly ICursor CURSOR_PEN;
        public static readonly ICursor CURSOR_IBEAM;
        public static readonly ICursor CURSOR_SELECT_TEXT;
        public static readonly ICursor CURSOR_HYPERLINK;
        public static readonly ICursor CURSOR_NOTE;
        public static readonly ICursor CURSOR_SNAPSHOT;
        public static readonly ICursor CURSOR_CP_ADD;
        public static readonly ICursor CURSOR_CP_SUBTRACT;
        public static readonly ICursor CURSOR_CP_CONVERT;
        public static readonly ICursor CURSOR_STAMP;

        /// <summary>
        /// The interaction is held weakly, so this policy does not keep it alive.
        /// </summary>
        private WeakReference<AInteractionBase> m_oInteraction;

        //Called once
        static AInteractionPolicyMac()
        {
            // System cursors are passed as both the normal and the retina cursor, because there is
            // no custom hotspot to vary.
            CURSOR_DEFAULT = new MacCursor(NSCursor.ArrowCursor, NSCursor.ArrowCursor);
            // The one-hotspot overload is used, so (8, 8) serves as both the normal and the retina
            // hotspot.
            CURSOR_HANDWHEEL_ZOOM = LoadCursor("hand-zoomCur.cur", new CoreGraphics.CGPoint(8, 8));
            CURSOR_HANDWHEEL_SCROLL = LoadCursor("hand-scrollCur.cur", new CoreGraphics.CGPoint(8, 8));
            CURSOR_DRAG = new MacCursor(NSCursor.ClosedHandCursor, NSCursor.ClosedHandCursor);
            CURSOR_DENIED = LoadCursor("deniedCur.cur", new CoreGraphics.CGPoint(8, 8));

            // CGPoint.Empty is (0, 0), so the hotspot of these move cursors is the image's
            // top-left corner.
            CURSOR_MARKUP_SELECT = LoadCursor("moveCur.cur", CoreGraphics.CGPoint.Empty);
            CURSOR_MOVE_POINT_ALL = LoadCursor("move-point-allCur.cur", CoreGraphics.CGPoint.Empty);
            CURSOR_MOVE_POINT_LEFTRIGHT = LoadCursor("move-point-left-rightCur.cur", CoreGraphics.CGPoint.Empty);
            CURSOR_MOVE_POINT_UPDOWN = LoadCursor("move-point-up-downCur.cur", CoreGraphics.CGPoint.Empty);
            CURSOR_MOVE_POINT_ROTATION = LoadCursor("move-point-rotationCur.cur", CoreGraphics.CGPoint.Empty);

            // Here the retina hotspot is one unit less on each axis: (6, 6) for the normal cursor
            // and (5, 5) for the retina one.
            CURSOR_ZOOM_IN = LoadCursor("zoom-inCur.cur", new CoreGraphics.CGPoint(6, 6), new CoreGraphics.CGPoint(5, 5));
            CURSOR_ZOOM_OUT = LoadCursor("zoom-outCur.cur", new CoreGraphics.CGPoint(6, 6), new CoreGraphics.CGPoint(5, 5));

            // The shape, markup and tool cursors below mostly use (10, 10) for the normal hotspot
            // and (9, 9) for the retina one.
            CURSOR_ELLIPSE =
                LoadCursor("ellipseCur.cur", new CoreGraphics.CGPoint(10, 10), new CoreGraphics.CGPoint(9, 9));
            CURSOR_RECTANGLE = LoadCursor("rectangleCur.cur", new CoreGraphics.CGPoint(10, 10),
                new CoreGraphics.CGPoint(9, 9));
            CURSOR_CLOUD = LoadCursor("cloudCur.cur", new CoreGraphics.CGPoint(10, 10), new CoreGraphics.CGPoint(9, 9));
            CURSOR_CLOUD_PLUS = LoadCursor("cloud9Cur.cur", new CoreGraphics.CGPoint(10, 10),
                new CoreGraphics.CGPoint(9, 9));
            CURSOR_POLYGON = LoadCursor("polygonCur.cur", new CoreGraphics.CGPoint(10, 10),
                new CoreGraphics.CGPoint(9, 9));

            CURSOR_CROSSHAIR = LoadCursor("crosshairCur.cur", new CoreGraphics.CGPoint(10, 10),
                new CoreGraphics.CGPoint(9, 9));
            CURSOR_MEASURE = LoadCursor("measureCur.cur", new CoreGraphics.CGPoint(10, 10),
                new CoreGraphics.CGPoint(9, 9));
            CURSOR_LEADER = LoadCursor("leaderlineCur.cur", new CoreGraphics.CGPoint(10, 10),
                new CoreGraphics.CGPoint(9, 9));
            CURSOR_CALLOUT = LoadCursor("calloutCur.cur", new CoreGraphics.CGPoint(10, 10),
                new CoreGraphics.CGPoint(9, 9));
            CURSOR_FREETEXT = LoadCursor("free-textCur.cur", new CoreGraphics.CGPoint(10, 10),
                new CoreGraphics.CGPoint(9, 9));
            // The typewriter cursor uses a fractional retina hotspot, (4.5, 16.5), half a unit off
            // the normal (5, 17) on each axis.
            CURSOR_TYPEWRITER = LoadCursor("typewriterCur.cur", new CoreGraphics.CGPoint(5, 17),
                new CoreGraphics.CGPoint(4.5, 16.5));
            // Highlighter and pen share the hotspot (0, 16) for both variants.
            CURSOR_HIGHLIGHT = LoadCursor("highlighterCur.cur", new CoreGraphics.CGPoint(0, 16));
            CURSOR_PEN = LoadCursor("penCur.cur", new CoreGraphics.CGPoint(0, 16));
            CURSOR_IBEAM = new MacCursor(NSCursor.IBeamCursor, NSCursor.IBeamCursor); 
            CURSOR_SELECT_TEXT = LoadCursor("select-textCur.cur", new CoreGraphics.CGPoint(7, 6),
                new CoreGraphics.CGPoint(6, 6));
            // The hyperlink retina hotspot moves down rather than up-left: (5, 0) for the normal
            // cursor becomes (5, 1).
            CURSOR_HYPERLINK =
                LoadCursor("hyperlinkCur.cur", new CoreGraphics.CGPoint(5, 0), new CoreGraphics.CGPoint(5, 1));
            CURSOR_NOTE = LoadCursor("noteCur.cur", new CoreGraphics.CGPoint(10, 10), new CoreGraphics.CGPoint(9, 9));
            CURSOR_SNAPSHOT =
                LoadCursor("snapshotCur.cur", new CoreGraphics.CGPoint(10, 10), new CoreGraphics.CGPoint(9, 9));

            CURSOR_CP_ADD = LoadCursor("point-addCur.cur", CoreGraphics.CGPoint.Empty);
            CURSOR_CP_SUBTRACT = LoadCursor("point-subtractCur.cur", CoreGraphics.CGPoint.Empty);
            CURSOR_CP_CONVERT = LoadCursor("point-convertCur.cur", CoreGraphics.CGPoint.Empty);

            CURSOR_STAMP = LoadCursor("stampCur.cur", new CoreGraphics.CGPoint(10, 10),
                new CoreGraphics.CGPoint(9, 9));
        }

        /// <summary>
        /// Keeps only a weak reference to the interaction that owns this policy, and routes later
        /// input calls back to it.
        /// </summary>
        public AInteractionPolicyMac(AInteractionBase pInteraction)
        {
            m_oInteraction = new WeakReference<AInteractionBase>(pInteraction);
        }

        /// <summary>
        /// Resolves the weak reference each time it is read, so no strong reference to the
        /// interaction is stored in this object.
        /// </summary>
        AInteractionBase Interaction
        {
            get { return m_oInteraction.GetTarget(); }
        }

        /// <summary>
        /// Convenience overload for cursors whose normal and retina hotspots are the same point.
        /// </summary>
        private static ICursor LoadCursor(string pName, CoreGraphics.CGPoint pHotPoint)
        {
            return LoadCursor(pName, pHotPoint, pHotPoint);
        }

        /// <summary>
        /// Loads the named image once and builds two NSCursor objects from it that differ only in
        /// hotspot, then pairs them in a MacCursor. Because this runs inside the static
        /// constructor, any exception from the image lookup would surface as a
        /// TypeInitializationException and leave the whole class unusable.
        /// </summary>
        private static ICursor LoadCursor(string pName, CoreGraphics.CGPoint pHotPoint,
            CoreGraphics.CGPoint pRetinaHotspot)
        {
            // The same image object backs both cursors; only the hotspot point differs.
            var image = ImageUtilities.GetImage(pName);
            var normalCursor = new NSCursor(image, pHotPoint);
            var retinaCursor = new NSCursor(image, pRetinaHotspot);
            return new MacCursor(normalCursor, retinaCursor);
        }

        #region IAInteraction Members

        /// <summary>
        /// Touch-begin, double-tap and press-gesture callbacks have empty bodies on Mac, so these
        /// calls return without any effect.
        /// </summary>
        public void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
        {
        }

        public void HandleDoubleTap(BBPointF pPoint, Annotation pAnnotation)
        {
        }

        public void HandlePressGesture(BBPointF pPoint)
        {
        }

        /// <summary>
        /// Maps an abstract cursor kind to one of the prebuilt static cursors. Nothing is created
        /// here, so repeated calls for the same kind return the identical object.
        /// </summary>
        public ICursor GetCursor(CursorEnum pCursor)
        {
            switch (pCursor)
            {
                case CursorEnum.HandWheelScroll:
                    return CURSOR_HANDWHEEL_SCROLL;
                case CursorEnum.HandWheelZoom:
                    return CURSOR_HANDWHEEL_ZOOM;
                case CursorEnum.Denied:
                    return CURSOR_DENIED;
                case CursorEnum.Drag:
                    return CURSOR_DRAG;
                case CursorEnum.MarkupSelect:
                    return CURSOR_MARKUP_SELECT;
                case CursorEnum.MovePointAll:
                    return CURSOR_MOVE_POINT_ALL;
                case CursorEnum.MovePointLeftRight:
                    return CURSOR_MOVE_POINT_LEFTRIGHT;
                case CursorEnum.MovePointUpDown:
                    return CURSOR_MOVE_POINT_UPDOWN;
                case CursorEnum.MovePointRotation:
                    return CURSOR_MOVE_POINT_ROTATION;
                case CursorEnum.ZoomIn:
                    return CURSOR_ZOOM_IN;
                case CursorEnum.ZoomOut:
                    return CURSOR_ZOOM_OUT;
                case CursorEnum.Ellipse:
                    return CURSOR_ELLIPSE;
                case CursorEnum.Rectangle:
                    return CURSOR_RECTANGLE;
                case CursorEnum.Cloud:
                    return CURSOR_CLOUD;
                case CursorEnum.CloudPlus:
                    return CURSOR_CLOUD_PLUS;
                case CursorEnum.Polygon:
                    return CURSOR_POLYGON;
                case CursorEnum.Crosshair:
                    return CURSOR_CROSSHAIR;
                case CursorEnum.Measure:
                    return CURSOR_MEASURE;
                case CursorEnum.LeaderLine:
                    return CURSOR_LEADER;
                case CursorEnum.Callout:
                    return CURSOR_CALLOUT;
                case CursorEnum.FreeText:
                    return CURSOR_FREETEXT;
                case CursorEnum.Typewriter:
                    return CURSOR_TYPEWRITER;
                case CursorEnum.IBeam:
                    return CURSOR_IBEAM;
                case CursorEnum.Highlight:
                    return CURSOR_HIGHLIGHT;
                case CursorEnum.Pen:
                    return CURSOR_PEN;
                case CursorEnum.SelectText:
                    return CURSOR_SELECT_TEXT;
                case CursorEnum.Hyperlink:
                    return CURSOR_HYPERLINK;
                case CursorEnum.Note:
                    return CURSOR_NOTE;
                case CursorEnum.Snapshot:
                    return CURSOR_SNAPSHOT;
                case CursorEnum.PointAdd:
                    return CURSOR_CP_ADD;
                case CursorEnum.PointSubtract:
                    return CURSOR_CP_SUBTRACT;
                case CursorEnum.PointConvert:
                    return CURSOR_CP_CONVERT;
                case CursorEnum.Stamp:
                    return CURSOR_STAMP;
                // Any unlisted or unknown value falls back to the arrow cursor rather than
                // throwing.
                default:
                    return CURSOR_DEFAULT;
            }
        }

        /// <summary>
        /// The magnifier, annotation-setting and circle-drawing hooks also have empty bodies here.
        /// </summary>
        public void DrawMagnifier(BBPointF pCenter, BBPointF pPolyPoint)
        {
        }

        public void ClearMagnifierView()
        {
        }

        public void SetAnnotation(AnnotationMarkup pAnnotation)
        {
        }

        public void DrawCircle(APDFGraphics pGraphics, BBPointF pPoint, IPDFPen pPen)
        {
        }

        /// <summary>
        /// Input press is forwarded to the interaction as a left mouse-down, passing the annotation
        /// on unchanged.
        /// </summary>
        public void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
        {
            Interaction.MouseDownLeft(e, pAnnotation);
        }

        /// <summary>
        /// Input release is likewise forwarded as a left mouse-up.
        /// </summary>
        public void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
        {
            Interaction.MouseUpLeft(e, pAnnotation);
        }

        /// <summary>
        /// Returns the shift point unchanged and ignores the start and end points; for example, a
        /// shift point of (3, 4) comes back as (3, 4).
        /// </summary>
        public BBPointF GetMeasureShiftPoint(BBPointF pStartPoint, BBPointF pEndPoint, BBPointF pShiftPoint)
        {
            return pShiftPoint;
        }

        /// <summary>
        /// Always false on Mac.
        /// </summary>
        public bool ShouldCenterToolChest
        {
            get { return false; }
        }

        #endregion IAInteraction Members
    }
}
