using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;

namespace PlatformCommon
{
	/// <summary>
	/// Summary description for ReplyNode.
	/// </summary>
	public class ReplyNode : AnnotationNode, IReplyNode
	{
		/// <summary>
		/// A markup reply shown in the list, marked with IReplyNode.
		/// </summary>
		public ReplyNode(AnnotationMarkup pAnnotation) : base(pAnnotation)
		{
		}
	}
}
