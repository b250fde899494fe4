/*
 * Sets up a panel dialog around one TableWithButtons. The table is inset 20 points from the
 * content view's left and right edges and stretched vertically between the title and the dialog
 * buttons. Subclasses fill in the table's columns and pass their own buttons through SetButtons.
 */
using AppKit;
using CoreGraphics;
using System.Collections.Generic;

namespace Mac.Common
{
    /// <summary>
    /// A dialog with a single table view and apply, cancel, and ok buttons
    /// </summary>
    public class ManageTableDialog : MacUIControls.BBPanel
    {
        public ManageTableDialog(string pTitle) : base(pTitle)
        {
            Table = new TableWithButtons();
            Table.TranslatesAutoresizingMaskIntoConstraints = false;
            this.ContentView.AddSubview(Table);

            NSLayoutConstraint lHorzConstraint1 = NSLayoutConstraint.Create(Table, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this.ContentView, NSLayoutAttribute.Left, 1, 20);
            // The -20 constant puts the table's right edge 20 points inside the content view,
            // matching the +20 inset on the left.
            NSLayoutConstraint lHorzConstraint2 = NSLayoutConstraint.Create(Table, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this.ContentView, NSLayoutAttribute.Right, 1, -20);

            this.LayoutViewBelowTitle(Table);
            this.LayoutViewAboveButtons(Table);
            this.ContentView.AddConstraints(new[] { lHorzConstraint1, lHorzConstraint2});
        }

        public TableWithButtons Table
        {
            get;
            private set;
        }

        public void SetButtons(List<NSButton> pButtons)
        {
            Table.SetButtons(pButtons);
        }
    }
}
