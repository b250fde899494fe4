// Stand-in for Apple's Foundation (Xamarin.Mac): NSKeyedArchiver and NSKeyedUnarchiver.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Foundation
{
	/// <summary>Archives an object graph into data. The object is kept in this process under the archive's key,
	/// so unarchiving the same data gives the object back (as pasteboard round trips within the program need).</summary>
	public class NSKeyedArchiver : NSCoder
	{
		static readonly Dictionary<string, NSObject> s_archived = new Dictionary<string, NSObject>();
		static long s_next;
		const string Prefix = "NSKeyedArchive:";

		public static NSData ArchivedDataWithRootObject(NSObject root)
		{
			string key = Prefix + Interlocked.Increment(ref s_next);
			lock (s_archived)
				s_archived[key] = root;
			return NSData.FromString(key);
		}

		internal static NSObject Lookup(NSData data)
		{
			if (data == null)
				return null;
			NSObject root;
			lock (s_archived)
				return s_archived.TryGetValue(data.ToString(), out root) ? root : null;
		}
	}

	public class NSKeyedUnarchiver : NSCoder
	{
		public static NSObject UnarchiveObject(NSData data) => NSKeyedArchiver.Lookup(data);

		public static NSObject UnarchiveFile(string file) => NSKeyedArchiver.Lookup(NSData.FromFile(file));
	}
}
