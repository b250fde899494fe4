/*
 * A table view styled by a field style, with alternating row colors, no grid lines, styled header
 * cells and a reload on theme changes. Init and AddColumn replace each column's header cell with a
 * BBStyledTableHeaderCell, so SetState can give the current UIState to every header. Changes to
 * Enabled are pushed into the controls inside the row views that are currently loaded.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
    [Register("BBStyledTableView")]
    public class BBStyledTableView : NSTableView, IStyledView
    {
        public BBStyledTableView()
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }

        public BBStyledTableView(IntPtr pIntPtr) : base(pIntPtr)
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }

        public BBStyledTableView(IFieldStyle pFieldStyle)
        {
            Init(pFieldStyle);
        }

        void Init(IFieldStyle pFieldStyle)
        {
            DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
            TranslatesAutoresizingMaskIntoConstraints = false;

			UsesAlternatingRowBackgroundColors = true;
            GridStyleMask = NSTableViewGridStyle.None;

			LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.OnSetNeedsDisplay;

			Style = pFieldStyle;

        	// The header cells are replaced before the first ApplyState, so SetState finds a
        	// styled header cell on each existing column.
        	BuildTableHeaderCells();
        	Style.ApplyState(UIStateEnum.Normal, this);
        }

        void BuildTableHeaderCells()
        {
			foreach (var column in TableColumns())
			{
				SetStyledTableHeaderCell(column);
			}
        }

        void SetStyledTableHeaderCell(NSTableColumn pTableColumn)
        {
			pTableColumn.HeaderCell = new BBStyledTableHeaderCell();
        }

        protected override void Dispose(bool disposing) 
        {
            DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
            base.Dispose(disposing);
        }

		IStyle _style;
		public IStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}

		public NSView View
		{
			get { return this; }
		}

		public override bool Enabled
		{
			get { return base.Enabled; }
			set 
			{ 
				// The row walk runs only on a real change, so setting the same value again does
				// nothing.
				if (base.Enabled != value)
				{
					base.Enabled = value;
					ToggleRowsEnabled();
				}
			}
		}

		void ToggleRowsEnabled()
		{
			// Only row views that exist right now are visited; rows created later are not touched
			// here.
			EnumerateAvailableRowViews((rowView, row) =>
			                           {
					                           for (var i = 0; i < ColumnCount; ++i)
			                           			{
					                           		var view = rowView.ViewAtColumn(i);
													var control = view as NSControl;
					                           
					                           		if (control != null)
					                           		{
						                           		control.Enabled = Enabled;
					                           		}
			                           			}
			                           });
		}

        void HandleColorChanged(object sender, EventArgs e)
        {
            Style.ApplyState(UIStateEnum.Normal, this);
        	// Reloads the data so the rows are rebuilt after the theme change.
        	ReloadData();
        }

        public void SetState(UIState pState)
        {
            Font = pState.Font();
            GridColor = pState.ForegroundColor();

			foreach (var column in TableColumns())
			{
				((column.HeaderCell as BBStyledTableHeaderCell)).UIState = pState;
			}
        }

		public override void AddColumn(NSTableColumn tableColumn)
		{
			base.AddColumn(tableColumn);
			SetStyledTableHeaderCell(tableColumn);
			// Style is still null for columns added before Init assigns it; in that case only the
			// header cell is replaced.
			if (Style != null)
			{
				Style.ApplyState(UIStateEnum.Normal, this);
			}
		}
    }
}
