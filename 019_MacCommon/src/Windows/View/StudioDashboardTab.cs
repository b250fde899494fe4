/*
 * Document-area tab that stands for a studio project dashboard rather than a PDF. It subscribes to
 * document context switches in its constructor and redraws on each one. Cleanup unsubscribes and
 * decrements the project's tab count, so ViewModel must be set before Cleanup runs. Title is empty
 * until a view model is assigned. The icon is loaded once and then reused.
 */
using AppKit;
using Mirilix;
using Mirilix.Core.Application;
using Mirilix.PDF;
using EventsCore = Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Framework.DocumentView;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using ValviDor.ViewModel.Core.Studio;
using CoreGraphics;
using Mirilix.Core.Utilities;

namespace Mac.Common.Windows.View
{
	public class StudioDashboardTab : ADocumentTab, IProjectDashboardContext, IPresentationContextModel
	{
		private ProjectDashboardViewModel _viewModel;
		private NSImage _icon;

		public StudioDashboardTab()
		{
			EventsCore.Dispatcher.OnDocumentContextSwitch += DocumentContextSwitch;
		    // Assigned once at construction, and ContextId is read-only afterwards.
		    ContextId = UniqueID.Get();
        }

		private void DocumentContextSwitch(IDocumentContextCore pDocumentContext)
		{
			NeedsDisplay = true;
		}

		protected override string Title
		{
			get
			{
				if (_viewModel == null)
				{
					return string.Empty;
				}
				return _viewModel.Name;
			}
		}

		protected override bool HasIcon
		{
			get
			{
				return true;
			}
		}

		protected override NSImage Icon
		{
			get
			{
				// Built on first access and cached in the field, so the SVG is loaded only once
				// per tab.
				return _icon ?? (_icon = new VectorThemedIcon("Resources/Studio/studio_project<theme>.svg").GetImage());
			}
		}

		public ProjectDashboardViewModel ViewModel
		{
			get { return _viewModel; }
			set { _viewModel = value; }
		}

		public override void MouseUp(NSEvent theEvent)
		{
			// A click on the tab makes it its window's active tab, as a document's tab does.
			Mac.Common.Application.AApplicationMac.Core.DocumentViewManager.DoActivate(ViewManager);
			// Activation comes before the base handling, and post-processing runs last with this
			// tab as the source.
			base.MouseUp(theEvent);
			Mac.Common.Application.AApplicationMac.Core.ActiveViewManager.PostProcessMouseDown(this);
		}

		public override void Cleanup()
		{
			base.Cleanup();
			// Dereferences the view model, so it has to be assigned by this point.
			_viewModel.ProjectViewModel.DecrementTabCount();
			EventsCore.Dispatcher.OnDocumentContextSwitch -= DocumentContextSwitch;
		}

	    public int ContextId { get; }
    }
}
