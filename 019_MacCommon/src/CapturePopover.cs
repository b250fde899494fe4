using System;
using System.ComponentModel;
using System.Reactive.Linq;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using ValviDor.Model.PDF.Core;
using CoreGraphics;
using Foundation;
using Mac.Common.ToolStrip;
using Mac.Common.User;
using MacUIControls;

namespace Mac.Common
{
	/// <summary>
	/// Popover that shows one capture view at a time (live camera, review or viewer) above a shared
	/// bottom bar, swapping them as the view model's capture state changes.
	/// </summary>
	public class CapturePopover : NSPopover
	{	
		public const float MAX_IMAGE_WIDTH = 640;
		public const float MAX_IMAGE_HEIGHT = 480;

		public const int CAPTURE_IMAGE_PADDING = 10;

		/// <summary>
		/// Use this value to make the popover larger/smaller relative to the bottom nav bar
		/// </summary>
		private const float CONTAINER_HEIGHT_ADJUSTMENT = 100;
		/// <summary>
		/// Use this value to make the popover larger/smaller relative to the bottom nav bar
		/// </summary>
		private const float CONTAINER_WIDTH_ADJUSTMENT = 60;

		public static readonly CGRect TOOLSTRIP_BUTTON_RECT = new CGRect(0, 0, 48, 48);

		private ICaptureManager _captureManager;

		private BBViewLayerBacked _topLevelContainerView;
		private readonly CGRect _topLevelContainerViewRect;
		private BBViewLayerBacked _captureView;
		private BBViewLayerBacked _bottomBarView;

		private CaptureViewerView _captureViewerView;
		private CaptureFromCameraView _captureFromCameraView;
		private CaptureReviewView _captureReviewView;

		public event Action ClosedByUser;

		private bool _closedInCode;

		public ICaptureView SelectedView { get; private set; }

		public CaptureViewerView CaptureViewerView {
			get { return _captureViewerView; }
		}

		public CaptureFromCameraView CaptureMediaView {
			get { return _captureFromCameraView; }
		}

		public CapturePopover (ICaptureManager pCaptureManager)
		{
			_captureManager = pCaptureManager;

			// The same size is used as the preferred content size and passed to the viewer view.
			_topLevelContainerViewRect = new CGRect (0, 0, 700, 580);

			var popoverController = new CaptureViewController(this);

			_topLevelContainerView = new TopLevelCaptureView(_topLevelContainerViewRect);
			_topLevelContainerView.TranslatesAutoresizingMaskIntoConstraints = false;
			_topLevelContainerView.BackgroundColor = Constants.DARKER_GREY;

			_captureView = new BBViewLayerBacked ();
			_captureView.TranslatesAutoresizingMaskIntoConstraints = false;
			_captureView.BackgroundColor = Constants.DARKER_GREY;

			_bottomBarView = new BBViewLayerBacked ();
			_bottomBarView.TranslatesAutoresizingMaskIntoConstraints = false;
			_bottomBarView.BackgroundColor = Constants.DARK_GREY;

			popoverController.View = _topLevelContainerView;

			_topLevelContainerView.AddSubview (_captureView);
			_topLevelContainerView.AddSubview (_bottomBarView);

			popoverController.PreferredContentSize = _topLevelContainerViewRect.Size;

			// Add the popover ViewController to the popover itself
			ContentViewController = popoverController;

			// Semitransient closes when the user interacts outside the popover, which is the path
			// that raises ClosedByUser.
			Behavior = NSPopoverBehavior.Semitransient;

			LayoutUI ();

			_captureManager.CaptureViewModel.PropertyChanged += HandleViewModelPropertyChanged;
			// Applied after LayoutUI so the first child lands in containers that already have
			// their constraints.
			SetCaptureViewBasedOnState (_captureManager.CaptureViewModel.CurrentCaptureState);
		}

		private class CaptureViewController : NSViewController
		{
			/// <summary>
			/// Virtual key code of the Escape key.
			/// </summary>
			private const ushort ESCAPE_KEY_CODE = 53;

			private readonly CapturePopover _popover;

			private NSObject _eventMonitor;

			public CaptureViewController (CapturePopover pPopover)
			{
				_popover = pPopover;
			}

			public override void ViewWillDisappear ()
			{
				base.ViewWillDisappear ();
				// Runs on every disappearance; Close marks itself beforehand, so this only
				// reaches listeners when the popover closed without Close being called.
				if (!_popover._closedInCode) {
					_popover.ClosedByUser?.Invoke();
				}

				// The monitor is removed on each disappearance and added on each appearance, so
				// showing the popover again never stacks a second monitor.
				if (_eventMonitor != null) {
					NSEvent.RemoveMonitor (_eventMonitor);
					_eventMonitor = null;
				}
			}

			public override void ViewDidAppear ()
			{
				base.ViewDidAppear ();
				_popover._closedInCode = false;

				if (_eventMonitor == null) {
					_eventMonitor = NSEvent.AddLocalMonitorForEventsMatchingMask (NSEventMask.KeyDown, PopoverKeyDown);
				}
			}

			/// <summary>
			/// Just adds the ability to close the popover with the escape key otherwise this does nothing to the NSEvent
			/// </summary>
			/// <returns>The event.</returns>
			/// <param name="theEvent">The ns event.</param>
			public NSEvent PopoverKeyDown(NSEvent theEvent) 
			{
				if(theEvent.KeyCode == ESCAPE_KEY_CODE)
				{
					_popover.Close ();
				}
				// Returning the event keeps it flowing to the normal responders; only Escape gets
				// the extra close.
				return theEvent;
			}
		}

		private void LayoutUI() 
		{
			//Basic NS Setup
			var keyViewPairs = NSMutableDictionary.FromObjectsAndKeys(
				new NSView[] {_captureView, _bottomBarView},
				new NSString[] { new NSString("captureView"),
								 new NSString("bottomBar")} );

			//Setup our main view
			ConstraintUtilities.ApplyHorizontalFillConstraint (_topLevelContainerView, _bottomBarView);
			ConstraintUtilities.ApplyHorizontalPaddingConstraint (_topLevelContainerView, _captureView, CAPTURE_IMAGE_PADDING);

			var bottomBarHeight = Math.Max ((double)_bottomBarView.FittingSize.Height, 52);

			// The bottom bar gets a fixed height of at least 52 and the capture view takes the
			// rest, e.g. 580 - 52 = 528 tall before padding.
			var constraints = NSLayoutConstraint.FromVisualFormat (string.Format (@"V:|[captureView][bottomBar(=={0})]|", bottomBarHeight), 0, null, keyViewPairs);
			_topLevelContainerView.AddConstraints (constraints);
		}

		/// <summary>
		/// Call when we're putting the selected view back into the popover
		/// </summary>
		private void LayoutCaptureStateSubviews() 
		{
			// Expects exactly one child in each container; SetCaptureViewBasedOnState removes the
			// previous children first, and an empty container throws here.
			var bottomBar = _bottomBarView.Subviews[0];
			var capture = _captureView.Subviews[0];
			ConstraintUtilities.ApplyFillConstraint (_bottomBarView, bottomBar, 0, 0);
			ConstraintUtilities.ApplyFillConstraint (_captureView, capture, CAPTURE_IMAGE_PADDING, CAPTURE_IMAGE_PADDING);
		}

		private void HandleViewModelPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName) {
			case "CurrentCaptureState":
				SetCaptureViewBasedOnState (_captureManager.CaptureViewModel.CurrentCaptureState);
				break;
			}
		}

		public void SetCaptureViewBasedOnState (CaptureStateEnum pState)
		{
			//Select the proper view based on the capture state
			if (SelectedView != null) {
                // The old views must leave their containers before the new ones are added,
                // otherwise LayoutCaptureStateSubviews would pick up a stale child at index 0.
                SelectedView.CaptureViewController.View.RemoveFromSuperview ();
                SelectedView.BottomBarViewController.View.RemoveFromSuperview ();
			}

			ICaptureView selectedView = null;

			switch (pState) {
				case CaptureStateEnum.VIEW:
					if (_captureManager.CaptureViewerViewModel == null) {
						Mirilix.PDF.Util.PDFUtil.Report.Err ("Attempting to load capture viewer without a markup.");
						// Leaves the containers empty and SelectedView unchanged.
						return;
					}
					else if (_captureViewerView == null) {
						// Each view is built once on first use and reused on later state changes.
						_captureViewerView = new CaptureViewerView (_captureManager.CaptureViewerViewModel, this, _topLevelContainerViewRect);
					}
					selectedView = _captureViewerView;
					break;
				case CaptureStateEnum.PHOTO_REVIEW:
				case CaptureStateEnum.VIDEO_REVIEW:
					if (_captureReviewView == null) {
						_captureReviewView = new CaptureReviewView (_captureManager.CaptureViewModel);
					}
					// The review view is reused, so the latest recorded file is loaded each time a
					// review state is entered.
					_captureReviewView.LoadMediaForReview (_captureManager.CaptureViewModel.CapturedMediaFilePath);
					selectedView = _captureReviewView;
					break;
				case CaptureStateEnum.PHOTO:
				case CaptureStateEnum.VIDEO:
					if (_captureFromCameraView == null) {
						var previewViewController = new CaptureFromCameraPreviewViewController (_captureManager.CaptureViewModel);
						_captureFromCameraView = new CaptureFromCameraView(_captureManager.CaptureViewModel, previewViewController);
					}
					selectedView = _captureFromCameraView;
					break;
			}

			// A state matching no case leaves SelectedView null and both containers empty.
			SelectedView = selectedView;
			if (SelectedView != null) {
				_captureView.AddSubview (SelectedView.CaptureViewController.View);
				_bottomBarView.AddSubview (SelectedView.BottomBarViewController.View);
				LayoutCaptureStateSubviews ();
			}
		}

		public override void Close ()
		{
			// Marked before closing, so ViewWillDisappear skips the handlers. ClosedByUser
			// is therefore raised only when the popover closes some other way, such as a click
			// outside, and not when Close is called, including by Escape.
			_closedInCode = true;
			base.Close ();
		}

		public class CaptureToolStripButton : ToolStripButton
		{
			public CaptureToolStripButton (string pImagePath, string pToolTipText, CGRect pFrame, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null) : base(pImagePath, pToolTipText, pFrame, pClickHandler, pFeature, pTitle)
			{

			}

			protected override float ImageSize 
			{
				get { return 32f; }
			}
		}

		public class CaptureToolStripDropDown : ToolStripButtonDropDown
		{
			public CaptureToolStripDropDown (string pImagePath, string pToolTipText, CGRect pFrame, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null) : base(pImagePath, pToolTipText, pFrame, pClickHandler, pFeature, pTitle)
			{

			}

			protected override float ImageSize 
			{
				get { return 32f; }
			}
		}

		// TopLevelCaptureView depends on overriding PerformKeyEquivalent
		// The PerformKeyEquivalent was being overridden on ToolStrip to prevent the validationCommand from firing on ToolStrip buttons from the system, because it fires the command multiple times at the moment of editing.
		// after adding the Enter as validate command to the View, it prevented the press of Enter from propagating through the UI.
		private class TopLevelCaptureView : BBViewLayerBacked
		{
			public TopLevelCaptureView (CGRect pFrame) : base (pFrame)
			{

			}

			public override bool PerformKeyEquivalent (NSEvent theEvent)
			{
				// Every key equivalent is reported as handled, so none travels on to views further
				// up or to the menu while the popover has focus.
				return true;
			}
		}
	}
}
