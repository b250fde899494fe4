/*
 * A base header cell for studio recents lists, with one drop-down sort button offering date, name
 * and ID sorting. Subclasses supply the sort handlers, the current sort type and the
 * property-change subscription. The constructor subscribes, and UpdateSortButton matches the
 * button's icon and tooltip to the current sort type on the main thread. Dispose removes the
 * subscription.
 */
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using CoreGraphics;
using Mac.Common;
using Mac.Common.ToolStrip;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.PDF;
using Mirilix.Core.PDF;
using Mirilix.MacCommon.Properties;
using System;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	public abstract class StudioHeaderCell : AHeaderCellWithButtons
	{
		public StudioHeaderCell(StudioRecentsViewModel pViewModel, string pTitle) : base(pTitle)
		{
			ViewModel = pViewModel;
			// This calls into the subclass before the subclass's constructor body runs, so
			// overrides may rely only on ViewModel, which is already set.
			AddPropertyChangedHandler();
			UpdateSortButton();
		}

		public StudioRecentsViewModel ViewModel { get; private set; }

		public ToolStripButtonDropDown SortButton { get; private set; }
		protected abstract void AddPropertyChangedHandler();
		protected abstract void RemovePropertyChangedHandler();
		protected abstract StudioSortType GetSortType();
		public abstract void AlphabeticSort(object sender, EventArgs e);
		public abstract void DateSort(object sender, EventArgs e);
		public abstract void HistorySort(object sender, EventArgs e);

		#region Buttons

		protected override List<NSView> GetButtons()
		{
			var buttons = new List<NSView>();
			buttons.Add(CreateSortButton());
			return buttons;
		}

		NSView CreateSortButton()
		{
			//pop up that you can choose to sort online documents by name, history, date.
			if (SortButton == null)
			{
				SortButton = new ToolStripButtonDropDown(ResourcesMac.DateSortIcon, Resources.StrByDate, null);
				SortButton.ImageFrame = new CGRect(0f, 0f, 20f, 20f);
				SortButton.AddMenuItem(Redline.Factory.GetMenuItem(Resources.StrByDate, ResourcesMac.DateSortIcon, null, DateSort));
				SortButton.AddMenuItem(Redline.Factory.GetMenuItem(Resources.StrByName, ResourcesMac.AlphabeticSortIcon, null, AlphabeticSort));
				// The history handler sits under the by-ID label and icon, the same pairing as
				// UpdateSortButton's History case.
				SortButton.AddMenuItem(Redline.Factory.GetMenuItem(Resources.StrByID, ResourcesMac.HistorySortIcon, null, HistorySort));
				SortButton.TranslatesAutoresizingMaskIntoConstraints = false;
				SortButton.DrawArrow = false;
			}
			return SortButton;
		}

		protected void UpdateSortButton()
		{
			// The update is queued on the main thread. A sort type that matches no case leaves the
			// icon and tooltip unchanged but still redraws.
			BeginInvokeOnMainThread(() =>
			{
				switch (GetSortType())
				{
					case StudioSortType.Date:
						SortButton.ImagePath = ResourcesMac.DateSortIcon;
						SortButton.ToolTip = Resources.StrByDate;
						break;
					case StudioSortType.Alphabetical:
						SortButton.ImagePath = ResourcesMac.AlphabeticSortIcon;
						SortButton.ToolTip = Resources.StrByName;
						break;
					case StudioSortType.History:
						SortButton.ImagePath = ResourcesMac.HistorySortIcon;
						SortButton.ToolTip = Resources.StrByID;
						break;
				}
				SortButton.NeedsDisplay = true;
			});
		}

		#endregion Buttons

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Unsubscribes on every Dispose call, whatever the value of disposing, so the view
			// model no longer holds this cell.
			RemovePropertyChangedHandler();
		}
	}
}
