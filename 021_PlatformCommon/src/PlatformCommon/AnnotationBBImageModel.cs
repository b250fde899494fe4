/*
 * Defines an annotation model built on the rectangle model, and a view model that pairs with it
 * and limits the editable properties to a fixed set.
 */
using Platform.Common.Dock.Properties;

using Mirilix.Core.Application.Annotations;

namespace PlatformCommon
{ 
  public class AnnotationBBImageModel : AnnotationRectangleModel
  {
    public AnnotationBBImageModel()
    {
    }
  }

  public class AnnotationBBImageViewModel : AnnotationRectangleViewModel
  {
    public AnnotationBBImageViewModel(IAnnotationPropertyProvider pPropertyProvider)
      : base(pPropertyProvider)
    {
    }

    public override void SetupSupportedProperties()
    {
      // Each call installs a fresh AnnotationBBImageModel as the backing model before the property
      // list is declared.
      Model = new AnnotationBBImageModel();
      SupportProperty("Color");
      SupportProperty("FillColor");
      SupportProperty("Opacity");
      SupportProperty("LineWidth");
      SupportProperty("Style");
      SupportProperty("Size");
      SupportProperty("Invert");
    }
  }
}
