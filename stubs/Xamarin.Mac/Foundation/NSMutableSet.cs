// Stand-in for Apple's Foundation (Xamarin.Mac): NSMutableSet and NSMutableSet<T>.
using System.Linq;

namespace Foundation
{
	public class NSMutableSet : NSSet
	{
		public NSMutableSet() { }

		public NSMutableSet(params NSObject[] objs) : base(objs) { }

		public NSMutableSet(NSSet other) : base(other) { }

		/// <summary>
		/// A null object is skipped silently in this stub, whereas Xamarin.Mac throws an
		/// ArgumentNullException for it.
		/// </summary>
		public void Add(NSObject nso) => AddOne(nso);

		public void Remove(NSObject nso) => m_items.Remove(nso);

		public void RemoveAll() => m_items.Clear();

		public void AddObjects(params NSObject[] objects)
		{
			foreach (var o in objects)
				AddOne(o);
		}

		public void UnionSet(NSSet other) => AddObjects(other.ToArray());

		public void MinusSet(NSSet other) => m_items.RemoveAll(other.Contains);

		public void IntersectSet(NSSet other) => m_items.RemoveAll(i => !other.Contains(i));
	}

	public class NSMutableSet<TKey> : NSMutableSet where TKey : class
	{
		public NSMutableSet() { }

		public NSMutableSet(params TKey[] objs) : base(objs.Cast<NSObject>().ToArray()) { }

		public void Add(TKey obj) => base.Add(obj as NSObject);

		public void Remove(TKey obj) => base.Remove(obj as NSObject);

		public new TKey[] ToArray() => m_items.OfType<TKey>().ToArray();
	}
}
