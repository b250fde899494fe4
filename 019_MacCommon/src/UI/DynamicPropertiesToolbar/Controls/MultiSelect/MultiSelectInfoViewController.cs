using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.MultiSelect
{
	/// <summary>
	/// The view controller for the multi-select component.
	/// </summary>
	[Register("MultiSelectInfoViewController")]
	public class MultiSelectInfoViewController : NSViewController
	{
		private List<Binding> _bindings;
		private readonly MultiSelectInfoDynamicPropertiesToolbarComponent _component;

		#region STORYBOARD

		/// <summary>
		/// Constructs the object from an <see cref="NSCoder"/>.
		/// </summary>
		/// <param name="coder">The decoder object containing the archived view</param>
		[Export("initWithCoder:")]
		public MultiSelectInfoViewController(NSCoder coder) : base(coder)
		{
			// The nib is loaded in Initialize for every constructor.
			Initialize();
		}

		/// <summary>
		/// Creates a new <see cref="MultiSelectInfoViewController"/>.
		/// </summary>
		/// <param name="handle"></param>
		public MultiSelectInfoViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		#endregion //STORYBOARD

		public MultiSelectInfoViewController(
			
			MultiSelectInfoDynamicPropertiesToolbarComponent pComponent) : base("MultiSelectInfoView", NSBundle.MainBundle)
		{
			// Initialize runs before the component is set, so nothing in it can use the component.
			Initialize();
			this._component = pComponent;
		}

		/// <summary>
		/// Perform initialization.
		/// </summary>
		private void Initialize()
		{
			NSArray outArray;
			// Loads the view nib with this controller as owner, which connects the outlets below.
			NSBundle.MainBundle.LoadNibNamed("MultiSelectInfoView", this, out outArray);

			// A fresh list on every construction; bindings are created only when the view appears.
			_bindings = new List<Binding>();
		}

		#region IDisposable

		/// <summary>
		/// Performs app-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Bindings are disposed before the native object goes.
			UnbindFromComponent();

			base.Dispose(disposing);
		}
		#endregion //IDisposable

		#region LIFE_CYCLE

		/// <summary>
		/// The view for this component.
		/// </summary>
		public new MultiSelectInfoView View => (MultiSelectInfoView) base.View;

		#region Internal Properties
		/// <summary>
		/// The subject field.
		/// </summary>
		internal NSTextField SubjectField => _subjectField;

		/// <summary>
		/// The field for the layers dropdown.
		/// </summary>
		internal SubjectLayer.LayersDropdownButton LayersDropdownButton => _layerField;

		/// <summary>
		/// The stack view for the label
		/// </summary>
		internal NSStackView LabelStackView => _labelStackView;
		#endregion

		#region Binding
		/// <summary>
		/// Binds to the given component.
		/// </summary>
		/// <param name="pComponent">The component to bind to.</param>
		private void BindToComponent(MultiSelectInfoDynamicPropertiesToolbarComponent pComponent)
		{
			//This have to be set manually, or it'll throw an error
			_subjectField.StringValue = string.Empty;
			_bindings.Add(this._subjectLabel.SetOneWayBinding(nameof(this._subjectLabel.StringValue), nameof(CoreLocBind.Strings.StrSubjectColon), new CoreLocBind.Strings()));
			_bindings.Add(this._subjectField.SetTwoWayBinding(nameof(this._subjectField.StringValue), pComponent.SubjectPath, pComponent.SourceObject, "Activated"));

			this._bindings.Add(_labelStackView.SetOneWayBinding(nameof(AppKit.NSStackView.Hidden), pComponent.HasLabelPath, pComponent.SourceObject, new BoolNegationConverter()));
			//This have to be set manually, or it'll throw an error
			this._labelLabel.StringValue = CoreLocBind.Strings.StrLabelColon;
			// The label field is bound only when the label row is visible at this moment, after
			// the Hidden binding above has run; later visibility changes do not add or remove this
			// binding.
			if (!this._labelStackView.Hidden)
				this._bindings.Add(this._labelField.SetTwoWayBinding(nameof(this._labelField.StringValue), pComponent.LabelPath, pComponent.SourceObject, "Activated"));


			_bindings.Add(this._layerLabel.SetOneWayBinding(nameof(this._layerLabel.StringValue), nameof(CoreLocBind.Strings.StrLayerColon), new CoreLocBind.Strings()));
			var layerDataSource = pComponent.LayersDataSource;
			// Items are bound before SelectedObject so the converter can find the selected layer
			// among the loaded items.
			_bindings.Add(_layerField.SetOneWayBinding(nameof(this._layerField.ItemsSource), "Items", layerDataSource));
			var converter = new Converters.LayerItemConverter(layerDataSource);
			// The converter maps between the component's layer value and the dropdown item from
			// the same data source.
			_bindings.Add(_layerField.SetTwoWayBinding(nameof(this._layerField.SelectedObject), pComponent.LayerPath, pComponent.SourceObject, "Activated", converter));

			// Create new layer
			this._bindings.Add(this._layerField.CreateNewLayerMenuItem.BindToCommand(
					pComponent,
					nameof(pComponent.CreateLayerCommand),
					nameof(pComponent.SourceObject),
					pComponent));

			//This have to be set manually, or it'll throw an error
			this._markupsLabel.StringValue = CoreLocBind.Strings.StrMarkupsColon;
			_bindings.Add(this._markupsCount.SetOneWayBinding(nameof(this._markupsCount.StringValue), pComponent.TotalCountPath, pComponent.SourceObject));
		}

		public override void ViewWillAppear()
		{
			// Stops the text fields from taking focus while bindings are set and the view appears;
			// ViewDidAppear allows it again.
			this._subjectField.RefusesFirstResponder = true;
			this._labelField.RefusesFirstResponder = true;

			// Binding happens on every appearance and ViewDidDisappear disposes the bindings, so
			// each show gets one fresh set.
			this.BindToComponent(this._component);
			// The base call comes after binding, so the fields hold bound values when the view is
			// shown.
			base.ViewWillAppear();
		}

		public override void ViewDidAppear()
		{
			base.ViewDidAppear();
			// Focus is allowed again only once the view is on screen.
			this._subjectField.RefusesFirstResponder = false;
			this._labelField.RefusesFirstResponder = false;
		}

		public override void ViewDidDisappear()
		{
			// Paired with the binding in ViewWillAppear; without it a second appearance would add
			// a second set of bindings.
			this.UnbindFromComponent();
			base.ViewDidDisappear();
		}

		/// <summary>
		/// Unbinds from the component.
		/// </summary>
		private void UnbindFromComponent()
		{
			this._bindings.ForEach(binding => binding.Dispose());
			this._bindings.Clear();
		}
		#endregion // Binding
		#endregion //LIFE_CYCLE

		#region EVENT_HANDLERS
		/// <summary>
		/// Fired when the mouse goes down.
		/// This code exists to resign first responder whenever the user clicks off the subject field.
		/// </summary>
		/// <param name="theEvent">The mouse event.</param>
		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
			// Passing null to MakeFirstResponder ends editing in the window, which commits the
			// field text.
			this._subjectField.Window?.MakeFirstResponder(null);
			this._labelField.Window?.MakeFirstResponder(null);
		}
		#endregion //EVENT_HANDLERS

		#region OUTLETS

		[Outlet]
		private BBStyledTextField _labelField { get; set; }

		[Outlet]
		private BBStyledTextLabel _labelLabel { get; set; }

		[Outlet]
		private NSStackView _labelStackView { get; set; }

		[Outlet]
		private SubjectLayer.LayersDropdownButton _layerField { get; set; }

		[Outlet]
		private BBStyledTextLabel _layerLabel { get; set; }

		[Outlet]
		private BBStyledTextLabel _markupsCount { get; set; }

		[Outlet]
		private BBStyledTextLabel _markupsLabel { get; set; }

		[Outlet]
		private BBStyledTextField _subjectField { get; set; }

		[Outlet]
		private BBStyledTextLabel _subjectLabel { get; set; }

		/// <summary>
		/// Disposes each outlet and clears its reference; the null checks let it run when some
		/// outlets were never connected.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_labelStackView != null)
			{
				_labelStackView.Dispose();
				_labelStackView = null;
			}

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

			if (_layerField != null)
			{
				_layerField.Dispose();
				_layerField = null;
			}

			if (_layerLabel != null)
			{
				_layerLabel.Dispose();
				_layerLabel = null;
			}

			if (_markupsCount != null)
			{
				_markupsCount.Dispose();
				_markupsCount = null;
			}

			if (_markupsLabel != null)
			{
				_markupsLabel.Dispose();
				_markupsLabel = null;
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
		}

		#endregion //OUTLETS
	}
}
