/*
 * Puts a single text field into a toolstrip as an item view. The field comes from the injected
 * control factory. It is centered in this view, with its width tied to this view and a fixed
 * height. The public properties forward straight to that inner field, so callers set its enabled
 * state, target, action, cell and text through this wrapper.
 */
using System;
using AppKit;
using Mirilix.Apple.Resources;
using CoreGraphics;
using Foundation;
using MacUIControls;
using Mirilix.Apple.PDF;

namespace Mac.Common
{
    public class ToolStripTextField : NSView, ToolStrip.IToolStripItem
    {
        private NSTextField m_oField;

        public ToolStripTextField(IControlFactory pControlFactory)
        {
            m_oField = pControlFactory.CreateTextField();
            m_oField.Alignment = NSTextAlignment.Center;
            // Scrollable makes long text scroll horizontally inside the field instead of wrapping.
            m_oField.Cell.Scrollable = true;
            AddSubview(m_oField);

            m_oField.TranslatesAutoresizingMaskIntoConstraints = false;
            // Autoresizing masks are turned off first so that only the explicit width, centering
            // and height constraints position the field.
            this.ApplyEqualWidthConstraint(m_oField, this);

            var oFieldCenterY = NSLayoutConstraint.Create(m_oField, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1.0f, 0.0f);
            AddConstraint(oFieldCenterY);
            var oFieldCenterX = NSLayoutConstraint.Create(m_oField, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterX, 1.0f, 0.0f);
            AddConstraint(oFieldCenterX);

            // A multiplier of 0 ignores this view's height, so the field is held at 0 × height +
            // 22 = 22 points tall.
            var oHeightConstraint = NSLayoutConstraint.Create(m_oField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 0f, 22f);
            AddConstraint(oHeightConstraint);
        }

        /// <summary>
        /// Nothing is refreshed here; the field's state changes only through the forwarding
        /// properties below.
        /// </summary>
        public void RefreshState()
        {
            //called anytime the tool/pdfview changes event notifications
        }

        public bool Enabled
        {
            get { return m_oField.Enabled; }
            set { m_oField.Enabled = value; }
        }

        public NSObject Target
        {
            get { return m_oField.Target; }
            set { m_oField.Target = value; }
        }

        public NSTextFieldCell Cell
        {
            get { return m_oField.Cell; }
            set { m_oField.Cell = value; }
        }

        public ObjCRuntime.Selector Action
        {
            get { return m_oField.Action; }
            set { m_oField.Action = value; }
        }

        public string StringValue
        {
            get { return m_oField.StringValue; }
            set { m_oField.StringValue = value; }
        }
    }
}
