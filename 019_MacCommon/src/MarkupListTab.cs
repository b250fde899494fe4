/*
 * Builds a dockable markup-list panel: a toolbar strip above an outline table of annotations, plus
 * in-place editors for the table's cells. The constructor lays out the strip, two separator bars
 * and the scrolling table with visual-format constraints. It points the table's click and
 * double-click selectors at this tab and subscribes to state-refresh and row-selection events,
 * which drive RefreshButtons. A single click toggles checkbox columns, and a double click sends
 * the cell through EditColumn to an editor chosen by column type: text field, date picker, numeric
 * up-down, popup menu, color popover or comments popover. Most editors store the column and
 * annotation in shared fields, and the matching End method writes the value back through
 * EditColumnValue, so only one edit is tracked at a time.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using CoreGraphics;

using PlatformCommon;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Util;
using Mirilix.PDF.Columns;
using SelleTro.Framework;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

using Mac.Common.Dock;
using Mac.Common.Application;
using Mac.Common.Controls;
using Mac.Common.ToolStrip;
using MacUIControls;

namespace Mac.Common
{
	public class MarkupListTab : DockTab 
	{
		public const string DOCK_TAB_KEY = "MarkupList";

		/// <summary>
		/// Inline editor for text-based columns, laid over the cell by EditTextBox. Both Escape and
		/// the delegate's end-of-editing callback commit the value through EndEditTextBox. The
		/// owning tab is held through a weak reference.
		/// </summary>
		class MarkupListTextField : NSTextField
		{
			private WeakReference<MarkupListTab> m_oMarkupListTab;

			public MarkupListTextField (CGRect pFrame, MarkupListTab pTab) : base (pFrame)
			{
				m_oMarkupListTab = new WeakReference<MarkupListTab> (pTab);
				Delegate = new MarkupListTextFieldDelegate (pTab);
			}

			public MarkupListTab MarkupListTab {
				get {
					return WeakReferenceExtensions.GetTarget (m_oMarkupListTab);
				}
			}

			/// <summary>
			/// AppKit sends cancelOperation: when Escape is pressed. Exporting it here makes Escape
			/// write the current text through EndEditTextBox instead of reverting it.
			/// </summary>
			[Export("cancelOperation:")]
			public void CancelOperation(NSObject pObject)
			{
				MarkupListTab.EndEditTextBox (this);
			}
		}

		/// <summary>
		/// Receives EditingEnded when the inline field finishes editing and passes the field from
		/// the notification to EndEditTextBox.
		/// </summary>
		class MarkupListTextFieldDelegate : NSTextFieldDelegate
		{
			private WeakReference<MarkupListTab> m_oMarkupListTab;

			public MarkupListTextFieldDelegate (MarkupListTab pTab)
			{
				m_oMarkupListTab = new WeakReference<MarkupListTab> (pTab);
			}

			public MarkupListTab MarkupListTab {
				get {
					return WeakReferenceExtensions.GetTarget (m_oMarkupListTab);
				}
			}

			public override void EditingEnded (NSNotification notification)
			{
				MarkupListTab.EndEditTextBox (notification.Object as NSTextField);
			}
		}

		/// <summary>
		/// Delegate for the comments popover. It expects the content view to be an NSScrollView
		/// wrapping an NSTextView, as EditCommentsColumn builds it. Any other content is ignored by
		/// both callbacks.
		/// </summary>
		class CommentsPopoverDelegate : NSPopoverDelegate
		{
			private WeakReference<MarkupListTab> m_oMarkupListTab;

			public CommentsPopoverDelegate (MarkupListTab pTab)
			{
				m_oMarkupListTab = new WeakReference<MarkupListTab> (pTab);
			}

			/// <summary>
			/// Closing the popover, including a transient dismissal by clicking outside it, commits
			/// the text through EndCommentEditing.
			/// </summary>
			public override void WillClose (NSNotification notification)
			{
				NSPopover popover = notification.Object as NSPopover;
				NSScrollView scrollView = popover.ContentViewController.View as NSScrollView;
				if (scrollView != null) {
					NSTextView textView = scrollView.DocumentView as NSTextView;
					if (textView != null) {
						m_oMarkupListTab.GetTarget ().EndCommentEditing (textView);
					}
				}
			}

			/// <summary>
			/// Gives the text view keyboard focus as soon as the popover appears, so typing works
			/// without an extra click.
			/// </summary>
			public override void DidShow (NSNotification notification)
			{
				NSPopover popover = notification.Object as NSPopover;
				NSScrollView scrollView = popover.ContentViewController.View as NSScrollView;
				if (scrollView != null) {
					NSTextView textView = scrollView.DocumentView as NSTextView;
					if (textView != null) {
						AApplicationMac.Core.MainViewController.Window.MakeFirstResponder (textView);
					}
				}
			}
		}

		/// <summary>
		/// Date editor overlaid on a cell. Unlike the text field, it holds the tab by a strong
		/// reference.
		/// </summary>
		public class DatePicker : NSDatePicker
		{
			private MarkupListTab m_oTab;

			public DatePicker (CGRect pFrame, MarkupListTab pTab) : base (pFrame)
			{
				m_oTab = pTab;
			}

			/// <summary>
			/// Losing focus commits the date before the base call decides whether to resign.
			/// </summary>
			public override bool ResignFirstResponder ()
			{
				m_oTab.EndEditDate (this);
				return base.ResignFirstResponder ();
			}
		}

		private MarkupListTable m_oTable;
		/// <summary>
		/// Shared edit state: each editor sets these and its End method reads and then clears them.
		/// EditColor sets only the column; the menu-based editors set neither.
		/// </summary>
		private AMarkupColumn m_oEditColumn;
		private IAnnotationNode m_oEditAnnotation;
		/// <summary>
		/// Replaced by a new popover each time ShowCommentsPopup runs.
		/// </summary>
		private NSPopover m_oCommentsPopover;

		// Color Column
		private BBColorPopover m_oColorPopover;

		/// <summary>
		/// Enabled and toggled states are managed by RefreshButtons, DisableAllButtons and
		/// EnableSelectedButtons.
		/// </summary>
		private ToolStripButton m_oExpandButton;
		private ToolStripButton m_oCollapseButton;
		private ToolStripButton m_oUpButton;
		private ToolStripButton m_oDownButton;
		private ToolStripButton m_oFilterButton;
		private ToolStripButton m_oClearFilterButton;
		private ToolStripButton m_oHideButton;
		private ToolStripSearchField m_oSearchField;
		private ToolStripButtonDropDown m_oColumnButton;
		private ToolStripButton m_oDeleteButton;
		private ToolStripButton m_oReplyButton;
		private ToolStripButtonDropDown m_oStatusButton;
		private ToolStripButtonDropDown m_oCheckmarkButton;
		private ToolStripButton m_oImportButton;
		private ToolStripButton m_oExportButton;
		private ToolStripButton m_oManageColumnsButton;
		private ToolStripButtonDropDown m_oSummaryButton;

		public MarkupListTab() 
		{
			// Height 32 matches the ToolStrip(==32) term in the layout constraint below.
			var oToolStrip = new ToolStripView (32);
			oToolStrip.BackgroundColor = Constants.DARK_GREY;
			oToolStrip.TranslatesAutoresizingMaskIntoConstraints = false;
			View.ApplyEqualWidthConstraint (oToolStrip, View);

			// Each AddButton call takes an icon, a label and the click handler and places the
			// button on the given strip.
			m_oExpandButton = AddButton (ResourcesMac.MarkupListExpand, Mirilix.Apple.Resources.Resources.StrExpandAll, MarkupListExpandAll, oToolStrip);
			m_oCollapseButton = AddButton (ResourcesMac.MarkupListCollapse, Mirilix.Apple.Resources.Resources.StrCollapseAll, MarkupListCollapseAll, oToolStrip);
			m_oUpButton = AddButton (ResourcesMac.MarkupListUp, Mirilix.Apple.Resources.Resources.StrPrevious, MarkupListUp, oToolStrip);
			m_oDownButton = AddButton (ResourcesMac.MarkupListDown, Mirilix.Apple.Resources.Resources.StrNext, MarkupListDown, oToolStrip);
			m_oFilterButton = AddButton (ResourcesMac.MarkupListFilter, Mirilix.Apple.Resources.Resources.StrFilter, MarkupListFilterToggle, oToolStrip);
			m_oClearFilterButton = AddButton (ResourcesMac.MarkupListClearFilter, Mirilix.Apple.Resources.Resources.StrClearFilter, MarkupListClearFilter, oToolStrip);
			m_oHideButton = AddButton (ResourcesMac.MarkupListHideMarkups, Mirilix.Apple.Resources.Resources.StrHideMarkups, MarkupListHideMarkups, oToolStrip);

			// The search field is registered in ToolStripItems and also added to the strip view.
			// Every text change filters the list through SearchField_Changed.
			m_oSearchField = new ToolStripSearchField (new CGRect(0, 0, 100, 32));
			m_oSearchField.Cell.PlaceholderString = Mirilix.Apple.Resources.Resources.StrFeatureSearch;
			m_oSearchField.Field.Changed += SearchField_Changed;
			ToolStripItems.Add (m_oSearchField);
			oToolStrip.Add (m_oSearchField);

			BuildColumnDropDownButton (oToolStrip);
			m_oManageColumnsButton = AddButton (ResourcesMac.PropertiesTab, Mirilix.Apple.Resources.Resources.StrManageColumns, LaunchManageCustomColumnsDialog, oToolStrip);
			// These buttons take a string key instead of an icon and handler, in the same dotted
			// style as the FeatureManager keys used below.
			m_oDeleteButton = AddButton ("Delete", oToolStrip);
			m_oReplyButton = AddButton ("Markup.Reply", oToolStrip);
			BuildStatusDropDownButton (oToolStrip);
			BuildCheckmarkDropDownButton (oToolStrip);
			m_oImportButton = AddButton ("Markup.Import", oToolStrip);
			m_oExportButton = AddButton ("Markup.Export", oToolStrip);

			View.AddSubview (oToolStrip);

			BuildSummaryDropdownButton (oToolStrip);

			NSScrollView oScrollView = new NSScrollView ();
			oScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
			View.ApplyEqualWidthConstraint (oScrollView, View);

			oScrollView.HasVerticalScroller = true;
			oScrollView.HasHorizontalScroller = true;

			// Action and DoubleAction must match the Export names on SingleClickAction and
			// DoubleClickAction, and Target must be this tab. Renaming either side silently stops
			// click handling.
			m_oTable = new MarkupListTable ();
			m_oTable.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			m_oTable.DoubleAction = new ObjCRuntime.Selector ("MarkupListDoubleClick:");
			m_oTable.Target = this;
			m_oTable.Action = new ObjCRuntime.Selector ("MarkupListClick:");
			// A newly added reply opens straight into the comments editor.
			m_oTable.MarkupList.OnReplyAdded += MarkupList_OnReplyAdded;

			oScrollView.DocumentView = m_oTable;

			View.AddSubview (oScrollView);


			// One-point black and light-grey bars separate the strip from the table.
			BBViewLayerBacked oBlackBar = new BBViewLayerBacked ();
			View.AddSubview (oBlackBar);
			oBlackBar.TranslatesAutoresizingMaskIntoConstraints = false;
			oBlackBar.BackgroundColor = NSColor.Black;
			View.ApplyEqualWidthConstraint (oBlackBar, View);

			BBViewLayerBacked oGrayBar = new BBViewLayerBacked ();
			View.AddSubview (oGrayBar);
			oGrayBar.TranslatesAutoresizingMaskIntoConstraints = false;
			oGrayBar.BackgroundColor = Constants.LIGHT_GREY;
			View.ApplyEqualWidthConstraint (oGrayBar, View);

			// The keys here are the view names the visual-format string refers to.
			var oViewDictionary = NSMutableDictionary.FromObjectsAndKeys (new NSView[] { oToolStrip, oScrollView, oBlackBar, oGrayBar}, 
				new NSString[] { new NSString("ToolStrip"), new NSString("ScrollView"), new NSString("Black"), new NSString("Gray") });
			// Stacks the views top to bottom: 32-point strip, 1-point black bar, 1-point grey bar,
			// then the scroll view filling the space down to the bottom edge. Widths come from the
			// ApplyEqualWidthConstraint calls.
			NSLayoutConstraint[] constraints = NSLayoutConstraint.FromVisualFormat (
				"V:|[ToolStrip(==32)][Black(==1)][Gray(==1)][ScrollView]|", 0, null, oViewDictionary);
			View.AddConstraints (constraints);

			// Every button starts disabled until a state refresh or row selection calls
			// RefreshButtons with a document context.
			DisableAllButtons ();

			AApplicationMac.Core.ActiveAnnotationsStateProvider.OnStateRefresh += HandleOnStateRefresh;
			m_oTable.OnRowSelected += HandleOnRowSelected;
		}

		public MarkupListTable Table {
			get {
				return m_oTable;
			}
		}

		public ToolStripButton FilterButton {
			get {
				return m_oFilterButton;
			}
		}

		private void HandleOnStateRefresh ()
		{
			RefreshButtons(AApplicationMac.Core.ActiveDocumentContext);
		}

		private void HandleOnRowSelected()
		{
			RefreshButtons(AApplicationMac.Core.ActiveDocumentContext);
		}

		/// <summary>
		/// The sender arrives as an NSNotification whose Object is the edited text field. Each
		/// keystroke re-runs the search, redraws the document and re-evaluates the buttons.
		/// </summary>
		private void SearchField_Changed (object sender, EventArgs e)
		{
			var field = (sender as NSNotification).Object as NSTextField;
			m_oTable.MarkupList.Search (field.StringValue);
			AApplicationMac.Core.RefreshDocumentDisplay ();
			RefreshButtons (AApplicationMac.Core.ActiveDocumentContext);
		}

		private void BuildSummaryDropdownButton (ToolStripView pToolStrip)
		{
			m_oSummaryButton = AddDropDownButton(ResourcesMac.Summary, Mirilix.Apple.Resources.Resources.StrSummary, null, pToolStrip);
			m_oSummaryButton.OnBeforeDropDown += SummaryButton_OnBeforeDropDown;
		}

		private void BuildColumnDropDownButton(ToolStripView pToolStrip)
		{
			m_oColumnButton = AddDropDownButton (ResourcesMac.MarkupListColumns, Mirilix.Apple.Resources.Resources.StrColumns, null, pToolStrip);
			m_oColumnButton.OnBeforeDropDown += ColumnButton_OnBeforeDropDown;
		}

		/// <summary>
		/// The menu is emptied first so items do not pile up across openings. A disabled button
		/// therefore drops down an empty menu. Otherwise the four summary features are added in a
		/// fixed order.
		/// </summary>
		private void SummaryButton_OnBeforeDropDown (object sender, EventArgs e)
		{
			ToolStripButtonDropDown button = sender as ToolStripButtonDropDown;
			button.RemoveAllItems ();

			if (!button.Enabled) {
				return;
			}

			button.AddMenuItem (AApplicationMac.Core.FeatureManager["Document.SummaryCSV"].BuildMenuItem());
			button.AddMenuItem(AApplicationMac.Core.FeatureManager["Document.SummaryXML"].BuildMenuItem());
			button.AddMenuItem(AApplicationMac.Core.FeatureManager["Document.SummaryPDF"].BuildMenuItem());
			button.AddMenuItem(AApplicationMac.Core.FeatureManager["Document.SummaryCapture"].BuildMenuItem());
		}

		/// <summary>
		/// Builds one item per column that toggles that column's visibility. Because foreach gives
		/// each iteration its own variable, each lambda captures its own column.
		/// </summary>
		private void ColumnButton_OnBeforeDropDown (object sender, EventArgs e)
		{
			ToolStripButtonDropDown button = sender as ToolStripButtonDropDown;
			button.RemoveAllItems ();

			if (!button.Enabled) {
				return;
			}

			foreach (AMarkupColumn column in m_oTable.MarkupList.Columns) {
				button.AddMenuItem (column.Name, string.Empty, new EventHandler ((object obj, EventArgs evt) => {
					m_oTable.MarkupList.ToggleColumnVisible (column, AApplicationMac.Core.Alerter);
				}), false);
			}

			// Sets check marks by position, which assumes SubItems lists exactly the items just
			// added, in Columns order. For example, columns [visible, hidden] give items [ticked,
			// unticked].
			int index = 0;
			foreach (IMenuItem item in button.SubItems) {
				item.Toggled = m_oTable.MarkupList.Columns [index].Visible;
				index++;
			}
		}

		private void BuildCheckmarkDropDownButton (ToolStripView pToolStrip)
		{
			m_oCheckmarkButton = AddDropDownButton(ResourcesMac.CheckMark, Mirilix.Apple.Resources.Resources.StrCheckmark, null, pToolStrip);
			m_oCheckmarkButton.OnBeforeDropDown += CheckmarkButton_OnBeforeDropDown;
		}

		/// <summary>
		/// Offers Check and Uncheck based on the current selection, with Clear All always present.
		/// </summary>
		private void CheckmarkButton_OnBeforeDropDown (object sender, EventArgs e)
		{
			ToolStripButtonDropDown button = sender as ToolStripButtonDropDown;
			button.RemoveAllItems ();

			if (!button.Enabled) {
				return;
			}

			List<IAnnotationNode> annotationNodes = m_oTable.GetSelectedAnnotationNodes ();
			bool hasCheckmark = false;
			bool hasUncheckmark = false;

			// For example, one checked and one unchecked node set both flags, so both Uncheck and
			// Check are offered.
			foreach (IAnnotationNode node in annotationNodes) {
				if (node.Annotation.Checked) {
					hasCheckmark = true;
				} else {
					hasUncheckmark = true;
				}
			}

			var oFeatureManager = AApplicationMac.Core.FeatureManager;

			// All returns true on an empty selection, but both flags stay false then, so only
			// Clear All Checkmarks appears.
			if (annotationNodes.All (s => s.CanEdit ())) {
				if (hasCheckmark) {
					button.AddMenuItem (oFeatureManager["Markup.Uncheck"].BuildMenuItem ());
				}

				if (hasUncheckmark) {
					button.AddMenuItem (oFeatureManager["Markup.Check"].BuildMenuItem ());
				}
			}

			button.AddMenuItem (oFeatureManager["Markup.ClearAllCheckmarks"].BuildMenuItem ());
		}

		private void BuildStatusDropDownButton (ToolStripView pToolStrip)
		{
			m_oStatusButton = AddDropDownButton(ResourcesMac.MarkupListStatus, Mirilix.Apple.Resources.Resources.StrStatus, null, pToolStrip);
			m_oStatusButton.OnBeforeDropDown += StatusButton_OnBeforeDropDown;
		}

		private void StatusButton_OnBeforeDropDown (object sender, EventArgs e)
		{
			ToolStripButtonDropDown button = sender as ToolStripButtonDropDown;
			button.RemoveAllItems ();

			if (!button.Enabled) {
				return;
			}

			// Uses the same status items as the status editor in EditStatusHistory.
			var oStatusMenuItemList = AApplicationMac.Core.MenuManager.GetStatusMenuItems ();
			foreach (IMenuItem item in oStatusMenuItemList) {
				button.AddMenuItem (item);
			}
		}

		private void LaunchManageCustomColumnsDialog(object sender, EventArgs e)
		{
			// RunModal blocks until the dialog closes.
			var oDialog = new CustomColumnsDialog (AApplicationMac.Core.ActiveDocument);
			oDialog.RunModal ();
		}

		public void MarkupListExpandAll (object sender, EventArgs e)
		{
			m_oTable.ExpandAll ();
		}

		public void MarkupListCollapseAll (object sender, EventArgs e)
		{
			m_oTable.CollapseAll ();
		}

		public void MarkupListUp (object sender, EventArgs e)
		{
			m_oTable.SelectPreviousMarkup ();
		}

		public void MarkupListDown (object sender, EventArgs e)
		{
			m_oTable.SelectNextMarkup ();
		}

		/// <summary>
		/// Does nothing when no document is active.
		/// </summary>
		public void MarkupListFilterToggle (object sender, EventArgs e)
		{
			if (AApplicationMac.Core.ActiveDocumentContext != null) {
				(sender as ToolStripButton).Toggled = !(sender as ToolStripButton).Toggled;

				// Writes the new toggle state into the filter info object returned for this
				// document.
				var oOldData = m_oTable.MarkupList.GetMarkupFilterInfo (AApplicationMac.Core.ActiveDocumentContext);
				oOldData.FilteringEnabled = (sender as ToolStripButton).Toggled;

				// RefreshButtons reads FilteringEnabled back, so the toggle state and the Clear
				// Filter button match the stored state. The list is rebuilt and the header and
				// canvas repainted to show the new filtering.
				RefreshButtons (AApplicationMac.Core.ActiveDocumentContext);
				AApplicationMac.Core.MarkupList.RebuildMarkupList ();
				m_oTable.HeaderView.NeedsDisplay = true;
				AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas.Repaint ();
			}
		}

		public void MarkupListClearFilter (object sender, EventArgs e)
		{
			m_oTable.MarkupList.ClearFilters ();
		}

		public void MarkupListHideMarkups(object sender, EventArgs e)
		{
			// The search text is cleared before markups are toggled. RefreshButtons later resets
			// this toggle from FilterAll.
			m_oSearchField.Field.StringValue = string.Empty;
			m_oTable.MarkupList.ToggleMarkups ();
			(sender as ToolStripButton).Toggled = !(sender as ToolStripButton).Toggled;
		}

		public void MarkupListDeleteSelected (object sender, EventArgs e)
		{
			AApplicationMac.Core.ClipboardManager.DeleteItem ();
		}

		public void MarkupListReplyTo (object sender, EventArgs e)
		{
			m_oTable.AddReplyTo ();
		}

		/// <summary>
		/// Opens the comments editor for the new reply. The cell is taken at the given column in
		/// the currently selected row, creating the view if needed, and the reply is wrapped in a
		/// fresh annotation node.
		/// </summary>
		public void MarkupList_OnReplyAdded (Annotation pReply, Int32 pColumnIndex) 
		{
			var cellView = m_oTable.GetView (pColumnIndex, m_oTable.SelectedRow, true);
			EditCommentsColumn (m_oTable.MarkupList.CommentsColumn, (Redline.Factory as IPlatformCommonFactory).CreateAnnotationNode (pReply as AnnotationMarkup), cellView);
		}

		[Export("MarkupListClick:")]
		public void SingleClickAction(NSOutlineView pOutlineView)
		{
			// AppKit reports -1 for a click outside any column. A click outside any row gives
			// ClickedRow -1, for which ItemAtRow yields no node, so the null check skips it.
			if (pOutlineView.ClickedColumn > -1) {
				var tableColumn = pOutlineView.TableColumns().ElementAt<NSTableColumn>((Int32)pOutlineView.ClickedColumn) as TableColumn;

				var rowItem = pOutlineView.ItemAtRow (pOutlineView.ClickedRow) as IAnnotationNode;

				if (rowItem != null) {
					// Passing false fetches only an existing cell view and does not create one.
					var selectedView = pOutlineView.GetView (pOutlineView.ClickedColumn, pOutlineView.ClickedRow, false);
					SingleClickEditColumn (tableColumn.MarkupColumn, rowItem, selectedView);
				}
			}
		}

		[Export("MarkupListDoubleClick:")]
		public void DoubleClickAction(NSOutlineView pOutlineView)
		{
			// Uses the same guards as SingleClickAction but routes to the full editor dispatch.
			if (pOutlineView.ClickedColumn > -1) {
				var tableColumn = pOutlineView.TableColumns().ElementAt<NSTableColumn>((Int32)pOutlineView.ClickedColumn) as TableColumn;

				var rowItem = pOutlineView.ItemAtRow (pOutlineView.ClickedRow) as IAnnotationNode;

				if (rowItem != null) {
					var selectedView = pOutlineView.GetView (pOutlineView.ClickedColumn, pOutlineView.ClickedRow, false);
					EditColumn (tableColumn.MarkupColumn, rowItem, selectedView);
				}
			}
		}

		/// <summary>
		/// Only checkbox-type columns react to a single click. Every other column is edited by
		/// double click.
		/// </summary>
		public void SingleClickEditColumn(AMarkupColumn pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			if (pColumn is CheckBoxColumn || pColumn is CustomColumnCheckmark) {
				m_oTable.MarkupList.ToggleCheckBox (pColumn, pAnnotation);
			}
		}

		/// <summary>
		/// The first matching type wins. Depth, Slope and RiseDrop share the numeric editor, and a
		/// column matching none of these types does nothing. Several editors check CanEditColumn
		/// again.
		/// </summary>
		public void EditColumn(AMarkupColumn pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			if (pColumn.CanEditColumn(pAnnotation)) {
				if (pColumn is CommentsColumn) {
					EditCommentsColumn (pColumn, pAnnotation, pCellview);
				} else if (pColumn is TextBasedColumn || pColumn is CustomColumnText) {
					EditTextBox (pColumn, pAnnotation, pCellview);
				} else if (pColumn is StatusColumn) {
					EditStatusHistory (pColumn, pAnnotation, pCellview);
				} else if (pColumn is CustomColumnNumber) {
					EditCustomColumnNumber (pColumn as CustomColumnNumber, pAnnotation, pCellview);
				} else if (pColumn is CustomColumnDate) {
					EditDateTime (pColumn as CustomColumnDate, pAnnotation, pCellview);
				} else if (pColumn is CustomColumnChoice) {
					EditComboBox (pColumn as CustomColumnChoice, pAnnotation, pCellview);
				} else if (pColumn is ColorColumn) {
					EditColor (pColumn, pAnnotation, pCellview);
				} else if (pColumn is DepthColumn) {
					EditNumericUpDown (pColumn, pAnnotation, pCellview);
				} else if (pColumn is LayerColumn) {
					EditLayer (pColumn, pAnnotation, pCellview);
				} else if (pColumn is CaptureColumn) {
					EditCapture (pColumn, pAnnotation, pCellview);
				} else if (pColumn is SlopeColumn) {
					EditNumericUpDown (pColumn, pAnnotation, pCellview);
				} else if (pColumn is RiseDropColumn) {
					EditNumericUpDown (pColumn, pAnnotation, pCellview);
				}
			}
		}

		/// <summary>
		/// The cell's bounds are converted into table coordinates so the transient popover, which
		/// closes on an outside click, is anchored on that cell.
		/// </summary>
		private void EditColor(AMarkupColumn pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			if (pColumn.CanEditColumn(pAnnotation)) {
				m_oColorPopover = new BBColorPopover ();
				m_oColorPopover.Behavior = NSPopoverBehavior.Transient;
				CGRect bounds = m_oTable.ConvertRectFromView (pCellview.Bounds, pCellview);
				m_oColorPopover.Show (bounds, m_oTable, NSRectEdge.MinYEdge);
				m_oColorPopover.ColorController.ColorView.OnColorSelected += ColorSelected;
				m_oEditColumn = pColumn;
			}
		}

		/// <summary>
		/// The color is applied to the item at the table's selected row, not to a stored
		/// annotation, and the canvas is refreshed. m_oEditColumn is not cleared here.
		/// </summary>
		private void ColorSelected(NSColor pColor)
		{
			if (m_oEditColumn != null) {
				m_oColorPopover.Close ();
				var item = m_oTable.ItemAtRow (m_oTable.SelectedRow) as IAnnotationNode;
				if (item != null) {
					m_oEditColumn.EditColumnValue (item, pColor.CGColor.ToBB ());
					(AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas).Refresh ();
				}
			}
		}

		/// <summary>
		/// The picker uses the cell's bounds as its frame and is added as a subview of the cell. It
		/// commits when it loses focus (see DatePicker).
		/// </summary>
		private void EditDateTime(CustomColumnDate pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			var picker = new DatePicker (pCellview.Bounds, this);
			var formatter = new NSDateFormatter ();
			formatter.DateFormat = pColumn.Format;
			picker.Formatter = formatter;
			picker.DatePickerStyle = NSDatePickerStyle.TextFieldAndStepper;
			var date = pColumn.GetDateTime (pAnnotation.Annotation);
			// DateTime.MinValue means no stored date, so the picker opens on the current date and
			// time.
			if (date == DateTime.MinValue) {
				date = DateTime.Now;
			}
			picker.DateValue = (NSDate)date;
			picker.Bezeled = false;
			picker.BackgroundColor = NSColor.White;
			picker.DrawsBackground = true;
			pCellview.AddSubview (picker);
			AApplicationMac.Core.MainViewController.Window.MakeFirstResponder (picker);
			m_oEditColumn = pColumn;
			m_oEditAnnotation = pAnnotation;
		}

		/// <summary>
		/// The picker is removed from its cell whether or not a value is written.
		/// </summary>
		public void EndEditDate(DatePicker pDatePicker)
		{
			pDatePicker.RemoveFromSuperview ();
			var column = m_oEditColumn as CustomColumnDate;
			// If the pending edit is not a date column, nothing is written and the edit state is
			// left as it is.
			if (column != null) {
				column.EditColumnValue (m_oEditAnnotation, BSIColumnItemDate.EncodeDate ((DateTime)pDatePicker.DateValue));
				m_oEditColumn = null;
				m_oEditAnnotation = null;
			}
		}

		/// <summary>
		/// Returns the control so EditCustomColumnNumber can apply limits, or null when the column
		/// is not editable.
		/// </summary>
		private BBNumericUpDown EditNumericUpDown(AMarkupColumn pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			if (pColumn.CanEditColumn(pAnnotation)) {
				var upDown = new BBNumericUpDown (pCellview.Bounds);
				pCellview.AddSubview (upDown);
				var stringValue = pColumn.GetStringValueForEditing (pAnnotation);
				double numericValue = double.NaN;
				// TryParse sets the out value to 0 on failure, so an empty or unparseable value
				// starts at 0 rather than NaN. This parse uses the current culture's default
				// number style.
				double.TryParse (stringValue, out numericValue);
				upDown.SetValue (numericValue);
				AApplicationMac.Core.MainViewController.Window.MakeFirstResponder (upDown.TextField);
				// The control calls back into EndEditNumericUpDown when editing completes.
				upDown.SetCompletionAction (() => {
					EndEditNumericUpDown (upDown);
				});
				m_oEditColumn = pColumn;
				m_oEditAnnotation = pAnnotation;
				return upDown;
			}
			return null;
		}

		private void EditLayer(AMarkupColumn pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			var layerMenu = AApplicationMac.Core.MenuManager.CreateLayerMarkupListMenu ();
			layerMenu.BBMenu.Show( pCellview.Bounds.ToBBRectF(), pCellview);
		}

		private void EditCustomColumnNumber(CustomColumnNumber pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			if (pColumn.CanEditColumn(pAnnotation)) {
				var upDown = EditNumericUpDown (pColumn, pAnnotation, pCellview);
				// Limits are applied after the control already shows its value, and only when the
				// column defines them.
				if (pColumn.HasMax) {
					upDown.Max = (double)pColumn.Max;
				}
				if (pColumn.HasMin) {
					upDown.Min = (double)pColumn.Min;
				}
			}
		}

		private void EndEditNumericUpDown(BBNumericUpDown pUpDown)
		{
			if (pUpDown != null) {
				pUpDown.RemoveFromSuperview ();
				if (m_oEditColumn != null) {
					double value;
					// NumberStyles.Any with the current culture also accepts thousands separators,
					// currency symbols and exponents. Text such as "abc" fails to parse, so
					// nothing is written, but the edit state is still cleared.
					if (double.TryParse (pUpDown.TextField.StringValue, NumberStyles.Any, CultureInfo.CurrentCulture, out value)) {
						m_oEditColumn.EditColumnValue (m_oEditAnnotation, value);
					}
					m_oEditColumn = null;
					m_oEditAnnotation = null;
				}
			}
		}

		/// <summary>
		/// Shows a popup of the column's choices for this annotation. Each item's handler captures
		/// its own string and writes it directly, without using the shared edit state.
		/// </summary>
		private void EditComboBox(CustomColumnChoice pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			if (pColumn.CanEditColumn(pAnnotation)) {
				var menu = Redline.Factory.GetMenuWindow (string.Empty);
				var comboItems = pColumn.GetItems (pAnnotation.Annotation);
				foreach (string item in comboItems) {
					menu.BBMenu.AddMenuItem (Redline.Factory.GetMenuItem (item, string.Empty, null, new EventHandler((object sender, EventArgs e) => {
						pColumn.EditColumnValue(pAnnotation, item);
					})));
				}
				menu.BBMenu.Show( pCellview.Bounds.ToBBRectF(), pCellview);
			}
		}

		/// <summary>
		/// The status items apply themselves through their own handlers, so no edit state is
		/// recorded.
		/// </summary>
		private void EditStatusHistory(AMarkupColumn pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			if (pColumn.CanEditColumn (pAnnotation)) {
				var oStatusMenuItemList = AApplicationMac.Core.MenuManager.GetStatusMenuItems ();
				var menu = Redline.Factory.GetMenuWindow (string.Empty);
				foreach (IMenuItem item in oStatusMenuItemList) {
					menu.BBMenu.AddMenuItem (item);
				}
				menu.BBMenu.Show( pCellview.Bounds.ToBBRectF(), pCellview);
			}
		}

		public void EditCommentsColumn(AMarkupColumn pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			if (pColumn.CanEditColumn(pAnnotation)) {
				var window = AApplicationMac.Core.MainViewController.Window;

				// The text view's width is the 200-point box minus the vertical scroller width for
				// the current control size and scroller style, so text does not run under the
				// scroller.
				var bounds = new CGRect(0, 0, 200, 150);
				var scrollView = new NSScrollView (bounds);
				scrollView.HasVerticalScroller = true;

				var textView = new NSTextView (new CGRect (0, 0, bounds.Width - NSScroller.GetScrollerWidth (scrollView.VerticalScroller.ControlSize, NSScroller.PreferredScrollerStyle), bounds.Height));
				textView.VerticallyResizable = true;
				textView.AutomaticQuoteSubstitutionEnabled = false;
				textView.ContinuousSpellCheckingEnabled = ApplePreferences.Keg.SpellingEnableSpellCheck;

				scrollView.DocumentView = textView;
				textView.InsertText (new NSString(pColumn.GetStringValue (pAnnotation)));
				// Comments on annotations whose contents cannot be edited are still shown, but
				// read-only. Closing the popover still triggers EndCommentEditing.
				textView.Editable = pAnnotation.Annotation.CanEditContents;
				ShowCommentsPopup (scrollView, pCellview);

				m_oEditColumn = pColumn;
				m_oEditAnnotation = pAnnotation;
			}
		}

		/// <summary>
		/// Shows the comment editor in a transient popover with its own delegate, anchored on the
		/// cell when that cell can be shown.
		/// </summary>
		private void ShowCommentsPopup(NSView pPopupView, NSView pPresenterView)
		{
			m_oCommentsPopover = new NSPopover ();
			m_oCommentsPopover.Delegate = new CommentsPopoverDelegate(this);
			m_oCommentsPopover.Behavior = NSPopoverBehavior.Transient;
			var viewController = new NSViewController ();
			viewController.View = pPopupView;
			m_oCommentsPopover.ContentViewController = viewController;

			var visibleRect = m_oTable.VisibleRect ();
			// The cell's rectangle is used as the anchor only when it overlaps the table's visible
			// area. A cell scrolled out of view, or no cell at all, falls back to a rectangle on
			// the window's content view.
			var anchor = pPresenterView != null ? m_oTable.ConvertRectFromView (pPresenterView.Bounds, pPresenterView) : CGRect.Empty;
			if (pPresenterView != null && visibleRect.IntersectsWith(anchor)) {
				m_oCommentsPopover.Show (anchor, m_oTable, NSRectEdge.MinYEdge);
			} else {
				var bounds = GetCommentsBoxRect (pPresenterView);
				m_oCommentsPopover.Show (bounds, AApplicationMac.Core.MainViewController.Window.ContentView, NSRectEdge.MinYEdge);
			}
		}

		/// <summary>
		/// Computes a 200x1 strip to anchor the popover when the cell cannot be used, returned in
		/// window content-view coordinates.
		/// </summary>
		private CGRect GetCommentsBoxRect(NSView pCellview)
		{
			float width = 200;
			float height = 1;
			var visibleRect = m_oTable.VisibleRect ();

			// With no cell, the strip sits at the right edge of the visible area at Y = visible
			// height minus 1.
			if (pCellview == null) {
				return m_oTable.ConvertRectToView (new CGRect (visibleRect.Right - width, visibleRect.Height - height, width, height), AApplicationMac.Core.MainViewController.Window.ContentView);
			}

			// A strip just outside the cell (y = -1 in cell coordinates) is used as-is if both of
			// its bottom corners lie inside the visible area. Otherwise it keeps its Y but is
			// shifted so its right edge lines up with the visible right edge.
			CGRect cellRect = pCellview.ConvertRectToView( new CGRect (0, -height, width, height), m_oTable);
			if (visibleRect.Contains (new CGPoint (cellRect.Left, cellRect.Bottom)) &&
				visibleRect.Contains (new CGPoint (cellRect.Right, cellRect.Bottom))) {
				return m_oTable.ConvertRectToView( cellRect, AApplicationMac.Core.MainViewController.Window.ContentView);
			}
			return m_oTable.ConvertRectToView (new CGRect (visibleRect.Right - cellRect.Width, cellRect.Y, cellRect.Width, cellRect.Height), AApplicationMac.Core.MainViewController.Window.ContentView);

		}

		/// <summary>
		/// Called from the popover's WillClose, so every close writes the text view's contents
		/// back. The edit fields are not cleared here.
		/// </summary>
		public void EndCommentEditing(NSTextView pTextView)
		{
			m_oEditColumn.EditColumnValue (m_oEditAnnotation, pTextView.Value);
		}

		/// <summary>
		/// The text field takes the cell's bounds, is prefilled with the current value and is given
		/// focus. Return, focus loss and Escape all end in EndEditTextBox.
		/// </summary>
		public void EditTextBox(AMarkupColumn pColumn, IAnnotationNode pAnnotation, NSView pCellview)
		{
			if (pColumn.CanEditColumn (pAnnotation)) {
				var editTextbox = new MarkupListTextField (pCellview.Bounds, this);
				editTextbox.StringValue = pColumn.GetStringValue(pAnnotation);
				pCellview.AddSubview (editTextbox);
				AApplicationMac.Core.MainViewController.Window.MakeFirstResponder (editTextbox);
				m_oEditColumn = pColumn;
				m_oEditAnnotation = pAnnotation;
			}
		}

		/// <summary>
		/// The value is written before the field is removed, and the edit state is cleared last.
		/// </summary>
		public void EndEditTextBox(NSTextField pTextField)
		{
			m_oEditColumn.EditColumnValue (m_oEditAnnotation, pTextField.StringValue);
			pTextField.RemoveFromSuperview ();
			m_oEditColumn = null;
			m_oEditAnnotation = null;
		}

		/// <summary>
		/// Opens the annotation in a viewer on the active document canvas.
		/// </summary>
		public void EditCapture(AMarkupColumn pColumn, IAnnotationNode pAnnotation, NSView pCellView)
		{
			if (pColumn.CanEditColumn (pAnnotation)) {
				(Redline.Factory as IPlatformCommonFactory).PresentViewer (AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas, pAnnotation.Annotation);
			}
		}

		private void RefreshButtons(IDocumentContext pDocumentContext)
		{
			// The update runs on the main thread because it changes control state.
			MainThreadInvoker.ExecuteOnMainThread (() => {
				if (pDocumentContext == null) {
					DisableAllButtons ();
				} else {
					var canEdit = true;
					// Documents with a DMSDocument are editable only when CanEdit(false) allows
					// it. All other documents count as editable.
					if (pDocumentContext.Document.DMSDocument != null) {
						canEdit = pDocumentContext.Document.DMSDocument.CanEdit(false);
					}
					var filterInfo = m_oTable.MarkupList.GetMarkupFilterInfo (pDocumentContext);
					m_oExpandButton.Enabled = true;
					m_oCollapseButton.Enabled = true;
					m_oFilterButton.Enabled = true;
					// Toggle states mirror the stored filter info rather than local clicks. Clear
					// Filter is enabled only while filtering is on.
					m_oFilterButton.Toggled = filterInfo.FilteringEnabled;
					m_oHideButton.Enabled = true;
					m_oHideButton.Toggled = filterInfo.FilterAll;
					m_oSearchField.Enabled = true;
					m_oColumnButton.Enabled = true;
					m_oCheckmarkButton.Enabled = canEdit;
					m_oUpButton.Enabled = true;
					m_oDownButton.Enabled = true;
					m_oClearFilterButton.Enabled = filterInfo.FilteringEnabled;
					m_oManageColumnsButton.Enabled = pDocumentContext.Document.DocSecurityFlags.CanComment;
					m_oSummaryButton.Enabled = canEdit;
					// Buttons that act on a selection need both a selected row and an editable
					// document.
					if (m_oTable.SelectedRow > -1 && canEdit) {
						EnableSelectedButtons (true);
					} else {
						EnableSelectedButtons (false);
					}
				}

				// The parameterless RefreshButtons overload runs after both the disabled and
				// enabled branches.
				RefreshButtons ();
			}, false);
		}

		/// <summary>
		/// Delete, Reply and Status are the buttons that act on a selected row.
		/// </summary>
		private void EnableSelectedButtons(bool pEnable)
		{
			m_oDeleteButton.Enabled = pEnable;
			m_oReplyButton.Enabled = pEnable;
			m_oStatusButton.Enabled = pEnable;
		}
	}
}
