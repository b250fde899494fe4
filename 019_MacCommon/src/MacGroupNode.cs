using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;

namespace Mac.Common
{
    /// <summary>
    /// Markup group row in the list on Mac. It passes through to a PlatformCommon.GroupNode, so
    /// its values are summed over the group's members.
    /// </summary>
    public class MacGroupNode : MacAnnotationNode, IGroupNode
    {
        public MacGroupNode(AnnotationMarkup pAnnotation, GroupNestingNode pNode) : base(pAnnotation)
        {
            Node = new PlatformCommon.GroupNode(pAnnotation, pNode);
        }

        protected MacGroupNode(PlatformCommon.GroupNode pGroupNode) : base(null)
        {
            Node = pGroupNode;
        }

        public GroupNestingNode GroupNestingNode
        {
            get { return (Node as PlatformCommon.GroupNode).GroupNestingNode; }
        }
    }

    /// <summary>
    /// A group nested in another group, on Mac. It passes through to a PlatformCommon.SubGroupNode,
    /// which cannot be selected or edited.
    /// </summary>
    public class MacSubGroupNode : MacGroupNode, ISubGroupNode
    {
        public MacSubGroupNode(AnnotationMarkup pParentAnnotation, GroupNestingNode pNode)
            : base(new PlatformCommon.SubGroupNode(pParentAnnotation, pNode))
        {
        }
    }
}
