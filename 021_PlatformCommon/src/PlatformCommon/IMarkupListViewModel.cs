/*
 * View model behind the markup list. It owns the columns and their display order, the active and
 * selected column, the sort direction and the IMarkupListModel of nodes, and rebuilds them from
 * all annotations, a given list or a document context. Filters, search, checkbox toggling and
 * replies act on that data. Events report load start and end, column changes, and annotations
 * selected, added, updated or deleted by index path. User settings and custom column files are
 * read from XML and written as XML.
 */
using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;
using Mirilix.Framework;
using PlatformCommon;
using System.Xml.Linq;
using System.Xml;
using Mirilix.Core.Framework.DocumentView;

namespace PlatformCommon
{
	public interface IMarkupListViewModel
	{
		event Mirilix.PDF.Handler OnColumnSelected;
		event Mirilix.PDF.Handler OnMarkupListLoadStart;
		event Mirilix.PDF.Handler OnMarkupListLoadEnd;
		event Mirilix.PDF.Handler OnColumnsReordered;
		event Mirilix.PDF.Handler OnRebuild;
		event HandlerIndexPaths OnAnnotationsSelected;
		event HandlerAnnotationInt OnReplyAdded;
		event HandlerIndexPaths OnAnnotationsAdded;
		event HandlerIndexPathsINode OnAnnotationsDeleted;
		event HandlerIndexPaths OnAnnotationsUpdated;

		int ActiveColumnIndex { get; }

		List<AMarkupColumn> Columns { get; }

		bool SortAscending { get; }

		IMarkupListModel MarkupNodes { get; }

		List<string> ColumnDisplayOrder { get; }

		AMarkupColumn SelectedColumn { get; }

		/// <summary>
		/// Typed accessors for the status, comments, lock and checkmark columns, alongside the
		/// general Columns list.
		/// </summary>
		StatusColumn StatusColumn { get; }

		CommentsColumn CommentsColumn { get; }

		LockColumn LockColumn { get; }

		CheckmarkColumn CheckmarkColumn { get; }

		void Rebuild();
		void Rebuild(List<AnnotationMarkup> pAnnotations);
		void ColumnSelected(AMarkupColumn pColumn);
		List<AMarkupColumn> GetVisibleColumns();
		void RebuildColumnOrder();
		void RebuildMarkupList(IDocumentContextCore pDocumentContext);
		void LoadUserSettings(XElement pNode);
		/// <summary>
		/// Loading reads an XElement, while saving writes to an XmlTextWriter.
		/// </summary>
		void SaveUserSettings(XmlTextWriter pNode);

		List<AMarkupColumn> CalcVisibleColumns ();
		void ClearFilters();
		void ApplyFilters(IDocumentContext pContext, MarkupFilterInfo pInfo);
		
		MarkupFilterInfo GetMarkupFilterInfo(IDocumentContextCore pDocumentContext);
		
		//filter
		bool IsFiltered(IDocumentContextCore pDocumentContext, AnnotationMarkup pAnnMarkup);
		/// <summary>
		/// Returns whether the filters hide the markup; this overload skips pIgnoreColumn, so the
		/// filter list of that column can show every item.
		/// </summary>
		bool IsFiltered(IDocumentContextCore pDocumentContext, AnnotationMarkup pAnnMarkup, AMarkupColumn pIgnoreColumn);
		
		bool CanEditAnnotation(AMarkupColumn pColumn, IAnnotationNode pAnnotation);
		void ToggleCheckBox(AMarkupColumn pColumn, IAnnotationNode pAnnotation);
		
		/// <summary>
		/// Returns the markups listed in a column's filter; picking one of them goes through
		/// AnnotationFilterSelected, and picking the all item goes through AllFilterItemSelected.
		/// </summary>
		List<AnnotationMarkup>  GetFilterAnnotations(AMarkupColumn pColumn);
		void AnnotationFilterSelected(AMarkupColumn pColumn, AnnotationMarkup pAnnotation);
		void AllFilterItemSelected(AMarkupColumn pColumn);
		void ToggleMarkups();
		
		void AddReply(AnnotationMarkup pAnnotation);

		void Search(string pText);

		//CustomColumn
		void ProcessCustomColumnsFile(XElement pHeader);
		
		void ImportCustomColumnFile(string pFullPath);
		
		IAnnotationNode GetAnnotationOrGroupNode(AnnotationMarkup pAnnotation);
	}
}
