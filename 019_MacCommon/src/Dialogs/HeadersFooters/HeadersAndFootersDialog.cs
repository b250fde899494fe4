/*
 * Shows the headers-and-footers dialog as a stack of split-view sections (save settings, font,
 * margins, header/footer text and preview), each bound to a part of one shared
 * HeadersAndFootersViewModel. Setup builds the panels and has to run before Layout, which sizes
 * them with constraints. The Delete All button and OK each start a view-model command on a
 * background task while a progress sheet, fed by a new ProgressDialogViewModel, covers the dialog
 * window. A "Finished" property change closes the dialog, and closing calls UnhookEvents on the
 * view model.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Framework.Util;
using CoreGraphics;
using ObjCRuntime;
using Mirilix.Apple.Resources;
using Foundation;
using Mirilix.Core.Application;
using PlatformCommon.HeaderFooter;
using MacUIControls;

namespace Mac.Common.Dialogs.HeadersFooters
{
    public partial class HeadersAndFootersDialog : SplitViewDialog
    {
        private HeadersAndFootersViewModel _viewModel;

        /// <summary>
        /// The dialog has a fixed 520 x 720 size, and Layout also uses this Width for the
        /// full-width panels.
        /// </summary>
        protected override int Width
        {
            get
            {
                return 520;
            }
        }

        protected override int Height
        {
            get
            {
                return 720;
            }
        }

        /// <summary>
        /// A new list is built on each get, but the button is created only on the first get and
        /// then reused, so its action and target are wired once.
        /// </summary>
        protected override List<NSButton> LeftSideButtons
        {
            get
            {
                var buttons = new List<NSButton>();

                if (DeleteAllButton == null)
                {
                    CreateDeleteAllButton();
                }

                buttons.Add(DeleteAllButton);

                return buttons;
            }
        }

        protected override bool HasCancelButton
        {
            get
            { 
                return true; 
            }
        }

        protected SaveSettingsPanel SaveSettingsPanel
        {
            get;
            private set;
        }

        protected EditHeadersAndFootersPanel EditHeaderFooters
        {
            get;
            private set;
        }

        protected EditMarginsPanel MarginsPanel
        {
            get;
            private set;
        }

        protected FontChooserPanel FontChooser
        {
            get;
            private set;
        }

        protected DocumentPreviewWithNavBarPanel ViewerWithNavBar
        {
            get;
            private set;
        }

        protected NSButton DeleteAllButton
        {
            get;
            private set;
        }

        /// <summary>
        /// Sections are added in call order, so this sequence is the top-to-bottom order in the
        /// split view. Every panel reads a part of the same _viewModel, and the margins panel also
        /// gets the whole view model.
        /// </summary>
        private void Setup()
        {
            SaveSettingsPanel = new SaveSettingsPanel(_viewModel.SaveSettingsViewModel, this);
            AddSectionView(SaveSettingsPanel, SaveSettingsPanel.Height);

            FontChooser = new FontChooserPanel(_viewModel.FontViewModel);
            AddSectionView(FontChooser, FontChooser.Height);

            MarginsPanel = new EditMarginsPanel(_viewModel.EditMarginsViewModel, _viewModel);
            AddSectionView(MarginsPanel, MarginsPanel.Height);

            EditHeaderFooters = new EditHeadersAndFootersPanel(_viewModel.EditHeaderFooterViewModel);
            AddSectionView(EditHeaderFooters, EditHeaderFooters.Height);

            ViewerWithNavBar = new DocumentPreviewWithNavBarPanel(_viewModel.PreviewViewModel);
            AddSectionView(ViewerWithNavBar, ViewerWithNavBar.Height);
        }

        /// <summary>
        /// This reads the panels that Setup creates, so it needs Setup to have run first. The save,
        /// header/footer and margins panels take the dialog's 520 width, while the font chooser and
        /// preview keep their own widths. Only the first section is pinned, 20 points below the top
        /// of ContentView.
        /// </summary>
        private void Layout()
        {
            ConstraintUtilities.SetPositionFromTop(ContentView, SaveSettingsPanel, 20);
            ConstraintUtilities.SetComponentHeight(SplitView, SaveSettingsPanel, SaveSettingsPanel.Height);
            ConstraintUtilities.SetComponentWidth(SplitView, SaveSettingsPanel, Width);

            ConstraintUtilities.SetComponentHeight(ContentView, FontChooser, FontChooser.Height);
            ConstraintUtilities.SetComponentWidth(ContentView, FontChooser, FontChooser.Width);

            ConstraintUtilities.SetComponentHeight(SplitView, EditHeaderFooters, EditHeaderFooters.Height);
            ConstraintUtilities.SetComponentWidth(SplitView, EditHeaderFooters, Width);

            ConstraintUtilities.SetComponentHeight(ContentView, MarginsPanel, MarginsPanel.Height);
            ConstraintUtilities.SetComponentWidth(ContentView, MarginsPanel, Width);

            ConstraintUtilities.SetComponentHeight(ContentView, ViewerWithNavBar, ViewerWithNavBar.Height);
            ConstraintUtilities.SetComponentWidth(ContentView, ViewerWithNavBar, ViewerWithNavBar.Width);
        }

        private void CreateDeleteAllButton()
        {
            DeleteAllButton = new NSButton();

            DeleteAllButton.Title = Resources.StrDeleteAll;
            DeleteAllButton.TranslatesAutoresizingMaskIntoConstraints = false;
            DeleteAllButton.BezelStyle = NSBezelStyle.Rounded;
            // The selector string has to match the Export name on DeleteAll, or clicking the
            // button reaches no method.
            DeleteAllButton.Action = new Selector("DeleteAll");
            DeleteAllButton.Target = this;
        }

        protected override void DialogClosed()
        {
            _viewModel.UnhookEvents();
        }

        [Export("DeleteAll")]
        private void DeleteAll()
        {
            string deleteLabel = Resources.StrDeleteHeadersAndFooters;
            // The show-again key is the label with its spaces removed, so a label such as "Delete
            // All" is stored as "DeleteAll".
            string deleteLabelForShowAgain = deleteLabel.Replace(" ", String.Empty);

            // If the user has already turned this warning off, the delete runs at once with no
            // confirmation.
            if (!Application.AApplicationMac.Core.ShowAgainManager.ShowAgain(deleteLabelForShowAgain))
            {
				DeleteHeadersAndFooters();
                return;
            }

            string warningMessage = Resources.StrDeleteAllHeadersAndFootersWarningMessage;

            var alert = NSAlert.WithMessage(deleteLabel, Resources.Yes, Resources.No, null, warningMessage);
            alert.ShowsSuppressionButton = true;
            alert.SuppressionButton.Font = NSFont.MessageFontOfSize(11.5f);

            // The alert is shown as a sheet on the dialog's window, and the callback runs when the
            // user answers.
            alert.BeginSheetForResponse(ContentView.Window, (result) =>
                                        {
                                            // The suppression choice is saved before the answer is
                                            // checked. Ticking it and choosing No still turns the
                                            // prompt off for later clicks.
                                            if (alert != null && alert.SuppressionButton.State == NSCellStateValue.On)
                                            {
                                                Application.AApplicationMac.Core.ShowAgainManager.SetShowAgain(deleteLabelForShowAgain, false);
                                            }

                                            // With this NSAlert form the default (Yes) button
                                            // returns 1. Any other result leaves the headers and
                                            // footers untouched.
                                            if (result != 1)
                                            {
                                                return;
                                            }

                                            DeleteHeadersAndFooters();
                                        });
		}

		/// <summary>
		/// A new progress view model is set before the command runs, so the progress sheet shows
		/// only this operation. The command runs on a thread-pool thread, and this method returns
		/// before it finishes.
		/// </summary>
		private void DeleteHeadersAndFooters()
		{
			_viewModel.ProgressViewModel = new Mirilix.Core.Application.ProgressDialogViewModel();
			_viewModel.ProgressViewModel.Message = Resources.StrDeleteHeadersAndFooters;

			var dialog = new ProgressDialog(_viewModel.ProgressViewModel);
			dialog.BeginSheet(ContentView.Window);

			System.Threading.Tasks.Task.Run(() =>
			                                {
			                                    _viewModel.DeleteAllHeadersFootersCommand.Execute(null);
			                                });
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
        }

        /// <summary>
        /// Only "Finished" closes the dialog. "Title" and every other property name are ignored.
        /// </summary>
        public void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Finished":
                {
                        Close();
                        break;
                }
                case "Title":
                {
                    break;
                }
            }
        }

        public override void OkPressed()
        {
            // When there is nothing to apply, no command runs. Setting Finished is the path by
            // which the "Finished" handler above closes the dialog.
            if (!_viewModel.ApplyHeadersFootersCommand.CanExecute(null))
            {
                _viewModel.Finished = true;
                return;
            }

            // This follows the same progress-sheet and background-task pattern as
            // DeleteHeadersAndFooters, but it runs the apply command instead.
            _viewModel.ProgressViewModel = new Mirilix.Core.Application.ProgressDialogViewModel();
            _viewModel.ProgressViewModel.Message = Resources.StrApplyHeadersAndFooters;

			var dialog = new ProgressDialog(_viewModel.ProgressViewModel);
			dialog.BeginSheet(ContentView.Window);

            System.Threading.Tasks.Task.Run(() =>
                                            {
                                                _viewModel.ApplyHeadersFootersCommand.Execute(null);
                                            });
        }
    }
}
