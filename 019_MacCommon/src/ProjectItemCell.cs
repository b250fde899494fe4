/*
 * Shows one project as a row holding an icon, a name and an ID, and keeps that row in step with
 * its view model. The constructor subscribes to the model's PropertyChanged and then builds the
 * views. A change to HasOpenedTabs makes both text labels bold or unbold. A change to IsInProgress
 * swaps the icon for a spinning indicator and back again. Dispose removes the subscription.
 */
using Mirilix.Core.Utilities.Eventing.Weak;
using ElriLio.UIControls;
using ElriLio.UIControls.Decorators;
using ValviDor.ViewModel.Core.Studio;
using PlatformCommon;
using System.ComponentModel;
using AppKit;

namespace Mac.Common
{
	public class ProjectItemCell : MultiViewRow
	{
		/// <summary>
		/// Kept so the icon can be put back after the progress spinner has replaced it.
		/// </summary>
		private NSImageView _iconView;

		public ProjectItemCell(DockTabStudioItemProjectViewModel pSessionItem)
		{
			ViewModel = pSessionItem;
			ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
			_iconView = GetCellImageView(new VectorThemedIcon(ViewModel.Icon), true);

			// Index 0 is the icon, 1 the name and 2 the ID; the handlers below rely on these
			// positions.
			Views = new NSView[]
			{
				_iconView,
				GetCellTextView(pSessionItem?.Name ?? "", true),
				GetCellTextView(pSessionItem?.Id ?? "", true)
			};

			if (Views[2] is BBStyledTextLabel)
			{
				((BBStyledTextLabel)Views[2]).Cell.Alignment = NSTextAlignment.Right;
			}

			// There is one width for each view, and Paddings has one entry more than Views.
			Widths = new[]
			{
				"(==20)",
				"(>=50)",
				"(<=100)"
			};
			Paddings = new[]
			{
				"-2-",
				"",
				"-8-",
				"-4-"
			};
			Heights = new[]
			{
				20f
			};

			UpdateViews();
		}

		public DockTabStudioItemProjectViewModel ViewModel { get; }

		private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			string propName = args.PropertyName;

			switch (propName)
			{
				case nameof(DockTabStudioItemProjectViewModel.HasOpenedTabs):
					OnHasOpenedTabsChanged();
					break;
				case nameof(DockTabStudioItemProjectViewModel.IsInProgress):
					OnInProgressChanged();
					break;
			}
		}

		private void OnHasOpenedTabsChanged()
		{
			if (Views[1] is BBStyledTextLabel tb && Views[2] is BBStyledTextLabel tbi)
			{
				var mask = ViewModel.HasOpenedTabs ? NSFontTraitMask.Bold : NSFontTraitMask.Unbold;
				// Wraps the label's current style with the new weight, then applies it in the
				// normal state.
				tb.Style = new FontStyleDecorator(tb.Style, mask);
				tb.Style.ApplyState(UIStateEnum.Normal, tb);
				tbi.Style = new FontStyleDecorator(tbi.Style, mask);
				tbi.Style.ApplyState(UIStateEnum.Normal, tbi);
			}
		}

		private void OnInProgressChanged()
		{
			if (ViewModel.IsInProgress)
			{
				var progress = new NSProgressIndicator
				{
					Style = NSProgressIndicatorStyle.Spinning,
					TranslatesAutoresizingMaskIntoConstraints = false
				};
				// A new spinner is created each time progress starts; the stored icon returns when
				// it ends.
				progress.StartAnimation(this);
				UpdateView(0, progress);
			}
			else
			{
				UpdateView(0, _iconView);
			}
		}

		protected override void Dispose(bool pDisposing)
		{
			ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
			base.Dispose(pDisposing);
		}
	}
}
