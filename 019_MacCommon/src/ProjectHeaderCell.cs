/*
 * The projects header in the studio recents list. Each sort menu item runs the view model's
 * project sort command with its sort type. When the view model reports a ProjectSortType change,
 * the inherited UpdateSortButton redraws the button from GetSortType.
 */
using System;
using System.ComponentModel;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;

namespace Mac.Common
{
	public class ProjectHeaderCell : StudioHeaderCell
	{
		public ProjectHeaderCell(StudioRecentsViewModel pViewModel) : base(pViewModel, " " + Resources.StrProjects)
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

		/// <summary>
		/// Declared async void to fit the menu handler signature, so there is no task for a caller
		/// to await or observe.
		/// </summary>
		public override async void AlphabeticSort(object sender, EventArgs e)
		{
			await ViewModel.SetProjectSortTypeCommand.ExecuteAsync(StudioSortType.Alphabetical);
		}

		public override async void DateSort(object sender, EventArgs e)
		{
			await ViewModel.SetProjectSortTypeCommand.ExecuteAsync(StudioSortType.Date);
		}

		public override async void HistorySort(object sender, EventArgs e)
		{
			await ViewModel.SetProjectSortTypeCommand.ExecuteAsync(StudioSortType.History);
		}

		void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ViewModel.ProjectSortType):
					UpdateSortButton();
					break;
			}
		}

		protected override StudioSortType GetSortType()
		{
			return ViewModel.ProjectSortType;
		}
	}
}
