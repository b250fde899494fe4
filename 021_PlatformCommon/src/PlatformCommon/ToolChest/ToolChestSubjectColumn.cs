using System;

using Mirilix.PDF.Annotations;
using Mirilix.Apple.Resources;

namespace PlatformCommon.ToolChest
{
    /// <summary>
    /// Provides a custom ToolChestColumn for the Subject column to support group nesting subjects.
    /// </summary>
    public class ToolChestSubjectColumn : ToolChestColumn
    {
        // Constructor
        /// <summary>
        /// Create a new ToolChestSubjectColumn instance.
        /// </summary>
        /// <param name="pIndex">Column index.</param>
        /// <param name="pMinWidth">Minimum width of the column.</param>
        /// <param name="pSizeable">Column is resizeable.</param>
        /// <param name="pFontSize">Font size</param>
        public ToolChestSubjectColumn(int pIndex, int pMinWidth, bool pSizeable, int pFontSize)
            : base(pIndex, Resources.StrSubject, pMinWidth, pSizeable, pFontSize)
        {

        }

        // Methods
        /// <summary>
        /// Gets the string representation for this PropertyItem instance.
        /// </summary>
        /// <param name="pAnnotation">A pAnnotation instance.</param>
        /// <returns>The string representation for this PropertyItem instance.</returns>
        public override String GetText(AnnotationMarkup pAnnotation)
        {
            // A non-empty group nesting subject takes precedence over the annotation's own
            // subject; a null or empty one falls back to Subject.
            if (pAnnotation.GroupNesting != null &&
                pAnnotation.GroupNesting.NodeSubject != null &&
                !pAnnotation.GroupNesting.NodeSubject.Equals(String.Empty))
            {
                return pAnnotation.GroupNesting.NodeSubject;
            }

            return pAnnotation.Subject;
        }
    }
}
