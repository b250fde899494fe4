/*
 * A markup-list column of type Layer that displays each annotation's layer text.
 */
using Mirilix.Framework.Views;
using Mirilix.PDF;

namespace PlatformCommon
{
    public class LayerColumn : AMarkupColumn
	{
		public LayerColumn (string pName, string pSerializationKey, int pWidth, bool pVisible) : base (pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Layer)
		{
		}

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
			return pAnnotation.GetLayerString ();
		}

        public override bool CanEditColumn(IAnnotationNode pAnnotation) {
			// The column leaves editability entirely to the annotation and adds no restrictions of
			// its own.
			return pAnnotation.CanEdit ();
		}
	}
}
