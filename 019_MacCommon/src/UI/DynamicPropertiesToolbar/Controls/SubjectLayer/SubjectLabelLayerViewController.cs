/*
 * Controls a flyout whose subject and label text fields, layer dropdown, add-to-toolchest dropdown
 * and set-as-default button are outlets filled from the SubjectLabelLayerView nib. Every
 * constructor runs Initialize, which loads that nib with this controller as owner and creates the
 * binding list. Each ViewWillAppear binds the controls to the component through BindToComponent.
 * ViewDidDisappear and Dispose release those bindings through UnbindFromComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;
using CoreGraphics;
using Foundation;
using PlatformCommon.ToolChest;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer
{
	[Register("SubjectLabelLayerViewController")]
	public class SubjectLabelLayerViewController : NSViewController
	{
		/// <summary>
		/// Not readonly because Initialize assigns it, and a readonly field can only be set in a
		/// constructor or initializer.
		/// </summary>
		private List<Binding> _bindings;
		private readonly SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent _component;
		private readonly AddToToolchestDataSource _addToToolchestDataSource;
		private readonly ICommand _addToToolchestCommand;

		/// <summary>
		/// This constructor and the handle constructor leave the component, the toolchest data
		/// source and both commands unset. Only the last constructor supplies them.
		/// </summary>
		[Export("initWithCoder:")]
		public SubjectLabelLayerViewController(NSCoder coder) : base(coder) {
			Initialize();
		}

		public SubjectLabelLayerViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		public SubjectLabelLayerViewController(SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent pComponent,
			AddToToolchestDataSource pAddToToolchestDataSource, ICommand pAddToToolchestCommand, ICommand pSetAsDefaultCommand)
			: base("SubjectLayerView", NSBundle.MainBundle)
		{
			// Runs before the fields below are assigned, which is fine because Initialize only
			// loads the nib and creates the list.
			Initialize();

			_addToToolchestDataSource = pAddToToolchestDataSource;
			_addToToolchestCommand = pAddToToolchestCommand;
			SetAsDefaultCommand = pSetAsDefaultCommand;
			_component = pComponent;
		}

		/// <summary>
		/// Loading the nib with this as owner connects the [Outlet] properties declared below.
		/// </summary>
		private void Initialize()
		{
			NSArray topLevelObjects = new NSArray();
			NSBundle.MainBundle.LoadNibNamed("SubjectLabelLayerView", this, out topLevelObjects);
			
			_bindings = new List<Binding>();
		}

		protected override void Dispose(bool disposing)
		{
			UnbindFromComponent();
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// The cast throws if the loaded view isn't a SubjectLabelLayerView.
		/// </summary>
		public new SubjectLabelLayerView View => (SubjectLabelLayerView) base.View;
		public ICommand SetAsDefaultCommand { get; }

		internal NSTextField SubjectField => _subjectField;
		internal NSTextField LabelField => _labelField;
		internal LayersDropdownButton LayersDropdownButton => _layersDropdownButton;

		private void BindToComponent(SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent pComponent)
		{
			// Clear out any previous values
			_subjectField.StringValue = string.Empty;
			_labelField.StringValue = string.Empty;

			_subjectLabel.StringValue = CoreLocBind.Strings.StrSubjectColon;
			_bindings.Add(_subjectField.SetTwoWayBinding(nameof(NSTextField.StringValue), pComponent.SubjectPath, pComponent.SourceObject, "Activated"));

			_labelLabel.StringValue = CoreLocBind.Strings.StrLabelColon;
			_bindings.Add(_labelField.SetTwoWayBinding(nameof(NSTextField.StringValue), pComponent.LabelPath, pComponent.SourceObject, "Activated"));

			_layerLabel.StringValue = CoreLocBind.Strings.StrLayerColon;
			var layersDataSource = pComponent.LayersDataSourceObject;
			// nameof keeps only the last name, "Items", and is fixed at compile time, so it
			// doesn't read _component.
			_bindings.Add(_layersDropdownButton.SetOneWayBinding("ItemsSource", nameof(_component.LayersDataSourceObject.Items), layersDataSource));
			var layersConverter = new LayerItemConverter(layersDataSource);
			// The converter is built over the same layers data source that supplies the dropdown's
			// items.
			_bindings.Add(_layersDropdownButton.SetTwoWayBinding("SelectedObject", pComponent.LayerPath, pComponent.SourceObject, "Activated", layersConverter));

			// Update ToolChest after setting ItemsSource because the INotifyPropertyChanged event isn't being
			// handled correctly from Forms binding
			_addToToolchestDropdownButton.ItemsSource = _addToToolchestDataSource.Items;
			_addToToolchestDropdownButton.SelectionChangedCommand = _addToToolchestCommand;
			// Enabled is bound to the component itself, not to its source object.
			_bindings.Add(_addToToolchestDropdownButton.SetOneWayBinding(nameof(NSControl.Enabled), nameof(_component.CanAddToToolChest), pComponent));
			// Binds to this controller's own SetAsDefaultCommand property.
			_bindings.Add(_setAsDefaultButton.BindToCommand(this, nameof(SetAsDefaultCommand)));

			// nameof yields the plain strings "CreateNewLayerCommand" and "SourceObject", which
			// are passed along with the component.
			_bindings.Add(_layersDropdownButton.CreateNewLayerMenuItem.BindToCommand(
				pComponent, nameof(_component.CreateNewLayerCommand), nameof(_component.SourceObject),
				pComponent));			
		}

		/// <summary>
		/// Bindings are rebuilt on every appearance. PreferredContentSize is taken after the labels
		/// get their localized text, so the flyout is sized to fit that text.
		/// </summary>
		public override void ViewWillAppear()
		{
			_subjectField.RefusesFirstResponder = true;
			_labelField.RefusesFirstResponder = true;

			BindToComponent(_component);

			PreferredContentSize = View.FittingSize;

			base.ViewWillAppear();
		}

		public override void ViewDidAppear()
		{
			base.ViewDidAppear();

			// There is a bug where the first field automatically becomes first responder, not allowing the subsequent fields to do so, so the property needs to be updated just after ViewDidAppear.
			_subjectField.RefusesFirstResponder = false;
			_labelField.RefusesFirstResponder = false;
		}

		/// <summary>
		/// Releasing here lets the next ViewWillAppear bind again without keeping the old bindings
		/// as well.
		/// </summary>
		public override void ViewDidDisappear()
		{
			UnbindFromComponent();

			base.ViewDidDisappear();
		}

		private void UnbindFromComponent()
		{
			// The list is cleared after disposal, so a Dispose after ViewDidDisappear finds
			// nothing to dispose again.
			_bindings.ForEach(binding =>
			{
				binding.Dispose();
			});
			_bindings.Clear();
		}

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);

			// Passing null makes the window itself first responder, so a click on the background
			// takes focus away from the text fields.
			View.Window?.MakeFirstResponder(null);
		}

		[Outlet]
		private AddToToolchestDropdownButton _addToToolchestDropdownButton { get; set; }

		[Outlet]
		private BBStyledTextField _labelField { get; set; }

		[Outlet]
		private BBStyledTextLabel _labelLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel _layerLabel { get; set; }

		[Outlet]
		private LayersDropdownButton _layersDropdownButton { get; set; }

		[Outlet]
		private BBStyledButton _setAsDefaultButton { get; set; }

		[Outlet]
		private BBStyledTextField _subjectField { get; set; }

		[Outlet]
		private BBStyledTextLabel _subjectLabel { get; set; }

		/// <summary>
		/// Each outlet is disposed and set to null, so a second call finds only nulls and does
		/// nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_labelField != null)
			{
				_labelField.Dispose();
				_labelField = null;
			}

			if (_labelLabel != null)
			{
				_labelLabel.Dispose();
				_labelLabel = null;
			}

			if (_layerLabel != null)
			{
				_layerLabel.Dispose();
				_layerLabel = null;
			}

			if (_layersDropdownButton != null)
			{
				_layersDropdownButton.Dispose();
				_layersDropdownButton = null;
			}

			if (_subjectField != null)
			{
				_subjectField.Dispose();
				_subjectField = null;
			}

			if (_subjectLabel != null)
			{
				_subjectLabel.Dispose();
				_subjectLabel = null;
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
	}
}
