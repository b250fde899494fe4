// Stand-in for Apple's AppKit (Xamarin.Mac): NSPasteboardItem.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>One item of a pasteboard: its value for each type.</summary>
	public class NSPasteboardItem : NSObject, INSPasteboardWriting
	{
		readonly Dictionary<string, NSObject> m_values = new Dictionary<string, NSObject> ();

		public NSPasteboardItem () : base () { }
		protected NSPasteboardItem (NSObjectFlag t) : base (t) { }
		protected internal NSPasteboardItem (IntPtr handle) : base (handle) { }

		public virtual string[] Types => m_values.Keys.ToArray ();

		internal NSObject Get (string type) => type != null && m_values.TryGetValue (type, out var v) ? v : null;

		/// <summary>
		/// Always true here, the value kept in memory; AppKit's can report failure with false.
		/// </summary>
		public virtual bool SetDataForType (NSData data, string type) { m_values[type] = data; return true; }
		public virtual bool SetStringForType (string str, string type) { m_values[type] = new NSString (str); return true; }
		public virtual NSData GetDataForType (string type) => Get (type) as NSData ?? (Get (type) is NSString s ? NSData.FromString (s) : null);
		public virtual string GetStringForType (string type) => Get (type)?.ToString ();
		public virtual NSObject GetPropertyListForType (string type) => Get (type);
	}
}
