/*
 * Shows a form field's choice list in a popover beside the field's widget, using a one-column
 * table whose data source the concrete subclass supplies. Init builds the table, wraps it in a
 * view controller and shows a semitransient popover anchored at the widget's rectangle. The
 * rectangle is converted from PDF to screen coordinates and mirrored vertically inside the
 * document view. Tab, Enter and Return call Close, which runs the subclass Reset before closing
 * the popover, and then pass the key on to the input manager. Mouse clicks commit through
 * SetValuesInteractively. When the popover closes, the input manager returns to its default
 * interaction.
 */
using PlatformCommon;
using System;
using AppKit;
using Mirilix.Apple.PDF;
using CoreGraphics;

namespace Mac.Common
{
    public abstract class AEditDropDownPolicyMac : IEditDropDownPolicy
    {
        /// <summary>
        /// Created in Init; Close and the subclasses use the popover, so they depend on Init having
        /// run first.
        /// </summary>
        protected NSViewController m_oPopoverController;
        protected NSPopover m_oPopover;

        public abstract void Reset();
        public abstract void SetValuesInteractively();
        public abstract NSTableViewSource GetTableSource();

        protected NSTableView TableView { get; set; }

        class DropDownTableView : NSTableView
        {
            AEditDropDownPolicyMac m_oPolicy;

            public DropDownTableView(AEditDropDownPolicyMac pPolicy)
            {
                m_oPolicy = pPolicy;
            }

            public override void KeyDown(NSEvent pEvent)
            {
                if(pEvent.KeyCode == 48 || pEvent.KeyCode == 36 || pEvent.KeyCode == 76)
                {
					// Tab, Enter (regular), or Return
					m_oPolicy.Close();
					// Close runs first so the popover is gone before the key is passed on; the
					// return skips the table's own key handling for these keys.
					Mac.Common.Application.AApplicationMac.Core.InputManager.KeyDown(pEvent);
					return;
                }
				base.KeyDown(pEvent);
            }

            public override void MouseDown(NSEvent pEvent)
            {
                // The base handler runs first so that the table's selection, which the source
                // records through GetSelectionIndexes, is updated before the subclass commits it.
                base.MouseDown(pEvent);
                
                m_oPolicy.SetValuesInteractively();
            }
        }

        class PopoverDelegate : NSPopoverDelegate
        {
            public PopoverDelegate()
            {
            }

            public override void WillClose(Foundation.NSNotification pNote)
            {
				// Runs however the popover closes, whether from Close or from a semitransient
				// dismissal by a click outside it.
				Mac.Common.Application.AApplicationMac.Core.InputManager.SetDefaultInteraction();
            }
        }

        const int COLUMN_WIDTH = 200;
        const int ROW_HEIGHT = 20;

        public AEditDropDownPolicyMac(EditDropdownBase pEditDropDown)
        {
            Interaction = pEditDropDown;
        }

        public EditDropdownBase Interaction { get; set; }

        public virtual void Init()
        {
            TableView = new DropDownTableView(this);
            // The source comes from the subclass, whose row count and views depend on the form
            // field bound to Interaction.
            TableView.Source = GetTableSource();
			TableView.TranslatesAutoresizingMaskIntoConstraints = false;
            TableView.RowHeight = ROW_HEIGHT;

			NSTableColumn column = new NSTableColumn(string.Empty);
			column.Width = COLUMN_WIDTH;

			TableView.AddColumn(column);

            m_oPopoverController = new NSViewController();
            m_oPopoverController.View = TableView;

            m_oPopover = new NSPopover();
            m_oPopover.ContentViewController = m_oPopoverController;
            m_oPopover.Behavior = NSPopoverBehavior.Semitransient;
            m_oPopover.Delegate = new PopoverDelegate();

            // The widget rectangle is in PDF space; PDFToScreen maps it to the canvas before it
            // becomes a rect.
            var location = AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas.PDFToScreen(this.Interaction.AnnotationWidget.RectangleF).ToRect();

			// Mirrors the rectangle within the document view's height: with a view height of 800,
			// Y of 100 and height of 20, Y becomes 800 - 100 - 20 = 680.
			location.Y = Mac.Common.Application.AApplicationMac.Core.ActiveViewManager.DocumentView.View.Frame.Height - location.Y - location.Height;

			// MaxXEdge places the popover on the right side of the widget rectangle.
			m_oPopover.Show(location, Mac.Common.Application.AApplicationMac.Core.ActiveViewManager.DocumentView.View, NSRectEdge.MaxXEdge);
        }

        public void Close()
        {
            // Reset runs while the popover still exists, so a subclass can commit its values or
            // close the popover itself.
            Reset();
            
			m_oPopover.Close();
        }
    }
}
