/*
 * Maps each flyout image type to a themed icon and memoizes the result in a static dictionary
 * shared by all callers for the life of the process. GetFlyoutImage checks the cache and, on a
 * miss, asks CreateFlyoutImage for a new icon, storing it only when the result is non-null. Most
 * types pair two bitmap resources. Two build a vector icon from a path string. Types with no case
 * get a hide-markups icon that is never cached.
 */
using System.Collections.Generic;
using Mirilix.MacCommon.Properties;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using PlatformCommon;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer
{
   public static class SubjectLayerFlyoutIconManager
   {
      /// <summary>
      /// Entries are only ever added, never removed, so an icon created once is reused for the rest
      /// of the process and the same instance goes to every caller. It holds only icons produced by
      /// CreateFlyoutImage, never the fallback.
      /// </summary>
      private static readonly Dictionary<SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType, IThemedIcon> _flyoutImageCache =
         new Dictionary<SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType, IThemedIcon>();

      /// <summary>
      /// Returns the cached icon for pImageType or builds one. Example: the first call with arc
      /// creates a ThemedIcon from the arc resources and stores it under arc, and a second call
      /// with arc returns that same instance without creating another.
      /// </summary>
      public static IThemedIcon GetFlyoutImage(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType pImageType)
      {
         // A hit returns the stored instance, so callers share one icon object per mapped type.
         if (_flyoutImageCache.ContainsKey(pImageType))
         {
            return _flyoutImageCache[pImageType];
         }

         // A miss goes to the switch, where null means the type has no case.
         var image = CreateFlyoutImage(pImageType);
         if (image != null)
         {
            // Dictionary.Add throws on a duplicate key; the ContainsKey check above keeps it from
            // firing on this path.
            _flyoutImageCache.Add(pImageType, image);
         }
         else
         {
            // The fallback is not stored, so for an unmapped type every call misses the cache and
            // returns a newly built icon.
            image = new ThemedIcon(ResourcesMac.MarkupListHideMarkupsDark, ResourcesMac.MarkupListHideMarkupsLight);
         }

         return image;
      }

      /// <summary>
      /// Touches no cache and returns a new icon on each call. Every bitmap case passes the
      /// resource named Dark first and the one named Light second, the same order the fallback
      /// uses.
      /// </summary>
      private static IThemedIcon CreateFlyoutImage(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType pImageType)
      {
         switch (pImageType)
         {
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.angle:
            return new ThemedIcon(ResourcesMac.IconMeasureAngle_Dark, ResourcesMac.IconMeasureAngle_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.arc:
            return new ThemedIcon(ResourcesMac.IconArc_Dark, ResourcesMac.IconArc_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.area:
            return new ThemedIcon(ResourcesMac.IconMeasureArea_Dark, ResourcesMac.IconMeasureArea_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.arrow:
            return new ThemedIcon(ResourcesMac.IconArrow_Dark, ResourcesMac.IconArrow_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.callout:
            return new ThemedIcon(ResourcesMac.IconCallout_Dark, ResourcesMac.IconCallout_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.cloud:
            return new ThemedIcon(ResourcesMac.IconCloud_Dark, ResourcesMac.IconCloud_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.cloudPlus:
            return new ThemedIcon(ResourcesMac.IconCloudPlus_Dark, ResourcesMac.IconCloudPlus_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.count:
            return new ThemedIcon(ResourcesMac.IconMeasureCount_Dark, ResourcesMac.IconMeasureCount_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.diameter:
            return new ThemedIcon(ResourcesMac.IconMeasureDiameter_Dark, ResourcesMac.IconMeasureDiameter_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.dimension:
            return new ThemedIcon(ResourcesMac.IconDimension_Dark, ResourcesMac.IconDimension_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.ellipse:
            return new ThemedIcon(ResourcesMac.IconEllipse_Dark, ResourcesMac.IconEllipse_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.ellipseSketchToScale:
            return new ThemedIcon(ResourcesMac.IconMeasureEllipseSketchToScale_Dark, ResourcesMac.IconMeasureEllipseSketchToScale_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.highlight:
            return new ThemedIcon(ResourcesMac.IconHighlighter_Dark, ResourcesMac.IconHighlighter_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.hyperlink:
            return new ThemedIcon(ResourcesMac.IconHyperlink_Dark, ResourcesMac.IconHyperlink_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.image:
            return new ThemedIcon(ResourcesMac.IconImage_Dark, ResourcesMac.IconImage_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.ink:
            return new ThemedIcon(ResourcesMac.IconPen_Dark, ResourcesMac.IconPen_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.length:
            return new ThemedIcon(ResourcesMac.IconMeasureLength_Dark, ResourcesMac.IconMeasureLength_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.line:
            return new ThemedIcon(ResourcesMac.IconLine_Dark, ResourcesMac.IconLine_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.note:
            return new ThemedIcon(ResourcesMac.IconNote_Dark, ResourcesMac.IconNote_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.perimeter:
            return new ThemedIcon(ResourcesMac.IconMeasurePerimeter_Dark, ResourcesMac.IconMeasurePerimeter_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.polygon:
            return new ThemedIcon(ResourcesMac.IconPolygon_Dark, ResourcesMac.IconPolygon_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.polygonSketchToScale:
            return new ThemedIcon(ResourcesMac.IconMeasurePolygonSketchToScale_Dark, ResourcesMac.IconMeasurePolygonSketchToScale_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.polylength:
            return new ThemedIcon(ResourcesMac.IconMeasurePolylength_Dark, ResourcesMac.IconMeasurePolylength_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.polyline:
            return new ThemedIcon(ResourcesMac.IconPolyline_Dark, ResourcesMac.IconPolyline_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.polylineSketchToScale:
            return new ThemedIcon(ResourcesMac.IconPolylineSketchToScale_Dark, ResourcesMac.IconPolylineSketchToScale_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.radius:
            return new ThemedIcon(ResourcesMac.IconMeasureCenterRadius_Dark, ResourcesMac.IconMeasureCenterRadius_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.rectangle:
            return new ThemedIcon(ResourcesMac.IconRectangle_Dark, ResourcesMac.IconRectangle_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.rectangleSketchToScale:
            return new ThemedIcon(ResourcesMac.IconMeasureRectangleSketchToScale_Dark, ResourcesMac.IconMeasureRectangleSketchToScale_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.snapshot:
            return new ThemedIcon(ResourcesMac.IconSnapshot_Dark, ResourcesMac.IconSnapshot_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.textBox:
            return new ThemedIcon(ResourcesMac.IconTextBox_Dark, ResourcesMac.IconTextBox_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.textHighlight:
            // This case and pinnedAttachment are the only two that build a VectorThemedIcon from a
            // single path string instead of a pair of resources.
            return new VectorThemedIcon("Resources/Tab/search_text_highlight<theme>.svg");
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.typewriter:
            return new ThemedIcon(ResourcesMac.IconTypewriter_Dark, ResourcesMac.IconTypewriter_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.volume:
            return new ThemedIcon(ResourcesMac.IconMeasureVolume_Dark, ResourcesMac.IconMeasureVolume_Light);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.group:
            return new ThemedIcon(ResourcesMac.MarkupListGroupMarkupsDark, ResourcesMac.MarkupListGroupMarkupsLight);
         case SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.pinnedAttachment:
            return new VectorThemedIcon("Resources/Misc/paperclip<theme>.svg");
         // Enum values with no case here yield null, which GetFlyoutImage replaces with the
         // uncached hide-markups icon; adding a case makes that type cacheable.
         default:
            return null;
         }
      }
   }
}
