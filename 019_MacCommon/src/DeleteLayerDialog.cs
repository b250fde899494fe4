using System;
using AppKit;
using Foundation;
using MacUIControls;
using Mirilix.Core.Application;
using CoreGraphics;
using Mirilix.Apple.Resources;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModel;
using Mirilix.PDF;

namespace Mac.Common
{
	/// <summary>
	/// Confirms deleting a layer, with optional content and markup deletion, then runs the deletion
	/// on a background task while a progress sheet is shown.
	/// </summary>
	public class DeleteLayerDialog : BBPanel
	{
		/// <summary>
		/// A single identifier shared by every instance of this dialog, passed with each delete
		/// request.
		/// </summary>
		static readonly int DELETE_LAYER_ID = UniqueID.Get();
		const int DIALOG_WIDTH_LOWER_BOUND = 350;
		const int DIALOG_WIDTH_UPPER_BOUND = 500;

		bool _deleteContent;
		bool _deleteAnnotations;
		LayerModel _model;
		LayerModel _parentModel;
		Action<bool, bool> _completion;
		ProgressDialogViewModel _viewModel;
		DeleteLayerProgressDialog _progressDialog;

		public DeleteLayerDialog (ILayerModel pParentModel,
			ILayerModel pLayerModel, Action<bool, bool> pAction,
			bool pDeleteAnnotations, bool pDeleteContent) : base(Resources.StrDeleteLayer)
		{
			_viewModel = new ProgressDialogViewModel();
			_viewModel.Message = string.Empty;

			_parentModel = pParentModel as LayerModel;
			// Progress is reported through the parent model's CurrentProgress; DialogClosed
			// unsubscribes.
			_parentModel.PropertyChanged += HandlePropertyChanged;
			_model = pLayerModel as LayerModel;

			_completion = pAction;
			// Reset here, then overwritten below from the caller's initial checkbox states.
			_deleteContent = false;
			_deleteAnnotations = false;

            WhatYoureDeletingLabel = new BBLabel (Resources.StrDeleteLayerColon + " '" + pLayerModel.Title + "'");
            WhatYoureDeletingLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            ContentView.AddSubview (WhatYoureDeletingLabel);

            ThisWillDeleteThingsLabel = new BBLabel (Resources.StrThisWillDeleteLayersText);
            ThisWillDeleteThingsLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ThisWillDeleteThingsLabel.UsesSingleLineMode = false;
			ThisWillDeleteThingsLabel.LineBreakMode = NSLineBreakMode.ByWordWrapping;
			// Wrapping at the upper width bound lets the explanation grow in height instead of
			// widening the dialog.
			ThisWillDeleteThingsLabel.PreferredMaxLayoutWidth = DIALOG_WIDTH_UPPER_BOUND;
			ContentView.AddSubview (ThisWillDeleteThingsLabel);

            DeleteContentLabel = new CheckmarkLabelView(Resources.StrDeleteContentOnLayer, false, CheckDeleteContent, new NativeControlFactory());
			DeleteContentLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			DeleteContentLabel.SetState (pDeleteContent);
			_deleteContent = pDeleteContent;
			ContentView.AddSubview (DeleteContentLabel);

			DeleteAnnotationsLabel = new CheckmarkLabelView(Resources.StrDeleteAnnotationsOnLayer, false, CheckDeleteAnnotation, new NativeControlFactory());
            DeleteAnnotationsLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            DeleteAnnotationsLabel.SetState (pDeleteAnnotations);
            _deleteAnnotations = pDeleteAnnotations;
            ContentView.AddSubview (DeleteAnnotationsLabel);

			SetupConstraints ();

			SetContentSize (new CGSize (Width, Height));
		}

		void SetupConstraints ()
		{
			// We end up adding two sets of constraints for two groups of views
			// this gets laid out as a series of horizontal constraints below a single large
			// vertical constraints
			// Does not appear to cleanly support vertical,horizontal,vertical constraints
			var view1 = new NSView {
				TranslatesAutoresizingMaskIntoConstraints = false
			};
			var view2 = new NSView {
				TranslatesAutoresizingMaskIntoConstraints = false
			};

			ContentView.AddSubview (view1);
			ContentView.AddSubview (view2);

			var dict = NSMutableDictionary.FromObjectsAndKeys (
                                  new NSObject[] { WhatYoureDeletingLabel, ThisWillDeleteThingsLabel, DeleteContentLabel, DeleteAnnotationsLabel, view1, view2, ButtonStrip},
                                  new NSString[] { new NSString ("what"), new NSString ("delete"), new NSString ("delContent"), new NSString ("delAnnot"), new NSString ("expand1"), new NSString("expand2"), new NSString("buttons")});
			// The title row is fixed at 20 points, with 24 points of space before the explanation.
			ContentView.AddConstraints(NSLayoutConstraint.FromVisualFormat ("V:|-[what(==20)]-24-[delete]-[delContent]-[delAnnot]-[buttons]", 0, null, dict));
			ContentView.AddConstraints(NSLayoutConstraint.FromVisualFormat ("H:|-[what]-|", 0, null, dict));
			ContentView.AddConstraints(NSLayoutConstraint.FromVisualFormat ("H:|-[delete]-|", 0, null, dict));
			ContentView.AddConstraint(NSLayoutConstraint.Create(view1, NSLayoutAttribute.Top, NSLayoutRelation.Equal, DeleteContentLabel, NSLayoutAttribute.Top, 1, 1));
            ContentView.AddConstraint(NSLayoutConstraint.Create(view2, NSLayoutAttribute.Top, NSLayoutRelation.Equal, DeleteAnnotationsLabel, NSLayoutAttribute.Top, 1, 1));
			ContentView.AddConstraints(NSLayoutConstraint.FromVisualFormat ("H:|-[expand1(==50)]-[delContent]", 0, null, dict));
			ContentView.AddConstraints(NSLayoutConstraint.FromVisualFormat ("H:|-[expand2(==50)]-[delAnnot]", 0, null, dict));
		}

		protected override int Width
		{
			get
			{
				// a subset of intrinsic sizes here results in the dialog being wider than necessary
				// there's a considerably larger discussion we could have here about best practices
				// for enforcing that a subset of intrinsic bounds is what shows. For the time being
				// we need to use the fitting size of the content view
				var contentSize = (int) ContentView.FittingSize.Width;

				// Clamped to between 350 and 500; for example a fitting width of 620 gives 500.
				var result = Math.Max(DIALOG_WIDTH_LOWER_BOUND, contentSize);
				result = Math.Min(DIALOG_WIDTH_UPPER_BOUND, result);
				return result;
			}
		}

		protected override int Height
		{
			get
			{
				// as with the width problem this should not be needed but the combination of using a vertical constraint and differing
				// heights in the buttons within the button strip, causes a massive vertical size of the button strip regardless
				// of how we want that strip laid out
				return 200;
			}
		}

		void HandlePropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
			case "CurrentProgress":
				UpdateProgressDialog();
				break;
			}
		}

		void CheckDeleteContent (object sender, EventArgs e)
		{
			_deleteContent = DeleteContentLabel.State;
		}

		void CheckDeleteAnnotation(object sender, EventArgs e)
		{
			_deleteAnnotations = DeleteAnnotationsLabel.State;
		}

		/// <summary>
		/// The progress sheet is attached to this panel's window before the background work starts,
		/// so progress updates have a target.
		/// </summary>
		public override void OkPressed ()
		{
			_progressDialog = new DeleteLayerProgressDialog (_viewModel, string.Empty);
			_progressDialog.BeginSheet (ContentView.Window);
			_progressDialog.Display ();

			Task.Factory.StartNew (() => {
				// Runs off the main thread; the checkbox states are read when the task runs, not
				// when OK was pressed.
				_parentModel.DeleteLayer (_model, _deleteAnnotations, _deleteContent, DELETE_LAYER_ID);
				 
				// The completion receives content first, then annotations, which is the reverse of
				// the DeleteLayer argument order; the panel is closed on the main thread.
				BeginInvokeOnMainThread(() => {
					if (_completion != null)
					{
						_completion (_deleteContent, _deleteAnnotations);
					}
					base.OkPressed();
				});
			});
		}

		void UpdateProgressDialog ()
		{
			// Property changes may come from the background task, so the sheet is updated on the
			// main thread.
			BeginInvokeOnMainThread (() => {
				_progressDialog.SetProgress (_parentModel.CurrentProgress);
			});
		}

		protected override bool HasCancelButton
		{
			get { return true; }
		}

		protected override void DialogClosed ()
		{
			// Detaches from the parent model first so no progress update arrives after the dialog
			// has closed.
			_parentModel.PropertyChanged -= HandlePropertyChanged;
			base.DialogClosed ();
		}

		protected NSTextField WhatYoureDeletingLabel {get;set;}
		protected NSTextField ThisWillDeleteThingsLabel {get;set;}
		protected CheckmarkLabelView DeleteContentLabel {get;set;}
		public CheckmarkLabelView DeleteAnnotationsLabel {get; set;}
	}
}
