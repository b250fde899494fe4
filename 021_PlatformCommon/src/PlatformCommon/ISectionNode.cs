/*
 * Markup list section node: a comparable node tied to a column and a key, whose annotation
 * children are reached by index, by a path of indices or as the first child.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
	public interface ISectionNode : INode, IComparable
	{
		IAnnotationNode GetFirstChild ();
		AMarkupColumn Column { get; }
		string Key { get; }
		IAnnotationNode GetChild (List<int> pPath);
		IAnnotationNode GetChild (int pIndex);
	}
}
