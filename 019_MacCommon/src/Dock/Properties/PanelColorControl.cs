/*
 * Shows one color property of a properties model as a labelled swatch button that opens a color
 * popover. The property is read and written by reflection through PropertyInfo on Model. A null
 * value or BBColor.Transparent is shown as no color, drawn as a red diagonal over a clear swatch.
 * Picking a color in the popover writes it back to the property, and NoColor, a fully transparent
 * calibrated white, is mapped to BBColor.Transparent so that a later Load shows the no-color state
 * again. ColorPickerButton draws the swatch, its bevelled border and the no-color mark itself.
 */
using System;
using System.Reflection;
using AppKit;
using Foundation;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Util;
using SelleTro.Attributes;
using Mac.Common.Controls;
using CoreGraphics;
using Platform.Common.Dock.Properties;
using Mirilix.Tabs.Properties;

namespace Mac.Common.Dock.Properties
{
    public class PanelColorControl : PanelControl
    {
        // Reference: macOS Color and Effective Appearance Guide
        //            https://developer.apple.com/library/archive/documentation/UserExperience/Conceptual/macOSColorGuide/macOSColorGuide.pdf
        private static readonly NSColor NoColor = NSColor.FromCalibratedWhite(0, 0);
        private NSTextField m_oLabel;
        private ColorPickerButton m_oColor;
        private BBColorPopover m_oColorPopover;

        public PanelColorControl(IPanelControlSettings pSettings) : base(pSettings)
        {
            AddLabel();
            AddButton();
        }

        public override void RefreshEnabled()
        {
            // Only the swatch button follows Enabled, and the label is left as it is.
            m_oColor.Enabled = Enabled;
        }

        private IAppearancePropertiesViewModel PropertiesViewModel { get { return ViewModel as IAppearancePropertiesViewModel; } }

        public override void LayoutControls()
        {
            base.LayoutControls();
       
            // If the property is not a BBColor or holds null, no value comes back and the swatch
            // cell is left unchanged.
            BBColor? oColor = PropertyInfo.GetValue(Model) as BBColor?;

            if (oColor.HasValue)
            {
                // This sets the button cell's background, which is separate from the
                // BackgroundColor property that DrawRect fills the swatch with.
                m_oColor.Cell.BackgroundColor = NSColor.FromCGColor(oColor.Value.ToCGColor());
            }
        }

        public override void Load()
        {
            AssignColor();
        }

        private void AddLabel()
        {
            PropertyLabelAttribute oAttribute = PropertyInfo.GetCustomAttribute<PropertyLabelAttribute>();
            // Without a PropertyLabelAttribute, the raw property name becomes the label text.
            string strColorLabel = oAttribute != null ? oAttribute.Label : PropertyInfo.Name;
            m_oLabel = GetLabel(strColorLabel, true);
            LabelView.AddSubview(m_oLabel);
        }

        private void AssignColor()
        {
            // The null check makes this a no-op when the button has not been created yet.
            if (m_oColor != null)
            {
                BBColor? oColor = PropertyInfo.GetValue(Model) as BBColor?;
                // Transparent counts as no color, which is the same value SelectColor stores for
                // the no-color choice.
                if (oColor.HasValue && oColor.Value != BBColor.Transparent)
                {
                    m_oColor.IsNoColor = false;
                    m_oColor.BackgroundColor = NSColor.FromCGColor(oColor.Value.ToCGColor());
                }
                else
                {
                    m_oColor.IsNoColor = true;
                }

                m_oColor.NeedsDisplay = true;
            }
        }

        private void AddButton()
        {
            m_oColor = new ColorPickerButton();
            m_oColor.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oColor.SetButtonType(NSButtonType.MomentaryPushIn);

            m_oColor.Title = string.Empty;
            m_oColor.Activated += ColorButton_Clicked;
            m_oColor.Frame = new CGRect(0, 0, 22, 22);
            AssignColor();
            ControlView.AddSubview(m_oColor);

            // The visual format pins the button to the leading edge of the control view with a
            // fixed width of 20.
            AddControlsToControlView(new NSString[] { new NSString("Color") }, new NSView[] { m_oColor }, "|[Color(==20)]", null);
        }

        private void ColorButton_Clicked(object sender, EventArgs e)
        {
            // A new popover is made on each click. Transient behaviour lets it close when the user
            // interacts outside it, and it opens on the button's MaxY edge.
            m_oColorPopover = new BBColorPopover();
            // Whether the popover offers a no-color choice is asked of the view model by property
            // name.
            m_oColorPopover.ColorController.ColorView.SupportsNoColor = GetSupportsNoColor();
            m_oColorPopover.Behavior = NSPopoverBehavior.Transient;
            m_oColorPopover.Show(m_oColor.Bounds, m_oColor, NSRectEdge.MaxYEdge);

            m_oColorPopover.ColorController.ColorView.OnColorSelected += SelectColor;
        }

        private bool GetSupportsNoColor()
        {
            // This defaults to true. If the view model is missing (the as cast gives null) or
            // SupportsNoColor throws, the error is reported and no color stays offered.
            bool bSupportsNoColor = true;

            try
            {
                bSupportsNoColor = PropertiesViewModel.SupportsNoColor(PropertyInfo.Name);
            }
            catch (Exception oEx)
            {
                PDFUtil.Report.Err(oEx);
            }

            return bSupportsNoColor;
        }

        private void SelectColor(NSColor pColor)
        {
            // The swatch updates and the popover closes even when Model is null; only the write to
            // the property depends on Model.
            m_oColor.BackgroundColor = pColor;
            m_oColorPopover.Close();

            if (Model != null)
            {
                m_oColor.IsNoColor = false;
                FocusControl();

                // Example: the no-color swatch arrives as calibrated white 0 with alpha 0, matches
                // NoColor on all three checks and is stored as BBColor.Transparent. Any other
                // color is converted from its CGColor to a BBColor.
                if (pColor.ColorSpaceName == NoColor.ColorSpaceName && BBMath.Equals((double)pColor.AlphaComponent, (double)NoColor.AlphaComponent) && BBMath.Equals((double)pColor.WhiteComponent, (double)NoColor.WhiteComponent))
                {
                    PropertyInfo.SetValue(Model, BBColor.Transparent);
                    m_oColor.IsNoColor = true;
                }
                else
                {
                    PropertyInfo.SetValue(Model, pColor.CGColor.ToBB());
                }
            }
        }
    }

    public class ColorPickerButton : NSButton
    {
        private bool m_bIsNoColor;

        public ColorPickerButton()
        {
        }

        public bool IsNoColor
        {
            get { return m_bIsNoColor; }
            // Setting true also clears BackgroundColor, so a later false shows no fill until a
            // color is assigned. Either way the button is redrawn.
            set
            {
                m_bIsNoColor = value;
                if (m_bIsNoColor)
                {
                    BackgroundColor = NSColor.Clear;
                }

                NeedsDisplay = true;
            }
        }

        public NSColor BackgroundColor { get; set; }

        public override void DrawRect(CGRect dirtyRect)
        {
            // Setup graphics context and color space
            CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

            // Draw the selected color
            CGRect dirtyRectInterior = new CGRect(3, 3, Frame.Width - 6, Frame.Height - 6);
            // Example: a 22 by 22 frame gives a 16 by 16 interior at (3, 3), which leaves a
            // 3-point ring for the border.
            if (BackgroundColor != null)
            {
                BackgroundColor.SetFill();
                context.FillRect(dirtyRectInterior);
            }

            if (IsNoColor)
            {
                // In the no-color state the whole bounds are cleared. A red line is then stroked
                // across the interior between corners inset by 2 more points, from (5, 17) to (17,
                // 5) for a 22-point frame.
                Cell.BackgroundColor = NSColor.Clear;
                NSColor.Clear.SetFill();
                context.FillRect(Bounds);

                context.MoveTo(dirtyRectInterior.X + 2, dirtyRectInterior.Bottom - 2);
                context.AddLineToPoint(dirtyRectInterior.Right - 2, dirtyRectInterior.Y + 2);
                context.SetLineWidth(1f);
                NSColor.Red.SetStroke();
                context.StrokePath();
            }

            DrawBorder(context);
        }

        private void DrawBorder(CGContext context)
        {
            // The outer rectangle is stroked in dark grey. Then three lines in black and one in
            // light grey, each 2 points in from the edge, give the swatch a bevelled frame.
            context.SetLineWidth(1);
            context.SetStrokeColor(Constants.DARKER_GREY.CGColor);
            CGRect borderRect = new CGRect(0, 0, Frame.Width, Frame.Height);
            context.StrokeRect(borderRect);

            context.SetStrokeColor(NSColor.Black.CGColor);
            context.MoveTo(borderRect.X + 2, borderRect.Y + 2);
            context.AddLineToPoint(borderRect.Right - 2, borderRect.Y + 2);
            context.StrokePath();

            context.MoveTo(borderRect.X + 2, borderRect.Y + 2);
            context.AddLineToPoint(borderRect.X + 2, borderRect.Bottom - 2);
            context.StrokePath();

            context.MoveTo(borderRect.Right - 2, borderRect.Y + 2);
            context.AddLineToPoint(borderRect.Right - 2, borderRect.Bottom - 2);
            context.StrokePath();

            context.SetStrokeColor(Constants.LIGHT_GREY.CGColor);
            context.MoveTo(borderRect.X + 2, borderRect.Bottom - 2);
            context.AddLineToPoint(borderRect.Right - 2, borderRect.Bottom - 2);
            context.StrokePath();
        }
    }
}
