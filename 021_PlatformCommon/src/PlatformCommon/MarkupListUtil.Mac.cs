/*
 * Static helpers for a markup list that compare and sort its columns, build the tree of annotation
 * nodes it shows, and map annotations back to positions in it. CreateNode builds the node for one
 * markup, PopulateGroupNode expands grouped parents by recursing through the nesting tree, and
 * CreateReplyNodes hangs reply threads under a node. Every node comes from Redline.Factory cast to
 * IPlatformCommonFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Framework;
using Mirilix.Framework.Doc;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;

namespace PlatformCommon
{
public static class MarkupListUtil
{
	/// <summary>
	/// Lists of different length never match. For equal lengths, only entries of
	/// pUserDefinedColumns that are CustomColumn are compared by position with pColumns, and other
	/// entries count as matching, so two empty lists give true.
	/// </summary>
	public static bool AreSameCustomColumns(BSIColumns pColumns, List<AMarkupColumn> pUserDefinedColumns)
	{
		if (pColumns.Count != pUserDefinedColumns.Count)
		{
			return false;
		}
		var flag = true;

		for (int i = 0; i < pUserDefinedColumns.Count; i++)
		{
			var column = pUserDefinedColumns[i];
			if (column is CustomColumn cColumn)
			{
				flag &= cColumn.ColumnItem.Equals(pColumns[i]);
			}
		}
		return flag;
	}

	public static int ColumnComparer(AMarkupColumn pColumn1, AMarkupColumn pColumn2)
	{
		// Custom columns won't be serialized and cannot compare with standard columns.
		if (pColumn1 is CustomColumn cColumn1 && pColumn2 is CustomColumn cColumn2)
		{
			return cColumn1.DisplayOrder.CompareTo(cColumn2.DisplayOrder);
		}
		else
		{
			// Reached for two standard columns and also for a mixed pair, which is then ordered by
			// SerializationKey.
			return pColumn1.SerializationKey.CompareTo(pColumn2.SerializationKey);
		}
	}

	public static IAnnotationNode CreateNode(AnnotationMarkup pAnnMarkup, bool pPopulateReplies)
	{
		IAnnotationNode annNode;

		// Only a grouped parent that is neither a measure count nor a CloudPlus item becomes an
		// expandable group. Every other markup, including such grouped parents, becomes a single
		// node.
		if (pAnnMarkup.IsGroupedParent && !(pAnnMarkup is AnnotationMeasureCount) && AInteractionBase.DetermineCloudPlusItemType(pAnnMarkup) == CloudPlusItemType.None)
		{
			annNode = (Redline.Factory as IPlatformCommonFactory).CreateGroupNode(pAnnMarkup, pAnnMarkup.GroupNesting);
			PopulateGroupNode(annNode, pAnnMarkup.GroupNesting.ChildNodes, pPopulateReplies);
		}
		else
		{
			annNode = (Redline.Factory as IPlatformCommonFactory).CreateAnnotationNode(pAnnMarkup);

			if (pPopulateReplies)
			{
				CreateReplyNodes(annNode);
			}
		}

		return annNode;
	}

	public static void CreateReplyNodes(IAnnotationNode pNode)
	{
		// Depth-first: each reply's own replies go under that reply's node, so the tree mirrors
		// the reply thread at any depth.
		foreach (AnnotationMarkup reply in pNode.Annotation.Replies)
		{
			var replyNode = (Redline.Factory as IPlatformCommonFactory).CreateReplyNode(reply);

			pNode.Children.Add(replyNode);
			CreateReplyNodes(replyNode);
		}
	}

	public static string GetKey(AnnotationMarkup pAnnMarkup, AMarkupColumn pSelectedColumn)
	{
		// A temporary node is built only so the column can compute its sort text; a null result
		// becomes an empty string so every key can be compared.
		var tempAnnNode = (Redline.Factory as IPlatformCommonFactory).CreateAnnotationNode(pAnnMarkup);
		var key = pSelectedColumn.GetStringValueForSorting(tempAnnNode) ?? string.Empty;

		return key;
	}

	public static List<IndexPath> FindIndexPaths(List<Annotation> pAnnotations, IMarkupListModel pMarkupNodes)
	{
		List<IndexPath> indexPaths = new List<IndexPath>();
		// A null pAnnotations gives an empty list. When annotations inside groups are selected,
		// those are located and pAnnotations is ignored. Otherwise only markups that are not
		// grouped children are looked up. In both cases, annotations with no path in the model are
		// skipped.
		if (pAnnotations != null)
		{
			if (!AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations.IsEmpty)
			{
				foreach (IAnnotationNode an in AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations)
				{

					var path = pMarkupNodes.FindPath(an, true);
					if (path != null)
					{
						indexPaths.Add(path);
					}
				}
			}
			else
			{
				foreach (var annotation in pAnnotations)
				{
					if (annotation is AnnotationMarkup am && !am.IsGroupedChild)
					{
						var path = pMarkupNodes.FindPath(annotation, false);
						if (path != null)
						{
							indexPaths.Add(path);
						}
					}
				}
			}
		}
		return indexPaths;
	}

	public static AnnotationMarkup GetGroupParent(IAnnotationNode pAnnotation)
	{
		return pAnnotation.GetGroupedParent();
	}

	public static int NodeComparer(ISectionNode pNode1, ISectionNode pNode2)
	{
		return pNode1.CompareTo(pNode2);
	}

	/// <summary>
	/// Populates a group node and its children
	/// </summary>
	/// <param name="pAnnNode">The group node</param>
	/// <param name="pChildNodes">The Group's nesting tree following this nodes position in the tree</param>
	/// <param name="pPopulateReplies">Whether replies should be created for group children</param>
	public static void PopulateGroupNode(IAnnotationNode pAnnNode, List<GroupNestingNode> pChildNodes, bool pPopulateReplies)
	{
		if (pChildNodes != null)
		{
			foreach (GroupNestingNode nestNode in pChildNodes)
			{
				IAnnotationNode node;
				// A nesting node without its own markup stands for the group parent of pAnnNode. A
				// leaf whose markup is still null is left out.
				var markup = nestNode.Markup ?? GetGroupParent(pAnnNode);
				// If the node has children, we must recursively build the tree, else we create a node for the current GroupNestingNode
				if (nestNode.HasChildren)
				{
					node = (Redline.Factory as IPlatformCommonFactory).CreateSubGroupNode(markup, nestNode);
					pAnnNode.Children.Add(node);
					PopulateGroupNode(node, nestNode.ChildNodes, pPopulateReplies);
				}
				else if (markup != null)
				{
					node = (Redline.Factory as IPlatformCommonFactory).CreateAnnotationNode(markup);
					pAnnNode.Children.Add(node);
					if (pPopulateReplies)
					{
						CreateReplyNodes(node);
					}
				}
			}
		}
	}

	public static void SetAnnotationFilter(AnnotationMarkup pAnnMarkup, bool pFilter)
	{
		// For a grouped parent, the flag is set on the parent and on each entry of GroupChildren,
		// so the group is filtered as a whole.
		if (pAnnMarkup.IsGroupedParent)
		{
			pAnnMarkup.Filtered = pFilter;
			var children = pAnnMarkup.GroupChildren;
			foreach (AnnotationMarkup child in children)
			{
				child.Filtered = pFilter;
			}
		}
		else
		{
			pAnnMarkup.Filtered = pFilter;
		}
	}

	public static bool TempCheck(Document pDocument)
	{
		// True only for a temporary document that is not a remote temporary one.
		return !pDocument.IsTempRemote && pDocument.IsTemp;
	}
}
}
