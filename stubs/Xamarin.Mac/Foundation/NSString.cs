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

		public NSString(IntPtr handle) : base(handle)
		{
			m_value = (Lookup(handle) as NSString)?.m_value ?? string.Empty;
		}

		public nint Length => m_value.Length;

		public static string FromHandle(IntPtr handle) => (Lookup(handle) as NSString)?.m_value;

		public override string ToString() => m_value;

		public override string Description => m_value;

		public NSString PathExtension => new NSString(System.IO.Path.GetExtension(m_value).TrimStart('.'));

		public NSString LastPathComponent => new NSString(System.IO.Path.GetFileName(m_value));

		public NSString ExpandTildeInPath() => new NSString(m_value.StartsWith("~") ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + m_value.Substring(1) : m_value);

		public NSString AppendPathComponent(NSString component) => new NSString(System.IO.Path.Combine(m_value, component.ToString()));

		public static implicit operator string(NSString str) => str?.m_value;

		public static explicit operator NSString(string str) => str == null ? null : new NSString(str);

		public static bool operator ==(NSString a, NSString b) => a is null ? b is null : a.Equals(b);

		public static bool operator !=(NSString a, NSString b) => !(a == b);

		protected override bool IsEqualTo(NSObject other) => other is NSString s && s.m_value == m_value;

		public override int GetHashCode() => m_value.GetHashCode();

		public int CompareTo(NSString other) => string.CompareOrdinal(m_value, other?.m_value);

		public override NSObject Copy() => new NSString(m_value);
	}
}
