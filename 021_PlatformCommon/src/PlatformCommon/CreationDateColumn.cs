using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    /// <summary>
    /// A concrete implementation of the AMarkup column that represents the creation date value in the markup list
    /// </summary>
    public class CreationDateColumn : AMarkupColumn
    {
        /// <summary>
        /// Creates a creation date column
        /// </summary>
        /// <param name="pName">Name of the column</param>
        /// <param name="pWidth">Width of the column in the table view</param>
        /// <param name="pVisible">Visibility of the column in the table view</param>
        public CreationDateColumn (string pName, string pSerializationKey, int pWidth, bool pVisible) :
        base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Date)
        {
        }

        /// <summary>
        /// The the value of the creation date of the annotation in mmm dd, yyy h:mm:ss AM
        /// </summary>
        /// <param name="pAnnotation">the annotation</param>
        /// <returns>the string in mmm dd, yyy h:mm:ss AM format that represnets the creation date</returns>
        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetCreationDateFull();
        }

        /// <summary>
        /// Creation date column does not need to be edited
        /// </summary>
        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }

        /// <summary>
        /// Gets the annotations creation date for the purposes of sorting
        /// </summary>
        /// <param name="pAnnotation">The annotation</param>
        /// <returns>the display value of the date. used for sorting by that value. </returns>
        public override string GetStringValueForSorting(IAnnotationNode pAnnotation)
        {
            // Sort and filter strings use the short date. Ordering itself is done by Compare on
            // the actual date.
            return pAnnotation.GetCreationDateShort();
        }

        /// <summary>
        /// Sorts by date rather than display string.
        /// </summary>
        public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
        {
            // Orders by the actual DateTime, so short-date strings that sort wrongly as text still
            // order correctly.
            return DateTime.Compare(pAnn1.CreationDate, pAnn2.CreationDate);
        }

        /// <summary>
        /// Date grouping asks for the sections themselves to be sorted. Other columns keep the base
        /// answer, false.
        /// </summary>
        public override bool NeedsSectionSorting()
        {
            return true;
        }
    }
}
