// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionView.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A collection view keeps its data source, layout, registered item classes and selection, and asks the
	/// data source for its items (made once per index path until reloaded); in a window it places their views, and a
	/// click selects one.</summary>
	public class NSCollectionView : NSView
	{
		readonly Dictionary<string, Type> m_itemClasses = new Dictionary<string, Type> ();
		readonly Dictionary<NSIndexPath, NSCollectionViewItem> m_items = new Dictionary<NSIndexPath, NSCollectionViewItem> ();
		NSSet m_selection = new NSSet ();
		NSCollectionViewLayout m_layout;
		NSArray m_content;
		List<NSView> m_placed = new List<NSView> ();

		public NSCollectionView () : base () { }
		public NSCollectionView (CGRect frameRect) : base (frameRect) { }
		public NSCollectionView (NSCoder coder) : base (coder) { }
		protected NSCollectionView (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionView (IntPtr handle) : base (handle) { }

		public virtual INSCollectionViewDataSource DataSource { get; set; }
		NSCollectionViewDataSource Source => DataSource as NSCollectionViewDataSource;
		public virtual INSCollectionViewDelegate Delegate { get; set; }
		public virtual NSColor[] BackgroundColors { get; set; }
		public virtual bool Selectable { get; set; }
		public virtual bool AllowsEmptySelection { get; set; } = true;
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual nint MaxNumberOfColumns { get; set; }
		public virtual CGSize MinItemSize { get; set; }
		public virtual CGSize MaxItemSize { get; set; }
		public virtual NSCollectionViewItem ItemPrototype { get; set; }

		public virtual NSCollectionViewLayout CollectionViewLayout {
			get { return m_layout; }
			set { m_layout = value; if (value != null) value.CollectionView = this; }
		}

		/// <summary>The selected index paths; a change is told to the observers of "selectionIndexPaths".</summary>
		[Export ("selectionIndexPaths")]
		public virtual NSSet SelectionIndexPaths {
			get { return m_selection; }
			set {
				WillChangeValue ("selectionIndexPaths");
				m_selection = value ?? new NSSet ();
				foreach (var kv in m_items)
					kv.Value.Selected = m_selection.Contains (kv.Key);
				DidChangeValue ("selectionIndexPaths");
			}
		}

		/// <summary>The selected items of section 0 by index.</summary>
		public virtual NSIndexSet SelectionIndexes {
			get { return NSIndexSet.FromArray (m_selection.OfType<NSIndexPath> ().Where (p => p.Section == 0).Select (p => (int)p.Item).ToArray ()); }
			set { SelectionIndexPaths = new NSSet ((value ?? new NSIndexSet ()).Select (i => (NSObject)NSIndexPath.FromItemSection ((nint)i, 0)).ToArray ()); }
		}

		/// <summary>With no data source, the objects shown (as bound to "content"): one item each, made from the prototype.</summary>
		[Export ("content")]
		NSArray Content {
			get { return m_content; }
			set { m_content = value; m_items.Clear (); }
		}

		public virtual nint NumberOfSections => Source?.GetNumberOfSections (this) ?? (m_content == null ? 0 : 1);
		public virtual nint GetNumberOfItems (nint section) => Source?.GetNumberofItems (this, section) ?? (nint)(m_content?.Count ?? 0);

		public virtual void RegisterClassForItem (Type itemClass, string identifier) => m_itemClasses[identifier] = itemClass;

		/// <summary>Items of a nib are made as the prototype's class (the nib's views are not read here).</summary>
		public virtual void RegisterNib (NSNib nib, string identifier)
		{
			if (!m_itemClasses.ContainsKey (identifier))
				m_itemClasses[identifier] = null;
		}

		public virtual NSCollectionViewItem MakeItem (string identifier, NSIndexPath indexPath)
		{
			if (identifier == null || !m_itemClasses.TryGetValue (identifier, out var type))
				return null;
			type = type ?? ItemPrototype?.GetType ();
			var item = type == null ? null : Activator.CreateInstance (type) as NSCollectionViewItem;
			if (item != null)
				item.CollectionView = this;
			return item;
		}

		public virtual NSCollectionViewItem ItemAtIndexPath (NSIndexPath indexPath)
		{
			if (indexPath == null)
				return null;
			if (m_items.TryGetValue (indexPath, out var item))
				return item;
			if (indexPath.Section >= NumberOfSections || indexPath.Item >= GetNumberOfItems (indexPath.Section))
				return null;
			item = Source?.GetItem (this, indexPath) ?? NewItem (m_content?.GetItem<NSObject> ((nuint)indexPath.Item));
			if (item != null) {
				item.CollectionView = this;
				item.Selected = m_selection.Contains (indexPath);
				m_items[indexPath] = item;
			}
			return item;
		}

		/// <summary>As AppKit copies the prototype for an object: an item of its class, with its view, showing the object.</summary>
		NSCollectionViewItem NewItem (NSObject representedObject)
		{
			if (ItemPrototype == null || representedObject == null)
				return null;
			var item = (NSCollectionViewItem)Activator.CreateInstance (ItemPrototype.GetType ());
			_ = item.View;
			item.RepresentedObject = representedObject;
			return item;
		}

		public virtual NSCollectionViewItem ItemAtIndex (nint index) => ItemAtIndexPath (NSIndexPath.FromItemSection (index, 0));

		/// <summary>The index path of the item made so far whose view's frame holds the point, or null.</summary>
		public virtual NSIndexPath GetIndexPath (CGPoint point)
		{
			foreach (var pair in m_items)
				if (pair.Value?.View != null && pair.Value.View.Frame.Contains (point))
					return pair.Key;
			return null;
		}

		public virtual NSCollectionViewItem[] VisibleItems {
			get {
				var items = new List<NSCollectionViewItem> ();
				for (nint s = 0; s < NumberOfSections; s++)
					for (nint i = 0; i < GetNumberOfItems (s); i++) {
						var item = ItemAtIndexPath (NSIndexPath.FromItemSection (i, s));
						if (item != null)
							items.Add (item);
					}
				return items.ToArray ();
			}
		}

		public virtual void ReloadData () { m_items.Clear (); Tile (); }
		public virtual void InsertItems (NSSet indexPaths) { m_items.Clear (); Tile (); }
		public virtual void DeleteItems (NSSet indexPaths) { m_items.Clear (); Tile (); }
		public virtual void ReloadItems (NSSet indexPaths) { foreach (var p in indexPaths.OfType<NSIndexPath> ()) m_items.Remove (p); Tile (); }
		public virtual void MoveItem (NSIndexPath indexPath, NSIndexPath newIndexPath) { m_items.Clear (); Tile (); }

		public virtual void PerformBatchUpdates (Action updates, Action<bool> completionHandler)
		{
			updates?.Invoke ();
			completionHandler?.Invoke (true);
		}

		public virtual void DeselectAll (NSObject sender) => SelectionIndexPaths = new NSSet ();

		public override void ViewDidMoveToWindow ()
		{
			base.ViewDidMoveToWindow ();
			Tile ();
		}

		/// <summary>As AppKit lays a collection view out in a window (when it comes into one, its items change or its clip
		/// view is resized): in a clip view it is as wide as that and as high as the layout's content, at least as high as
		/// the clip view; the items are made and their views placed in it where the layout (prepared first) puts them,
		/// else in rows of MaxNumberOfColumns items of MinItemSize; the views of items no longer there are taken out.</summary>
		internal void Tile ()
		{
			if (Window == null)
				return;
			if (Superview is NSClipView clip && m_layout != null) {
				Frame = new CGRect (Frame.X, Frame.Y, clip.Bounds.Width, Frame.Height);
				Frame = new CGRect (Frame.X, Frame.Y, Frame.Width, (nfloat)Math.Max (clip.Bounds.Height, m_layout.CollectionViewContentSize.Height));
			}
			m_layout?.PrepareLayout ();
			nint columns = MaxNumberOfColumns > 0 ? MaxNumberOfColumns : 1;
			var placed = new List<NSView> ();
			for (nint s = 0; s < NumberOfSections; s++)
				for (nint i = 0; i < GetNumberOfItems (s); i++) {
					var path = NSIndexPath.FromItemSection (i, s);
					var view = ItemAtIndexPath (path)?.View;
					if (view == null)
						continue;
					view.Frame = m_layout?.GetLayoutAttributesForItem (path)?.Frame
						?? new CGRect (i % columns * MinItemSize.Width, i / columns * MinItemSize.Height, MinItemSize.Width, MinItemSize.Height);
					if (view.Superview != this)
						AddSubview (view);
					placed.Add (view);
				}
			foreach (var gone in m_placed.Except (placed).Where (v => v.Superview == this))
				gone.RemoveFromSuperview ();
			m_placed = placed;
		}

		/// <summary>As AppKit: a click on an item of a selectable collection view selects it and tells the delegate
		/// (collectionView:didSelectItemsAtIndexPaths:).</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			var path = Selectable ? GetIndexPath (ConvertPointFromView (theEvent.LocationInWindow, null)) : null;
			if (path == null) {
				base.MouseDown (theEvent);
				return;
			}
			var selected = new NSSet (path);
			SelectionIndexPaths = selected;
			Exports.Find (Delegate?.GetType (), "collectionView:didSelectItemsAtIndexPaths:")?.Invoke (Delegate, new object [] { this, selected });
		}
	}
}
