/*
 * A view controller for the keyboard shortcut mapping dialog, loaded from the
 * "KeyboardShortcutView" nib. Only the constructor that takes a view model sets one. ViewDidLoad
 * binds the Cancel and OK buttons to that view model's commands by name and gives the two header
 * labels a bold style. Two nested table sources make one label per row, one-way bound to a
 * feature's Name or to a shortcut's DisplayString.
 */
using System;
using AppKit;
using SelleTro.Mac;
using Foundation;
using Mirilix.Core.Localization;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using ValviDor.Model.Core.KeyboardShortcuts;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;
using ElriLio.UIControls;

namespace Mac.Common
{
	[Register ("KeyboardShortcutViewController")]
	public partial class KeyboardShortcutViewController : NSViewController
	{
		/// <summary>
		/// Stays null for the nib and parameterless constructors, and when the supplied view model
		/// is not a KeyboardShortcutMappingViewModel, because "as" yields null.
		/// </summary>
		KeyboardShortcutMappingViewModel _viewModel = null;

		[Export("initWithCoder:")]
		public KeyboardShortcutViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public KeyboardShortcutViewController () : base ("KeyboardShortcutView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		public KeyboardShortcutViewController (IViewModel pViewModel) : base ("KeyboardShortcutView", NSBundle.MainBundle)
		{
			_viewModel = pViewModel as KeyboardShortcutMappingViewModel;
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		// Call to load from the XIB/NIB file
		public new KeyboardShortcutView View {
			// A direct cast, so it throws if the nib's root view is some other type.
			get { return (KeyboardShortcutView)base.View; }
		}

		class KeyboardShortcutTableSource : ABindableTableSource<ShortcutFeatureModel>
		{
			public KeyboardShortcutTableSource (NSTableView pTableView) : base (pTableView)
			{
			}

			protected override NSView CreateViewAndBindItem (ShortcutFeatureModel pItem, NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var view = new BBStyledTextLabel ();
				// One-way binding: the label shows the item's Name, and nothing flows back from
				// the label to the item.
				view.SetOneWayBinding ("StringValue", "Name", pItem);

				return view;
			}
		}

		class CurrentTableSource : ABindableTableSource<IKeyboardShortCut>
		{
			public CurrentTableSource (NSTableView pTableView) : base (pTableView)
			{
			}

			protected override NSView CreateViewAndBindItem (IKeyboardShortCut pItem, NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var view = new BBStyledTextLabel ();
				// Shows each shortcut through its DisplayString rather than its raw modifier flags
				// and characters.
				view.SetOneWayBinding ("StringValue", "DisplayString", pItem);

				return view;
			}
		}

		/// <summary>
		/// Defines only the Default state, with a clear background, the default bold font and
		/// primary text colour, and reports no bezel.
		/// </summary>
		class BoldLabelStyle : ElriLio.UIControls.Style, ILabelStyle
		{
			public BoldLabelStyle () : base (true)
			{
				var state = new UIState 
				{
					BackgroundColor = () => DefaultColors.Singleton.Clear,
					Font = () => Fonts.DefaultBoldBBFont, 
					TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
				};

				AddState (UIStateEnum.Default, state);
			}

			public bool Bezeled {
				get { return false; }
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Runs after nib loading, so the button outlets are connected; commands are looked up
			// by name on _viewModel.
			CancelButton.BindToCommand (_viewModel, "CancelCommand");
			OkButton.BindToCommand (_viewModel, "OkCommand");

			ShortcutsLabel.Style = new BoldLabelStyle ();
			FeaturesLabel.Style = new BoldLabelStyle ();
		}
	}
}
