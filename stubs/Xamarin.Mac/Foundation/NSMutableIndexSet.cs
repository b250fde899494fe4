// Stand-in for Apple's Foundation (Xamarin.Mac): NSMutableIndexSet.
using System;

namespace Foundation
{
	public class NSMutableIndexSet : NSIndexSet
	{
		public NSMutableIndexSet () { }
		public NSMutableIndexSet (nuint index) : base (index) { }
		public NSMutableIndexSet (NSIndexSet other) : base (other) { }

		public void Add (nuint index) => m_indexes.Add (index);
		public void Add (NSIndexSet other) { foreach (var i in other) m_indexes.Add (i); }
		public void Remove (nuint index) => m_indexes.Remove (index);
		public void Clear () => m_indexes.Clear ();
	}
}
