/*
 * Hosts a document's info panel together with share-link and version-history buttons that run two
 * features looked up from the feature manager. The constructor loads the nib, then sets up a
 * content view whose mapper turns the component into a child
 * LocalOrNetworkDocumentInfoViewController. While the view is shown, button presses run the
 * features, and each command's CanExecuteChanged refreshes its button's enabled state. These
 * handlers are attached on appearance and detached on disappearance and disposal.
 */
#region using...
using System;
using System.Diagnostics;
using System.Windows.Input;
using AppKit;
using Mirilix.Core.Localization;
using Mirilix.Foundation.Core.Features;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Foundation;
using Mac.Common.User;
#endregion

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.ProjectInfo
{
	[Register("StudioProjectDocumentInfoViewController")]
	public class StudioProjectDocumentInfoViewController : NSViewController
	{
		public StudioProjectDocumentInfoViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public StudioProjectDocumentInfoViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		protected override void Dispose(bool disposing)
		{
			UnbindFromComponent();
			base.Dispose(disposing);
		}

		public StudioProjectDocumentInfoViewController(StudioProjectDocumentInfoDynamicPropertiesToolbarComponent pStudioDocComponent, IFeatureManager pFeatureManager) :
			base("StudioProjectDocumentInfoView", NSBundle.MainBundle)
		{
			Debug.Assert(pStudioDocComponent != null);
			Debug.Assert(pFeatureManager != null);

			_featureManager = pFeatureManager;
			// Features are looked up by key; the as cast gives null when the registered feature is
			// of another type.
			_shareLinkFeature = _featureManager["Document.DMSShareLink"] as ProjectFileShareLinkFeature;
			_revisionHistoryFeature = _featureManager["Document.DMSRevisionHistory"] as ProjectFileRevisionHistory;
			_studioDocComponent = pStudioDocComponent;

			// Initialize must come first because it loads the nib that connects
			// _docInfoContentView, which CreateDocumentInfoView uses.
			Initialize();
			CreateDocumentInfoView(pStudioDocComponent);
		}

		private void CreateDocumentInfoView(StudioProjectDocumentInfoDynamicPropertiesToolbarComponent pStudioDocComponent)
		{
			var mapper = new ViewControllerMapper();
			// The factory wraps the component, cast to the PDF info component type, in its own
			// controller and adds that controller as a child of this one.
			mapper.Add(typeof(StudioProjectDocumentInfoDynamicPropertiesToolbarComponent), (component) =>
			{
				var controller = new LocalOrNetworkDocumentInfoViewController(component as LocalOrNetworkPDFDocumentInfoComponent);
				AddChildViewController(controller);
				return controller;
			});
			_docInfoContentView.Mapper = mapper;
			_docInfoContentView.Content = pStudioDocComponent;
		}

		private void Initialize()
		{
			NSArray topLevelObjects = new NSArray();
			// Loading the nib connects the button outlets, so the titles can be set right after.
			NSBundle.MainBundle.LoadNibNamed("StudioProjectDocumentInfoView", this, out topLevelObjects);

			_shareLinkButton.Title = CoreLocBind.Strings.StrShareLink;
			_versionHistoryButton.Title = CoreLocBind.Strings.StrVersionHistory;
		}

		public new StudioProjectDocumentInfoView View => (StudioProjectDocumentInfoView)base.View;

		public override void ViewWillAppear()
		{
			BindToComponent();
			base.ViewWillAppear();
		}

		public override void ViewDidDisappear()
		{
			UnbindFromComponent();
			base.ViewDidDisappear();
		}

		private void BindToComponent()
		{
			_shareLinkButton.Activated += HandleShareLinkButtonPressed;
			_shareLinkFeature.ShareLinkCommand.CanExecuteChanged += HandleShareLinkCanExecuteChanged;
			// The command instance is stored so that unbinding removes the handler from that same
			// instance.
			_shareLinkCommand = _shareLinkFeature.ShareLinkCommand;

			_versionHistoryButton.Activated += HandleRevisionHistoryButtonPressed;
			_revisionHistoryFeature.ViewRevisionHistoryCommand.CanExecuteChanged += HandleRevisionHistoryCanExecuteChanged;
			_revisionHistoryCommand = _revisionHistoryFeature.ViewRevisionHistoryCommand;
		}

		private void HandleShareLinkCanExecuteChanged(object sender, EventArgs e)
		{
			// The enabled state is read from the feature itself rather than from the command's
			// CanExecute.
			_shareLinkButton.Enabled = _shareLinkFeature.Enabled;
		}

		private void HandleShareLinkButtonPressed(object sender, EventArgs e)
		{
			// Each press runs the feature with this controller as sender and empty event args.
			_shareLinkFeature.Execute(this, EventArgs.Empty);
		}

		private void HandleRevisionHistoryCanExecuteChanged(object sender, EventArgs e)
		{
			_versionHistoryButton.Enabled = _revisionHistoryFeature.Enabled;
		}

		private void HandleRevisionHistoryButtonPressed(object sender, EventArgs e)
		{
			_revisionHistoryFeature.Execute(this, EventArgs.Empty);
		}

		private void UnbindFromComponent()
		{
			_shareLinkButton.Activated -= HandleShareLinkButtonPressed;
			// The command fields are set only by BindToComponent, so the null checks cover
			// disposal or disappearance before any appearance.
			if (_shareLinkCommand != null)
			{
				_shareLinkCommand.CanExecuteChanged -= HandleShareLinkCanExecuteChanged;
			}
			// Nulling the field stops a second unbind, such as from Dispose after
			// ViewDidDisappear, from removing the handler again.
			_shareLinkCommand = null;

			_versionHistoryButton.Activated -= HandleRevisionHistoryButtonPressed;
			if (_revisionHistoryCommand != null)
			{
				_revisionHistoryCommand.CanExecuteChanged -= HandleRevisionHistoryCanExecuteChanged;
			}
			_revisionHistoryCommand = null;
		}

		#region Outlets

		[Outlet]
		private ContentView _docInfoContentView { get; set; }

		[Outlet]
		private BBStyledButton _shareLinkButton { get; set; }

		[Outlet]
		private BBStyledButton _versionHistoryButton { get; set; }

		/// <summary>
		/// Disposes and nulls each connected outlet; the null checks skip any that were never set.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_docInfoContentView != null)
			{
				_docInfoContentView.Dispose();
				_docInfoContentView = null;
			}

			if (_shareLinkButton != null)
			{
				_shareLinkButton.Dispose();
				_shareLinkButton = null;
			}

			if (_versionHistoryButton != null)
			{
				_versionHistoryButton.Dispose();
				_versionHistoryButton = null;
			}
		}

		#endregion

		#region Private Fields

		private IFeatureManager _featureManager;
		private ProjectFileShareLinkFeature _shareLinkFeature;
		private ProjectFileRevisionHistory _revisionHistoryFeature;
		private ICommand _shareLinkCommand;
		private ICommand _revisionHistoryCommand;
		private StudioProjectDocumentInfoDynamicPropertiesToolbarComponent _studioDocComponent;

		#endregion

	}
}
