/*
 * Preferences window with a list of preference categories on the left and the selected category's
 * settings panel on the right. Setup builds the table and an empty container view, sizes the table
 * to its widest name, and selects the first row. The nested table source reads entities from the
 * view model and, on each selection change, calls LoadPanel, which clears the container and fills
 * it with a panel that PanelBuilder generates from the entity's model. No OK, Cancel or Defaults
 * buttons are shown.
 */
using System;
using AppKit;
using Foundation;
using SelleTro;
using SelleTro.Framework;
using Mirilix.Apple.Resources;
using Mirilix.PDF.User.Preferences;
using Mac.Common.Dock.Properties;
using static Mac.Common.Dock.Properties.PanelBuilder;
using MacUIControls;
using Mirilix.Tabs.Properties;

namespace Mac.Common
{
	public class PreferencesDialog : BBPanel
	{
		private NSView m_oPanel;

		public PreferencesDialog (IPreferencesViewModel pViewModel) : base (Resources.StrFeatureEditPreferences)
		{
			// ViewModel must be set before Setup runs, because the table source reads it while
			// sizing and filling the table.
			ViewModel = pViewModel;
			Setup ();
		}

		public IPreferencesViewModel ViewModel { get; private set; }

		protected override int Width {
			get { return 700; }
		}

		protected override int Height {
			get { return 500; }
		}

		public TableControl PreferenceTable { get; private set; }

		/// <summary>
		/// Works depth first, so each child's own subviews and constraints are removed before the
		/// child leaves its parent.
		/// </summary>
		private void RemoveSubviewsRecursive (NSView pView)
		{
			foreach (NSView view in pView.Subviews) {
				RemoveSubviewsRecursive (view);
				view.RemoveConstraints (view.Constraints);
				view.RemoveFromSuperview ();
			}
		}

		public void LoadPanel (IPreferenceEntity pEntity)
		{
			// Entities whose model is not an IPreferenceModel leave the current panel in place.
			if (pEntity.ViewModel.Model is IPreferenceModel) {
				if (m_oPanel != null) {
					// The container itself stays; only its contents are cleared, so the
					// constraints Setup placed on it remain.
					RemoveSubviewsRecursive (m_oPanel);
				}
					
				IPanelBuilderSettings builderSettings = new PanelBuilderSettings () {
					Model = pEntity.ViewModel.Model,
					ViewModel = pEntity.ViewModel,
					TextColor = NSColor.Black,
					ControlFactory = new NativeControlFactory(),
				};

				PanelBuilder panelBuilder = new PanelBuilder (builderSettings);
				NSView panel = panelBuilder.GetPanel ();

				panel.TranslatesAutoresizingMaskIntoConstraints = false;
				m_oPanel.AddSubview (panel);

				ConstraintUtilities.ApplyFillConstraint (m_oPanel, panel, m_oPanel);
			}
		}

		private void Setup ()
		{
			//Table
			PreferenceTable = new TableControl () {
				TranslatesAutoresizingMaskIntoConstraints = false,
			};

			var source = new PreferenceTableSource (this);
			PreferenceTable.TableView.Source = source;
			PreferenceTable.TableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

			ContentView.AddSubview (PreferenceTable);

			NSTableColumn tableColumn = new NSTableColumn ("Preferences");
			PreferenceTable.TableView.HeaderView = null;
			PreferenceTable.TableView.AddColumn (tableColumn);

			//Panel  
			m_oPanel = new NSView () {
				WantsLayer = true,
				TranslatesAutoresizingMaskIntoConstraints = false,
			};

			ContentView.AddSubview (m_oPanel);

			var viewsDict = NSDictionary.FromObjectsAndKeys (new NSObject[] { PreferenceTable, m_oPanel }, 
				new NSString[] {new NSString ("PrefTable"), new NSString ("Box")});
				
			// Width is the widest entity name plus 50 points, or 200 when there is no view model;
			// it fixes the table column's width in the layout below.
			var fontWith = (int)source.GetSizeToFitColumnWidth (PreferenceTable.TableView, 0);
			// Table and container sit side by side with standard spacing at both edges; the
			// container takes whatever width the fixed-width table leaves.
			var constraints = NSLayoutConstraint.FromVisualFormat (
				string.Format ("|-[PrefTable(=={0})]-[Box]-|", fontWith), 
				0, new NSDictionary (), viewsDict);

			// Both views run from the standard top margin down to 20 points above the bottom.
			var constraints1 = NSLayoutConstraint.FromVisualFormat (
				"V:|-[PrefTable]-20-|",				
				0, null, viewsDict);

			var constraints2 = NSLayoutConstraint.FromVisualFormat (
				"V:|-[Box]-20-|",				
				0, null, viewsDict);

			ContentView.AddConstraints (constraints);
			ContentView.AddConstraints (constraints1);
			ContentView.AddConstraints (constraints2);

			PreferenceTable.TableView.ReloadData ();
			// Must follow the container's creation: selecting row 0 triggers SelectionDidChange,
			// which loads the first entity's panel into m_oPanel.
			PreferenceTable.TableView.SelectRow (0, true);
		}

		//You cannot cancel, so force people to use the red dot
		protected override bool HasOkButton { get { return false; } }

		protected override bool HasCancelButton { get { return false; } }

		protected override bool HasDefaultsButton { get { return false; } }

		private class PreferenceTableSource : NSTableViewSource
		{
			/// <summary>
			/// Held weakly so the table source does not keep the dialog alive.
			/// </summary>
			private WeakReference<PreferencesDialog> m_oPreferenceDialog;

			public PreferenceTableSource (PreferencesDialog pDialog)
			{
				m_oPreferenceDialog = new WeakReference<PreferencesDialog> (pDialog);
			}

			internal IPreferencesViewModel PreferencesViewModel {
				get { return m_oPreferenceDialog.GetTarget ().ViewModel; }
			}

			bool BoundCheck (System.Collections.Generic.List<IPreferenceEntity> pEntities, nint pIndex)
			{
				// SelectedRow is -1 when nothing is selected, which this rejects.
				return pIndex >= 0 && pIndex < pEntities.Count;
			}

			public override void SelectionDidChange (NSNotification notification)
			{
				NSTableView table = notification.Object as NSTableView;
				var entities = PreferencesViewModel.GetPreferenceEntities ();
				if (BoundCheck (entities, table.SelectedRow)) {
					IPreferenceEntity entity = entities [(int)table.SelectedRow];
					if (entity != null) {
						m_oPreferenceDialog.GetTarget ().LoadPanel (entity);
					}
				}
			}

			public override nint GetRowCount (NSTableView tableView)
			{
				var preferencesViewModel = PreferencesViewModel;

				if (preferencesViewModel != null) {
					var entities = preferencesViewModel.GetPreferenceEntities ();
					return entities.Count;
				}

				return 0;
			}

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var preferencesViewModel = PreferencesViewModel;

				if (preferencesViewModel != null) {
					var entities = preferencesViewModel.GetPreferenceEntities ();

					if (row >= 0 && row < entities.Count) {
						IPreferenceEntity entity = entities [(int)row];

						// Reuses a view registered under the column identifier when the table has
						// one; otherwise a new borderless, read-only text field is made.
						var cell = tableView.MakeView (tableColumn.Identifier.ToString (), this) as NSTextField;

						if (cell == null) {
							cell = new NSTextField (CoreGraphics.CGRect.Empty);
							cell.Alignment = NSTextAlignment.Justified;
							cell.Bordered = false;
							cell.BackgroundColor = NSColor.Clear;
							cell.DrawsBackground = true;
							cell.Editable = false;
						}

						cell.StringValue = entity.Name;
						return cell;
					}
				}

				// Rows outside the entity list, or a missing view model, yield no view.
				return null;
			}

			public override nfloat GetSizeToFitColumnWidth (NSTableView tableView, nint column)
			{
				var preferencesViewModel = PreferencesViewModel;

				if (preferencesViewModel != null) {
					var entities = preferencesViewModel.GetPreferenceEntities ();

					var names = new System.Collections.Generic.List<string> ();

					foreach (IPreferenceEntity entity in entities) {
						names.Add (entity.Name);
					}

					return TextRenderingUtilities.MeasureMaximumTextWidth (names, false) + 50;					
				}

				return 200;
			}
		}
	}
}
