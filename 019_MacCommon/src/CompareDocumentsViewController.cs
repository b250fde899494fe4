/*
 * Drives the compare-documents dialog: it loads the CompareDocumentsView nib with this controller
 * as owner, then AwakeFromNib copies captions from an ICompareDocumentsViewModel and binds the
 * controls to that view model's properties and commands. Only the constructor that takes a view
 * model sets _viewModel before the nib loads. The other two constructors leave it null, so for
 * them AwakeFromNib only hides the advanced button. Document A and document B get mirrored sets of
 * bindings. When the view appears, the window loses its resizable style, and
 * ReleaseDesignerOutlets disposes and clears the outlets.
 */
using System;
using System.Linq;
using Mirilix.Apple.Resources;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;
using AppKit;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
    using Xamarin.Forms;

    /// <summary>
    /// Exposes the class to the Objective-C runtime under this name, which is how the nib and
    /// storyboard refer to it.
    /// </summary>
    [Register("CompareDocumentsViewController")]
    public class CompareDocumentsViewController : NSViewController
    {
        /// <summary>
        /// Set only by the view-model constructor. It stays null on the storyboard and coder paths,
        /// and also when the object passed in does not implement ICompareDocumentsViewModel,
        /// because the as cast yields null instead of throwing. AwakeFromNib checks it before
        /// binding anything.
        /// </summary>
        private ICompareDocumentsViewModel _viewModel;

        /// <summary>
        /// Called when created from the storyboard.
        /// </summary>
        /// <param name="handle">Handle.</param>
        public CompareDocumentsViewController(IntPtr handle)
            : base(handle)
        {
            this.Initialize();
        }

        /// <summary>
        /// Called when created directly from a XIB file.
        /// </summary>
        /// <param name="coder">Coder.</param>
        [Export("initWithCoder:")]
        public CompareDocumentsViewController(NSCoder coder)
            : base(coder)
        {
            this.Initialize();
        }

        // Call to load from the XIB/NIB file.
        public CompareDocumentsViewController(IViewModel pViewModel)
            : base("CompareDocumentsView", NSBundle.MainBundle)
        {
            // Must be assigned before Initialize loads the nib, because loading sends AwakeFromNib
            // to this owner and that method reads _viewModel. Swapping these two lines would leave
            // the controls unbound.
            _viewModel = pViewModel as ICompareDocumentsViewModel;
            this.Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
            NSArray objects;
            // Loads the nib with this controller as File's Owner, which connects the outlet
            // properties below and triggers AwakeFromNib. The top-level objects returned in
            // objects are not kept.
            NSBundle.MainBundle.LoadNibNamed("CompareDocumentsView" , this, out objects);
        }

        /// <summary>
        /// Runs once the view is in a window, so View.Window is available here. The compound
        /// assignment clears only the Resizable bit and keeps the other style flags: a titled,
        /// closable, resizable window becomes titled and closable.
        /// </summary>
        public override void ViewDidAppear()
        {
            // Revert to non-resizable
            View.Window.StyleMask &= ~NSWindowStyle.Resizable;

            base.ViewDidAppear();
        }

        /// <summary>
        /// Captions are assigned once here rather than bound, so later changes to the label
        /// properties on the view model do not reach these controls.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Hidden whether or not a view model is present, and nothing in this controller shows
            // it again.
            AdvancedButton.Hidden = true;

            if (_viewModel != null)
            {
                // Setup names
                DocumentABox.Title = _viewModel.LabelDocumentA;
                DocumentBBox.Title = _viewModel.LabelDocumentB;

                // Setup labels
                DocumentLabelA.StringValue = _viewModel.LabelDocument;
                // Both document columns use the same LabelDocument caption; only the box titles
                // tell A from B.
                DocumentLabelB.StringValue = _viewModel.LabelDocument;
                OutputBox.Title = _viewModel.LabelOutput;
                ApplyToLabel.StringValue = _viewModel.LabelApplyTo;
                ManualAlignBox.Title = _viewModel.LabelManualAlign;
                SelectWindowButton.Title = _viewModel.LabelSelectWindow;
                ClearButton.Title = _viewModel.LabelClear;
                OtherOptionsBox.Title = _viewModel.LabelOtherOptions;
                SplitViewCheckbox.Title = _viewModel.LabelSplitScreen;
                ComparisonTypeLabel.StringValue = _viewModel.LabelComparisonType;
                DimmerCheckbox.Title = _viewModel.LabelTurnOnDim;


                // OK and Cancel take shared resource strings rather than labels from the view
                // model.
                OKButton.Title = Resources.StrOk;
                CancelButton.Title = Resources.StrCancel;

                // Setup Binding to file browse button
                this.BrowseA.BindToCommand(_viewModel, "BrowseInputFileACommand");
                // The browse commands are named by strings, unlike the OK and Cancel bindings
                // further down that use lambda expressions. Renaming the view-model property would
                // therefore not be caught by the compiler.
                this.BrowseB.BindToCommand(_viewModel, "BrowseInputFileBCommand");

                // Both file dropdowns list the same DocumentNames collection. Each selection is
                // bound two-way to FileName on the DocA or DocB object as it stands when this
                // method runs. The page-range bindings below instead reach DocA and DocB through
                // expressions rooted at the view model.
                this.FileADropdown.BindCollection("DocumentNames", _viewModel);
                this.FileADropdown.BindSelectedItem("FileName", _viewModel.DocA, BindingMode.TwoWay);

                this.FileBDropdown.BindCollection("DocumentNames", _viewModel);
                this.FileBDropdown.BindSelectedItem("FileName", _viewModel.DocB, BindingMode.TwoWay);

                // Each page-range pop-up lists its document's PageRangeOptions and binds its Title
                // two-way to PageRangeSelected, with Activated passed as the trigger name. The
                // label next to it follows PageRangeLabel one way.
                this.PageRangeA.BindCollection((ICompareDocumentsViewModel source) => source.DocA.PageRangeOptions, _viewModel);
                this.PageRangeA.SetTwoWayBinding("Title", (ICompareDocumentsViewModel source) => source.DocA.PageRangeSelected, _viewModel, "Activated");
                this.PageRangeB.BindCollection((ICompareDocumentsViewModel source) => source.DocB.PageRangeOptions, _viewModel);
                this.PageRangeB.SetTwoWayBinding("Title", (ICompareDocumentsViewModel source) => source.DocB.PageRangeSelected, _viewModel, "Activated");
                this.PageRangeALabel.SetOneWayBinding("StringValue", (ICompareDocumentsViewModel source) => source.DocA.PageRangeLabel, _viewModel);
                this.PageRangeBLabel.SetOneWayBinding("StringValue", (ICompareDocumentsViewModel source) => source.DocB.PageRangeLabel, _viewModel);

                // The custom text fields are shown or hidden by CustomHidden. Their StringValue is
                // bound two-way to CustomLabel, with Changed as the trigger name, and their
                // placeholder text comes from CustomPlaceholder.
                this.CustomA.SetOneWayBinding("Hidden", (ICompareDocumentsViewModel source) => source.DocA.CustomHidden, _viewModel);
                this.CustomB.SetOneWayBinding("Hidden", (ICompareDocumentsViewModel source) => source.DocB.CustomHidden, _viewModel);

                this.CustomA.SetTwoWayBinding("StringValue", (ICompareDocumentsViewModel source) => source.DocA.CustomLabel, _viewModel, "Changed");
                this.CustomB.SetTwoWayBinding("StringValue", (ICompareDocumentsViewModel source) => source.DocB.CustomLabel, _viewModel, "Changed");

                this.CustomA.SetOneWayBinding("PlaceholderString", (ICompareDocumentsViewModel vm) => vm.DocA.CustomPlaceholder, _viewModel);
                this.CustomB.SetOneWayBinding("PlaceholderString", (ICompareDocumentsViewModel vm) => vm.DocB.CustomPlaceholder, _viewModel);

                // The output pop-up lists OutputOptions items, but the value behind it,
                // MarkupApplyInt on the active settings, is not an item, so a converter translates
                // in both directions.
                this.OutputPopUpButton.BindCollection("OutputOptions", _viewModel);
                // The first lambda casts the stored value to MarkupApplyMode and picks the
                // OutputOptions entry with that Value; First throws InvalidOperationException if
                // no entry matches. The second lambda takes the chosen DropDownItem and returns
                // its enum Value.
                this.OutputPopUpButton.SetTwoWayBinding(
                    "SelectedObject",
                    (ICompareDocumentsViewModel vm) => vm.SettingsManager.Active.MarkupApplyInt, _viewModel, "Activated",
                    new GenericValueConverter(
                        arg => _viewModel.OutputOptions.First(x => x.Value == (Mirilix.Types.Core.Enums.MarkupApplyMode)arg),
                        arg => ((DropDownItem<Mirilix.Types.Core.Enums.MarkupApplyMode>)arg).Value));

                this.OutputFolder.SetOneWayBinding("StringValue", (ICompareDocumentsViewModel vm) => vm.SettingsManager.Active.CustomSavePath, _viewModel);
                // The converter negates UseCustomSavePath, so both this path field and the folder
                // browse button are hidden when UseCustomSavePath is false and shown when it is
                // true. The null second argument gives no conversion back, which matches the
                // one-way binding.
                this.OutputFolder.SetOneWayBinding("Hidden", (ICompareDocumentsViewModel vm) => vm.SettingsManager.Active.UseCustomSavePath, _viewModel, new GenericValueConverter(arg => !(bool)arg, null));
                this.BrowseFolder.BindToCommand(_viewModel, "BrowseOutputFolderCommand");
                this.BrowseFolder.SetOneWayBinding("Hidden", (ICompareDocumentsViewModel vm) => vm.SettingsManager.Active.UseCustomSavePath, _viewModel, new GenericValueConverter(arg => !(bool)arg, null));

                // The preset dropdown lists SettingsManager.Presets and binds its selection
                // two-way to SettingsManager.Active. That is the same Active object the output and
                // save-path bindings above read MarkupApplyInt, CustomSavePath and
                // UseCustomSavePath through.
                ComparisonDropdownButton.BindCollection("Presets", _viewModel.SettingsManager);
                ComparisonDropdownButton.BindSelectedItem<ICompareDocumentsViewModel, IComparisonSettingsModel>(vm => vm.SettingsManager.Active, _viewModel, BindingMode.TwoWay);
                // These command bindings use lambda expressions, so the compiler checks the
                // property names.
                OKButton.BindToCommand(_viewModel, (ICompareDocumentsViewModel source) => source.OkCommand);
                CancelButton.BindToCommand(_viewModel, (ICompareDocumentsViewModel source) => source.CancelCommand);
                SelectWindowButton.BindToCommand(_viewModel, (ICompareDocumentsViewModel source) => source.SelectWindowCommand);
                ClearButton.BindToCommand(_viewModel, (ICompareDocumentsViewModel source) => source.ClearCommand);
                // CheckBoxConverter sits between each checkbox State and the DoSplitScreen and
                // UseDimmer properties, which are again named by strings.
                this.SplitViewCheckbox.SetTwoWayBinding("State", "DoSplitScreen", _viewModel, "Activated", new CheckBoxConverter());
                this.DimmerCheckbox.SetTwoWayBinding("State", "UseDimmer", _viewModel, "Activated", new CheckBoxConverter());
            }
        }

        /// <summary>
        /// Outlet properties are filled when the nib loads. They are null before that and after
        /// ReleaseDesignerOutlets.
        /// </summary>
        [Outlet]
        NSButton AdvancedButton { get; set; }

        [Outlet]
        NSTextField ApplyToLabel { get; set; }

        [Outlet]
        NSButton BrowseA { get; set; }

        [Outlet]
        NSButton BrowseB { get; set; }

        [Outlet]
        NSButton BrowseFolder { get; set; }

        [Outlet]
        NSButton CancelButton { get; set; }

        [Outlet]
        NSButton ClearButton { get; set; }

        [Outlet]
        ComparisonSettingsDropdownButton ComparisonDropdownButton { get; set; }

        [Outlet]
        NSTextField ComparisonTypeLabel { get; set; }

        [Outlet]
        NSTextField CustomA { get; set; }

        [Outlet]
        NSTextField CustomB { get; set; }

        [Outlet]
        NSButton DimmerCheckbox { get; set; }

        [Outlet]
        NSBox DocumentABox { get; set; }

        [Outlet]
        NSBox DocumentBBox { get; set; }

        [Outlet]
        NSTextField DocumentLabelA { get; set; }

        [Outlet]
        NSTextField DocumentLabelB { get; set; }

        [Outlet]
        BindableDropdownButtonDefault FileADropdown { get; set; }

        [Outlet]
        BindableDropdownButtonDefault FileBDropdown { get; set; }

        [Outlet]
        NSBox ManualAlignBox { get; set; }

        [Outlet]
        NSButton OKButton { get; set; }

        [Outlet]
        NSBox OtherOptionsBox { get; set; }

        [Outlet]
        NSBox OutputBox { get; set; }

        [Outlet]
        NSTextField OutputFolder { get; set; }

        [Outlet]
        BindableDropdownButtonDefault OutputPopUpButton { get; set; }

        [Outlet]
        CompareDocumentsPopUpButton PageRangeA { get; set; }

        [Outlet]
        NSTextField PageRangeALabel { get; set; }

        [Outlet]
        CompareDocumentsPopUpButton PageRangeB { get; set; }

        [Outlet]
        NSTextField PageRangeBLabel { get; set; }

        [Outlet]
        NSButton SelectWindowButton { get; set; }

        [Outlet]
        NSButton SplitViewCheckbox { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and then clears it. The null checks make a repeated
        /// call harmless, because the second pass finds every property already null.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (AdvancedButton != null)
            {
                AdvancedButton.Dispose();
                AdvancedButton = null;
            }

            if (ApplyToLabel != null)
            {
                ApplyToLabel.Dispose();
                ApplyToLabel = null;
            }

            if (BrowseA != null)
            {
                BrowseA.Dispose();
                BrowseA = null;
            }

            if (BrowseB != null)
            {
                BrowseB.Dispose();
                BrowseB = null;
            }

            if (BrowseFolder != null)
            {
                BrowseFolder.Dispose();
                BrowseFolder = null;
            }

            if (CancelButton != null)
            {
                CancelButton.Dispose();
                CancelButton = null;
            }

            if (ClearButton != null)
            {
                ClearButton.Dispose();
                ClearButton = null;
            }

            if (ComparisonDropdownButton != null)
            {
                ComparisonDropdownButton.Dispose();
                ComparisonDropdownButton = null;
            }

            if (ComparisonTypeLabel != null)
            {
                ComparisonTypeLabel.Dispose();
                ComparisonTypeLabel = null;
            }

            if (CustomA != null)
            {
                CustomA.Dispose();
                CustomA = null;
            }

            if (CustomB != null)
            {
                CustomB.Dispose();
                CustomB = null;
            }

            if (DimmerCheckbox != null)
            {
                DimmerCheckbox.Dispose();
                DimmerCheckbox = null;
            }

            if (DocumentABox != null)
            {
                DocumentABox.Dispose();
                DocumentABox = null;
            }

            if (DocumentBBox != null)
            {
                DocumentBBox.Dispose();
                DocumentBBox = null;
            }

            if (DocumentLabelA != null)
            {
                DocumentLabelA.Dispose();
                DocumentLabelA = null;
            }

            if (DocumentLabelB != null)
            {
                DocumentLabelB.Dispose();
                DocumentLabelB = null;
            }

            if (FileADropdown != null)
            {
                FileADropdown.Dispose();
                FileADropdown = null;
            }

            if (FileBDropdown != null)
            {
                FileBDropdown.Dispose();
                FileBDropdown = null;
            }

            if (ManualAlignBox != null)
            {
                ManualAlignBox.Dispose();
                ManualAlignBox = null;
            }

            if (OKButton != null)
            {
                OKButton.Dispose();
                OKButton = null;
            }

            if (OtherOptionsBox != null)
            {
                OtherOptionsBox.Dispose();
                OtherOptionsBox = null;
            }

            if (OutputBox != null)
            {
                OutputBox.Dispose();
                OutputBox = null;
            }

            if (OutputFolder != null)
            {
                OutputFolder.Dispose();
                OutputFolder = null;
            }

            if (OutputPopUpButton != null)
            {
                OutputPopUpButton.Dispose();
                OutputPopUpButton = null;
            }

            if (PageRangeA != null)
            {
                PageRangeA.Dispose();
                PageRangeA = null;
            }

            if (PageRangeALabel != null)
            {
                PageRangeALabel.Dispose();
                PageRangeALabel = null;
            }

            if (PageRangeB != null)
            {
                PageRangeB.Dispose();
                PageRangeB = null;
            }

            if (PageRangeBLabel != null)
            {
                PageRangeBLabel.Dispose();
                PageRangeBLabel = null;
            }

            if (SelectWindowButton != null)
            {
                SelectWindowButton.Dispose();
                SelectWindowButton = null;
            }

            // SplitViewCheckbox is the last of the thirty outlets released here. A new outlet
            // needs its own block in this method as well as a property above.
            if (SplitViewCheckbox != null)
            {
                SplitViewCheckbox.Dispose();
                SplitViewCheckbox = null;
            }
        }
    }
}
