using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Framework.Views;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Annotations;
using PlatformCommon;

namespace Platform.Common
{
	/// <summary>
	/// This is a base abstract class for creating a summary from the markup table.
	/// It has an overridable method ProcessNodes() that is called with the
	/// markup nodes of each section in the table. It also has two other overrideable methods,
	/// Begin() and End() which are called appropriately.
	/// The Summarizer only writes out the columns that are visible in the Markup List. To
	/// access these columns in the Begin() call, use GetColumns(pMarkupList). To Access
	/// the nodes in the Markup Tree call pMarkupList.MarkupNodes.GetNodes().
	/// </summary>
	public abstract class ASummarizer
	{
		/// <summary>
		/// Types of summaries.
		/// Markups - summary only includes markups.
		/// Totals - summary only includes totals
		/// MarkupsAndTotals - summary includes markups and totals
		/// </summary>
		public enum IncludeTotalsEnum
		{
			Markups,
			Totals,
			MarkupsAndTotals,
			None,
		}

		/// <summary>
		/// By default hidden columns and filtered markups are left out, and the summary lists
		/// markups only, without totals.
		/// </summary>
		public ASummarizer()
		{
			m_bExcludeHiddenColumns = true;
			m_bExcludeFilteredMarkups = true;
			m_bIncludeUnits = false;
			IncludeTotals = IncludeTotalsEnum.Markups;
		}

		/// <summary>
		/// Gets the count of nodes in the markup table.
		/// </summary>
		public Int32 NodeCount { get; protected set; }

		/// <summary>
		/// Gets/protected sets the index value of the current node in the markup table.
		/// </summary>
		protected Int32 CurrentNodeIndex { get; set; }

		/// <summary>
		/// Types of summaries. Defaults to markups.
		/// </summary>
		public IncludeTotalsEnum IncludeTotals { get; set; }

		/// <summary>
		/// True if we don't want to include markups that are
		/// filtered out.
		/// </summary>
		public Boolean ExcludeFilteredMarkups
		{
			get { return m_bExcludeFilteredMarkups; }
			set { m_bExcludeFilteredMarkups = value; }
		}

		/// <summary>
		/// True if we don't want to include hidden columns.
		/// </summary>
		public Boolean ExcludeHiddenColumns
		{
			get { return m_bExcludeHiddenColumns; }
			set { m_bExcludeHiddenColumns = value; }
		}

		/// <summary>
		/// Virtual function called before creation of the summary.
		/// </summary>
		/// <returns>True</returns>
		public virtual Boolean Begin(IMarkupListViewModel pMarkupList)
		{
			return true;
		}

		/// <summary>
		/// Get the column headers from the markup list.
		/// </summary>
		/// <param name="pMarkupList">The markup list.</param>
		/// <param name="addMeasureUnitColumns">If true we'll add an extra column for Measures and depth to display the unit type.</param>
		protected List<String> GetColumnHeaders(IMarkupListViewModel pMarkupList, Boolean addMeasureUnitColumns = false)
		{
			List<String> results = new List<String>();
			List<AMarkupColumn> columns = pMarkupList.Columns;
			foreach (AMarkupColumn pColumn in columns)
			{
				if (!m_bExcludeHiddenColumns || pColumn.Visible)
				{
					results.Add(pColumn.Name);
					if (addMeasureUnitColumns && HasUnitsColumn(pColumn))
					{
						results.Add(String.Format("{0} {1}", pColumn.Name, Mirilix.Apple.Resources.Resources.StrUnits));
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Whether a units column follows the column when measurement units are included: measure
		/// columns, and "Depth", which is matched by serialization key instead of column type.
		/// The header, item and totals rows all ask this, so their cells stay aligned.
		/// </summary>
		protected static bool HasUnitsColumn(AMarkupColumn pColumn)
		{
			return pColumn.ColumnType == MarkupListColumnType.Measure || pColumn.SerializationKey == "Depth";
		}

		protected List<AMarkupColumn> GetColumns(IMarkupListViewModel pMarkupList)
		{
			if (m_bExcludeHiddenColumns)
			{
				// Returns the same set of columns as GetColumnHeaders when addMeasureUnitColumns
				// is false, so headers and data stay aligned.
				return pMarkupList.GetVisibleColumns();
			}

			return pMarkupList.Columns;
		}

		/// <summary>
		/// Virtual function called after the CreateSummary() function has processed each line
		/// in the markup node table.
		/// </summary>
		/// <returns>True</returns>
		public virtual Boolean End()
		{
			return true;
		}

		/// <summary>
		/// Public funtion called to invoke creation of the summary.
		/// </summary>
		public void CreateSummary()
		{
			IMarkupListViewModel markupList = AApplicationBase.Core.MarkupList;
			// Begin is called before filters are cleared, so columns and nodes it reads still
			// reflect the user's active filter.
			Begin(markupList);
			IDocumentContext context = AApplicationBase.Core.ActiveDocumentContext;
			// The filter is cloned before ClearFilters, so the user's column filters can be
			// reapplied once the summary is done.
			MarkupFilterInfo filter = markupList.GetMarkupFilterInfo( context ).Clone() as MarkupFilterInfo;
			// Filters are cleared only when filtered markups must be included and some column is
			// actually filtered.
			Boolean needFilterClear = !ExcludeFilteredMarkups && filter.ColumnsFiltered.Count > 0;
			if (needFilterClear)
			{
				markupList.ClearFilters();
			}

			IMarkupListModel viewNodes = markupList.MarkupNodes;
			List<ISectionNode> nodes = viewNodes.GetNodes();
			// Counts every included node before any section is processed, so ProcessNodes can
			// report progress against NodeCount. CurrentNodeIndex is only reset here; subclasses
			// advance it.
			NodeCount = 0;
			CurrentNodeIndex = 0;

			foreach (ISectionNode section in nodes)
			{
				foreach (INode child in section.Children)
				{
					IAnnotationNode annotationNode = child as IAnnotationNode;
					if (annotationNode != null)
					{
						// This test must stay the same as the one in the second pass, or NodeCount
						// will not match the nodes actually passed to ProcessNodes.
						Boolean passesIfFilterIgnored = !ExcludeFilteredMarkups || !(annotationNode.Annotation.Filtered);
						if (passesIfFilterIgnored)
						{
							NodeCount++;
						}
					}
				}
			}

			foreach (ISectionNode section in nodes)
			{
				List<IAnnotationNode> sectionMarkups = new List<IAnnotationNode>();
				foreach (INode child in section.Children)
				{
					IAnnotationNode annotationNode = child as IAnnotationNode;
					if (annotationNode != null)
					{
						Boolean passesIfFilterIgnored = !ExcludeFilteredMarkups || !(annotationNode.Annotation.Filtered);
						if (passesIfFilterIgnored)
						{
							sectionMarkups.Add(annotationNode);
						}
					}
				}
				// ProcessNodes is called for every section, even when all of that section's
				// markups were excluded and the list is empty.
				ProcessNodes(markupList, section, sectionMarkups);
			}

			End();

			// Filters are reapplied after End. If ProcessNodes or End throws, the user's filters
			// stay cleared.
			if (needFilterClear)
			{
				// re-filter by column filters
				markupList.ApplyFilters(context, filter);
			}
		}

		/// <summary>
		/// Overridable function to process the annotation nodes of one section.
		/// </summary>
		/// <param name="pSection">The ISectionNode.</param>
		/// <param name="pNodes"></param>
		protected abstract void ProcessNodes(IMarkupListViewModel pMarkupList, ISectionNode pSection, List<IAnnotationNode> pNodes);

		/// <summary>
		/// Function to return an IAnnotationNode node when given an AnnotationMarkup.
		/// </summary>
		/// <param name="pAnnotation">The AnnotationMarkup.</param>
		/// <returns>A Mirilix.Framework.Views.IAnnotationNode.</returns>
		protected IAnnotationNode FindNode(AnnotationMarkup pAnnotation)
		{
			return null;
		}

		/// <summary>
		/// Gets the total for a given column.
		/// </summary>
		/// <param name="pColumn"></param>
		/// <param name="pNodes"></param>
		/// <returns></returns>
		protected static Decimal GetTotalForNumberColumn(CustomColumnNumber pColumn, List<IAnnotationNode> pNodes)
		{
			Decimal total = new Decimal(0);
			foreach ( IAnnotationNode node in pNodes )
			{
				if(node.Annotation.NORLANIAColumnData != null )
				{
					// The column's display order is used as the index into the annotation's column
					// data. Values that do not parse as decimals, including empty ones, are
					// skipped and add nothing to the total.
					String data = node.Annotation.NORLANIAColumnData.ElementAtOrDefault((Int32)pColumn.DisplayOrder);
					Decimal value;
					Boolean isNumber = Decimal.TryParse(data, out value);
					if(isNumber)
					{
						total += value;
					}
				}
			}
			return total;
		}

		protected Boolean m_bIncludeUnits;
		private Boolean m_bExcludeFilteredMarkups;
		private Boolean m_bExcludeHiddenColumns;
	}
}
