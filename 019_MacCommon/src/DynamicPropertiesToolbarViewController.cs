/*
 * Shows the view model's active toolbar as a horizontally scrolling row of controls. Construction
 * loads the nib, lays out the scroll view, stack view and arrow indicators, then subscribes to
 * PropertyChanged. Each change of ActiveToolbar disposes the factory's bindings and empties the
 * stack, then adds one control for each component the factory can build. Arrow visibility is
 * refreshed after each rebuild, on clip-view bounds changes and when the horizontal scroller is
 * hidden or shown; those observers and the theme handler are attached in ViewWillAppear and
 * removed in ViewWillDisappear.
 */
using AppKit;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.MacCommon.Properties;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Foundation;
using CoreGraphics;
using System;
using System.ComponentModel;
using Mac.Common.UI.DynamicPropertiesToolbar.Scrolling;
using ObjCRuntime;

namespace Mac.Common
{
	[Register("DynamicPropertiesToolbarViewController")]
	public partial class DynamicPropertiesToolbarViewController : NSViewController
	{
		readonly DynamicPropertiesToolbarControlFactory _controlFactory;
		readonly DynamicPropertiesToolbarViewModel _toolbarViewModel;
		
		/// <summary>
		/// Used by both the observer registration and the Export attribute, so both name the same
		/// Objective-C method.
		/// </summary>
		const string SCROLLVIEW_BOUNDS_CHANGED_SELECTOR = "onContentBoundsChange:";

		NSObject _scrollviewObserver;

		#region Constructors

		public DynamicPropertiesToolbarViewController(DynamicPropertiesToolbarViewModel pViewModel, DynamicPropertiesToolbarControlFactory pControlFactory)
		{
			_toolbarViewModel = pViewModel;
			_controlFactory = pControlFactory;
			
			// Initialize must run first: it loads the nib that sets the outlets RefreshToolbar
			// uses.
			Initialize();
			BindToViewModel();
			if (_toolbarViewModel.ActiveToolbar != null)
			{
				RefreshToolbar(_toolbarViewModel.ActiveToolbar);
			}
		}

		#region Cocoa Constructors

		// Called when created from unmanaged code
		public DynamicPropertiesToolbarViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DynamicPropertiesToolbarViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public DynamicPropertiesToolbarViewController() : base("DynamicPropertiesToolbarView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
			// Loading with this controller as owner connects the outlets before SetupControls
			// touches them.
			NSBundle.MainBundle.LoadNibNamed("DynamicPropertiesToolbarView", this, out _);
			SetupControls();
		}
		#endregion

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			DefaultColors.Singleton.ColorThemeChanged += HandleColorThemeChanged;
			BindScrollers();
		}

		void BindScrollers()
		{
			ScrollView.HorizontalScroller.ScrollerHiddenChanged += HandleScrollerHiddenChanged;
			
			// Observes only the scroll view's clip view, whose bounds change as the content
			// scrolls.
			NSNotificationCenter.DefaultCenter.AddObserver(
				this,
				new Selector(SCROLLVIEW_BOUNDS_CHANGED_SELECTOR),
				NSView.BoundsChangedNotification,
				ScrollView.ContentView);
		}

		[Export(SCROLLVIEW_BOUNDS_CHANGED_SELECTOR)]
		void OnScrollViewContentBoundsChanged(NSNotification pNotification)
		{
			RefreshScrollersHidden();
		}

		void RefreshScrollersHidden()
		{
			LeftScroller.RefreshHidden();
			RightScroller.RefreshHidden();
		}

		/// <summary>
		/// When the horizontal scroller hides, both arrows hide; otherwise each arrow decides its
		/// own visibility.
		/// </summary>
		void HandleScrollerHiddenChanged(object sender, ScrollerChangeEventArgs e)
		{
			if (e.ScrollerHidden)
			{
				LeftScroller.Hidden = true;
				RightScroller.Hidden = true;
			}
			else
			{
				RefreshScrollersHidden();
			}
		}

		public override void ViewWillDisappear()
		{
			base.ViewWillDisappear();
			DefaultColors.Singleton.ColorThemeChanged -= HandleColorThemeChanged;
			UnbindScrollers();
		}

		/// <summary>
		/// Mirrors BindScrollers, so repeated appear and disappear cycles do not pile up observers
		/// or handlers.
		/// </summary>
		void UnbindScrollers()
		{
			NSNotificationCenter.DefaultCenter.RemoveObserver(
				this,
				NSView.BoundsChangedNotification,
				ScrollView.ContentView);
			
			ScrollView.HorizontalScroller.ScrollerHiddenChanged -= HandleScrollerHiddenChanged;
		}

		#endregion

		#region Properties

		public new DynamicPropertiesToolbarView View
		{
			get { return (DynamicPropertiesToolbarView)base.View; }
		}

		#endregion

		#region Event Handlers

		void HandleColorThemeChanged(object sender, EventArgs e)
		{
			View.Layer.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground.CGColor;
		}
		#endregion

		#region Private Methods

		private void SetupControls()
		{
			View.TranslatesAutoresizingMaskIntoConstraints = false;
			View.WantsLayer = true;
			View.Layer.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground.CGColor;
			View.LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.DuringViewResize;
			// The controls take the toolbar's width between its two arrows, the right arrow at its right edge.
			RightScroller.TranslatesAutoresizingMaskIntoConstraints = false;
			var views = NSDictionary.FromObjectsAndKeys(new NSObject[] { ScrollView, StackView, RightScroller }, new NSObject[] { new NSString("scroll"), new NSString("stack"), new NSString("right") });
			// Example: in a 400-point toolbar the scroll view starts 28 points in and takes 400 -
			// 28 - 28 = 344 points, leaving 28 for the right arrow.
			foreach (string format in new[] { "H:|-28-[scroll][right(28)]|", "V:|[scroll]|" })
				View.AddConstraints(NSLayoutConstraint.FromVisualFormat(format, 0, new NSDictionary(), views));
			foreach (string format in new[] { "H:|[stack]|", "V:|[stack]|" })
				ScrollView.AddConstraints(NSLayoutConstraint.FromVisualFormat(format, 0, new NSDictionary(), views));

			ConfigureScrollers();
		}

		void ConfigureScrollers()
		{
			// 28-point icons match the 28-point margin and right-arrow width set in SetupControls.
			CGSize imageSize = new CGSize(28, 28);
			
			LeftScroller.ThemedIcon = new ThemedIcon(ResourcesMac.IconChevronLeft_Dark, ResourcesMac.IconChevronLeft_Light, null);
			LeftScroller.ImageSize = imageSize; 
			LeftScroller.AttachToScrollView(ScrollView, DynamicPropertiesToolbarScrollIndicator.ScrollDirection.Left);
			
			RightScroller.ThemedIcon = new ThemedIcon(ResourcesMac.IconChevronRight_Dark, ResourcesMac.IconChevronRight_Light, null);
			RightScroller.ImageSize = imageSize;
			RightScroller.AttachToScrollView(ScrollView, DynamicPropertiesToolbarScrollIndicator.ScrollDirection.Right);
		}

		void BindToViewModel()
		{
			_toolbarViewModel.PropertyChanged += HandleViewModelPropertyChanged;
		}

		void HandleViewModelPropertyChanged(object pSender, PropertyChangedEventArgs pArgs)
		{
			switch (pArgs.PropertyName)
			{
				case nameof(DynamicPropertiesToolbarViewModel.ActiveToolbar):
					// A null toolbar only empties the stack; no controls are created.
					if (_toolbarViewModel.ActiveToolbar != null)
					{
						RefreshToolbar(_toolbarViewModel.ActiveToolbar);
					}
					else
					{
						StackView.RemoveAllViews();
					}
					break;
			}
		}

		void RefreshToolbar(IDynamicPropertiesToolbar pActiveToolbar)
		{
			// Bindings are disposed and the factory cache reset before new controls are built; the
			// arrows then refresh for the new content width.
			RemoveToolbarViews();
			AddToolbarViews(pActiveToolbar);
			RefreshScrollersHidden();
		}

		void RemoveToolbarViews()
		{
			_controlFactory.DisposeBindings();
			_controlFactory.ResetCache();
			StackView.RemoveAllViews();
		}

		void AddToolbarViews(IDynamicPropertiesToolbar pActiveToolbar)
		{
			foreach (BaseDynamicPropertiesToolbarComponent component in pActiveToolbar.Components)
			{
				// Components the factory returns no control for are left out of the stack.
				var control = _controlFactory.CreateControl(component);
				if (control != null)
				{
					StackView.AddArrangedSubview(control);
				}
			}
		}
		#endregion
	}
}
