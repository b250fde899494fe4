// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionView.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A collection view keeps its source, delegate, layout and selection (observable under "selectionIndexPaths"), and makes items from the classes or nibs registered for an identifier.</summary>
	public class NSCollectionView : NSView
	{
		NSSet m_selection = new NSSet<NSIndexPath> ();
		readonly Dictionary<string, Func<NSCollectionViewItem>> m_itemMakers = new Dictionary<string, Func<NSCollectionViewItem>> ();

		public NSCollectionView () : base () { }
		public NSCollectionView (CGRect frameRect) : base (frameRect) { }
		public NSCollectionView (NSCoder coder) : base (coder) { }
		protected NSCollectionView (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionView (IntPtr handle) : base (handle) { }

		public virtual INSCollectionViewDataSource DataSource { get; set; }
		public virtual INSCollectionViewDelegate Delegate { get; set; }
		public virtual NSCollectionViewLayout CollectionViewLayout { get; set; }
		public virtual bool AllowsEmptySelection { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool Selectable { get; set; }
		public virtual NSCollectionViewItem ItemPrototype { get; set; }
		public virtual CGSize MinItemSize { get; set; }
		public virtual CGSize MaxItemSize { get; set; }
		public virtual nint MaxNumberOfColumns { get; set; }
		public virtual nint MaxNumberOfRows { get; set; }
		public virtual NSColor[] BackgroundColors { get; set; }

		/// <summary>The item the source gives for that index in section 0.</summary>
		public virtual NSCollectionViewItem ItemAtIndex (nint index)
			=> (DataSource as NSCollectionViewDataSource)?.GetItem (this, NSIndexPath.FromItemSection (index, 0));

		[Export ("selectionIndexPaths")]
		public virtual NSSet SelectionIndexPaths {
			get { return m_selection; }
			set {
				WillChangeValue ("selectionIndexPaths");
				m_selection = value ?? new NSSet<NSIndexPath> ();
				DidChangeValue ("selectionIndexPaths");
			}
		}

		public virtual nint NumberOfSections => (DataSource as NSCollectionViewDataSource)?.GetNumberOfSections (this) ?? 0;

		public virtual nint GetNumberOfItems (nint section) => (DataSource as NSCollectionViewDataSource)?.GetNumberofItems (this, section) ?? 0;

		public virtual void RegisterClassForItem (Type itemClass, string identifier)
			=> m_itemMakers [identifier] = () => (NSCollectionViewItem)Activator.CreateInstance (itemClass);

		public virtual void RegisterNib (NSNib nib, string identifier)
			=> m_itemMakers [identifier] = () => {
				NSArray objects;
				nib.InstantiateNibWithOwner (null, out objects);
				foreach (var o in objects)
					if (o is NSCollectionViewItem item)
						return item;
				return null;
			};

		public virtual NSCollectionViewItem MakeItem (string identifier, NSIndexPath indexPath)
		{
			Func<NSCollectionViewItem> maker;
			return identifier != null && m_itemMakers.TryGetValue (identifier, out maker) ? maker () : null;
		}

		public virtual void ReloadData () { }
		public virtual void ReloadItems (NSSet<NSIndexPath> indexPaths) { }
		public virtual void InsertItems (NSSet<NSIndexPath> indexPaths) { }
		public virtual void DeleteItems (NSSet<NSIndexPath> indexPaths) { }

		public virtual void PerformBatchUpdates (Action updates, Action<bool> completionHandler)
		{
			updates?.Invoke ();
			completionHandler?.Invoke (true);
		}
	}
}
