/*
 * Shows a strip of three buttons for home, session and project views that both drive and mirror a
 * StudioViewModel. Clicks run the view model's matching show-view commands. Changes to
 * CurrentViewModel move the single toggled highlight, and CanExecuteChanged events turn the
 * Session and Project buttons on or off. The constructor subscribes to these events and Dispose
 * removes the subscriptions.
 */
using System;
using System.ComponentModel;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.MacCommon.Properties;
using Mirilix.Types.Core.Constraints;
using CoreGraphics;
using Foundation;
using MacUIControls;
using Mac.Common.ToolStrip;

namespace Mac.Common
{
	public class HomeSessionProjectTabs : ToolStripView
	{
		public HomeSessionProjectTabs(StudioViewModel pViewModel) : base (32)
		{
			this.BackgroundColor = Constants.DARK_GREY;

			this.HomeButton = new ToolStripButton (ResourcesMac.StudioHome, Resources.StrHome, HomeButtonClick, null, Resources.StrHome);
			this.Add (this.HomeButton);

			this.SessionButton = new ToolStripButton(ResourcesMac.SessionsIcon, Resources.StrSession, SessionButtonClick, null, Resources.StrSession);
			this.Add (this.SessionButton);

			this.ProjectButton = new ToolStripButton (ResourcesMac.ProjectsIcon, Resources.StrProject, ProjectButtonClick, null, Resources.StrProject);
			this.Add (this.ProjectButton);

			this.ViewModel = pViewModel;
			// ViewModel must be assigned before subscribing, because every handler reads it.
			this.ViewModel.PropertyChanged += HandlePropertyChanged;
			// Enabled state is only re-read when one of these events fires, by calling CanExecute
			// with a null parameter.
			this.ViewModel.ShowSessionViewCommand.CanExecuteChanged += HandleShowSessionCanExecuteChanged;
			this.ViewModel.ShowProjectViewCommand.CanExecuteChanged += HandleShowProjectCanExecuteChanged;
		}
			
		#region Properties
		public StudioViewModel ViewModel { get; private set; }

		public ToolStripButton HomeButton { get; private set;}
		public ToolStripButton SessionButton { get; private set;}
		public ToolStripButton ProjectButton { get; private set;}
		#endregion

		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
			// Only CurrentViewModel changes restyle the buttons; every other property name is
			// ignored.
			case "CurrentViewModel":
				this.UpdateToggledState ();
				break;
			}
		}

		private void HandleShowSessionCanExecuteChanged(object sender, EventArgs e)
		{
			this.SessionButton.Enabled = this.ViewModel.ShowSessionViewCommand.CanExecute (null);
		}

		private void HandleShowProjectCanExecuteChanged(object sender, EventArgs e)
		{
			this.ProjectButton.Enabled = this.ViewModel.ShowProjectViewCommand.CanExecute (null);
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			// Unsubscribing stops the view model from calling handlers on this disposed view and
			// from keeping it alive.
			this.ViewModel.PropertyChanged -= HandlePropertyChanged;
			this.ViewModel.ShowSessionViewCommand.CanExecuteChanged -= HandleShowSessionCanExecuteChanged;
			this.ViewModel.ShowProjectViewCommand.CanExecuteChanged -= HandleShowProjectCanExecuteChanged;
		}

		/// <summary>
		/// Clears all three buttons, then toggles at most one. For example, a
		/// StudioSessionViewModel toggles only Session, while null or any other type leaves none
		/// toggled.
		/// </summary>
		private void UpdateToggledState()
		{
			this.HomeButton.SetToggled (false);
			this.SessionButton.SetToggled (false);
			this.ProjectButton.SetToggled (false);

			var currentVM = this.ViewModel.CurrentViewModel;

			if (currentVM is StudioRecentsViewModel)
				this.HomeButton.SetToggled (true);
			else if (currentVM is StudioSessionViewModel)
				this.SessionButton.SetToggled (true);
			else if (currentVM is StudioProjectViewModel)
				this.ProjectButton.SetToggled (true);
		}

		/// <summary>
		/// Home has no CanExecute subscription, so this class never disables the Home button.
		/// </summary>
		private async void HomeButtonClick (object sender, EventArgs e)
		{
			await this.ViewModel.ShowHomeViewCommand.ExecuteAsync (null);
		}

		private async void SessionButtonClick (object sender, EventArgs e)
		{
			await this.ViewModel.ShowSessionViewCommand.ExecuteAsync (null);
		}

		private async void ProjectButtonClick (object sender, EventArgs e)
		{
			await this.ViewModel.ShowProjectViewCommand.ExecuteAsync (null);
		}
	}
}
