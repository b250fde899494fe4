// Stand-in for Apple's AppKit (Xamarin.Mac): NSArrayController.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Keeps an ordered list of objects and which of them are selected; a change of selection is told to
	/// the observers of "selectionIndexes".</summary>
	public class NSArrayController : NSObject
	{
		readonly List<NSObject> m_objects = new List<NSObject> ();
		NSIndexSet m_selection = new NSIndexSet ();

		public NSArrayController () : base () { }
		protected NSArrayController (NSObjectFlag t) : base (t) { }
		protected internal NSArrayController (IntPtr handle) : base (handle) { }

		public virtual bool AvoidsEmptySelection { get; set; } = true;
		public virtual bool SelectsInsertedObjects { get; set; } = true;

		public virtual NSObject[] ArrangedObjects () => m_objects.ToArray ();

		/// <summary>The arranged objects as a binding reads them; a change is told to the observers of "arrangedObjects".</summary>
		[Export ("arrangedObjects")]
		NSArray ArrangedObjectsArray => NSArray.FromNSObjects (m_objects.ToArray ());

		public virtual void AddObject (NSObject aObject)
		{
			m_objects.Add (aObject);
			DidChangeValue ("arrangedObjects");
			if (SelectsInsertedObjects)
				SelectionIndexes = NSIndexSet.FromIndex (m_objects.Count - 1);
			else if (AvoidsEmptySelection && m_selection.Count == 0)
				SelectionIndexes = NSIndexSet.FromIndex (0);
		}

		public virtual void AddObjects (NSObject[] objects) { foreach (var o in objects) AddObject (o); }

		public virtual void RemoveObject (NSObject aObject)
		{
			int i = m_objects.IndexOf (aObject);
			if (i < 0)
				return;
			m_objects.RemoveAt (i);
			DidChangeValue ("arrangedObjects");
			// the selection keeps to the same objects
			var kept = m_selection.Where (x => x != (nuint)i).Select (x => (int)(x > (nuint)i ? x - 1 : x)).ToArray ();
			SelectionIndexes = NSIndexSet.FromArray (kept);
		}

		public virtual void Remove (NSIndexSet indexes)
		{
			foreach (var i in indexes.OrderByDescending (x => x).ToArray ())
				if (i < (nuint)m_objects.Count)
					RemoveObject (m_objects [(int)i]);
		}

		public virtual NSIndexSet SelectionIndexes {
			get { return m_selection; }
			set {
				WillChangeValue ("selectionIndexes");
				m_selection = value ?? new NSIndexSet ();
				DidChangeValue ("selectionIndexes");
			}
		}

		public virtual nuint SelectionIndex {
			get { return m_selection.FirstIndex; }
			set { SelectionIndexes = NSIndexSet.FromIndex ((nint)value); }
		}

		public virtual NSObject[] SelectedObjects => m_selection.Where (i => i < (nuint)m_objects.Count).Select (i => m_objects[(int)i]).ToArray ();

	}
}
