/*
 * Header row of the project tree: a ProjectFileCell that shows the project icon and the project's
 * name. It listens to the view model rather than to a node, and it rewrites the label when Project
 * or ProjectTitle changes while a project is loaded. The subscription lasts until UnhookEvents,
 * which Dispose calls.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using Mirilix.Framework.Util;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application.ViewModels.Studio;

namespace Mac.Common
{
	public class ProjectFilesHeaderCell : ProjectFileCell
	{
		/// <summary>
		/// Passing an empty name leaves the label blank until the view model reports a project.
		/// </summary>
		public ProjectFilesHeaderCell(StudioProjectViewModel pViewModel, string pName, ProjectFileTreeViewItem pItemNode) :
		    base(pViewModel, string.Empty, pItemNode)
		{
			SecondImageView.Image = ImageUtilities.GetImage(Mirilix.MacCommon.Properties.ResourcesMac.ProjectsIcon);
			HookupEvents();
		}

		/// <summary>
		/// Shrinks the status icon column to a single point.
		/// </summary>
		protected override int SmallImageWidth
		{
			get
			{
				return 1;
			}
		}
        
        void HandlePropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			MainThreadInvoker.ExecuteOnMainThread(delegate{
				switch (e.PropertyName) 
				{
				case "ProjectTitle":
				case "Project":
					if (ViewModel.Project != null)
					{
					    LabelView.StringValue = ViewModel.Project.Info.Name;
						NeedsDisplay = true;
					}
					break;
				}
			}, false);
        }

		public void HookupEvents()
		{
		    ViewModel.PropertyChanged += HandlePropertyChanged;
		}
		
		public void UnhookEvents()
		{
		    ViewModel.PropertyChanged -= HandlePropertyChanged;
		}
		
		protected override void Dispose(bool disposing)
		{
		    base.Dispose(disposing);

			UnhookEvents();
		}
	}
}
