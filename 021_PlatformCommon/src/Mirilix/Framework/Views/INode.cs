using System.Collections.Generic;

namespace Mirilix.Framework.Views
{
    /// <summary>
    /// Children may include any kind of node.
    /// </summary>
    public interface INode
    {
        #region Properties

        /// <summary>
        /// Gets or sets a set of all children nodes.
        /// </summary>
        List<INode> Children { get; }

        #endregion Properties
    }
}
