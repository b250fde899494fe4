/*
 * The sessions header on top of StudioHeaderCell. Its sort actions set the session sort type
 * through a StudioRecentsViewModel command, and the sort button is refreshed whenever
 * SessionSortType changes.
 */
using System;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Apple.Resources;
using System.ComponentModel;
using Mac.Common.ToolStrip;
namespace Mac.Common
{
	public class SessionHeaderCell : StudioHeaderCell
	{

		public SessionHeaderCell(StudioRecentsViewModel pViewModel) : base(pViewModel, " " + Resources.StrSessions)
		{

		}

		protected override void AddPropertyChangedHandler()
		{
			ViewModel.PropertyChanged += HandlePropertyChanged;
		}

		protected override void RemovePropertyChangedHandler()
		{
			ViewModel.PropertyChanged -= HandlePropertyChanged;
		}

		public override async void AlphabeticSort(object sender, EventArgs e)
		{
			// The alphabetic action always asks for descending order.
			await ViewModel.SetSessionSortTypeCommand.ExecuteAsync (StudioSortType.AlphabeticDescending);
		}

		public override async void DateSort(object sender, EventArgs e)
		{
			await ViewModel.SetSessionSortTypeCommand.ExecuteAsync (StudioSortType.Date);
		}

		public override async void HistorySort(object sender, EventArgs e)
		{
			await ViewModel.SetSessionSortTypeCommand.ExecuteAsync (StudioSortType.History);
		}

		void HandlePropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			// Only a SessionSortType change refreshes the sort button; other property names fall
			// through the switch and are ignored.
			switch (e.PropertyName)
			{
				case nameof (StudioRecentsViewModel.SessionSortType):
					UpdateSortButton ();
					break;
			}
		}


		protected override StudioSortType GetSortType()
		{
			return ViewModel.SessionSortType;
		}
	}
}
