/*
 * Drives a macOS toolbar panel that edits the text styling of a component's source object:
 * horizontal and vertical alignment, six toggle styles, line spacing and margin. Every constructor
 * runs Initialize, which loads the nib and sets up icons, selection highlighting, a two-decimal
 * number formatter and stack spacing. Connecting to data waits for ViewWillAppear, which calls
 * BindToComponent with the component given at construction. The toggles, spacing and margin use
 * two-way bindings collected in _bindings, while alignment is wired by hand: button actions write
 * to the model, and the model's PropertyChanged re-syncs the buttons. ViewDidDisappear and Dispose
 * both call Unbind, so each appearance starts from an empty binding list.
 */
using Xamarin.Forms;
using AppKit;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.MacCommon.Properties;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;
using Mirilix.Core.Localization;
using ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using System;
using System.Collections.Generic;
using ObjCRuntime;
using System.ComponentModel;
using Mirilix.Types.Core.Enums;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts
{
	[Register ("ComplexFontStyleViewController")]
	public partial class ComplexFontStyleViewController : NSViewController
	{
        /// <summary>
        /// Holds the bindings made by the Bind* methods. UnbindFromComponent disposes and clears
        /// them, so binding again on the next ViewWillAppear does not stack duplicates.
        /// </summary>
        private List<Binding> _bindings;
        /// <summary>
        /// Built in SetDecimalFormatter around the same formatter the margin and line-space fields
        /// use, and shared by all four spacing and margin bindings.
        /// </summary>
        private NullableDecimalAndFloatConverter _decimalAndFloatConverter;
        /// <summary>
        /// Set only when the component's SourceObject implements ITextStyleExtendedModel; the
        /// alignment action handlers write to it directly.
        /// </summary>
        private ITextStyleExtendedModel _extendedTextModel;
        /// <summary>
        /// Kept so that UnbindFromTextModel can remove the exact HandleEvent delegate that
        /// BindAlignment added.
        /// </summary>
        private WeakEventListener<PropertyChangedEventArgs> _weakPropertyChangedListener;
        private readonly ComplexFontStyleDynamicPropertiesToolbarComponent _component;
        /// <summary>
        /// Objective-C selector names shared by the Export attributes on the handlers and the
        /// Selector objects given to the buttons. The trailing colon marks the single sender
        /// argument, and both uses must match exactly or clicks reach no method.
        /// </summary>
        private const string _verticalAlignmentSelector = "verticalAlignmentSelected:";
        private const string _horizontalAlignmentSelector = "horizontalAlignmentSelected:";

		/// <summary>
		/// Runtime-created instance; on this path and the coder path _component stays null, since
		/// only the component constructor assigns it.
		/// </summary>
		public ComplexFontStyleViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
        }

        [Export ("initWithCoder:")]
		public ComplexFontStyleViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

        /// <summary>
        /// _component is assigned after Initialize, which is fine because Initialize never reads it
        /// and binding waits for ViewWillAppear.
        /// </summary>
        public ComplexFontStyleViewController (ComplexFontStyleDynamicPropertiesToolbarComponent pComplexComponent) : base ("ComplexFontStyleView", NSBundle.MainBundle)
        {
            Initialize ();
            _component = pComplexComponent;
        }

		private void Initialize ()
		{
            // The nib is loaded with this controller as owner, so the outlets are connected before
            // the following steps touch the buttons and fields. The returned top-level array is
            // not used.
            NSBundle.MainBundle.LoadNibNamed ("ComplexFontStyleView", this, out var array);

            _bindings = new List<Binding> ();
            SetImages ();
            SetShowsSelection ();
            SetDecimalFormatter ();
            SetSpacing ();
        }

        /// <summary>
        /// Hides the base View with a typed cast, which throws if the nib's root view is of another
        /// type.
        /// </summary>
        public new ComplexFontStyleView View => (ComplexFontStyleView)base.View;

        protected override void Dispose (bool disposing)
        {
            // Unbind runs before base disposal, so bindings and the model subscription are
            // released while the outlets still exist.
            Unbind ();

            base.Dispose (disposing);
        }

        private void SetImages ()
        {
            SetAlignmentImages ();
            SetFontStyleImages ();
        }

        private void SetAlignmentImages ()
        {
            _leftAlignmentButton.Icon = new ThemedIcon (ResourcesMac.IconEditTextAlignLeft_Dark, ResourcesMac.IconEditTextAlignLeft_Light);
            _centerHorizontalAlignmentButton.Icon = new ThemedIcon (ResourcesMac.IconEditTextAlignCenterHorizontal_Dark, ResourcesMac.IconEditTextAlignCenterHorizontal_Light);
            _rightAlignmentButton.Icon = new ThemedIcon (ResourcesMac.IconEditTextAlignRight_Dark, ResourcesMac.IconEditTextAlignRight_Light);
            _topAlignmentButton.Icon = new ThemedIcon (ResourcesMac.IconEditTextAlignTop_Dark, ResourcesMac.IconEditTextAlignTop_Light);
            _centerVerticalAlignmentButton.Icon = new ThemedIcon (ResourcesMac.IconEditTextAlignMiddleVertical_Dark, ResourcesMac.IconEditTextAlignMiddleVertical_Light);
            _bottomAlignmentButton.Icon = new ThemedIcon (ResourcesMac.IconEditTextAlignBottom_Dark ,ResourcesMac.IconEditTextAlignBottom_Light);
        }

        /// <summary>
        /// All twelve buttons show selection so that their On state is visible.
        /// </summary>
        private void SetShowsSelection ()
        {
            _leftAlignmentButton.ShowsSelection = true;
            _centerHorizontalAlignmentButton.ShowsSelection = true;
            _rightAlignmentButton.ShowsSelection = true;
            _topAlignmentButton.ShowsSelection = true;
            _centerVerticalAlignmentButton.ShowsSelection = true;
            _bottomAlignmentButton.ShowsSelection = true;

            _boldButton.ShowsSelection = true;
            _italicButton.ShowsSelection = true;
            _underlineButton.ShowsSelection = true;
            _strikethroughButton.ShowsSelection = true;
            _superscriptButton.ShowsSelection = true;
            _subscriptButton.ShowsSelection = true;
        }

        private void SetFontStyleImages ()
        {
            _boldButton.Icon = new ThemedIcon (ResourcesMac.IconEditBold_Dark, ResourcesMac.IconEditBold_Light);
            _italicButton.Icon = new ThemedIcon (ResourcesMac.IconEditItalic_Dark, ResourcesMac.IconEditItalic_Light);
            _underlineButton.Icon = new ThemedIcon (ResourcesMac.IconEditUnderline_Dark, ResourcesMac.IconEditUnderline_Light);
            _strikethroughButton.Icon = new ThemedIcon (ResourcesMac.IconEditStrikeout_Dark, ResourcesMac.IconEditStrikeout_Light);
            _superscriptButton.Icon = new ThemedIcon (ResourcesMac.IconEditSuperscript_Dark, ResourcesMac.IconEditSuperscript_Light);
            _subscriptButton.Icon = new ThemedIcon (ResourcesMac.IconEditSubscript_Dark, ResourcesMac.IconEditSubscript_Light);
        }

		/// <summary>
		/// One formatter instance serves both fields and the converter, so what a field shows and
		/// what the converter reads follow the same rules.
		/// </summary>
		private void SetDecimalFormatter()
		{
			var decimalFormatter = new NSNumberFormatter();
			decimalFormatter.NumberStyle = NSNumberFormatterStyle.Decimal;
			// Setting both minimum and maximum to 2 forces exactly two fraction digits: 1.5 shows
			// as 1.50 and 3 as 3.00, using the current locale's separator.
			decimalFormatter.MaximumFractionDigits = 2;
			decimalFormatter.MinimumFractionDigits = 2;
			// With partial validation off, keystrokes are not checked one by one; the formatter
			// applies only to the finished string.
			decimalFormatter.PartialStringValidationEnabled = false;
			_marginField.Formatter = decimalFormatter;
			_lineSpaceField.Formatter = decimalFormatter;
			// Both fields start at 0, shown as 0.00, until a binding supplies a value.
			_marginField.DoubleValue = 0;
			_lineSpaceField.DoubleValue = 0;
			_decimalAndFloatConverter = new NullableDecimalAndFloatConverter(decimalFormatter);
		}

        private void SetSpacing ()
        {
            // Puts four points after each field inside its stack view, between the field and the
            // view that follows it.
            var spacing = 4;
            _lineSpaceStackView.SetCustomSpacing (spacing, _lineSpaceField);
            _marginStackView.SetCustomSpacing (spacing, _marginField);
        }

		/// <summary>
		/// BindAlignment may return early, but the other three binders still run, so toggles and
		/// spacing bind even when the source is not an ITextStyleExtendedModel.
		/// </summary>
		private void BindToComponent (ComplexFontStyleDynamicPropertiesToolbarComponent pComplexComponent)
		{
            BindAlignment (pComplexComponent);
            BindFontStyleView (pComplexComponent);
            BindLineSpace (pComplexComponent);
            BindMargin (pComplexComponent);
		}

        private void BindAlignment (ComplexFontStyleDynamicPropertiesToolbarComponent pComplexComponent)
        {
            _alignmentLabel.StringValue = CoreLocBind.Strings.StrAlignmentColon;

            // If the cast fails, the method returns before any alignment button gets a target or
            // action, leaving alignment unbound and its buttons in their nib state.
            _extendedTextModel = pComplexComponent.SourceObject as ITextStyleExtendedModel;
            if (_extendedTextModel is null)
                return;

            _weakPropertyChangedListener = new WeakEventListener<PropertyChangedEventArgs>(HandleSourcePropertyChanged);
            _extendedTextModel.PropertyChanged += _weakPropertyChangedListener.HandleEvent;

            // Pushes the current model values into the buttons once; later changes arrive through
            // HandleSourcePropertyChanged.
            SetJustification (_extendedTextModel.Justification);
            SetVerticalAlignment (_extendedTextModel.VerticalAlignment);

            var verticalAlignmentSelectors = new Selector (_verticalAlignmentSelector);
            // Vertical buttons get actions only when vertical alignment is enabled. When it is
            // disabled they keep the state SetVerticalAlignment gave them but cannot be clicked.
            if (pComplexComponent.EnableVerticalAlignment)
            {
                _topAlignmentButton.Enabled = true;
                _centerVerticalAlignmentButton.Enabled = true;
                _bottomAlignmentButton.Enabled = true;

                _topAlignmentButton.Action = verticalAlignmentSelectors;
                _topAlignmentButton.Target = this;
                // Each tag stores the enum value as an int, which the handler casts back. For
                // example, the top button's tag is (int)VerticalAlignmentEnum.Top, so clicking it
                // sets VerticalAlignment to Top.
                _topAlignmentButton.Tag = (int)VerticalAlignmentEnum.Top;

                _centerVerticalAlignmentButton.Action = verticalAlignmentSelectors;
                _centerVerticalAlignmentButton.Target = this;
                _centerVerticalAlignmentButton.Tag = (int)VerticalAlignmentEnum.Center;

                _bottomAlignmentButton.Action = verticalAlignmentSelectors;
                _bottomAlignmentButton.Target = this;
                _bottomAlignmentButton.Tag = (int)VerticalAlignmentEnum.Bottom;
            }
            else
            {
                _topAlignmentButton.Enabled = false;
                _centerVerticalAlignmentButton.Enabled = false;
                _bottomAlignmentButton.Enabled = false;
            }

            var horizontalAlignmentSelectors = new Selector (_horizontalAlignmentSelector);
            _leftAlignmentButton.Action = horizontalAlignmentSelectors;
            _leftAlignmentButton.Target = this;
            _leftAlignmentButton.Tag = (int)HorizontalAlignmentEnum.Left;

            _centerHorizontalAlignmentButton.Action = horizontalAlignmentSelectors;
            _centerHorizontalAlignmentButton.Target = this;
            _centerHorizontalAlignmentButton.Tag = (int)HorizontalAlignmentEnum.Center;

            _rightAlignmentButton.Action = horizontalAlignmentSelectors;
            _rightAlignmentButton.Target = this;
            _rightAlignmentButton.Tag = (int)HorizontalAlignmentEnum.Right;
        }

        /// <summary>
        /// Only a click that leaves the button On writes to the model, so switching off the
        /// selected button changes nothing in the model. The tag picks the value: the center button
        /// writes HorizontalAlignmentEnum.Center.
        /// </summary>
        [Export (_horizontalAlignmentSelector)]
        private void HorizontalAlignmentSelected (NSButton sender)
        {
            if (sender is null || sender.State == NSCellStateValue.Off)
                return;

            _extendedTextModel.Justification = (HorizontalAlignmentEnum)(int)sender.Tag;
        }

        [Export (_verticalAlignmentSelector)]
        private void VerticalAlignmentSelected (NSButton sender)
        {
            if (sender is null || sender.State == NSCellStateValue.Off)
                return;

            _extendedTextModel.VerticalAlignment = (VerticalAlignmentEnum)(int)sender.Tag;
        }

        /// <summary>
        /// Any property change, whatever its name, re-reads both alignments. So if a click makes
        /// the model raise PropertyChanged, the previously selected button in that group is
        /// switched Off.
        /// </summary>
        private void HandleSourcePropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            SetJustification (_extendedTextModel.Justification);
            SetVerticalAlignment (_extendedTextModel.VerticalAlignment);
        }

        /// <summary>
        /// Each button is On only when the value equals its own alignment; for Center the three
        /// states are Off, On, Off.
        /// </summary>
        private void SetJustification (HorizontalAlignmentEnum? justification)
        {
            _leftAlignmentButton.State = GetCellStateFromJustification (justification, HorizontalAlignmentEnum.Left);
            _centerHorizontalAlignmentButton.State = GetCellStateFromJustification (justification, HorizontalAlignmentEnum.Center);
            _rightAlignmentButton.State = GetCellStateFromJustification (justification, HorizontalAlignmentEnum.Right);
        }

        private void SetVerticalAlignment (VerticalAlignmentEnum? verticalAlignment)
        {
            _topAlignmentButton.State = GetCellStateFromVerticalAlignment(verticalAlignment, VerticalAlignmentEnum.Top);
            _centerVerticalAlignmentButton.State = GetCellStateFromVerticalAlignment(verticalAlignment, VerticalAlignmentEnum.Center);
            _bottomAlignmentButton.State = GetCellStateFromVerticalAlignment(verticalAlignment, VerticalAlignmentEnum.Bottom);
        }

        /// <summary>
        /// A null value turns every button in the group Off; otherwise only the matching button is
        /// On.
        /// </summary>
        private NSCellStateValue GetCellStateFromVerticalAlignment (VerticalAlignmentEnum? pVerticalAlignment, VerticalAlignmentEnum pOnValue)
        {
            if (!pVerticalAlignment.HasValue)
                return NSCellStateValue.Off;

            if (pVerticalAlignment != pOnValue)
                return NSCellStateValue.Off;

            return NSCellStateValue.On;
        }

        /// <summary>
        /// Same rule as the vertical helper, applied to justification.
        /// </summary>
        private NSCellStateValue GetCellStateFromJustification (HorizontalAlignmentEnum? pEnumValue, HorizontalAlignmentEnum pOnValue)
        {
            if (!pEnumValue.HasValue)
                return NSCellStateValue.Off;

            if (pEnumValue != pOnValue)
                return NSCellStateValue.Off;

            return NSCellStateValue.On;
        }

        private void BindFontStyleView (ComplexFontStyleDynamicPropertiesToolbarComponent pComplexComponent)
        {
            _fontStyleLabel.StringValue = CoreLocBind.Strings.StrFontStyleColon;

            // One converter instance is shared by all six bindings. Each binding pairs the
            // button's State with a path on SourceObject and uses the button's Activated event as
            // the trigger for writing back.
            var converter = new NullableBoolCellStateConverter ();
            _bindings.Add (_boldButton.SetTwoWayBinding ("State", pComplexComponent.IsBoldPath, pComplexComponent.SourceObject, "Activated", converter));
            _bindings.Add (_italicButton.SetTwoWayBinding ("State", pComplexComponent.IsItalicPath, pComplexComponent.SourceObject, "Activated", converter));
            _bindings.Add (_underlineButton.SetTwoWayBinding ("State", pComplexComponent.IsUnderlinedPath, pComplexComponent.SourceObject, "Activated", converter));
            _bindings.Add (_strikethroughButton.SetTwoWayBinding ("State", pComplexComponent.IsStrikeThroughPath, pComplexComponent.SourceObject, "Activated", converter));
            _bindings.Add (_superscriptButton.SetTwoWayBinding ("State", pComplexComponent.IsSuperScriptPath, pComplexComponent.SourceObject, "Activated", converter));
            _bindings.Add (_subscriptButton.SetTwoWayBinding ("State", pComplexComponent.IsSubScriptPath, pComplexComponent.SourceObject, "Activated", converter));
        }

        private void BindLineSpace (ComplexFontStyleDynamicPropertiesToolbarComponent pComplexComponent)
        {
            _lineSpaceLabel.StringValue = CoreLocBind.Strings.StrLineSpaceColon;

            // When spacing and margins are disabled, the field and stepper are disabled and left
            // unbound, so the field keeps the 0.00 set in SetDecimalFormatter.
            if (!pComplexComponent.EnableLineSpacingAndMargins)
            {
                _lineSpaceField.Enabled = false;
                _lineSpaceStepper.Enabled = false;
                return;
            }

            _lineSpaceField.Enabled = true;
            _lineSpaceStepper.Enabled = true;

            // The field and stepper bind to the same LineSpacingPath, the field writing when
            // editing ends and the stepper on each click, so both follow one source value.
            _bindings.Add (_lineSpaceField.SetTwoWayBinding("StringValue", pComplexComponent.LineSpacingPath,
                pComplexComponent.SourceObject, "EditingEnded", _decimalAndFloatConverter));
            _bindings.Add (_lineSpaceStepper.SetTwoWayBinding("StringValue", pComplexComponent.LineSpacingPath,
                pComplexComponent.SourceObject, "Activated", _decimalAndFloatConverter));
            // With wrapping off, the stepper stops at its limits instead of jumping from maximum
            // to minimum.
            _lineSpaceStepper.ValueWraps = false;
        }

        private void BindMargin (ComplexFontStyleDynamicPropertiesToolbarComponent pComplexComponent)
        {
            _marginLabel.StringValue = CoreLocBind.Strings.StrMarginColon;

            // Same rule and field/stepper pairing as BindLineSpace, using MarginPath.
            if (!pComplexComponent.EnableLineSpacingAndMargins)
            {
                _marginField.Enabled = false;
                _marginStepper.Enabled = false;
                return;
            }

            _marginField.Enabled = true;
            _marginStepper.Enabled = true;

            _bindings.Add (_marginField.SetTwoWayBinding ("StringValue", pComplexComponent.MarginPath,
                pComplexComponent.SourceObject, "EditingEnded", _decimalAndFloatConverter));
            _bindings.Add (_marginStepper.SetTwoWayBinding ("StringValue", pComplexComponent.MarginPath,
                pComplexComponent.SourceObject, "Activated", _decimalAndFloatConverter));
            _marginStepper.ValueWraps = false;
        }

        /// <summary>
        /// Called from both ViewDidDisappear and Dispose; on a second pass UnbindFromComponent
        /// finds _bindings already empty.
        /// </summary>
        private void Unbind ()
        {
            UnbindFromComponent ();
            UnbindFromTextModel ();
        }

        private void UnbindFromComponent ()
        {
            foreach (var binding in _bindings)
            {
                binding.Dispose ();
            }
            _bindings.Clear ();
        }

        private void UnbindFromTextModel ()
        {
            // Returns when BindAlignment never subscribed, for instance because the source was not
            // an ITextStyleExtendedModel.
            if (_extendedTextModel is null || _weakPropertyChangedListener is null)
                return;

            _extendedTextModel.PropertyChanged -= _weakPropertyChangedListener.HandleEvent;
        }

        public override void ViewWillAppear ()
        {
            // Binding happens on every appearance, paired with the Unbind in ViewDidDisappear.
            BindToComponent (_component);
            base.ViewWillAppear();
            // While the view is appearing, the two text fields refuse first responder so neither
            // takes keyboard focus automatically; ViewDidAppear allows focus again.
            _marginField.RefusesFirstResponder = true;
            _lineSpaceField.RefusesFirstResponder = true;
            
        }

        public override void ViewDidAppear ()
        {
            base.ViewDidAppear ();
            _marginField.RefusesFirstResponder = false;
            _lineSpaceField.RefusesFirstResponder = false;
        }

        public override void ViewDidDisappear ()
        {
            Unbind ();
            base.ViewDidDisappear ();
        }

        /// <summary>
        /// A click on the panel background clears the window's first responder. This ends any edit
        /// in the margin or line-space field, so its EditingEnded binding can write the typed
        /// value.
        /// </summary>
        public override void MouseDown (NSEvent theEvent)
        {
            base.MouseDown (theEvent);
            View.Window.MakeFirstResponder (null);
        }
    }
}
