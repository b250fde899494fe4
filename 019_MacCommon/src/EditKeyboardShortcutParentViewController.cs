/*
 * Builds a two-tab keyboard shortcut editor dialog on top of a KeyboardShortcutMappingViewModel
 * passed to the view-model constructor. On load it replaces the nib's tabs with a Tools tab and a
 * Commands tab, each hosting an EditKeyboardShortcutViewController for the matching group view
 * model. A tab-selection hook checks the current group before a switch and can send the switch
 * through an alert first. OK, Cancel and Import are bound to mapping commands, and the export
 * dropdown is filled from the first export menu entry and its children.
 */
using System;
using System.Linq;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    public partial class EditKeyboardShortcutParentViewController : NSViewController
    {
		/// <summary>
		/// ViewDidLoad reads this without a null check, so the view should only load for
		/// controllers built with a KeyboardShortcutMappingViewModel.
		/// </summary>
		KeyboardShortcutMappingViewModel _viewModel;
		
        public EditKeyboardShortcutParentViewController(IntPtr handle) : base(handle)
        {
	        Initialize();
        }
        
        [Export("initWithCoder:")]
        public EditKeyboardShortcutParentViewController(NSCoder coder) : base(coder)
        {
	        Initialize();
        }

        /// <summary>
        /// Loads the EditKeyboardShortcutParentView nib from the main bundle; the as-cast leaves
        /// _viewModel null for any other view model type.
        /// </summary>
        public EditKeyboardShortcutParentViewController(IViewModel pVM) : base("EditKeyboardShortcutParentView", NSBundle.MainBundle)
        {
	        _viewModel = pVM as KeyboardShortcutMappingViewModel;
	        Initialize();
        }

        private void Initialize()
        {}

        public override void ViewDidLoad()
        {
	        base.ViewDidLoad();

	        // Empties the tab view of the items the nib defined, so only the two tabs added below
	        // remain.
	        foreach (NSTabViewItem item in TabView.Items)
	        {
		        TabView.Remove(item);
	        }
	       
	        var toolsItem = new NSTabViewItem
	        {
		        ViewController = new EditKeyboardShortcutViewController(_viewModel.Tools),
		        Label = Resources.StrTools
	        };
	        TabView.Add(toolsItem);
	        // The Commands label is the colon-suffixed resource with colons trimmed from both
	        // ends, so "X:" becomes "X".
	        var commandsItem = new NSTabViewItem
	        {
		        ViewController = new EditKeyboardShortcutViewController(_viewModel.Commands),
		        Label = Resources.StrCommandsColon.Trim( new char[]{':'} ) //remove the colon
	        };
	        TabView.Add(commandsItem);
	        
	        // Before a switch, picks the group of the tab now shown: Tools when its label equals
	        // StrTools, otherwise Commands. When that group reports CanAddShortcut, returning
	        // false cancels the switch for now and an alert asks whether to apply unsaved changes;
	        // its callback passes Yes or No to HandleUnsavedChanges and then selects the requested
	        // tab. Otherwise the switch goes ahead.
	        TabView.ShouldSelectTabViewItem = (tabView, item) =>
	        {
		        var viewModel = TabView.Selected.Label == Resources.StrTools ? _viewModel.Tools : _viewModel.Commands;
		        if (viewModel.CanAddShortcut)
		        {
			        _viewModel.DialogService.ShowAlert(
				        Mirilix.Core.Localization.Properties.Resources.StrFeatureKeyboardShortcuts, 
				        "Apply unsaved changes?", 
				        ValviDor.ViewModel.Core.Interfaces.AlertButtons.YesNo, 
				        ValviDor.ViewModel.Core.Interfaces.AlertIcons.Question, res => {
			        viewModel.HandleUnsavedChanges(res.Result == Mirilix.Core.Utilities.GUI.BBDialogResult.Yes);
			        tabView.Select(item); });
			        return false;
		        }
		        return true;
	        };
	        
	        OKButton.BindToCommand(_viewModel, nameof(_viewModel.OkCommand));
			CancelButton.BindToCommand(_viewModel, nameof(_viewModel.CancelCommand));
			
			ImportButton.BindToCommand(_viewModel, nameof(_viewModel.LoadPresetCommand));
			
			// Only the first export entry is used: its text becomes the first dropdown item and
			// each child is added after it and bound to its own command; with no entries the
			// dropdown is left as loaded.
			var exportMenu = _viewModel.ExportMenuItems.FirstOrDefault();
			if (exportMenu != null)
			{
				ExportButton.RemoveAllItems();
				ExportButton.AddItem(exportMenu.Text);
				foreach (var item in exportMenu.Children)
				{
					ExportButton.AddItem(item.Text);
					// The item is found by title, so two children with the same text would both
					// resolve to the first such item.
					ExportButton.ItemWithTitle(item.Text).BindToCommand(item, nameof(item.Command));
				}
			}

			OKButton.Title = Resources.StrOK1;
			CancelButton.Title = Resources.StrCancel;
			ImportButton.Title = Resources.StrImportEllipsis;
        }
		/// <summary>
		/// Hides the base View with a typed accessor; the cast throws if the loaded view is of
		/// another type.
		/// </summary>
		public new EditKeyboardShortcutParentView View
		{
			get
			{
				return (EditKeyboardShortcutParentView)base.View;
			}
		}
	}
}
