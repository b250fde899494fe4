using CoreGraphics;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;

namespace PlatformCommon
{
    /// <summary>
    /// A text based column in the markup list
    /// </summary>
    public class CommentsColumn : TextBasedColumn
    {
        /// <summary>
        /// Creates a comments column
        /// </summary>
        /// <param name="pName">Name of the column</param>
        /// <param name="pWidth">Width of the column in the table view</param>
        /// <param name="pVisible">Visibility of the column in the table view</param>
        public CommentsColumn (string pName, string pSerializationKey, int pWidth, bool pVisible) :
        base(pName, pSerializationKey, pWidth, pVisible)
        {
        }

        /// <summary>
        /// Returns the string to use in editing mode
        /// </summary>
        protected override string EditString
        {
            get
            {
                return Mirilix.Apple.Resources.Resources.StrEditComments;
            }
        }

        /// <summary>
        /// Gets the height of the comment in the cell based on the textview
        /// </summary>
        /// <param name="pAnnotation">the annotation</param>
        /// <returns>the height of the comment in the cell</returns>
        public override int GetHeight(IAnnotationNode pAnnotation, bool pWithImage)
        {
            // Row height is measured against the text width left after the optional icon, so rows
            // showing the icon wrap sooner and may be taller.
            var rect = GetDrawingRect(new BBRectangleF(0, 0, Width, 0), pWithImage);
            return PlatformColumnDrawer.GetHeight(GetStringValue(pAnnotation), (int)rect.Width);
        }

		/// <summary>
		/// Returns a string representation of the comment from a particular markup node
		/// </summary>
        /// <param name="pAnnotation">the node to pull information from</param>
        /// <returns>string representation of comments</returns>
        public override string GetStringValue (IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetComment();
        }

		/// <summary>
		/// Edits the comment value
		/// </summary>
		/// <param name="pAnnotation">The annotation to edit</param>
		/// <param name="pNewValue">The new value</param>
        protected override void EditValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            string newComment = pNewValue as string;
            // Comments are set through the shared utility, not a direct property. A non-string
            // value is passed as null.
            PlatformCommonUtilities.SetAnnotationComments(pAnnotation.Annotation, newComment);
        }

        /// <summary>
        /// Returns if the comments column can be edited.
        /// </summary>
        /// <param name="pAnnotation">the annotation to check</param>
        /// <returns>true if an annotation can be edited</returns>
        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return pAnnotation.CanEditComments();
        }
	}
}
