/*
 * Runs the page overlay workflow: the feature's handler builds a fresh OverlayViewModel and shows
 * OverlayPagesDialog modally. While that dialog runs, the view model raises events that open the
 * add-layer, edit-layer and progress dialogs. Each of these is also modal and is built around the
 * same view model. The view model is kept in a field so those handlers can reach it.
 */
using System;
using AppKit;
using Foundation;
using Mirilix.PDF;
using Mirilix.PDF.PDFControls;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.Utilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Application;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using static Mirilix.Framework.Redline;
using Mirilix.MacCommon.Properties;

namespace Mac.Common
{
	/// <summary>
	/// Command to overlay pages.
	/// </summary>
	public class OverlayFeature : User.Feature
	{
    	
    	OverlayViewModel _overlayViewModel;
    	
		public OverlayFeature () : base ("Document.OverlayPages", ResourcesMac.OverlayIcon, Resources.StrOverlayFeature, null, FeatureToolbarType.None)
		{
			Handler = RunFromDialog;		
		}
		
		public override bool Enabled {
			get {
				return true;
			}
			set {
				base.Enabled = value;
			}
		}
		
		public void RunFromDialog(object sender, System.EventArgs e) 
		{
			// The action passed to the view model unsubscribes the add and edit handlers; it reads
			// the field, so it acts on the instance assigned here.
			_overlayViewModel = new OverlayViewModel(new OverlayModel(), Resources.StrOverlayFeature, 
			                                                  new Action(()=>{ 
			                                                  	_overlayViewModel.PresentAddLayer -= LaunchAddLayerDialog;
			                                                  	_overlayViewModel.PresentEditLayer -= LaunchEditLayerDialog;
			                                                  })); 
			_overlayViewModel.PresentAddLayer += LaunchAddLayerDialog;
			_overlayViewModel.PresentEditLayer += LaunchEditLayerDialog;
			_overlayViewModel.PresentProgressDialog += LaunchProgressDialog;
			
			OverlayPagesDialog overlayDialog = new OverlayPagesDialog(_overlayViewModel);
			overlayDialog.RunModal();
		}
		
		private void LaunchAddLayerDialog()
		{
			var viewModel = new AddLayerViewModel(_overlayViewModel, Resources.StrAddLayer);
			var dialog = new AddOverlayLayerDialog(viewModel);
			dialog.RunModal();
			// Detaches the add-layer view model's event links once its modal dialog has returned.
			viewModel.RemoveEvents();
		}
		
		private void LaunchEditLayerDialog()
		{
			var viewModel = new EditLayerViewModel(_overlayViewModel, Resources.StrEditLayer);
			var dialog = new EditOverlayLayerDialog(viewModel);
			dialog.RunModal();
		}
		
		private void LaunchProgressDialog(OverlayViewModel pViewModel)
		{
			var dialog = new OverlayPagesProgressDialog(pViewModel, Resources.StrCreatingOverlay);
			dialog.RunModal();
		}

	}
}
