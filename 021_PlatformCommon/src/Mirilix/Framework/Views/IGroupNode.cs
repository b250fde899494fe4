/*
 * Annotation node for a group, exposing the group's nesting node.
 */
using Mirilix.PDF.Annotations;

namespace Mirilix.Framework.Views
{
    public interface IGroupNode : IAnnotationNode
    {
        #region Properties

        GroupNestingNode GroupNestingNode { get; }

        #endregion Properties
    }
}
