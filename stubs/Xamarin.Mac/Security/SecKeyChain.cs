// Stand-in for Apple's Security framework (Xamarin.Mac): SecKeyChain, SecRecord, SecKind and SecStatusCode.
using System;
using System.IO;
using System.Linq;
using Foundation;

namespace Security
{
	/// <summary>The login keychain's generic passwords, kept as (service, account) → bytes in a property list in
	/// the user's home (~/Library/Keychains/generic-passwords.plist). Nothing is made up: only what was added
	/// is found.</summary>
	public static class SecKeyChain
	{
		static readonly object s_lock = new object();

		static string StorePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify), "Library", "Keychains", "generic-passwords.plist");

		static NSMutableDictionary Load() => NSMutableDictionary.FromFile(StorePath) ?? new NSMutableDictionary();

		static string Key(string service, string account) => service + "\n" + account;

		public static SecStatusCode AddGenericPassword(string serviceName, string accountName, byte[] password)
		{
			lock (s_lock)
			{
				var store = Load();
				if (store.ContainsKey(new NSString(Key(serviceName, accountName))))
					return SecStatusCode.DuplicateItem;
				store[Key(serviceName, accountName)] = NSData.FromArray(password ?? new byte[0]);
				return store.WriteToFile(StorePath, true) ? SecStatusCode.Success : SecStatusCode.IO;
			}
		}

		public static SecStatusCode FindGenericPassword(string serviceName, string accountName, out byte[] password)
		{
			lock (s_lock)
			{
				password = (Load()[Key(serviceName, accountName)] as NSData)?.ToArray();
				return password == null ? SecStatusCode.ItemNotFound : SecStatusCode.Success;
			}
		}

		/// <summary>
		/// Matches only Service and Account and ignores Kind, whereas the Security framework's
		/// query matches every attribute set on the record, including the item class.
		/// </summary>
		public static SecRecord QueryAsRecord(SecRecord query, out SecStatusCode result)
		{
			byte[] data;
			result = FindGenericPassword(query.Service, query.Account, out data);
			return result == SecStatusCode.Success ? new SecRecord(query.Kind) { Service = query.Service, Account = query.Account, ValueData = NSData.FromArray(data) } : null;
		}

		public static SecStatusCode Remove(SecRecord record)
		{
			lock (s_lock)
			{
				var store = Load();
				if (!store.Remove(new NSString(Key(record.Service, record.Account))))
					return SecStatusCode.ItemNotFound;
				return store.WriteToFile(StorePath, true) ? SecStatusCode.Success : SecStatusCode.IO;
			}
		}
	}

	public class SecRecord
	{
		public SecRecord(SecKind secKind) { Kind = secKind; }

		public SecKind Kind { get; }

		public string Service { get; set; }

		public string Account { get; set; }

		public NSData ValueData { get; set; }
	}

	public enum SecKind
	{
		InternetPassword,
		GenericPassword,
		Certificate,
		Key,
		Identity,
	}

	public enum SecStatusCode
	{
		Success = 0,
		IO = -36,
		Param = -50,
		DuplicateItem = -25299,
		ItemNotFound = -25300,
	}
}
