using Mirilix.Framework.Views;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Annotations;
using Mirilix.Apple.PDF;

namespace PlatformCommon
{
    /// <summary>
    /// Concrete implementation of the CheckBoxColumn which holds the value of the completed column
    /// </summary>
    public class CheckmarkColumn : CheckBoxColumn
    {
        /// <summary>
        /// Creates a checkmark column
        /// </summary>
        /// <param name="pName">Name of the column</param>
        /// <param name="pWidth">Width of the column in the table view</param>
        /// <param name="pVisible">Visibility of the column in the table view</param>
        public CheckmarkColumn(string pName, string pSerializationKey, int pWidth, bool pVisible) :
        base(pName, pSerializationKey, pWidth, pVisible)
        {
        }

        /// <summary>
        /// Returns a string representation of the checkmark
        /// </summary>
        /// <param name="pAnnotation">the annotation node to convert to string</param>
        /// <returns>string representation of the object</returns>
        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            // Display and sort text come from the node's checkmark string, not from the Checked
            // flag drawn as the box.
            return pAnnotation.GetCheckmarkString();
        }

        /// <summary>
        /// returns if the annotation is checked from an annotation
        /// </summary>
        /// <param name="pAnnotation">the annotation markup to check</param>
        /// <returns>whether the annotation is checked</returns>
        public override bool IsChecked(AnnotationMarkup pAnnotation)
        {
            return pAnnotation.Checked;
        }

        public override IBBImage CheckImage
        {
            // The image is loaded from file each time this property is read, including once per
            // drawn row.
            get { return PlatformAdapter.GraphicsAdapter.FromFile("Images/Check Mark No Padding.png"); }
        }

        protected override string EditString
        {
            get
            {
                return Mirilix.Apple.Resources.Resources.StrChecked;
            }
        }

        protected override void EditValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            // The cast throws if the new value is not a boxed bool. The throw still ends the batch
            // through the base finally.
            pAnnotation.Annotation.Checked = (bool)pNewValue;
        }
    }
}
