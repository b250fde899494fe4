/*
 * Runs a nib-loaded panel for one flyout component, holding a subject text field, a layer
 * dropdown, an add-to-toolchest dropdown and a set-as-default button. The four-argument
 * constructor stores the component, the data source and two commands. ViewWillAppear then binds
 * the controls to the component and to localized strings. The bindings are collected in a list
 * that ViewDidDisappear and Dispose tear down, so each appearance starts with a fresh set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Foundation;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;
using PlatformCommon.ToolChest;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using Binding = Xamarin.Forms.Binding;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer
{
   [Register("SubjectLayerViewController")]
   public partial class SubjectLayerViewController : NSViewController
   {
      /// <summary>
      /// Holds every binding made in BindToComponent. It is created in Initialize, so Dispose and
      /// UnbindFromComponent can run whichever constructor built the controller.
      /// </summary>
      private List<Binding> _bindings;

      private readonly SubjectLayerFlyoutDynamicPropertiesToolbarComponent _component;
      private readonly AddToToolchestDataSource _addToToolchestDataSource;
      private readonly ICommand _addToToolchestCommand;

      /// <summary>
      /// Hides the base View behind a cast, which throws if the nib's root view is not a
      /// SubjectLayerView.
      /// </summary>
      public new SubjectLayerView View => (SubjectLayerView) base.View;

      public ICommand SetAsDefaultCommand { get; }

      internal NSTextField SubjectField => SubjectTextField;

      internal LayersDropdownButton LayersDropdownButton => _layersDropdownButton;

      internal AddToToolchestDropdownButton AddToToolchestDropdownButton => _addToToolchestDropdownButton;

      internal BBStyledButton SetAsDefaultButton => _setAsDefaultButton;

      public SubjectLayerViewController(IntPtr handle) : base(handle)
      {
         Initialize();
      }

      [Export("initWithCoder:")]
      public SubjectLayerViewController(NSCoder coder) : base(coder)
      {
         Initialize();
      }

      /// <summary>
      /// Initialize runs before the fields are set, so the nib is already loaded and the outlets
      /// are connected when the component arrives. The handle and coder constructors leave these
      /// fields null and SetAsDefaultCommand unset.
      /// </summary>
      public SubjectLayerViewController(
         SubjectLayerFlyoutDynamicPropertiesToolbarComponent pComponent,
         AddToToolchestDataSource pAddToToolchestDataSource,
         ICommand pAddToToolchestCommand,
         ICommand pSetAsDefaultCommand
         ) : base("SubjectLayerView", NSBundle.MainBundle)
      {
         Initialize();
         _component = pComponent;
         _addToToolchestDataSource = pAddToToolchestDataSource;
         _addToToolchestCommand = pAddToToolchestCommand;
         SetAsDefaultCommand = pSetAsDefaultCommand;
      }

      void Initialize()
      {
         NSArray toplevelObjects = new NSArray();
         // Loads the SubjectLayerView nib with this controller as owner, which fills the designer
         // outlets; the returned top-level objects are not used afterwards.
         NSBundle.MainBundle.LoadNibNamed("SubjectLayerView", this, out toplevelObjects);

         _bindings = new List<Binding>();
      }

      /// <summary>
      /// Releases any live bindings before the native object goes away. This does nothing further
      /// if ViewDidDisappear already emptied the list.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         UnbindFromComponent();
         base.Dispose(disposing);
      }

      // retrieve the value strings from the resource lookup in this view model
      private void BindToComponent(SubjectLayerFlyoutDynamicPropertiesToolbarComponent pComponent)
      {
         // Clears leftover text before the two-way binding below attaches to
         // pComponent.SubjectPath.
         SubjectTextField.StringValue = string.Empty;

         _bindings.Add(SubjectLabel.SetOneWayBinding("StringValue", "StrSubjectColon", sourceObject: new CoreLocBind.Strings()));
         // The binding writes back to the source only when the field raises Activated, not on
         // every edit.
         _bindings.Add(SubjectTextField.SetTwoWayBinding(
            "StringValue", pComponent.SubjectPath, sourceObject: pComponent.SourceObject, updateSourceEventName: "Activated"));

         _bindings.Add(LayerLabel.SetOneWayBinding("StringValue", "StrLayerColon", sourceObject: new CoreLocBind.Strings()));

         LayersDataSource layersDataSource = pComponent.LayersDataSourceObject;
         _bindings.Add(_layersDropdownButton.SetOneWayBinding("ItemsSource", "Items", sourceObject: layersDataSource));
         // The converter gets the same data source as the Items binding, so it can map between the
         // dropdown's selected item and the value at LayerPath.
         LayerItemConverter converter = new LayerItemConverter(layersDataSource);
         _bindings.Add(_layersDropdownButton.SetTwoWayBinding(
            "SelectedObject", pComponent.LayerPath, sourceObject: pComponent.SourceObject, updateSourceEventName: "Activated", converter: converter));


         // These two are assigned directly rather than bound, so they stay in place after
         // UnbindFromComponent; only Enabled follows CanAddToToolChest.
         _addToToolchestDropdownButton.ItemsSource = _addToToolchestDataSource.Items;
         _addToToolchestDropdownButton.SelectionChangedCommand = _addToToolchestCommand;
         _bindings.Add(_addToToolchestDropdownButton.SetOneWayBinding("Enabled", nameof(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.CanAddToToolChest), sourceObject: pComponent));

         _bindings.Add(_setAsDefaultButton.BindToCommand(this, nameof(SetAsDefaultCommand)));
         // The new-layer menu item takes its command from the component's CreateNewLayerCommand.
         // This binding is kept with the others, so it is released on unbind.
         _bindings.Add(_layersDropdownButton.CreateNewLayerMenuItem.BindToCommand(pComponent, nameof(pComponent.CreateNewLayerCommand), nameof(pComponent.SourceObject), pComponent));
      }

      public override void ViewWillAppear()
      {
         // Keeps the subject field from taking focus while the view is being shown and bound;
         // ViewDidAppear lifts this once the view is on screen.
         SubjectTextField.RefusesFirstResponder = true;
         BindToComponent(_component);

         base.ViewWillAppear();
      }

      public override void ViewDidAppear()
      {
         base.ViewDidAppear();
         SubjectTextField.RefusesFirstResponder = false;
      }

      public override void ViewDidDisappear()
      {
         // Pairs with ViewWillAppear, so that repeated show and hide cycles do not stack duplicate
         // bindings.
         UnbindFromComponent();
         base.ViewDidDisappear();
      }

      private void UnbindFromComponent()
      {
         // Disposes every binding and then empties the list, so a second call, such as from
         // Dispose after ViewDidDisappear, does nothing.
         _bindings.ForEach(binding => binding.Dispose());
         _bindings.Clear();
      }

      public override void MouseDown(NSEvent theEvent)
      {
         base.MouseDown(theEvent);
         // A click on the panel clears the window's first responder, taking focus away from the
         // subject field; the null-conditional skips this when the field has no window.
         SubjectTextField.Window?.MakeFirstResponder(null);
      }
   }
}
