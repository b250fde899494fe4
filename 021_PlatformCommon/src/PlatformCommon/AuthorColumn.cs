using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    /// <summary>
    /// A column in the text table view that holds the author.
    /// </summary>
    public class AuthorColumn : TextBasedColumn
    {
        /// <summary>
        /// Create a Column where the Author of a markup is stored
        /// </summary>
        /// <param name="pName">Name of the column</param>
        /// <param name="pWidth">Width of the column in the table view</param>
        /// <param name="pVisible">Visibility of the column in the table view</param>
        public AuthorColumn(string pName, string pSerializationKey, int pWidth, bool pVisible) :
        base(pName, pSerializationKey, pWidth, pVisible)
        {
        }

        /// <summary>
        /// Getter for the string to use when editing
        /// </summary>
        protected override string EditString
        {
            get
            {
                return "Edit Author";
            }
        }

        /// <summary>
        /// Returns a string representation of the author of a particular markup annotation
        /// </summary>
        /// <param name="pAnnotation">the node to pull information from</param>
        /// <returns>string representation of the author</returns>
        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            // Shows the author text from the node's GetAuthor. Editing writes to Annotation.Title.
            return pAnnotation.GetAuthor();
        }

        /// <summary>
        /// Edit the value of the author 
        /// </summary>
        protected override void EditValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            var newAuthor = pNewValue as string;
            // Any non-string new value becomes a null title through the "as" cast.
            pAnnotation.Annotation.Title = newAuthor;
        }
    }
}
