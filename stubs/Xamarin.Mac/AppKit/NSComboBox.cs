// Stand-in for Apple's AppKit (Xamarin.Mac): NSComboBox.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A combo box: a text field with a list of items, its own or asked from its data source.
	/// Selecting an item puts its text in the field.</summary>
	public class NSComboBox : NSTextField
	{
		public static readonly NSString SelectionDidChangeNotification = new NSString ("NSComboBoxSelectionDidChangeNotification");

		readonly List<NSObject> m_items = new List<NSObject> ();
		nint m_selected = -1;

		public NSComboBox () : base () { }
		public NSComboBox (CGRect frameRect) : base (frameRect) { }
		public NSComboBox (NSCoder coder) : base (coder) { }
		protected NSComboBox (NSObjectFlag t) : base (t) { }
		protected internal NSComboBox (IntPtr handle) : base (handle) { }

		internal override NSCell CreateCell ()
		{
			return new NSComboBoxCell { ControlView = this, Editable = true, Selectable = true, Bezeled = true, DrawsBackground = true };
		}

		public event EventHandler SelectionChanged;

		public virtual bool UsesDataSource { get; set; }
		public virtual INSComboBoxDataSource DataSource { get; set; }
		/// <summary>
		/// Only a data source derived from NSComboBoxDataSource is asked here; any other
		/// INSComboBoxDataSource gives no items and no index, unlike AppKit, which calls the
		/// protocol methods on whatever object is set.
		/// </summary>
		NSComboBoxDataSource Source => DataSource as NSComboBoxDataSource;
		public new virtual NSObject WeakDelegate { get; set; }
		public virtual bool Completes { get; set; }
		public virtual bool HasVerticalScroller { get; set; } = true;
		public virtual nint VisibleItems { get; set; } = 5;
		public virtual nfloat ItemHeight { get; set; }
		public virtual bool ButtonBordered { get; set; } = true;

		public virtual nint Count => UsesDataSource ? Source?.ItemCount (this) ?? 0 : m_items.Count;

		public virtual NSObject GetItemObject (nint index)
		{
			if (index < 0 || index >= Count)
				return null;
			return UsesDataSource ? Source?.ObjectValueForItem (this, index) : m_items[(int)index];
		}

		public virtual NSObject[] Values => Enumerable.Range (0, (int)Count).Select (i => GetItemObject (i)).ToArray ();

		public virtual void Add (NSObject anObject) { m_items.Add (anObject); }
		public virtual void Add (NSObject[] items) { m_items.AddRange (items); }
		public virtual void Insert (NSObject anObject, nint index) { m_items.Insert ((int)index, anObject); }
		public virtual void RemoveAll () { m_items.Clear (); m_selected = -1; }
		public virtual void RemoveAt (nint index) { m_items.RemoveAt ((int)index); if (m_selected >= m_items.Count) m_selected = -1; }

		public virtual nint IndexOf (NSObject anObject)
		{
			if (!UsesDataSource)
				return m_items.IndexOf (anObject);
			var s = anObject?.ToString ();
			return Source?.IndexOfItem (this, s) ?? -1;
		}

		public virtual nint SelectedIndex => m_selected;
		public virtual NSObject SelectedValue => GetItemObject (m_selected);

		/// <summary>Selects the item and shows its text.</summary>
		public virtual void SelectItem (nint index)
		{
			var item = GetItemObject (index);
			m_selected = item == null ? -1 : index;
			if (item != null)
				StringValue = item.ToString ();
			SelectionChanged?.Invoke (this, EventArgs.Empty);
		}

		public virtual void ReloadData () { if (m_selected >= Count) m_selected = -1; }
		public virtual void NoteNumberOfItemsChanged () => ReloadData ();
	}
}
