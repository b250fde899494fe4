/*
 * A macOS tab control that shows a strip of headers, one per item of a bound collection, above a
 * content area holding the selected item. Setting ItemsSource rebuilds the headers through
 * AddHeader, which asks HeaderTemplateSelector for a view keyed by KeyTransformer or the item's
 * type, and falls back to a text label. _currentHeaderLookup maps each item to its header so that
 * removals can find the right view. SelectedItem is the one place that fills the content view,
 * highlights the matching header and raises PropertyChanged, and header clicks and collection
 * changes both go through it. Init must run first, since it creates the header strip, the content
 * view and the lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Specialized;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	[Register("BBStyledTabControl")]
	public class BBStyledTabControl : EventView, IStyledView, INotifyPropertyChanged
	{
		/// <summary>
		/// Header strip height until HeaderHeight is set; it becomes the constant of the height
		/// constraint.
		/// </summary>
		const int DEFAULT_HEADER_HEIGHT = 20;
		private BBStyledTabHeaders _headers;
		private ContentView _contentView;
		private int _headerHeight;
		private NSLayoutConstraint _headerHeightConstraint;
		private IEnumerable<object> _itemsSource;
		private object _selectedItem;
		/// <summary>
		/// Maps each source item to the header made for it; a duplicate item in the source makes
		/// Dictionary.Add in AddHeader throw.
		/// </summary>
		Dictionary<object, IStyledView> _currentHeaderLookup;

		public BBStyledTabControl() : base()
		{
			Init();
		}

		public BBStyledTabControl(NSCoder pCoder) : base(pCoder)
		{
			Init();
		}

		public BBStyledTabControl(IntPtr pIntPtr) : base(pIntPtr)
		{
			Init();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected override void Dispose(bool disposing)
		{
			// The singleton event holds a reference to this control until the handler is removed
			// here.
			DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
			base.Dispose(disposing);
		}

		public ViewMapper HeaderTemplateSelector
		{
			get;
			set;
		}

		public KeyTransformer KeyTransformer
		{
			get;
			set;
		}

		public IStyle Style
		{
			get;
			set;
		}

		public IStyle HeaderStyle
		{
			get { return _headers.Style; }
			set { _headers.Style = value; }
		}

		public IEnumerable<object> ItemsSource
		{
			get { return _itemsSource; }
			set
			{
				_itemsSource = value;
				// Replacing the source clears and rebuilds every header and selects the first
				// item, or null when the source is empty.
				AddItemsFromSource(_itemsSource);

				var _dynamicCollection = (_itemsSource as INotifyCollectionChanged);
				if (_dynamicCollection != null)
				{
					_dynamicCollection.CollectionChanged += CollectionChanged_CollectionChanged;
				}
			}
		}

		public object SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				_selectedItem = value;
				_contentView.Content = _selectedItem;
				if (ItemsSource != null)
				{
					// The header is found by position in the source; an item not in the source
					// gives -1, which is passed to SelectHeader unchanged.
					var index = ItemsSource.ToList().IndexOf(_selectedItem);
					_headers.SelectHeader(index);
				}
				NotifyPropertyChanged();
			}
		}

		private void CollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// An append is added in place, e.g. 1 item at index 3 of a new total of 4
					// gives 3+1=4; an insert elsewhere rebuilds all headers, because header
					// positions must match source positions for clicks. A start index of -1 counts
					// as an append.
					if (e.NewStartingIndex != -1 && e.NewStartingIndex + e.NewItems.Count != _itemsSource.Count())
					{
						RebuildHeaders();
						break;
					}
					foreach (object _newItem in e.NewItems)
					{
						AddHeader(_newItem);
					}
					break;

				case NotifyCollectionChangedAction.Remove:
					foreach (object _oldItem in e.OldItems)
					{
						RemoveHeader(_oldItem);
					}
					// Keeps the selection if it survived, else takes the first remaining item or
					// null; this also re-highlights the header at the shifted index.
					SelectedItem = _itemsSource.Contains(_selectedItem) ? _selectedItem : _itemsSource.FirstOrDefault();
					break;

				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Reset:
					RebuildHeaders();
					break;
			}
		}

		private void RebuildHeaders()
		{
			// AddItemsFromSource resets the selection to the first item, so the old one is saved
			// and restored if still present.
			var _selected = _selectedItem;
			AddItemsFromSource(_itemsSource);
			if (_itemsSource.Contains(_selected))
			{
				SelectedItem = _selected;
			}
		}

		private void NotifyPropertyChanged([CallerMemberName] string pPropertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
			}
		}

		public int HeaderHeight
		{
			get { return _headerHeight; }
			set
			{
				_headerHeight = value;
				// The old constraint must go first, or two conflicting fixed heights would remain
				// on the header.
				RemoveConstraint(_headerHeightConstraint);
				CreateHeaderHeightConstraint();
			}
		}

		public NSView View
		{
			get { return this; } 
		}

		private void Init()
		{
			HeaderTemplateSelector = new ViewMapper();
			KeyTransformer = new KeyTransformer();
			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
			_headerHeight = DEFAULT_HEADER_HEIGHT;
			this.TranslatesAutoresizingMaskIntoConstraints = false;
			_headers = new BBStyledTabHeaders(DefaultStyleSingleton.DefaultStyles.DefaultTabStyle);
			_headers.HeaderClicked += _headers_HeaderClicked;
			this.AddSubview(_headers);
			ConstraintUtilities.ApplyHorizontalFillConstraint(this, _headers, this);
			_contentView = new ContentView();
			this.AddSubview(_contentView);
			ConstraintUtilities.ApplyHorizontalFillConstraint(this, _contentView, this);
			CreateHeaderHeightConstraint();
			AddVerticalLayout();
			this.Style = DefaultStyleSingleton.DefaultStyles.DefaultTabControlStyle;
			this.Style.ApplyState(UIStateEnum.Normal, this);

			_currentHeaderLookup = new Dictionary<object, IStyledView>();
		}

		private void AddVerticalLayout()
		{
			NSDictionary _viewDictionary = NSDictionary.FromObjectsAndKeys(new NSObject[] { _headers, _contentView }, new NSObject[] { new NSString("Header"), new NSString("Content") });
			// Stacks the header on top and stretches the content from below it to the bottom edge.
			var _format = $"V:|[Header][Content]|";
			NSLayoutConstraint[] verticalConstraint = NSLayoutConstraint.FromVisualFormat(_format, 0, new NSDictionary(), _viewDictionary);
			this.AddConstraints(verticalConstraint);
		}

		private void CreateHeaderHeightConstraint()
		{
			// Multiplier 0 makes the height constant: 0 × control height + _headerHeight, e.g. 20.
			_headerHeightConstraint = NSLayoutConstraint.Create(this._headers,
							NSLayoutAttribute.Height,
							NSLayoutRelation.Equal,
							this,
							NSLayoutAttribute.Height,
							0,
							_headerHeight);
			this.AddConstraint(_headerHeightConstraint);
		}

		private void AddItemsFromSource(IEnumerable<object> pItemsSource)
		{
			_headers.RemoveAll();
			_currentHeaderLookup.Clear();
			
			foreach (var _key in pItemsSource)
			{
				AddHeader(_key);
			}

			SelectedItem = pItemsSource.FirstOrDefault();
		}

		private void _headers_HeaderClicked(int pIndex)
		{
			// A click index is mapped back to the source by position.
			SelectedItem = ItemsSource.ElementAt(pIndex);
		}

		public void RemoveHeader(object pItem)
		{
			if (_currentHeaderLookup.TryGetValue(pItem, out IStyledView _styledHeader))
			{
				_currentHeaderLookup.Remove(pItem);
				_headers.RemoveHeader(_styledHeader);
			}
		}

		public void AddHeader(object pItem)
		{
			// When GetKey returns null, the item's runtime type is the key, so the selector can
			// map headers by type.
			var _key = KeyTransformer.GetKey(pItem) ?? pItem.GetType();
			var _header = HeaderTemplateSelector.GetView(_key, pItem);
			if (_header == null)
			{
				// The fallback header shows the item's ToString text.
				var _defaultHeader = new BBStyledTextLabel { StringValue = pItem.ToString() };
				_header = _defaultHeader;
			}
			_currentHeaderLookup.Add(pItem, _header);
			_headers.AddHeader(_header);
		}

		public UIState State { get; private set; }

		public void SetState(UIState pState)
		{
			// Repeating the current state does nothing; the layer is switched on only when the
			// style needs one to paint the background.
			if (pState != State)
			{
				State = pState;
				if (Style.NeedsLayerToApplyState)
				{
					WantsLayer = true;
					Layer.BackgroundColor = pState.BackgroundColor().CGColor;
				}
			}
		}

		private void HandleColorChanged(object sender, EventArgs e)
		{
			// A theme change reapplies the Normal state whatever the current state is.
			Style.ApplyState(UIStateEnum.Normal, this);
		}
	}
}
