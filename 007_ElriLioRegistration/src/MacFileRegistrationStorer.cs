/*
 * Stores registration data on macOS: it copies license key files from an origin directory into a
 * destination directory, and keeps byte-array entries in a property list inside a registry
 * directory. Each entry change loads the whole plist, edits one key and writes the file back.
 * Computer ids are stored under the SHA-1 hex digest of their key rather than the key itself. The
 * constructor checks and creates the directories, so the paths must be usable when the object is
 * built.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Mirilix.Core.Registration;
using Mirilix.PDF.Util;
using Foundation;

namespace ElriLio.Registration
{
	public interface IRegistrationStorer
	{
		void CopyKeyFiles();
		string GetLicensePath(string file);
		byte[] GetComputerId(string key);
		void SetComputerId(string key, byte[] value);
		byte[] GetEntry(string key);
		void SetEntry(string key, byte[] value);
		void RemoveEntryIfExists(string key);
		string HashWithSha1(string revision);
	}

	public class MacFileRegistrationStorer : IRegistrationStorer
	{
		const string File = ".store.plist";
		private readonly string _registryDirectory;
		readonly string _registryFileLocation;
		readonly string _licenseFileDestinationLocation;
		readonly string _licenseOriginDirectory;
		string[] _keyFiles;

		public MacFileRegistrationStorer(string registryDirectory, string licenceOriginDirectory, string licenseDestinationLocation, string[] keyFiles)
		{
			_registryFileLocation = Path.Combine(registryDirectory, File);
			_registryDirectory = registryDirectory;
			_licenseOriginDirectory = licenceOriginDirectory;
			_licenseFileDestinationLocation = licenseDestinationLocation;
			_keyFiles = keyFiles;
			// Throws ArgumentException here if the origin directory is missing; the other
			// directories are created on demand.
			Init();
		}

		private void Init()
		{
			if (!Directory.Exists(_licenseOriginDirectory))
			{
				throw new ArgumentException("License file storage location does not exist.");
			}

			if (!Directory.Exists(_registryDirectory))
				Directory.CreateDirectory(_registryDirectory);
			if (!Directory.Exists(_licenseFileDestinationLocation))
				Directory.CreateDirectory(_licenseFileDestinationLocation);
			if (!Directory.Exists(_registryDirectory))
				Directory.CreateDirectory(_registryDirectory);
		}

		/// <summary>
		/// Existing destination files are overwritten. A missing source file makes File.Copy throw,
		/// which stops the loop and leaves earlier copies in place.
		/// </summary>
		public void CopyKeyFiles()
		{
			foreach (var file in _keyFiles)
			{
				System.IO.File.Copy(Path.Combine(_licenseOriginDirectory, file), Path.Combine(_licenseFileDestinationLocation, file), true);
			}
		}

		public string GetLicensePath(string file)
		{
			return Path.Combine(_licenseFileDestinationLocation, file);
		}

		public byte[] GetComputerId(string key)
		{
			var theKey = HashWithSha1(key);
			return GetEntry(theKey);
		}

		public void SetComputerId(string key, byte[] value)
		{
			var theKey = HashWithSha1(key);
			SetEntry(theKey, value);
		}

		/// <summary>
		/// Returns null when the plist file is absent, the key is missing, or the value is not
		/// NSData. Otherwise the native bytes are copied into a new managed array.
		/// </summary>
		public byte[] GetEntry(string key)
		{
			if (!System.IO.File.Exists(_registryFileLocation))
			{
				return null;
			}


			var dictionary = NSDictionary.FromFile(_registryFileLocation);
			var theKey = NSObject.FromObject(key);
			var data = (dictionary.ContainsKey(theKey) ? dictionary[theKey] : null) as NSData;

			if (data == null)
			{
				return null;
			}

			var regKey = new byte[(ulong) data.Length];
			Marshal.Copy(data.Bytes, regKey, 0, Convert.ToInt32((ulong) data.Length));
			return regKey;
		}

		public void SetEntry(string key, byte[] value)
		{
			// Starts from an empty dictionary when the file cannot be loaded, so the first write
			// creates the plist.
			var preferences = NSMutableDictionary.FromFile(_registryFileLocation) ?? new NSMutableDictionary();
			preferences[key] = NSData.FromArray(value);
			// A failed write is only reported, not thrown, so callers cannot tell the value was
			// lost.
			if (!preferences.WriteToFile(_registryFileLocation, true))
			{
				PDFUtil.Report.Err("Failed to write to plist");
			}
		}

		public void RemoveEntryIfExists(string key)
		{
			var preferences = NSMutableDictionary.FromFile(_registryFileLocation) ?? new NSMutableDictionary();
			preferences.Remove(new NSString(key));
			// Unlike SetEntry, a failed write here goes unnoticed.
			preferences.WriteToFile(_registryFileLocation, true);
		}

		public string HashWithSha1(string revision)
		{
			// The bytes come from Encoding.Default, so non-ASCII input hashes according to that
			// encoding.
			var revisionBytes = Encoding.Default.GetBytes(revision);
			// SHA-1 yields 20 bytes, and BitConverter formats them as "AB-CD-…". Removing the
			// dashes leaves 40 uppercase hex characters.
			return BitConverter.ToString(new SHA1CryptoServiceProvider().ComputeHash(revisionBytes)).Replace("-", "");
		}
	}
}
