using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;

namespace Mac.Common {
    /// <summary>
    /// Represents the a reply annotation in the document list on Mac.
    /// </summary>
    public class MacReplyNode : MacAnnotationNode, IReplyNode {
        /// <summary>
        /// Adds no behaviour of its own; the IReplyNode marker lets reply annotations be told apart
        /// in the list.
        /// </summary>
        public MacReplyNode(AnnotationMarkup pAnnotation) : base(pAnnotation) {
        }
    }
}
