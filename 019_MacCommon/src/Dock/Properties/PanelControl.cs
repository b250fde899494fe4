/*
 * A base Cocoa view that shows one reflected property of a model as a label column beside a
 * control column; the panel controls below derive from it. The constructor copies the model, view
 * model, PropertyInfo, text color and control factory from the settings and creates two child
 * views, LabelView and ControlView. Subclasses fill those views and override Load, LayoutControls
 * and RefreshEnabled. LayoutControls clears this view's constraints, places the label at
 * LabelWidth with the control beside it, and re-centers both children vertically. It keeps the
 * center constraints it adds so the next call can remove them first. Setting Enabled stores the
 * flag and then calls RefreshEnabled.
 */
using AppKit;
using Mirilix.View.Panels;
using Mirilix.Tabs.Properties;
using SelleTro.Attributes;
using CoreGraphics;
using Foundation;
using Mac.Common.ToolStrip;
using Mac.Common.User;
using MacUIControls;
using PlatformCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Mac.Common.Dock.Properties
{
    public class PanelControl : PanelChildView, IPanelControl
    {
        /// <summary>
        /// Default label column width in points; GetPreferredLabelWidth never returns less than
        /// this.
        /// </summary>
        private readonly int DEFAULT_LABEL_WIDTH = 75;
        /// <summary>
        /// Extra points added to the measured label text width in GetPreferredLabelWidth.
        /// </summary>
        private readonly int LABEL_PADDING = 8;

        /// <summary>
        /// Property of m_oModel shown by this control; subclasses read and write it through
        /// reflection.
        /// </summary>
        private PropertyInfo m_oInfo;
        private IModel m_oModel;
        private IPanelViewModel m_oViewModel;
        /// <summary>
        /// Backing value for Enabled; setting it through the property also runs RefreshEnabled.
        /// </summary>
        private bool m_bEnabled;

        //we need to keep references to the Label & Control center constraints
        //to be able to update them when widths change
        private NSLayoutConstraint[] _labelCenterConstraints;
        /// <summary>
        /// Both arrays stay null until the first LayoutControls call, and each later call replaces
        /// them.
        /// </summary>
        private NSLayoutConstraint[] _controlCenterConstraints;

        /// <summary>
        /// Values are copied out of pSettings here, so the control keeps no reference to the
        /// settings object.
        /// </summary>
        public PanelControl(IPanelControlSettings pSettings)
        {
            // Callers can change this before LayoutControls, for example to a value from
            // GetPreferredLabelWidth, so several rows can share one label column width.
            this.LabelWidth = DEFAULT_LABEL_WIDTH;
            this.m_oModel = pSettings.Model;
            this.m_oViewModel = pSettings.ViewModel;
            this.m_oInfo = pSettings.PropertyInfo;
            this.TextColor = pSettings.TextColor;
            this.VerticallyCenterControls = true;
            this.ControlFactory = pSettings.ControlFactory;

            this.LabelView = new PanelChildView();
            // Auto Layout places both child views, so the autoresizing mask must not add its own
            // constraints.
            this.LabelView.TranslatesAutoresizingMaskIntoConstraints = false;

            this.ControlView = new PanelChildView();
            this.ControlView.TranslatesAutoresizingMaskIntoConstraints = false;

            this.AddSubview(this.LabelView);
            this.AddSubview(this.ControlView);
        }

        /// <summary>
        /// Width in points used in the visual format built by SetupLabelAndControlViewConstraints;
        /// a change applies on the next LayoutControls.
        /// </summary>
        public int LabelWidth { get; set; }

        /// <summary>
        /// When true, LayoutControls also runs ConstraintUtilities.VerticallyCenterControls on this
        /// view; the constructor sets it to true.
        /// </summary>
        public bool VerticallyCenterControls { get; set; }

        public IModel Model
        {
            get
            {
                return m_oModel;
            }
        }

        public IPanelViewModel ViewModel
        {
            get
            {
                return m_oViewModel;
            }
        }

        public PropertyInfo PropertyInfo
        {
            get
            {
                return m_oInfo;
            }
        }

        public NSColor TextColor { get; set; }

        public IControlFactory ControlFactory { get; private set; }

        /// <summary>
        /// Hook for subclasses to copy model values into their controls; it does nothing here.
        /// </summary>
        public virtual void Load()
        {

        }

        /// <summary>
        /// Expects the label (if any) to be in LabelView already, because SetupLabelWithLabelView
        /// runs at the end and looks for it.
        /// </summary>
        public virtual void LayoutControls()
        {
            // Starting from no constraints keeps repeated calls from stacking duplicate row
            // constraints on this view.
            RemoveConstraints(Constraints);

            if (VerticallyCenterControls)
            {
                //Line them up vertically
                //seting the center constraint for both (Label & Control)
                ConstraintUtilities.VerticallyCenterControls(this);
            }

            SetupLabelAndControlViewConstraints();
            // Remove the old constraint before adding the new one because vertically center is called when
            // LayoutControls is called but if it isn't removed everytime this function is called, multiple 
            // vertical center constraint can be added which causes errors.
            if (_labelCenterConstraints != null)
            {
                LabelView.RemoveConstraints(_labelCenterConstraints);
            }
            // The extension returns the constraints it added, and storing them lets the next call
            // remove exactly those.
            _labelCenterConstraints = LabelView.VerticallyCenterControls();

            if (_controlCenterConstraints != null)
            {
                ControlView.RemoveConstraints(_controlCenterConstraints);
            }

            _controlCenterConstraints = ControlView.VerticallyCenterControls();
            SetupLabelWithLabelView();
        }

        /// <summary>
        /// Example: label text measured at 90.2 points gives ceil 91 + 8 = 99, and max with 75 is
        /// 99; if the field's PreferredMaxLayoutWidth is 120, then 120 is returned. With zero or
        /// several subviews, or a subview that is not a text field, the result is 75.
        /// </summary>
        public int GetPreferredLabelWidth()
        {
            // Assumes one label in label view and it has string value
            if (LabelView.Subviews.Length == 1)
            {
                var textField = LabelView.Subviews.FirstOrDefault() as NSTextField;
                if (textField != null)
                {
                    // The attributed string has no attributes set, so the measure does not use the
                    // field's own font.
                    var textAttr = new NSAttributedString(textField.StringValue);
                    var size = textAttr.Size;

                    var newWidth = Math.Max((int)Math.Ceiling(size.Width) + LABEL_PADDING, DEFAULT_LABEL_WIDTH);
                    // Support for wrapped text
                    return Math.Max(newWidth, (int)Math.Ceiling(textField.PreferredMaxLayoutWidth));
                }
            }

            return DEFAULT_LABEL_WIDTH;
        }

        private void SetupLabelAndControlViewConstraints()
        {
            // Maps the names "Label" and "Control" used in the visual format string to the two
            // child views.
            var views = NSMutableDictionary.FromObjectsAndKeys(new NSObject[]
                                                               {
                                                                 this.LabelView, this.ControlView
                                                               },
                                                               new NSString[]
                                                               {
                                                                 new NSString("Label"), new NSString("Control")
                                                               });

            // Pins the label to the leading edge with fixed width LabelWidth, then a standard gap,
            // then the control with standard spacing to the trailing edge; with LabelWidth 75 the
            // format is "|[Label(75)]-[Control]-|".
            var constraints = NSLayoutConstraint.FromVisualFormat("|[Label(" + this.LabelWidth + ")]-[Control]-|",
                                                                  0,
                                                                  new NSDictionary(),
                                                                  views);

            // We need to stretch the label and control height to the parent's height
            this.ApplyEqualHeightConstraint(this.LabelView, this);
            this.ApplyEqualHeightConstraint(this.ControlView, this);

            // Control returns this in the base class, so these row constraints live on this view
            // and are cleared by the next LayoutControls.
            this.Control.AddConstraints(constraints);
        }

        /// <summary>
        /// Stretches the single label to LabelView's width, so a right-aligned label ends at the
        /// label column's edge next to the control.
        /// </summary>
        private void SetupLabelWithLabelView()
        {
            // This assumes a 1 to 1 relationship with the # of labels and the # of label views
            if (this.LabelView.Subviews.Length == 1)
            {
                var label = this.LabelView.Subviews.FirstOrDefault();
                if (label != null)
                {
                    this.LabelView.ApplyEqualWidthConstraint(label, LabelView);
                }
            }
        }

        /// <summary>
        /// Pairs pViews with pControlNames by index into a views dictionary, and the names must
        /// match those used in pConstraint. When pViewToAddTo is null, the constraints go on
        /// ControlView.
        /// </summary>
        public void AddControlsToControlView(NSString[] pControlNames, NSView[] pViews, string pConstraint, NSView pViewToAddTo = null)
        {
            if (pViewToAddTo == null)
            {
                pViewToAddTo = ControlView;
            }
            var views = NSMutableDictionary.FromObjectsAndKeys(pViews, pControlNames);

            var constraints = NSLayoutConstraint.FromVisualFormat(pConstraint,
                                                                  0,
                                                                  new NSDictionary(),
                                                                  views);

            pViewToAddTo.AddConstraints(constraints);
        }

        /// <summary>
        /// Returns this here; subclasses add their own subviews and constraints through it.
        /// </summary>
        public virtual PanelChildView Control
        {
            get { return this; }
        }

        public PanelChildView LabelView { get; private set; }

        public PanelChildView ControlView { get; private set; }

        /// <summary>
        /// A PropertyLabelAttribute on the property overrides pLabel, and the chosen text is then
        /// looked up in the main bundle's localized strings. The field is single-line and
        /// read-only, with PreferredMaxLayoutWidth set to the measured text width, and it is
        /// right-aligned unless pAlignRight is false.
        /// </summary>
        internal NSTextField GetLabel(string pLabel, bool pAlignRight = true)
        {
            var labelAttribute = this.PropertyInfo.GetCustomAttribute<PropertyLabelAttribute>();
            var label = labelAttribute != null ? labelAttribute.Label : pLabel;

            label = NSBundle.MainBundle.LocalizedString(label, string.Empty, string.Empty);
            NSTextField txtLabel;
            var l = new NSTextField
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                DrawsBackground = false,
                StringValue = label,
                Editable = false,
                Bezeled = false,
                Selectable = false,
                BackgroundColor = Constants.DARK_GREY,
                TextColor = this.TextColor != null ? this.TextColor : NSColor.White,
                PreferredMaxLayoutWidth = TextRenderingUtilities.MeasureMaximumTextWidth(new List<string> { label }),
                UsesSingleLineMode = true
            };

            txtLabel = l;

            if (pAlignRight)
            {
                txtLabel.Alignment = NSTextAlignment.Right;
            }
            return txtLabel;
        }

        /// <summary>
        /// Builds the same kind of field as GetLabel, but the override text comes from
        /// PropertySubLabelAttribute.
        /// </summary>
        internal NSTextField GetSubLabel(string pLabel, bool pAlignRight = true)
        {
            var labelAttribute = this.PropertyInfo.GetCustomAttribute<PropertySubLabelAttribute>();
            var label = labelAttribute != null ? labelAttribute.Label : pLabel;

            label = NSBundle.MainBundle.LocalizedString(label, string.Empty, string.Empty);
            NSTextField txtLabel;
            var l = new NSTextField
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                DrawsBackground = false,
                StringValue = label,
                Editable = false,
                Bezeled = false,
                Selectable = false,
                BackgroundColor = Constants.DARK_GREY,
                TextColor = this.TextColor != null ? this.TextColor : NSColor.White,
                PreferredMaxLayoutWidth = TextRenderingUtilities.MeasureMaximumTextWidth(new List<string> { label }),
                UsesSingleLineMode = true
            };

            txtLabel = l;

            if (pAlignRight)
            {
                txtLabel.Alignment = NSTextAlignment.Right;
            }
            return txtLabel;
        }

        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }

            // Calls RefreshEnabled on every set, even when the value is unchanged.
            set
            {
                m_bEnabled = value;
                this.RefreshEnabled();
            }
        }

        /// <summary>
        /// Hook for subclasses to apply Enabled to their controls; it does nothing here.
        /// </summary>
        public virtual void RefreshEnabled() { }

        /// <summary>
        /// Subclasses call this before writing edited values to the model. It does nothing when the
        /// view has no window or when the current interaction is an AEditRichText.
        /// </summary>
        public void FocusControl()
        {
            //sometimes windows are hidden so check window visibility here
            if (this.Window != null && !(AApplicationBase.Core.InputManagerInterface.CurrentInteraction is AEditRichText))
            {
                this.Window.MakeFirstResponder(this);
            }
        }

        /// <summary>
        /// Mutable settings passed to the constructors. Items is read by PanelToolStripControl and
        /// TextFieldDescriptor by PanelTextFieldControl; the base constructor reads neither.
        /// </summary>
        public class PanelControlSettings : IPanelControlSettings
        {
            public PanelControlSettings()
            { }

            public IModel Model
            {
                get;
                set;
            }

            public IPanelViewModel ViewModel
            {
                get;
                set;
            }

            public PropertyInfo PropertyInfo
            {
                get;
                set;
            }

            public NSColor TextColor
            {
                get;
                set;
            }

            public IControlFactory ControlFactory
            {
                get;
                set;
            }

            public List<PropertyInfo> Items
            {
                get;
                set;
            }

            public PanelTextFieldControl.TextFieldDescriptor TextFieldDescriptor
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Read-only view of the settings that the control constructors accept.
        /// </summary>
        public interface IPanelControlSettings
        {
            IModel Model { get; }
            IPanelViewModel ViewModel { get; }
            PropertyInfo PropertyInfo { get; }
            List<PropertyInfo> Items { get; }
            PanelTextFieldControl.TextFieldDescriptor TextFieldDescriptor { get; }
            NSColor TextColor { get; }
            IControlFactory ControlFactory { get; }
        }
    }

}
