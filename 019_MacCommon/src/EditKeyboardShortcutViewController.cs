/*
 * Shows one group of keyboard shortcuts: an outline of functions with their first shortcut, a
 * search field, and a key-capture field for entering a new shortcut. ViewDidLoad attaches the
 * outline's data source and delegate to the group view model's Groups and SelectedNode, and binds
 * the editor, search field, warning label and icon, and buttons to view model properties and
 * commands. The nested delegate builds each cell and keeps shortcut cells in step with the
 * feature's shortcut collection. KeyboardShortcutEditorView turns key presses into an
 * IKeyboardShortCut and raises ShortCutChanged, which the two-way binding uses to push
 * CurrentShortcut back to the view model.
 */
using System;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;
using ValviDor.Model.Core.KeyboardShortcuts;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using CoreGraphics;
using Foundation;
using MacUIControls;
using PlatformCommon;
using Xamarin.Forms.Mac;
using Mac.Common.User.Shortcuts;
using System.Linq;

namespace Mac.Common
{
	public partial class EditKeyboardShortcutViewController : NSViewController
	{
		/// <summary>
		/// Column identifiers assigned in ViewDidLoad and compared by the delegate to decide which
		/// column a cell belongs to.
		/// </summary>
		const string FEATURE_COL_ID = "features";
		const string SHORTCUT_COL_ID = "shortcuts";
		
		private KeyboardShortcutGroupViewModel _viewModel;
		
		public EditKeyboardShortcutViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public EditKeyboardShortcutViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public EditKeyboardShortcutViewController() : base("EditKeyboardShortcutView", NSBundle.MainBundle)
		{
			Initialize();
		}

		/// <summary>
		/// ViewDidLoad needs the group view model; the as-cast leaves it null for any other type.
		/// </summary>
		public EditKeyboardShortcutViewController(IViewModel pViewModel) : base("EditKeyboardShortcutView", NSBundle.MainBundle)
		{
			_viewModel = pViewModel as KeyboardShortcutGroupViewModel;
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			ShortcutOutlineView.HeaderView.WantsLayer = true;
			ShortcutOutlineView.EnclosingScrollView.WantsLayer = true;
			// Expects the nib's outline to have at least two columns: the first lists functions,
			// the second shortcuts.
			var columns = ShortcutOutlineView.TableColumns();
			columns[0].Title = Resources.StrFunction;
			columns[0].Identifier = FEATURE_COL_ID;
			columns[1].Title = Resources.StrShortcut;
			columns[1].Identifier = SHORTCUT_COL_ID;

			// The data source is bound to SelectedNode and Groups before it is attached, and the
			// delegate gets the same instance.
			var dataSource = new EditKeyboardShortcutDataSource(ShortcutOutlineView);
			dataSource.BindSelectedItem(nameof(_viewModel.SelectedNode), _viewModel);
			dataSource.BindOutlineTree(nameof(_viewModel.Groups), _viewModel);

			ShortcutOutlineView.DataSource = dataSource;
			ShortcutOutlineView.Delegate = new EditKeyboardShortcutDelegate(ShortcutOutlineView, dataSource);
			// A null item with true expands recursively from the root, so every group opens; the
			// GroupRebuild handler repeats this after each rebuild.
			ShortcutOutlineView.ExpandItem(null, true);

			_viewModel.GroupRebuild += (sender, e) =>
			{
				ShortcutOutlineView.ExpandItem(null, true);
			};

			// Shortcut and CurrentShortcut are bound both ways with ShortCutChanged as the
			// editor-side signal; the text shown is a separate one-way binding that renders null
			// as an empty string and otherwise the DisplayString.
			ShortcutEditor.SetTwoWayBinding(nameof(KeyboardShortcutEditorView.Shortcut), nameof(_viewModel.CurrentShortcut), _viewModel, nameof(_viewModel.ShortCutChanged));
			ShortcutEditor.SetOneWayBinding(nameof(ShortcutEditor.Editable), nameof(_viewModel.IsKeystrokeEnabled), _viewModel);
			ShortcutEditor.SetOneWayBinding(nameof(ShortcutEditor.Enabled), nameof(_viewModel.IsKeystrokeEnabled), _viewModel);
			ShortcutEditor.SetOneWayBinding(nameof(ShortcutEditor.StringValue), nameof(_viewModel.CurrentShortcut), _viewModel, new GenericValueConverter((arg) => (arg == null) ? string.Empty : (arg as IKeyboardShortCut).DisplayString, null));
			SearchField.PlaceholderString = Resources.StrAutoCompleteCategorySearch;
			SearchField.SetTwoWayBinding(nameof(SearchField.StringValue), nameof(_viewModel.SearchFilter), _viewModel, nameof(_viewModel.Changed));

			// Maps true to false and back, so the label, instructions and icon bound with it are
			// visible only while IsCurrentlyAssignedWarning is true; the cast expects a bool.
			var invertBoolConverter = new GenericValueConverter((arg) => (bool)arg == false, null);
			CurrentAssignmentLabel.SetOneWayBinding(nameof(CurrentAssignmentLabel.StringValue), nameof(_viewModel.CurrentlyAssignedText), _viewModel);
			CurrentAssignmentLabel.SetOneWayBinding(nameof(CurrentAssignmentLabel.Hidden), nameof(_viewModel.IsCurrentlyAssignedWarning), _viewModel, invertBoolConverter);
			ReassignmentInstructionsLabel.SetOneWayBinding(nameof(ReassignmentInstructionsLabel.StringValue), nameof(_viewModel.SelectReassignText), _viewModel);
			ReassignmentInstructionsLabel.SetOneWayBinding(nameof(ReassignmentInstructionsLabel.Hidden), nameof(_viewModel.IsCurrentlyAssignedWarning), _viewModel, invertBoolConverter);
			WarningIcon.Image = new ThemedIcon(ResourcesMac.IconPDFAWarning_Dark, ResourcesMac.IconPDFAWarning_Light).GetImage();
			WarningIcon.SetOneWayBinding(nameof(WarningIcon.Hidden), nameof(_viewModel.IsCurrentlyAssignedWarning), _viewModel, invertBoolConverter);

			AddShortcutButton.BindToCommand(_viewModel, nameof(_viewModel.AddShortcutCommand));
			ResetToDefaultButton.BindToCommand(_viewModel, nameof(_viewModel.ResetToDefaultsCommand));
			AddShortcutButton.SetOneWayBinding(nameof(AddShortcutButton.Title), nameof(_viewModel.AddButtonText), _viewModel);

			// The label reads the resource followed by a colon, e.g. "Shortcut:".
			ShortcutLabel.StringValue = string.Format("{0}:", Mirilix.Core.Localization.Properties.Resources.StrShortcut);
			ResetToDefaultButton.Title = Mirilix.Core.Localization.Properties.Resources.StrRestoreDefaults;
		}

		public new EditKeyboardShortcutView View
		{
			get
			{
				return (EditKeyboardShortcutView)base.View;
			}
		}

		class EditKeyboardShortcutDataSource : ABindableOutlineDataSource<ShortcutTreeNode>
		{
			public EditKeyboardShortcutDataSource(NSOutlineView pOutline) : base(pOutline)
			{ }

			/// <summary>
			/// A node counts as expandable whenever its Children collection exists, even when it is
			/// empty.
			/// </summary>
			public override bool ChildExpands(ShortcutTreeNode pChild)
			{
				return pChild.Children != null;
			}

			public override string GetChildrenPropertyName(ShortcutTreeNode pParent)
			{
				return nameof(pParent.Children);
			}
		}

		class EditKeyboardShortcutDelegate : ABindableOutlineDelegate<ShortcutTreeNode>
		{
			public EditKeyboardShortcutDelegate(NSOutlineView pOutline, ABindableOutlineDataSource<ShortcutTreeNode> pDS) : base(pOutline, pDS) { }

			/// <summary>
			/// Each row gets a fresh RowView instance.
			/// </summary>
			public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
			{
				return new RowView();
			}

			/// <summary>
			/// Function column: a feature row returns a cell holding its label and an icon view
			/// sized to the row height, any other row the bare label with its Display text.
			/// Shortcut column: non-feature rows stay blank, feature rows show their first
			/// shortcut's DisplayString or nothing when there is none.
			/// </summary>
			protected override NSView CreateViewAndBindItem(ShortcutTreeNode pItem, NSOutlineView pOutlineView, NSTableColumn pTableColumn)
			{
				var textLabel = new BBStyledTextLabel();
				if (pTableColumn.Identifier == FEATURE_COL_ID)
				{
					textLabel.StringValue = pItem.Display;
					
					if (pItem.IsFeature)
					{
						var cell = new NSTableCellView();
						var imageView = new NSImageView();
						cell.TextField = textLabel;
						cell.ImageView = imageView;
						cell.ImageView.SetFrameSize(new CGSize(pOutlineView.RowHeight, pOutlineView.RowHeight));
						cell.AddSubview(textLabel);
						cell.AddSubview(imageView);
						cell.SetPositionFromBottom(imageView, 0);
						cell.SetPositionFromRight(imageView, 10);
						cell.SetPositionFromBottom(cell.TextField, 0);
						cell.SetPositionToRightOfReference(cell.ImageView, cell.TextField, -5);
						// The icon is set only when the feature names one and ImageUtilities
						// returns an image; otherwise the image view stays empty.
						if (!string.IsNullOrEmpty(pItem.Feature.Icon))
						{
							var icon = ImageUtilities.GetImage(pItem.Feature.Icon);
							if (icon != null)
							{
								cell.ImageView.Image = icon;
							}
						}
						return cell;
					}
				}
				else if(pItem.IsFeature == false)
				{
					textLabel.StringValue = string.Empty;
				}
				else
				{
					textLabel.StringValue = pItem.Feature.Shortcuts?.FirstOrDefault()?.DisplayString ?? string.Empty;
					// Re-reads the first shortcut whenever the collection changes, so adding or
					// removing a shortcut updates the cell without reloading the row; a new
					// handler is attached for each view created.
					pItem.Feature.Shortcuts.CollectionChanged += (sender, e) =>
					{
						textLabel.StringValue = pItem.Feature.Shortcuts?.FirstOrDefault()?.DisplayString ?? string.Empty;
					};
				}
				return textLabel;
			}
		}

		/// <summary>
		/// Text field that handles the keyboard events in order to create the proper Shortcut.
		/// </summary>
		[Register("KeyboardShortcutEditorView")]
		public class KeyboardShortcutEditorView : BBStyledTextField
		{
			/// <summary>
			/// Set when a key equivalent has already produced the mapping, so the key-up of that
			/// same press is skipped once.
			/// </summary>
			public bool _ignoreNextKeyUp = false;
			public event EventHandler ShortCutChanged;
			IKeyboardShortCut _shortcut;

			public KeyboardShortcutEditorView() : base()
			{
				Delegate = new InterceptDelegate();
			}

			[Export("initWithCoder:")]
			public KeyboardShortcutEditorView(NSCoder coder) : base(coder)
			{
				Delegate = new InterceptDelegate();
			}
			
			public override void FlagsChanged(NSEvent theEvent)
			{
				base.FlagsChanged(theEvent);
			}

			/// <summary>
			/// Override this method to capture command hotkeys -- cmd(s), cmd(c), etc..
			/// </summary>
			public override bool PerformKeyEquivalent(NSEvent theEvent)
			{
				// Key equivalents pass on unless the field is first responder or has an active
				// field editor; otherwise returning true consumes the event so the command does
				// not run, and the press becomes the shortcut.
				if (Window?.FirstResponder != this && CurrentEditor == null)
				{
					return base.PerformKeyEquivalent(theEvent);
				}
				_ignoreNextKeyUp = true;
				UpdateKeyMapping(theEvent);
				return true;
			}
			
			/// <summary>
			/// Key-down is swallowed so typed characters never enter the field as text; the mapping
			/// is built on key-up.
			/// </summary>
			public override void KeyDown(NSEvent theEvent) { }

			public override void KeyUp(NSEvent theEvent)
			{
				// Example: Cmd+C is captured in PerformKeyEquivalent, which sets the flag; the
				// later key-up clears it and returns, so the shortcut is not built a second time.
				if (_ignoreNextKeyUp)
				{
					_ignoreNextKeyUp = false;
					return;
				}
				UpdateKeyMapping(theEvent);
			}

			private void UpdateKeyMapping(NSEvent theEvent)
			{
				// A non-editable editor ignores key input; Editable follows IsKeystrokeEnabled
				// through the binding set in ViewDidLoad.
				if (Editable)
				{
					var shortcut = CreateKeyboardShortcut(theEvent);
					Shortcut = shortcut;
				}
			}

			public IKeyboardShortCut Shortcut
			{
				get { return _shortcut; }
				set
				{
					// With an interface type, != compares references, so assigning the same
					// instance raises nothing, while the new instance built on each key press
					// raises ShortCutChanged.
					if (_shortcut != value)
					{
						_shortcut = value;
						ShortCutChanged?.Invoke(this, EventArgs.Empty);
					}
				}
			}

			private IKeyboardShortCut CreateKeyboardShortcut(NSEvent theEvent)
			{
				// Delete key is pressed, don't return any shortcut yet, GUI should display this has being deleted and set V/M property to null.
				if (theEvent.KeyCode == 51)
				{
					return null;
				}

				// Create the shortcut
				return new KeyboardShortcut((int)Application.AApplicationMac.Core.GetModifierFlags(theEvent.ModifierFlags), theEvent.CharactersIgnoringModifiers);
			}

		}
	}
}
