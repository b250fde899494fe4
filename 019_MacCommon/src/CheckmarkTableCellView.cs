/*
 * Table cell that hosts one checkbox with its label filling the whole cell, created with its
 * title, initial state and change handler.
 */
using System;
using AppKit;
using MacUIControls;
using ObjCRuntime;
using Foundation;

namespace Mac.Common
{
    public class CheckmarkTableCellView : NSTableCellView
    {
        public CheckmarkTableCellView(string pTitle, bool pCheck, EventHandler pHandler)
        {
            Checkmark = new CheckmarkLabelView(pTitle, pCheck, pHandler, new NativeControlFactory());
            AddSubview(Checkmark);
            Checkmark.TranslatesAutoresizingMaskIntoConstraints = false;

            ConstraintUtilities.ApplyFillConstraint(this, Checkmark, this);
        }

        public CheckmarkLabelView Checkmark { get; private set; }

        public override AppKit.NSBackgroundStyle BackgroundStyle
        {
            get { return base.BackgroundStyle; }
            // Passes the row's background style on to the label's cell, so the text is drawn to
            // suit the row, for example when the row is selected.
            set 
            { 
                base.BackgroundStyle = value;
                Checkmark.Label.Cell.BackgroundStyle = value;
            }
        }
    }
}
