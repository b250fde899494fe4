// Stand-in for Apple's Foundation (Xamarin.Mac): NSUserDefaults.
using System;
using System.IO;
using System.Linq;

namespace Foundation
{
	/// <summary>Keeps the values in a property list in the user's home
	/// (~/Library/Preferences/&lt;bundle id&gt;.plist); registered defaults answer for keys never set.</summary>
	public class NSUserDefaults : NSObject
	{
		static NSUserDefaults s_standard;

		readonly string m_path;
		readonly NSMutableDictionary m_values;
		readonly NSMutableDictionary m_registered = new NSMutableDictionary();

		NSUserDefaults(string path)
		{
			m_path = path;
			m_values = NSMutableDictionary.FromFile(path) ?? new NSMutableDictionary();
		}

		public NSUserDefaults(string suiteName, NSUserDefaultsType type) : this(DomainPath(suiteName)) { }

		internal static string DomainPath(string domain)
		{
			string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify);
			return Path.Combine(home, "Library", "Preferences", domain + ".plist");
		}

		public static NSUserDefaults StandardUserDefaults
		{
			get
			{
				if (s_standard == null)
					s_standard = new NSUserDefaults(DomainPath(NSBundle.MainBundle.BundleIdentifier ?? "ValviDor"));
				return s_standard;
			}
		}

		public static void ResetStandardUserDefaults() => s_standard = null;

		NSObject Get(string key)
		{
			lock (m_values)
				return m_values[key] ?? m_registered[key];
		}

		void Set(string key, NSObject value)
		{
			lock (m_values)
			{
				if (value == null)
					m_values.Remove(new NSString(key));
				else
					m_values[key] = value;
				Synchronize();
			}
		}

		public NSObject this[string key]
		{
			get { return Get(key); }
			set { Set(key, value); }
		}

		public NSObject ObjectForKey(string key) => Get(key);
		public NSObject ValueForKey(string key) => Get(key);
		public override NSObject ValueForKey(NSString key) => Get(key);
		public string StringForKey(string key) => Get(key)?.ToString();
		public bool BoolForKey(string key) => Get(key) is NSNumber n ? n.BoolValue : Get(key) is NSString s && (s.ToString() == "YES" || s.ToString() == "1" || string.Equals(s.ToString(), "true", StringComparison.OrdinalIgnoreCase));
		public nint IntForKey(string key) => Get(key) is NSNumber n ? n.NIntValue : 0;
		public float FloatForKey(string key) => Get(key) is NSNumber n ? n.FloatValue : 0f;
		public double DoubleForKey(string key) => Get(key) is NSNumber n ? n.DoubleValue : 0.0;
		public NSData DataForKey(string key) => Get(key) as NSData;
		public NSDictionary DictionaryForKey(string key) => Get(key) as NSDictionary;
		public NSArray ArrayForKey(string key) => Get(key) as NSArray;
		public string[] StringArrayForKey(string key) => (Get(key) as NSArray)?.Select(o => o?.ToString()).ToArray();
		public NSUrl URLForKey(string key) => Get(key) == null ? null : new NSUrl(Get(key).ToString());

		public void SetString(string value, string defaultName) => Set(defaultName, value == null ? null : new NSString(value));
		public void SetBool(bool value, string defaultName) => Set(defaultName, NSNumber.FromBoolean(value));
		public void SetInt(nint value, string defaultName) => Set(defaultName, NSNumber.FromNInt(value));
		public void SetFloat(float value, string defaultName) => Set(defaultName, NSNumber.FromFloat(value));
		public void SetDouble(double value, string defaultName) => Set(defaultName, NSNumber.FromDouble(value));
		public void SetValueForKey(NSObject value, string key) => Set(key, value);
		public override void SetValueForKey(NSObject value, NSString key) => Set(key, value);
		public void SetURL(NSUrl url, string defaultName) => Set(defaultName, url == null ? null : new NSString(url.AbsoluteString));
		public void RemoveObject(string defaultName) => Set(defaultName, null);

		public void RegisterDefaults(NSDictionary registrationDictionary)
		{
			foreach (var e in registrationDictionary)
				m_registered[e.Key] = e.Value;
		}

		public NSDictionary ToDictionary()
		{
			lock (m_values)
				return new NSDictionary(m_values);
		}

		public NSDictionary PersistentDomainForName(string domainName)
		{
			if (domainName == NSBundle.MainBundle.BundleIdentifier)
				return ToDictionary();
			return NSDictionary.FromFile(DomainPath(domainName));
		}

		public void SetPersistentDomain(NSDictionary domain, string domainName) => PropertyList.Write(DomainPath(domainName), domain);

		public void RemovePersistentDomain(string domainName)
		{
			if (domainName == NSBundle.MainBundle.BundleIdentifier)
			{
				lock (m_values)
				{
					m_values.Clear();
					Synchronize();
				}
			}
			else if (File.Exists(DomainPath(domainName)))
				File.Delete(DomainPath(domainName));
		}

		public bool Synchronize()
		{
			lock (m_values)
				return PropertyList.Write(m_path, m_values);
		}
	}

	public enum NSUserDefaultsType
	{
		UserName,
		SuiteName,
	}
}
