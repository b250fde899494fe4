using System.Collections.Generic;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    /// <summary>
    /// Base tree node. Children is created empty so callers can add without a null check, and it is
    /// only replaced by subclasses.
    /// </summary>
    public class Node : INode
    {
		#region Properties

		/// <summary>
		/// Getter for the child nodes
		/// </summary>
		public List<INode> Children { get; protected set; }

		#endregion


		#region Constructors

		/// <summary>
		/// Default constructor for the Node Class
		/// </summary>
		public Node()
		{
			Children = new List<INode>();
		}

		#endregion
	}
}
