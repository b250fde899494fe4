using System;
using System.Collections.Generic;
using Mirilix.PDF.Sync.Operation;

namespace Mirilix.Foundation.Core
{
	/// <summary>
	/// an object repreesenting the data stored by the sync manager. the backing lists are stored as a SortedDictionary.
	/// 
	/// <para>this can be treated as a list with each item being an ISyncOperation but it also allows dictionary access 
	/// using pairs of ints which represent the groupings and indexes of the lists. These lists are ordered based
	/// on the int value of SyncCategoryType.</para>
	/// </summary>
	public interface ISyncOperations : IEnumerable<ISyncOperation>
	{
		/// <summary>
		/// Operations is a SortedDictionary, so sections come out in SyncCategoryType order.
		/// </summary>
		SortedDictionary<SyncCategoryType, List<ISyncOperation>> Operations { get; }
		
		int Count { get; }
		
		int TotalOperations { get; }
		
		bool HasConflict { get; }
		
		/// <summary>
		/// A section is the position of a category in that order.
		/// </summary>
		int GetCount(int pSection);
		
		List<ISyncOperation> GetOperations (SyncCategoryType pCategory);
		
		void ForEach (Action<ISyncOperation> pAction);
		
		void Add (ISyncOperation pOperation);
		
		void Add (SyncCategoryType pCategory, ISyncOperation pOperation);
		
		void Remove (ISyncOperation pOperation);
		
		void Remove (SyncCategoryType pCategory, ISyncOperation pOperation);
		
		void Clear ();
		
		int IndexOf (ISyncOperation pOperation);
		
		SyncCategoryType GetCategory (int pSection);
		
		int GetCategoryIndex (ISyncOperation pOperation);

		/// <summary>
		/// The indexer takes a section and then an index inside that section.
		/// </summary>
		ISyncOperation this [int pSection, int pIndex] { get; }
	}
}
