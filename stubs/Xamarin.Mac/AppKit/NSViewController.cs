// Stand-in for Apple's AppKit (Xamarin.Mac): NSViewController.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>Owns a view; given a nib name, reading View first loads that nib with the controller as its
	/// File's Owner (the nib's "view" outlet sets the view), then ViewDidLoad runs.</summary>
	public class NSViewController : NSResponder
	{
		NSView m_view;
		bool m_loading;

		public NSViewController() { }

		public NSViewController(NSCoder coder) { }

		protected NSViewController(NSObjectFlag t) : base(t) { }

		protected internal NSViewController(IntPtr handle) : base(handle) { }

		public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull)
		{
			NibName = nibNameOrNull;
			NibBundle = nibBundleOrNull;
		}

		public string NibName { get; }

		public NSBundle NibBundle { get; }

		public virtual string Title { get; set; }

		public virtual NSObject RepresentedObject { get; set; }

		public CoreGraphics.CGSize PreferredContentSize { get; set; }

		public NSViewController ParentViewController { get; private set; }

		readonly System.Collections.Generic.List<NSViewController> m_children = new System.Collections.Generic.List<NSViewController>();

		public void AddChildViewController(NSViewController childViewController)
		{
			childViewController.RemoveFromParentViewController();
			m_children.Add(childViewController);
			childViewController.ParentViewController = this;
		}

		public void RemoveFromParentViewController()
		{
			ParentViewController?.m_children.Remove(this);
			ParentViewController = null;
		}

		public virtual NSView View
		{
			get
			{
				if (m_view == null && !m_loading)
				{
					m_loading = true;
					try
					{
						LoadView();
						ViewDidLoad();
					}
					finally
					{
						m_loading = false;
					}
				}
				return m_view;
			}
			set
			{
				if (m_view != null && m_view.ViewController == this)
					m_view.ViewController = null;
				m_view = value;
				if (value != null)
				{
					value.NextResponder = this;
					value.ViewController = this;
				}
			}
		}

		/// <summary>As AppKit chains a view controller: after its view, before the view's superview (or its window).</summary>
		public override NSResponder NextResponder
		{
			get { return base.NextResponder ?? (NSResponder)m_view?.Superview ?? m_view?.Window; }
			set { base.NextResponder = value; }
		}

		/// <summary>Loads the nib named so (or, with no name, the nib named after the controller's class, when
		/// there is one).</summary>
		[Export("loadView")]
		public virtual void LoadView()
		{
			var bundle = NibBundle ?? NSBundle.MainBundle;
			var nib = NibName ?? new ObjCRuntime.Class(GetType()).Name;
			if (NibLoader.FindNib(bundle, nib) != null)
				NibLoader.Load(bundle, nib, this, out _);
			else if (NibName != null)
				throw new InvalidOperationException("Could not load the nib \"" + NibName + "\" in " + bundle.ResourcePath);
		}

		[Export("viewDidLoad")]
		public virtual void ViewDidLoad() { }

		[Export("viewDidLayout")]
		public virtual void ViewDidLayout() { }

		// where the view stands as AppKit tells it: out of a shown window, told it will appear, shown, told it will disappear
		enum ShownState { Out, Appearing, Shown, Disappearing }
		ShownState m_appearance;

		/// <summary>As AppKit tells a view controller whose view enters (appear) or leaves a shown window: once each, in
		/// order, will before did; its state is set before it is told, so that views it adds as it is told are not told twice.</summary>
		internal void TellAppearance(bool appear, bool did)
		{
			if (appear && (m_appearance == ShownState.Out || m_appearance == ShownState.Disappearing))
			{
				m_appearance = ShownState.Appearing;
				ViewWillAppear();
			}
			if (appear && did && m_appearance == ShownState.Appearing)
			{
				m_appearance = ShownState.Shown;
				ViewDidAppear();
			}
			if (!appear && (m_appearance == ShownState.Shown || m_appearance == ShownState.Appearing))
			{
				m_appearance = ShownState.Disappearing;
				ViewWillDisappear();
			}
			if (!appear && did && m_appearance == ShownState.Disappearing)
			{
				m_appearance = ShownState.Out;
				ViewDidDisappear();
			}
		}

		[Export("viewWillAppear")]
		public virtual void ViewWillAppear() { }

		[Export("viewDidAppear")]
		public virtual void ViewDidAppear() { }

		[Export("viewWillDisappear")]
		public virtual void ViewWillDisappear() { }

		[Export("viewDidDisappear")]
		public virtual void ViewDidDisappear() { }
	}
}
