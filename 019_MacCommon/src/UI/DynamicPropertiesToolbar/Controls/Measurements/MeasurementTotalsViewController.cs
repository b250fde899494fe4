/*
 * Lists measurement totals as title-and-value rows in a nib-defined stack, followed by a detach or
 * re-dock button. ViewDidLoad builds the rows and then the button row, so the button row is the
 * last view in the stack's center gravity. Each row subscribes to its item's PropertyChanged to
 * refresh its total and to hide or restore itself. The unsubscribe closures gathered along the way
 * run when the controller is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;
using ObjCRuntime;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Measurements
{
	[Register("MeasurementTotalsView")]
	public class MeasurementTotalsView : NSView
	{
		public MeasurementTotalsView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public MeasurementTotalsView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}

	[Register("MeasurementTotalsViewController")]
	public class MeasurementTotalsViewController : NSViewController
	{
		private IMeasurementTotalsViewModel _viewModel;
		/// <summary>
		/// Holds one closure per subscribed item, each removing that item's handler; the list is
		/// run and cleared in Dispose.
		/// </summary>
		private readonly List<Action> _unsubscribeActions = new List<Action>();

		public MeasurementTotalsViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public MeasurementTotalsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Only this constructor sets the view model that ViewDidLoad and the button action read.
		/// </summary>
		public MeasurementTotalsViewController(IMeasurementTotalsViewModel viewModel) : base("MeasurementTotalsView", NSBundle.MainBundle)
		{
			_viewModel = viewModel;
			Initialize();
		}
		
		void Initialize()
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			SetDataRows();
			SetButtons();
		}

		private void SetDataRows()
		{
			_container.Spacing = 0;
			foreach (var measurementItem in _viewModel.MeasurementItemList)
			{
				var stackView = new NSStackView();
				stackView.Orientation = NSUserInterfaceLayoutOrientation.Horizontal;

				var title = new BBStyledTextLabel(measurementItem.Title);
				var total = new BBStyledTextLabel(measurementItem.Total);
				stackView.AddView(title, NSStackViewGravity.Leading);
				stackView.AddView(total, NSStackViewGravity.Trailing);

				_container.AddView(stackView, NSStackViewGravity.Center);
				
				
				// Width and center constraints make the row span the container, which pushes title
				// and total to opposite edges.
				stackView.WidthAnchor.ConstraintEqualToAnchor(_container.WidthAnchor).Active = true;
				stackView.CenterXAnchor.ConstraintEqualToAnchor(_container.CenterXAnchor).Active = true;

				void OnItemPropertyChanged(object sender, EventArgs propertyChangedArgs)
				{
					// Re-reads the total by key from the view model's list; First throws if no
					// item with this key is found.
					total.StringValue = _viewModel.MeasurementItemList.First(arg => arg.Key == measurementItem.Key).Total;

					bool hasStackView = false;
					for (int i = 0; i < _container.Views.Length; i++)
					{
						if (_container.Views[i] == stackView)
						{
							hasStackView = true;
							break;
						}
					}
					// An empty total hides the row and a non-empty one restores it; restored rows
					// go to the end of the data rows, just above the button row, so order can change.
					if (string.IsNullOrEmpty(total.StringValue) && hasStackView)
					{
						_container.RemoveView(stackView);

					}
					else if (!string.IsNullOrEmpty(total.StringValue) && !hasStackView)
					{
						// With two data rows and the button row shown, the center count is 3, so
						// the row goes in at index 2.
						_container.InsertView(stackView, (nuint)(_container.ViewsInGravity(NSStackViewGravity.Center).Length - 1), NSStackViewGravity.Center);
						// Constraints are re-activated because removing the row from the container
						// removed the ones tying it to the container.
						stackView.WidthAnchor.ConstraintEqualToAnchor(_container.WidthAnchor).Active = true;
						stackView.CenterXAnchor.ConstraintEqualToAnchor(_container.CenterXAnchor).Active = true;
					}
				}
				measurementItem.PropertyChanged += OnItemPropertyChanged;
				// The closure captures this iteration's handler, so disposal removes exactly the
				// delegate that was added.
				_unsubscribeActions.Add(() => { measurementItem.PropertyChanged -= OnItemPropertyChanged; });
				
				// A row that starts empty is added then removed at once, keeping its handler
				// ready for a later value.
				if (string.IsNullOrEmpty(total.StringValue))
				{
					_container.RemoveView(stackView);
				}
			}
		}

		[Export("OnDetachClick")]
		private void OnDetachClick()
		{
			// Runs the view model's command with a null parameter; the button below reaches this
			// method through the exported selector name.
			_viewModel.DetachReattachCommand.Execute(null);
		}
		
		private void SetButtons()
		{
			var stackView = new NSStackView();
			var detachButton = new BBStyledButton();
			
			detachButton.Action = new Selector("OnDetachClick");
			// The title is chosen once, at load, from IsDetached.
			detachButton.Title = _viewModel.IsDetached ? CoreLocBind.Strings.StrFeatureReDock : CoreLocBind.Strings.StrFeatureDetach;
			stackView.AddView(detachButton, NSStackViewGravity.Center);
			
			_container.AddView(stackView, NSStackViewGravity.Center);

			stackView.CenterXAnchor.ConstraintEqualToAnchor(_container.CenterXAnchor).Active = true;
			// The row is twice the button's height and the button is pinned to its bottom, so a
			// 22-point button gets 22 points of space above it.
			stackView.HeightAnchor.ConstraintEqualToAnchor(detachButton.HeightAnchor, 2).Active = true;
			detachButton.BottomAnchor.ConstraintEqualToAnchor(stackView.BottomAnchor).Active = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Removes every handler added in SetDataRows; clearing the list afterwards means a
				// repeat disposal runs nothing more.
				foreach (var unsubscribe in _unsubscribeActions)
				{
					unsubscribe();
				}
				_unsubscribeActions.Clear();
			}
			base.Dispose(disposing);
		}

		public new MeasurementTotalsView View => (MeasurementTotalsView)base.View;

		[Outlet]
		private NSStackView _container { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (_container != null)
			{
				_container.Dispose();
				_container = null;
			}
		}
	}
}
