// Stand-in for Apple's Foundation (Xamarin.Mac): NSString.
using System;

namespace Foundation
{
	public class NSString : NSObject, IComparable<NSString>
	{
		readonly string m_value;

		public static readonly NSString Empty = new NSString(string.Empty);

		public NSString() : this(string.Empty) { }

		public NSString(string str)
		{
			m_value = str ?? throw new ArgumentNullException(nameof(str));
		}

		/// <summary>A copy of the string the handle belongs to.</summary>
		public NSString(IntPtr handle) : this(FromHandle(handle) ?? string.Empty) { }

		public nint Length => m_value.Length;

		public static string FromHandle(IntPtr handle) => (Lookup(handle) as NSString)?.m_value;

		public override string ToString() => m_value;

		public override string Description => m_value;

		public NSString PathExtension => new NSString(System.IO.Path.GetExtension(m_value).TrimStart('.'));

		public NSString LastPathComponent => new NSString(System.IO.Path.GetFileName(m_value));

		/// <summary>
		/// Only the current user's home replaces the tilde, so "~name/x" becomes the home path
		/// followed by "name/x", where Foundation expands it to that user's home.
		/// </summary>
		public NSString ExpandTildeInPath() => new NSString(m_value.StartsWith("~") ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify) + m_value.Substring(1) : m_value);

		/// <summary>
		/// Path.Combine drops the base when the component is rooted, so "/x" gives "/x" here, where
		/// Foundation gives "a/x" for base "a".
		/// </summary>
		public NSString AppendPathComponent(NSString component) => new NSString(System.IO.Path.Combine(m_value, component.ToString()));

		/// <summary>A new string with the characters in range replaced by newValue.</summary>
		public NSString Replace(NSRange range, NSString newValue)
		{
			// A range outside the string is clamped here, where Foundation raises a range
			// exception.
			int loc = (int)Math.Min(Math.Max(0, (long)range.Location), m_value.Length);
			int len = (int)Math.Min(Math.Max(0, (long)range.Length), m_value.Length - loc);
			return new NSString(m_value.Substring(0, loc) + (newValue?.m_value ?? string.Empty) + m_value.Substring(loc + len));
		}

		public static implicit operator string(NSString str) => str?.m_value;

		public static explicit operator NSString(string str) => str == null ? null : new NSString(str);

		public static bool operator ==(NSString a, NSString b) => a is null ? b is null : a.Equals(b);

		public static bool operator !=(NSString a, NSString b) => !(a == b);

		protected override bool IsEqualTo(NSObject other) => other is NSString s && s.m_value == m_value;

		public override int GetHashCode() => m_value.GetHashCode();

		public int CompareTo(NSString other) => string.CompareOrdinal(m_value, other?.m_value);

		public override NSObject Copy() => new NSString(m_value);

		/// <summary>Orders two strings; NumericSearch compares runs of digits by their value ("a2" before "a10").</summary>
		public NSComparisonResult Compare(NSString aString, NSStringCompareOptions mask)
		{
			string a = m_value, b = aString?.m_value ?? string.Empty;
			var comparison = (mask & NSStringCompareOptions.CaseInsensitiveSearch) != 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			if ((mask & NSStringCompareOptions.NumericSearch) == 0)
				return (NSComparisonResult)Math.Sign(string.Compare(a, b, comparison));
			int i = 0, j = 0;
			while (i < a.Length && j < b.Length)
			{
				if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
				{
					int si = i, sj = j;
					while (i < a.Length && char.IsDigit(a[i])) i++;
					while (j < b.Length && char.IsDigit(b[j])) j++;
					string da = a.Substring(si, i - si).TrimStart('0'), db = b.Substring(sj, j - sj).TrimStart('0');
					int c = da.Length != db.Length ? da.Length.CompareTo(db.Length) : string.CompareOrdinal(da, db);
					if (c != 0)
						return (NSComparisonResult)Math.Sign(c);
				}
				else
				{
					int c = string.Compare(a[i].ToString(), b[j].ToString(), comparison);
					if (c != 0)
						return (NSComparisonResult)Math.Sign(c);
					i++;
					j++;
				}
			}
			return (NSComparisonResult)Math.Sign((a.Length - i).CompareTo(b.Length - j));
		}

		public NSComparisonResult Compare(NSString aString) => Compare(aString, 0);
	}
}
