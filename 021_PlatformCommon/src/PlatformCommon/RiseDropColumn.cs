using System;
using Mirilix.PDF.Columns;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    /// <summary>
    /// The riseDrop column
    /// </summary>
    public class RiseDropColumn : AMarkupColumn
    {
        /// <summary>
        /// Creates a new instance of the RiseDrop column
        /// </summary>
        /// <param name="pName">The name of the preset column</param>
        /// <param name="pWidth">The column width. If less than 0, this column will be stretched when max widths are set.</param>
        public RiseDropColumn(String pName, String pSerializationKey, Int32 pWidth, Boolean pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Measure)
        {
            //Do nothing
        }

        /// <summary>
        /// Gets the string value for this annotation in this column
        /// </summary>
        /// <param name="pAnnotation"></param>
        /// <returns></returns>
        public override String GetStringValue(IAnnotationNode pAnnotation)
        {
            // Shows the annotation's rise/drop text, and allows editing it from a number.
            return pAnnotation.GetRiseDropString();
        }

        /// <summary>
        /// Compares the two items in this column
        /// </summary>
        /// <param name="pAnn1"></param>
        /// <param name="pAnn2"></param>
        /// <returns></returns>
        public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
        {
            // Sorts by the numeric RiseDrop, not by the displayed string.
            return pAnn1.Annotation.RiseDrop.CompareTo(pAnn2.Annotation.RiseDrop);
        }

        /// <summary>
        /// Converts the string into a value
        /// </summary>
        /// <param name="pNewValue"></param>
        /// <returns></returns>
        protected override void EditValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            // Only double, float and int inputs are applied. Any other type, such as a string, is
            // silently ignored.
            if (pNewValue is Double || pNewValue is Single || pNewValue is Int32)
            {
                pAnnotation.Annotation.RiseDrop = Convert.ToSingle(pNewValue);
            }
        }

        /// <summary>
        /// Gets the string value for editing
        /// </summary>
        /// <param name="pAnnotation"></param>
        /// <returns></returns>
        public override String GetStringValueForEditing(IAnnotationNode pAnnotation)
        {
            return pAnnotation.Annotation.RiseDrop.ToString();
        }
    }
}
