/*
 * Shows a flyout panel with the type, description and layer of a toolbar component's source
 * object, plus add-to-tool-chest and set-as-default controls. TypeDescriptionLayerView is the
 * nib's root view class and has no behavior of its own. TypeDescriptionLayerViewController loads
 * that nib as its owner so its outlets get connected. Bindings from the outlets to the component
 * are created each time the view is about to appear and are collected in one list. They are
 * disposed and cleared when the view disappears or the controller is disposed, so every show
 * builds a fresh set.
 */
#region using...
using System;
using System.Collections.Generic;
using System.Windows.Input;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Foundation;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer;
using PlatformCommon.ToolChest;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
#endregion

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.TypeDescriptionLayer
{
	[Register("TypeDescriptionLayerView")]
	public class TypeDescriptionLayerView : NSView
	{
		public TypeDescriptionLayerView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public TypeDescriptionLayerView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			
		}
	}

	[Register("TypeDescriptionLayerViewController")]
	public class TypeDescriptionLayerViewController : NSViewController
	{
		public TypeDescriptionLayerViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public TypeDescriptionLayerViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Stores the component and commands that BindToComponent uses later; ViewWillAppear binds
		/// to this component.
		/// </summary>
		public TypeDescriptionLayerViewController(TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent pComponent,
				AddToToolchestDataSource pAddToToolchestDataSource, ICommand pAddToToolchestCommand,
				ICommand pSetAsDefaultCommand) :
			base("TypeDescriptionLayerView", NSBundle.MainBundle)
		{
			Initialize();

			_addToToolchestDataSource = pAddToToolchestDataSource;
			_addToToolchestCommand = pAddToToolchestCommand;
			SetAsDefaultCommand = pSetAsDefaultCommand;
			_component = pComponent;
		}

		void Initialize()
		{
			// Every constructor creates this list first, so UnbindFromComponent and Dispose can
			// always iterate it.
			_bindings = new List<Binding>();
			NSArray topLevelObjects = new NSArray();
			// Loads the nib with this controller as owner, which connects the private outlets
			// below by name.
			NSBundle.MainBundle.LoadNibNamed("TypeDescriptionLayerView", this, out topLevelObjects);
		}

		protected override void Dispose(bool disposing)
		{
			// Bindings are disposed first so that none keeps updating controls of a disposed
			// controller.
			UnbindFromComponent();
			base.Dispose(disposing);
		}

		public new TypeDescriptionLayerView View => (TypeDescriptionLayerView)base.View;

		public ICommand SetAsDefaultCommand { get; }

		void BindToComponent(TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent pComponent)
		{
			_typeLabel.StringValue = CoreLocBind.Strings.StrTypeColon;
			_descriptionLabel.StringValue = CoreLocBind.Strings.StrDescriptionColon;
			_layerLabel.StringValue = CoreLocBind.Strings.StrLayerColon;

			// Type and description text flow only from the source object to the labels, read
			// through the component's property paths.
			_bindings.Add(_typeField.SetOneWayBinding("StringValue", pComponent.TypePath, pComponent.SourceObject));
			_bindings.Add(_descriptionField.SetOneWayBinding("StringValue", pComponent.DescriptionPath, pComponent.SourceObject));

			var layersSource = pComponent.LayersDataSource;
			_bindings.Add(_layersDropdown.SetOneWayBinding("ItemsSource", "Items", layersSource));
			var converter = new LayerItemConverter(layersSource);
			// The selection is written back to the source object when the dropdown fires
			// Activated. The converter maps between the stored value and the dropdown's layer
			// items, using the layers data source.
			_bindings.Add(_layersDropdown.SetTwoWayBinding("SelectedObject", pComponent.LayerPath, pComponent.SourceObject, "Activated", converter));

			// Items are handed over directly rather than bound, and the button prepends its
			// placeholder; choosing a tool set runs the add-to-tool-chest command.
			_addToToolchestDropdownButton.ItemsSource = _addToToolchestDataSource.Items;
			_addToToolchestDropdownButton.SelectionChangedCommand = _addToToolchestCommand;
			_bindings.Add(_addToToolchestDropdownButton.SetOneWayBinding("Enabled", nameof(pComponent.CanAddToToolChest), pComponent));

			// The button is bound to this controller's own SetAsDefaultCommand property, not to
			// the component.
			_bindings.Add(_setAsDefaultButton.BindToCommand(this, nameof(SetAsDefaultCommand)));

			_bindings.Add(_layersDropdown.CreateNewLayerMenuItem.BindToCommand(pComponent, nameof(pComponent.CreateNewLayerCommand), "SourceObject", pComponent));
		}

		public override void ViewWillAppear()
		{
			// Bindings are rebuilt on each appearance because ViewDidDisappear disposes them.
			BindToComponent(_component);
			base.ViewWillAppear();
		}

		public override void ViewDidDisappear()
		{
			UnbindFromComponent();
			base.ViewDidDisappear();
		}

		void UnbindFromComponent()
		{
			// Each binding is disposed and the list is emptied, so a later appearance starts from
			// an empty list.
			_bindings.ForEach(binding => binding.Dispose());
			_bindings.Clear();
		}

		#region Outlets

		[Outlet]
		private AddToToolchestDropdownButton _addToToolchestDropdownButton { get; set; }

		[Outlet]
		private BBStyledTextLabel _descriptionField { get; set; }

		[Outlet]
		private BBStyledTextLabel _descriptionLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel _layerLabel { get; set; }

		[Outlet]
		private LayersDropdownButton _layersDropdown { get; set; }

		[Outlet]
		private BBStyledButton _setAsDefaultButton { get; set; }

		[Outlet]
		private BBStyledTextLabel _typeField { get; set; }

		[Outlet]
		private BBStyledTextLabel _typeLabel { get; set; }

		/// <summary>
		/// Disposes and nulls each of the eight outlets that is set.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_descriptionField != null)
			{
				_descriptionField.Dispose();
				_descriptionField = null;
			}

			if (_descriptionLabel != null)
			{
				_descriptionLabel.Dispose();
				_descriptionLabel = null;
			}

			if (_layerLabel != null)
			{
				_layerLabel.Dispose();
				_layerLabel = null;
			}

			if (_layersDropdown != null)
			{
				_layersDropdown.Dispose();
				_layersDropdown = null;
			}

			if (_typeField != null)
			{
				_typeField.Dispose();
				_typeField = null;
			}

			if (_typeLabel != null)
			{
				_typeLabel.Dispose();
				_typeLabel = null;
			}

			if (_setAsDefaultButton != null)
			{
				_setAsDefaultButton.Dispose();
				_setAsDefaultButton = null;
			}

			if (_addToToolchestDropdownButton != null)
			{
				_addToToolchestDropdownButton.Dispose();
				_addToToolchestDropdownButton = null;
			}
		}

		#endregion
			
		#region Private Fields
		private List<Binding> _bindings;

		private readonly TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent _component;
		private readonly AddToToolchestDataSource _addToToolchestDataSource;
		private readonly ICommand _addToToolchestCommand;
		#endregion
	}
}
