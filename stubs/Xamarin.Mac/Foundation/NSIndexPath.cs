// Stand-in for Apple's Foundation (Xamarin.Mac): NSIndexPath.
using System;
using System.Linq;

namespace Foundation
{
	/// <summary>A path of indexes; collection views use (section, item).</summary>
	public class NSIndexPath : NSObject, IComparable<NSIndexPath>
	{
		readonly nint[] m_indexes;

		NSIndexPath(params nint[] indexes) { m_indexes = indexes; }

		public static NSIndexPath FromItemSection(nint item, nint section) => new NSIndexPath(section, item);

		public static NSIndexPath FromRowSection(nint row, nint section) => new NSIndexPath(section, row);

		public static NSIndexPath FromIndex(nuint index) => new NSIndexPath((nint)index);

		public nint Section => m_indexes.Length > 0 ? m_indexes[0] : 0;

		public nint Item => m_indexes.Length > 1 ? m_indexes[1] : 0;

		public nint Row => Item;

		public nint Length => m_indexes.Length;

		/// <summary>
		/// A position out of range throws here, whereas Foundation returns NSNotFound.
		/// </summary>
		public nuint IndexAtPosition(nint position) => (nuint)m_indexes[(int)position];

		protected override bool IsEqualTo(NSObject other) => other is NSIndexPath p && p.m_indexes.SequenceEqual(m_indexes);

		public override int GetHashCode() => m_indexes.Aggregate(17, (h, i) => h * 31 + i.GetHashCode());

		public int CompareTo(NSIndexPath other)
		{
			for (int i = 0; i < Math.Min(m_indexes.Length, other.m_indexes.Length); i++)
				if (m_indexes[i] != other.m_indexes[i])
					return m_indexes[i].CompareTo(other.m_indexes[i]);
			return m_indexes.Length.CompareTo(other.m_indexes.Length);
		}

		public nint Compare(NSIndexPath other) => CompareTo(other);

		public override string Description => "{" + string.Join(", ", m_indexes) + "}";
	}
}
