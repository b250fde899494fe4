/*
 * Reports Mac platform details to the shared PDF code: the OS and app version strings, the user
 * name as the device name, a settable base scale, and fixed icon names and folders. It also hands
 * out a single GraphicsAdapterMac that is built on first use.
 */
using System;
using Mirilix.PDF.Adapter;
using Foundation;

namespace ElriLio.PDF.Adapter
{
	public class PlatformAdapterMac: APlatformAdapter
	{
		AGraphicsAdapter m_oGraphicsAdapter;

		/// <summary>
		/// Starts at 1.0 and changes only through the BaseScale setter.
		/// </summary>
		float m_fBaseScale = 1.0f;
        
		public PlatformAdapterMac () : base()
		{
		}

		public override AGraphicsAdapter GraphicsAdapter {
			get {
				// Created on the first access, and the same instance is returned after that.
				if (m_oGraphicsAdapter == null) {
					m_oGraphicsAdapter = new GraphicsAdapterMac ();
				}

				return m_oGraphicsAdapter;
			}
		}

		public override string OSVersion {
			get {
				return "Mac: " + NSProcessInfo.ProcessInfo.OperatingSystemVersionString;
			}
		}

		public override string ProductVersion { 
			get {
				NSObject value;
				// Reads the CFBundleShortVersionString key from the app's Info.plist. If the key
				// is absent, the result is an empty string rather than null.
				if (NSBundle.MainBundle.InfoDictionary.TryGetValue (new NSString ("CFBundleShortVersionString"), out value)) {
					return value.ToString ();
				}

				return string.Empty;
			}
		}

		public override string Build { 
			get {
				NSObject value;
				// Uses the same lookup as ProductVersion, but for CFBundleVersion, which holds the
				// build number.
				if (NSBundle.MainBundle.InfoDictionary.TryGetValue (new NSString ("CFBundleVersion"), out value)) {
					return value.ToString ();
				}

				return string.Empty;
			}
		}
		public override string DeviceName {
			get {
				return System.Environment.UserName;
			}
		}
		public override string DeviceVersion {
			get {
				return string.Empty;
			}
		}

		public override float BaseScale {
			get {
				return m_fBaseScale;
			}
			set {
				m_fBaseScale = value;
			}
		}

		public override string IconsFolderPath {
			get {
				return "";
			}
		}

		public override string MarkupIconsFolderPath {
			get {
                return "";
			}
		}

		public override string StudioIconsFolderPath {
			get {
				return "Studio/";
			}
		}

		public override string GroupMarkupIcon {
			get {
				return "markups-group.png";
			}
		}

		public override string DeleteGrayIcon {
			get {
				return "delete-gray.png";
			}
		}

		public override string ChatIcon {
			get {
				return "chat.png";
			}
		}
	}
}
