/*
 * Groups pending sync operations by category for a sectioned list. Operations live in a dictionary
 * sorted by category type, and m_oCategories mirrors its keys so a section number maps to a
 * category and back by binary search. Add creates a category's list on first use and Remove drops
 * it when it empties, rebuilding the key array each time. Most members lock the dictionary, but
 * the section lookups, Find and enumeration read it without the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync.Operation;
using CoreFoundation;

namespace Mirilix.PDF.Sync
{
	public class SyncOperations : IEnumerable<ISyncOperation>
	{
		/// <summary>
		/// Keyed by category type in enum order; each list holds that category's operations in the
		/// order they were added.
		/// </summary>
		private SortedDictionary<SyncCategoryType, List<ISyncOperation>> m_oOperations;
		/// <summary>
		/// Snapshot of the category keys used as section indexes; it is rebuilt when a category is
		/// added or removed.
		/// </summary>
		private SyncCategoryType[] m_oCategories;

		public SyncOperations()
			: base()
		{
			m_oOperations = new SortedDictionary<SyncCategoryType, List<ISyncOperation>>();
		}

		/// <summary>
		/// Counts categories, which are the sections, not operations; TotalOperations counts
		/// operations.
		/// </summary>
		public int Count
		{
			get
			{
				lock (m_oOperations)
					return m_oOperations.Count;
			}
		}

		public int TotalOperations
		{
			get
			{
				lock (m_oOperations)
				{
					var cnt = 0;
					foreach (var pair in m_oOperations)
						cnt += pair.Value.Count;

					return cnt;
				}
			}
		}

		/// <summary>
		/// True only if a file-modified or check-in conflict has no resolution chosen yet;
		/// operations in other categories never count.
		/// </summary>
		public bool HasConflict
		{
			get
			{
				lock (m_oOperations)
				{
					//  If the operation is not resolved
					// and expecting to have a resolution we will ask to resolve conflicts.
					List<ISyncOperation> allFileConflicts;

					if (m_oOperations.TryGetValue(SyncCategoryType.FileModifiedConflict, out allFileConflicts))
					{
						var firstUnresolvedFileConflict = allFileConflicts.Find(conf => !conf.MarkedForResolve);
						if (firstUnresolvedFileConflict != null)
							return true;
					}

					List<ISyncOperation> allCheckConflicts;
					if (m_oOperations.TryGetValue(SyncCategoryType.Checkin, out allCheckConflicts))
					{
						var firstUnresolvedCheckConflict = allCheckConflicts.Find(conf => !conf.MarkedForResolve);
						if (firstUnresolvedCheckConflict != null)
							return true;
					}

					return false;
				}
			}
		}

		/// <summary>
		/// Returns 0 before any category was ever added. After Clear, m_oCategories still holds the
		/// old keys, so GetCategory succeeds and the null list from GetOperations gives 0. A
		/// section outside the array throws IndexOutOfRangeException.
		/// </summary>
		public int GetCount(int pSection)
		{
			if (m_oCategories == null)
				return 0;

			lock (m_oOperations)
			{
				var category = GetCategory(pSection);
				var operations = GetOperations(category);

				return operations?.Count ?? 0;
			}
		}

		/// <summary>
		/// Returns the live list rather than a copy, or null if the category has none. Changes made
		/// through it bypass the lock.
		/// </summary>
		public List<ISyncOperation> GetOperations(SyncCategoryType pCategory)
		{
			lock (m_oOperations)
			{
				List<ISyncOperation> operations;
				m_oOperations.TryGetValue(pCategory, out operations);
				return operations;
			}
		}

		private void Sort(SyncCategoryType pCategory)
		{
			lock (m_oOperations)
			{
				var operations = GetOperations(pCategory);
				if (operations != null)
				{
					operations.Sort((x, y) => x.Priority == y.Priority
														? String.Compare(x.SyncFile.Name, y.SyncFile.Name, true, CultureInfo.InvariantCulture)
														: x.Priority.CompareTo(y.Priority));
				}
			}
		}

		public void Add(ISyncOperation pOperation)
		{
			Add(pOperation.Category.CategoryType, pOperation);
		}

		/// <summary>
		/// Duplicates are not checked, so the same operation can be added twice and then appears
		/// twice in its section.
		/// </summary>
		public void Add(SyncCategoryType pCategory, ISyncOperation pOperation)
		{
			lock (m_oOperations)
			{
				List<ISyncOperation> operations;
				if (!m_oOperations.TryGetValue(pCategory, out operations))
				{
					operations = new List<ISyncOperation>();
					m_oOperations.Add(pCategory, operations);
					RebuildCategories();
				}
				operations.Add(pOperation);
			}
		}

		public void Remove(ISyncOperation pOperation)
		{
			Remove(pOperation.Category.CategoryType, pOperation);
		}

		/// <summary>
		/// Removes the first matching entry. When the list empties, the category and its section
		/// disappear, and later sections shift down by one; with sections A, B, C, removing B's
		/// last operation makes C section 1.
		/// </summary>
		public void Remove(SyncCategoryType pCategory, ISyncOperation pOperation)
		{
			lock (m_oOperations)
			{
				List<ISyncOperation> operations;
				if (m_oOperations.TryGetValue(pCategory, out operations))
				{
					operations.Remove(pOperation);
					if (operations.Count == 0)
					{
						m_oOperations.Remove(pCategory);
						RebuildCategories();
					}
				}
			}
		}

		/// <summary>
		/// Keys come out sorted, so m_oCategories stays sorted and BinarySearch in
		/// GetCategoryIndex stays valid. Called under the lock on m_oOperations.
		/// </summary>
		private void RebuildCategories()
		{
			m_oCategories = new SyncCategoryType[m_oOperations.Count];
			m_oOperations.Keys.CopyTo(m_oCategories, 0);
		}

		/// <summary>
		/// m_oCategories is not rebuilt here, so section lookups still see the old categories until
		/// an Add creates a category again.
		/// </summary>
		public void Clear()
		{
			lock (m_oOperations)
			{
				m_oOperations.Clear();
			}
		}

		/// <summary>
		/// Returns -1 when the operation's category has no list or the list lacks it. Otherwise the
		/// index is the row within its section.
		/// </summary>
		public int IndexOf(ISyncOperation pOperation)
		{
			var list = GetOperations(pOperation.Category.CategoryType);
			return list?.IndexOf(pOperation) ?? -1;
		}

		/// <summary>
		/// Throws NullReferenceException before the first Add, and IndexOutOfRangeException for a
		/// section outside the array.
		/// </summary>
		public SyncCategoryType GetCategory(int pSection)
		{
			return m_oCategories[pSection];
		}

		/// <summary>
		/// For a type not present, BinarySearch returns a negative number, the bitwise complement
		/// of where the type would go; for example, -1 if it would sort first. Before the first
		/// Add, the null array throws ArgumentNullException.
		/// </summary>
		public int GetCategoryIndex(ISyncOperation pOperation)
		{
			return Array.BinarySearch(m_oCategories, pOperation.Category.CategoryType);
		}

		/// <summary>
		/// Returns the first operation for a file, not a directory, whose document has the same
		/// server path, scanning categories in enum order; it returns null if none matches.
		/// </summary>
		public ISyncOperation Find(ACloudStorageDocument pDocument)
		{
			foreach (var pair in m_oOperations)
			{
				var operation = pair.Value.Find(o => pDocument.ServerPath == o.Document.ServerPath && !o.Document.IsDirectory);
				if (operation != null)
					return operation;
			}
			return null;
		}

		#region Public Indexer

		/// <summary>
		/// Takes the category at section pSection, then item pIndex in its list. It returns null
		/// only when that category's list is gone after Clear.
		/// </summary>
		public ISyncOperation this[int pSection, int pIndex]
		{
			get
			{
				var category = GetCategory(pSection);
				var operations = GetOperations(category);
				return operations != null ? operations[pIndex] : null;
			}
		}

		#endregion

		#region IEnumerable<ISyncOperation> Members

		/// <summary>
		/// Yields operations category by category in enum order, and in list order within each.
		/// Adding or removing operations during enumeration makes the underlying enumerators throw
		/// InvalidOperationException.
		/// </summary>
		private IEnumerator<ISyncOperation> GetOperationEnumerator()
		{
			foreach (var pair in m_oOperations)
			{
				foreach (var operation in pair.Value)
				{
					yield return operation;
				}
			}
		}

		public IEnumerator<ISyncOperation> GetEnumerator()
		{
			return GetOperationEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetOperationEnumerator();
		}

		#endregion

	}

}
