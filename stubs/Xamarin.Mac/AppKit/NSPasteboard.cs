// Stand-in for Apple's AppKit (Xamarin.Mac): NSPasteboard.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A named pasteboard kept in this process: the types declared on it and the data, string or property
	/// list written for each type.</summary>
	public class NSPasteboard : NSObject
	{
		public static readonly NSString NSStringType = new NSString ("public.utf8-plain-text");
		public static readonly NSString NSTiffType = new NSString ("public.tiff");
		public static readonly NSString NSPngType = new NSString ("public.png");
		public static readonly NSString NSUrlType = new NSString ("public.url");
		public static readonly NSString NSFileUrlType = new NSString ("public.file-url");
		public static readonly NSString NSFilenamesType = new NSString ("NSFilenamesPboardType");
		public static readonly NSString NSGeneralPasteboardName = new NSString ("Apple CFPasteboard general");
		public static readonly NSString NSDragPasteboardName = new NSString ("Apple CFPasteboard drag");

		static readonly Dictionary<string, NSPasteboard> s_named = new Dictionary<string, NSPasteboard> ();

		readonly List<string> m_types = new List<string> ();
		readonly Dictionary<string, NSObject> m_values = new Dictionary<string, NSObject> ();
		readonly List<NSPasteboardItem> m_items = new List<NSPasteboardItem> ();

		public NSPasteboard () : base () { Name = Guid.NewGuid ().ToString (); }
		protected NSPasteboard (NSObjectFlag t) : base (t) { }
		protected internal NSPasteboard (IntPtr handle) : base (handle) { }

		public static NSPasteboard GeneralPasteboard => FromName (NSGeneralPasteboardName);

		/// <summary>
		/// The same name always gives the same instance for the life of the process, so
		/// GeneralPasteboard is only this process's entry; unlike AppKit's, nothing written here
		/// reaches other applications.
		/// </summary>
		public static NSPasteboard FromName (string name)
		{
			lock (s_named) {
				if (!s_named.TryGetValue (name, out var pb))
					s_named[name] = pb = new NSPasteboard { Name = name };
				return pb;
			}
		}

		public virtual string Name { get; private set; }
		public virtual nint ChangeCount { get; private set; }
		public virtual string[] Types => m_types.Union (m_items.SelectMany (i => i.Types)).ToArray ();
		public virtual NSPasteboardItem[] PasteboardItems => m_items.ToArray ();

		public virtual nint ClearContents ()
		{
			m_types.Clear ();
			m_values.Clear ();
			m_items.Clear ();
			return ++ChangeCount;
		}

		/// <summary>
		/// The owner is ignored, so no data is ever provided lazily for a declared type, unlike
		/// AppKit, which asks the owner for it.
		/// </summary>
		public virtual nint DeclareTypes (string[] newTypes, NSObject newOwner)
		{
			ClearContents ();
			if (newTypes != null)
				m_types.AddRange (newTypes);
			return ChangeCount;
		}

		public virtual nint DeclareTypes (NSString[] newTypes, NSObject newOwner) => DeclareTypes (newTypes?.Select (t => t.ToString ()).ToArray (), newOwner);

		public virtual nint AddTypes (string[] newTypes, NSObject newOwner)
		{
			foreach (var t in newTypes ?? new string[0])
				if (!m_types.Contains (t))
					m_types.Add (t);
			return ChangeCount;
		}

		bool Set (string type, NSObject value)
		{
			if (type == null)
				return false;
			if (!m_types.Contains (type))
				m_types.Add (type);
			m_values[type] = value;
			ChangeCount++;
			return true;
		}

		/// <summary>Adds the objects' items (those that are pasteboard items) to the pasteboard.</summary>
		public virtual bool WriteObjects (INSPasteboardWriting[] objects)
		{
			// Writers that are not pasteboard items are dropped, yet true is still returned and
			// the change count rises, unlike AppKit, which writes any object that conforms to the
			// writing protocol.
			m_items.AddRange (objects.OfType<NSPasteboardItem> ());
			ChangeCount++;
			return true;
		}

		public virtual bool SetDataForType (NSData data, string dataType) => Set (dataType, data);
		public virtual bool SetStringForType (string str, string dataType) => Set (dataType, str == null ? null : new NSString (str));

		NSObject Get (string type)
		{
			if (type != null && m_values.TryGetValue (type, out var v))
				return v;
			return m_items.Select (i => i.Get (type)).FirstOrDefault (x => x != null);
		}

		public virtual NSData GetDataForType (string dataType)
		{
			var v = Get (dataType);
			return v as NSData ?? (v is NSString s ? NSData.FromString (s) : null);
		}

		public virtual string GetStringForType (string dataType)
		{
			var v = Get (dataType);
			return v is NSData d ? d.ToString () : v?.ToString ();
		}

		public virtual NSObject GetPropertyListForType (string dataType) => Get (dataType);

		public virtual string GetAvailableTypeFromArray (string[] types) => types?.FirstOrDefault (t => Types.Contains (t));

	}
}
