/*
 * Markup list model: an ordered list of section nodes, each holding annotation nodes that are
 * addressed by section and index or by IndexPath. Sections can be added, reversed or sorted with a
 * comparison. FindPath locates an annotation or node, optionally resolving to a group child, and
 * annotations are added under a column and key or removed.
 */
using System;
using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;
using PlatformCommon;

namespace PlatformCommon
{
	public interface IMarkupListModel
	{
		int Count { get; }
		ISectionNode GetSection(int pIndex);
		IAnnotationNode GetAnnotationNode(int pSection, int pAnnotationIndex);
		IAnnotationNode GetChildNode(IndexPath pPath);
		INode GetParentFromPath(IndexPath pPath);
		List<ISectionNode> GetNodes();
		void Add(ISectionNode pNode);
		void Reverse();
		void Sort(Comparison<ISectionNode> pComparison);
		IndexPath FindPath(Annotation pAnnotation, bool pGetGroupChild);
		IndexPath FindPath(IAnnotationNode pAnnotation, bool pGetGroupChild);
		void RemoveAnnotation(Annotation pAnnotation);
		void AddAnnotation(IAnnotationNode pAnnotation, AMarkupColumn pSelectedColumn, string pKey);
	}
}
