// Stand-in for Apple's AppKit (Xamarin.Mac): NSColorList.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A named list of colours by key. Written to a file it is kept under ~/Library/Colors as one
	/// "key r g b a" line per colour.</summary>
	public class NSColorList : NSObject
	{
		readonly List<(string key, NSColor color)> m_colors = new List<(string, NSColor)> ();

		public NSColorList () : base () { }
		public NSColorList (string name) : base () { Name = name; }
		protected NSColorList (NSObjectFlag t) : base (t) { }
		protected internal NSColorList (IntPtr handle) : base (handle) { }

		public virtual string Name { get; }
		public virtual string[] AllKeys () => m_colors.Select (c => c.key).ToArray ();

		public virtual void SetColorForKey (NSColor color, string key)
		{
			int i = m_colors.FindIndex (c => c.key == key);
			if (i >= 0)
				m_colors[i] = (key, color);
			else
				m_colors.Add ((key, color));
		}

		string DefaultPath => Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), "Library", "Colors", Name + ".clr");

		/// <summary>Writes the list to the path (its default place when null); false when a colour has no components or the file cannot be written.</summary>
		public virtual bool WriteToFile (string path)
		{
			try {
				path = path ?? DefaultPath;
				Directory.CreateDirectory (Path.GetDirectoryName (path));
				File.WriteAllLines (path, m_colors.Select (c => string.Join (" ", c.key,
					((double)c.color.RedComponent).ToString ("R"), ((double)c.color.GreenComponent).ToString ("R"),
					((double)c.color.BlueComponent).ToString ("R"), ((double)c.color.AlphaComponent).ToString ("R"))));
				return true;
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException) {
				return false;
			}
		}

		public virtual void RemoveFile ()
		{
			if (File.Exists (DefaultPath))
				File.Delete (DefaultPath);
		}
	}
}
