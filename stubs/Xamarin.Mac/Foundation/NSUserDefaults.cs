// Stand-in for Apple's Foundation (Xamarin.Mac): NSUserDefaults.
using System;
using System.IO;

namespace Foundation
{
	/// <summary>Keeps the values in a property list in the user's home
	/// (~/Library/Preferences/&lt;bundle id&gt;.plist).</summary>
	public class NSUserDefaults : NSObject
	{
		static NSUserDefaults s_standard;

		readonly string m_path;
		readonly NSMutableDictionary m_values;

		NSUserDefaults(string path)
		{
			m_path = path;
			m_values = NSMutableDictionary.FromFile(path) ?? new NSMutableDictionary();
		}

		/// <summary>
		/// The type is ignored, so a user name is taken as a suite name too; Xamarin's constructor
		/// uses it to choose between a user's defaults and a suite's.
		/// </summary>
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

		NSObject Get(string key)
		{
			lock (m_values)
				return m_values[key];
		}

		void Set(string key, NSObject value)
		{
			lock (m_values)
			{
				if (value == null)
					m_values.Remove(new NSString(key));
				else
					m_values[key] = value;
				// Every change is written to disk at once, unlike Apple's defaults, which persist
				// changes later on their own.
				Synchronize();
			}
		}

		public NSObject this[string key]
		{
			get { return Get(key); }
			set { Set(key, value); }
		}

		public NSObject ObjectForKey(string key) => Get(key);
		public string StringForKey(string defaultName) => (Get(defaultName) as NSString)?.ToString();
		public NSObject ValueForKey(string key) => Get(key);
		public override NSObject ValueForKey(NSString key) => Get(key);

		public void SetString(string value, string defaultName) => Set(defaultName, value == null ? null : new NSString(value));
		public void SetBool(bool value, string defaultName) => Set(defaultName, NSNumber.FromBoolean(value));
		public void SetValueForKey(NSObject value, string key) => Set(key, value);
		public override void SetValueForKey(NSObject value, NSString key) => Set(key, value);
		public void RemoveObject(string defaultName) => Set(defaultName, null);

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
