using Mirilix.Framework.Views;
using System.Collections.Generic;

namespace PlatformCommon
{
	/// <summary>
	/// A section groups markups that share a key for the column the list is grouped by. Sections
	/// sort by their first child.
	/// </summary>
	public class SectionNode : Node, ISectionNode
	{
		#region Properties

		/// <summary>
		/// Gets the column that markups are sorted by
		/// </summary>
		public AMarkupColumn Column
		{ 
			get { return m_oColumn; }
		}

		/// <summary>
		/// Gets the key representing this section
		/// </summary>
		public string Key
		{
			get { return m_sKey; }
		}

		#endregion

		#region Member Variables
		AMarkupColumn m_oColumn;
		string m_sKey;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor of the Section Node
		/// </summary>
		/// <param name="pChildren">sectiopn children</param>
		/// <param name="pColumn">the column that markups will be sorted by</param>
        /// <param name="pKey">The section key</param>
		public SectionNode(List<INode> pChildren, AMarkupColumn pColumn, string pKey)
		{
			// The caller's list is used as the children, not copied, so later changes to either
			// are shared.
			Children = pChildren;
			m_oColumn = pColumn;
            m_sKey = pKey;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Get the first child in this section, if null, returns null
		/// </summary>
		/// <returns>The markup annotation node of the first child</returns>
		public IAnnotationNode GetFirstChild()
		{
			// An empty section yields null, which is then handed to the column's Compare when
			// sections are sorted.
			if (Children != null && Children.Count > 0)
			{
				return Children[0] as IAnnotationNode;
			}
			return null;
		}

		/// <summary>
		/// Compare this section's first child with another section's first child
		/// </summary>
		/// <param name="pNode">the other section</param>
		public int CompareTo(object pNode)
		{
			var node = pNode as ISectionNode;

			// Anything that is not a section sorts before this one.
			if (node == null)
			{
				return -1;
			}
			// Sections compare only by their first child, so the order of children inside each
			// section decides where the section lands.
			return m_oColumn.Compare(GetFirstChild(), node.GetFirstChild());
		}

		/// <summary>
		/// Gets a child node from a path
		/// </summary>
		/// <param name="pPath">The path to the child node</param>
		/// <returns>the child node</returns>
		public IAnnotationNode GetChild(List<int> pPath)
		{
			int size = pPath.Count;

			INode child;

			List<INode> childsChildren = Children;

			// Every index but the last selects a child list. The last index selects the node, so
			// an empty path throws.
			for(int i = 0; i < size - 1; i++)
			{
				childsChildren = childsChildren[pPath[i]].Children;
			}		

			child = childsChildren[pPath[size-1]];

			return child as IAnnotationNode;
		}

		/// <summary>
		/// Get a child a the specified index
		/// </summary>
		/// <param name="pIndex">The index</param>
		/// <returns>The child</returns>
		public IAnnotationNode GetChild(int pIndex)
		{
			return Children[pIndex] as IAnnotationNode;
		}

		#endregion
	}
}
