/*
 * Shows the capture attachments of a CaptureViewerViewModel one at a time inside a CapturePopover,
 * with a bottom bar of tool strip buttons and labels for the shown capture's name, position and
 * modification date. On construction, and whenever the view model reports a change to
 * CaptureAttachmentList, each attachment is extracted to a temporary file and turned into a video
 * player view or a scaled image view, stored in a map keyed by attachment. A change of
 * CurrentAttachmentIndex only swaps which mapped view sits in the capture area and refreshes the
 * labels and button states. Buttons and the editable name label forward to view model commands,
 * and the popover is closed once the list is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;

using AppKit;
using CoreGraphics;
using AVFoundation;
using AVKit;
using Foundation;

using MacUIControls;

using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.PDF.Util;
using Mirilix.MacCommon.Properties;
using Mac.Common.Menu;
using Mac.Common.ToolStrip;

namespace Mac.Common
{
    /// <summary>
    /// Custom view for capture preview. 
    /// </summary>
    public class CaptureViewerView : NSViewController, ICaptureView
    {
        #region private instance variables

        /// <summary>
        /// Source of the attachment list, the current index and every command; its PropertyChanged
        /// events drive all refreshes of this view.
        /// </summary>
        private CaptureViewerViewModel _viewModel;
        /// <summary>
        /// Only its width is read, to cap the name label at a third of it.
        /// </summary>
        private CGRect _topLevelContainerRect;

        /// <summary>
        /// Closed by UpdateCurrentSelection when no attachment is left to show.
        /// </summary>
        private CapturePopover _popover;
        /// <summary>
        /// Holds at most the one view of the current attachment; SwitchCapture empties it before
        /// adding the next one.
        /// </summary>
        private NSView _captureView;
        private NSView _bottomBarView;

        /// <summary>
        /// One prepared view per successfully extracted attachment, filled by RebuildCaptureList;
        /// an attachment whose extraction failed has no entry.
        /// </summary>
        private Dictionary<Mirilix.PDF.FileAttachment, NSView> _attachmentToImageMap;
        /// <summary>
        /// The player paused by ViewWillDisappear, kept so ViewDidAppear can resume it; null while
        /// nothing waits to resume.
        /// </summary>
        private AVPlayer _pausedPlayer;

        private ToolStripView _toolStripViewLeft;
        private ToolStripView _toolStripViewRight;
        private CapturePopover.CaptureToolStripButton _addCaptureFromCameraButton;
        private CapturePopover.CaptureToolStripButton _addCaptureFromFileButton;
        private CapturePopover.CaptureToolStripButton _previousPicture;
        private CapturePopover.CaptureToolStripButton _nextPicture;
        private CapturePopover.CaptureToolStripDropDown _exportCapture;
        private CapturePopover.CaptureToolStripButton _deletePicture;

        private BBViewLayerBacked _infoLabel;
        public BBTextField _nameLabel;

        public BBLabel _pageCountLabel;
        public BBLabel _metadataLabel;

        #endregion private instance variables

        #region ctor / initialization

        /// <summary>
        /// Constructor for CaptureViewerView
        /// </summary>
        /// <param name="pViewModel"></param>
        public CaptureViewerView(CaptureViewerViewModel pViewModel, CapturePopover pPopover, CGRect pTopLevelContainerRect)
        {
            _viewModel = pViewModel;
            _attachmentToImageMap = new Dictionary<Mirilix.PDF.FileAttachment, NSView>();

            _topLevelContainerRect = pTopLevelContainerRect;

            _popover = pPopover;

            // Runs before SetupUI because CreateUI reads the map this fills to pick an initial
            // subview.
            RebuildCaptureList();

            SetupUI();

            // The controller serves as its own capture controller, with its View replaced by the
            // capture area, while the bottom bar gets a separate plain controller.
            CaptureViewController = this;
            CaptureViewController.View = _captureView;

            BottomBarViewController = new NSViewController();
            BottomBarViewController.View = _bottomBarView;

            // Subscribed last, after the views exist, since the handler touches the name label and
            // capture area.
            _viewModel.PropertyChanged += HandleViewmodelPropertyChanged;
        }

        /// <summary>
        /// Gets the View Controller of the main content of CaptureViewer,
        /// which presents the PDF Page attachments.
        /// </summary>
        /// <value>The capture view controller.</value>
        public NSViewController CaptureViewController { get; private set; }

        /// <summary>
        /// Gets the View Controller of the Bottom bar, which presents the
        /// information displayed about attachments.
        /// </summary>
        /// <value>The bottom bar view controller.</value>
        public NSViewController BottomBarViewController { get; private set; }

        /// <summary>
        /// Sets up all child views and strings for the capture popover.
        /// </summary>
        private void SetupUI()
        {
            Mirilix.Framework.Util.MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                CreateUI();

                LayoutUI();
            });

            // Uses the views and labels that CreateUI makes, and shows the current attachment in
            // place of whatever CreateUI put in the capture area.
            UpdateCurrentSelection(false);
        }
        #endregion ctor / initialization

        #region child initialization
        /// <summary>
        /// Initialize subviews.
        /// </summary>
        private void CreateUI()
        {
            _captureView = new NSView();
            _captureView.TranslatesAutoresizingMaskIntoConstraints = false;

            // Puts the first mapped view in place so the capture area is not empty before
            // SwitchCapture runs; with no views only an error is reported.
            if (_attachmentToImageMap.Values.Count > 0)
            {
                _captureView.AddSubview(_attachmentToImageMap.Values.ToList()[0]);
            }
            else
            {
                PDFUtil.Report.Err("Initializing capture viewer view with no capture attachments.");
            }

            _bottomBarView = new NSView();
            _bottomBarView.TranslatesAutoresizingMaskIntoConstraints = false;

            _toolStripViewLeft = new ToolStripView(32);
            _toolStripViewLeft.BackgroundColor = Constants.DARK_GREY;
            _toolStripViewLeft.TranslatesAutoresizingMaskIntoConstraints = false;

            _toolStripViewRight = new ToolStripView(32);
            _toolStripViewRight.BackgroundColor = Constants.DARK_GREY;
            _toolStripViewRight.TranslatesAutoresizingMaskIntoConstraints = false;

            _addCaptureFromCameraButton = new CapturePopover.CaptureToolStripButton(ResourcesMac.CaptureFromCameraIcon, null, CapturePopover.TOOLSTRIP_BUTTON_RECT, new Action<object, EventArgs>(AddCaptureFromCameraClicked));
            _addCaptureFromCameraButton.TranslatesAutoresizingMaskIntoConstraints = false;
            // Camera and file buttons take their enabled state once here, while previous, next and
            // delete are refreshed through UpdateOptions.
            _addCaptureFromCameraButton.Enabled = _viewModel.AddCaptureFromCameraCommand.CanExecute(null);

            _addCaptureFromFileButton = new CapturePopover.CaptureToolStripButton(ResourcesMac.CaptureFromFileIcon, null, CapturePopover.TOOLSTRIP_BUTTON_RECT, new Action<object, EventArgs>(AddCaptureFromFileClicked));
            _addCaptureFromFileButton.TranslatesAutoresizingMaskIntoConstraints = false;
            _addCaptureFromFileButton.Enabled = _viewModel.AddCaptureFromFileCommand.CanExecute(null);

            _previousPicture = new CapturePopover.CaptureToolStripButton(ResourcesMac.NavPrevious, Resources.StrPrevious, CapturePopover.TOOLSTRIP_BUTTON_RECT, new Action<object, EventArgs>(PreviousClicked));
            _previousPicture.TranslatesAutoresizingMaskIntoConstraints = false;
            // Previous and next buttons refresh whenever either command's executability changes.
            _viewModel.PreviousPhotoCommand.CanExecuteChanged += UpdateOptions;

            _nextPicture = new CapturePopover.CaptureToolStripButton(ResourcesMac.NavNext, Resources.StrNext, CapturePopover.TOOLSTRIP_BUTTON_RECT, new Action<object, EventArgs>(NextClicked));
            _nextPicture.TranslatesAutoresizingMaskIntoConstraints = false;
            _viewModel.NextPhotoCommand.CanExecuteChanged += UpdateOptions;

            _exportCapture = new CapturePopover.CaptureToolStripDropDown(ResourcesMac.MarkupListExport, Resources.StrExportCaptureMedia, CapturePopover.TOOLSTRIP_BUTTON_RECT, new Action<object, EventArgs>(ExportCaptureClicked));

            // Both the drop-down itself and its export current item call ExportCaptureClicked.
            var exportCurrentMenuItem = new Menu.NativeMenuItem(Resources.StrExportCurrent, null, null, new EventHandler(ExportCaptureClicked));
            _exportCapture.AddMenuItem(exportCurrentMenuItem);

            var exportAllMenuItem = new Menu.NativeMenuItem(Resources.StrExportAll, null, null, new EventHandler(ExportAllClicked));
            _exportCapture.AddMenuItem(exportAllMenuItem);

            _exportCapture.TranslatesAutoresizingMaskIntoConstraints = false;

            _deletePicture = new CapturePopover.CaptureToolStripButton(ResourcesMac.CaptureDeleteTrashcan, Resources.StrDelete, CapturePopover.TOOLSTRIP_BUTTON_RECT, new Action<object, EventArgs>(DeleteCaptureClicked));
            _deletePicture.TranslatesAutoresizingMaskIntoConstraints = false;

            _toolStripViewLeft.Add(_addCaptureFromCameraButton);
            _toolStripViewLeft.Add(_addCaptureFromFileButton);
            _toolStripViewLeft.Add(_previousPicture);

            _toolStripViewRight.Add(_nextPicture);
            _toolStripViewRight.Add(_exportCapture);
            _toolStripViewRight.Add(_deletePicture);

            _infoLabel = new BBViewLayerBacked();
            _infoLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _infoLabel.BackgroundColor = Constants.DARK_GREY;

            _nameLabel = new BBTextField();
            _nameLabel.Cell = new NameLabelTextFieldCell();
            _nameLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            // Caps the name label's preferred width at a third of the container, e.g. 900 points
            // wide gives 300, with long names truncated in the middle.
            _nameLabel.PreferredMaxLayoutWidth = _topLevelContainerRect.Width / 3;
            _nameLabel.LineBreakMode = NSLineBreakMode.TruncatingMiddle;
            _nameLabel.Font = NSFont.BoldSystemFontOfSize(11.5f);
            _nameLabel.TextColor = NSColor.White;
            _nameLabel.Alignment = NSTextAlignment.Center;
            // Editing is allowed only if the view model permits renaming; RefusesFirstResponder
            // keeps the field from taking focus until ViewDidAppear clears it.
            _nameLabel.Editable = _viewModel.CanRenameCapture();
            _nameLabel.RefusesFirstResponder = true;
            // Pressing Return in the field sends the changeName selector to this controller, which
            // is exported as NameFieldEditingEnded.
            _nameLabel.Target = this;
            _nameLabel.Action = new ObjCRuntime.Selector("changeName");
            _infoLabel.AddSubview(_nameLabel);

            _pageCountLabel = new BBLabel(string.Empty);
            _pageCountLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _pageCountLabel.TextColor = NSColor.White;
            _pageCountLabel.Alignment = NSTextAlignment.Center;
            _pageCountLabel.BackgroundColor = NSColor.Clear;
            _infoLabel.AddSubview(_pageCountLabel);

            _metadataLabel = new BBLabel(string.Empty);
            _metadataLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _metadataLabel.TextColor = NSColor.White;
            _metadataLabel.BackgroundColor = NSColor.Clear;
            _metadataLabel.Alignment = NSTextAlignment.Center;
            _infoLabel.AddSubview(_metadataLabel);

            _bottomBarView.AddSubview(_toolStripViewLeft);
            _bottomBarView.AddSubview(_infoLabel);
            _bottomBarView.AddSubview(_toolStripViewRight);
        }

        private void LayoutUI()
        {
            // The keys here are the names the visual format strings below use for each view; a
            // view used in a format must be listed under its key.
            var views = NSMutableDictionary.FromObjectsAndKeys(
                                new NSView[] { _bottomBarView, _infoLabel, _toolStripViewLeft, _toolStripViewRight, _nameLabel, _pageCountLabel, _metadataLabel },
                                new NSString[] { new NSString("bottombar"), new NSString("info"), new NSString("toolstripLeft"), new NSString("toolstripRight"), new NSString("infoname"), new NSString("infoindex"), new NSString("infometadata") });

            // Both tool strips are fixed to the height of a tool strip button.
            var verticalConstraintsStrip = NSLayoutConstraint.FromVisualFormat(
                                String.Format("V:[toolstripLeft(=={0})]", CapturePopover.TOOLSTRIP_BUTTON_RECT.Height),
                                0,
                                null,
                                views);
            _bottomBarView.AddConstraints(verticalConstraintsStrip);

            var verticalConstraintsStrip2 = NSLayoutConstraint.FromVisualFormat(
                                String.Format("V:[toolstripRight(=={0})]", CapturePopover.TOOLSTRIP_BUTTON_RECT.Height),
                                0,
                                null,
                                views);
            _bottomBarView.AddConstraints(verticalConstraintsStrip2);

            _bottomBarView.ApplyVerticalFillConstraint(_infoLabel);

            // Each strip is exactly as wide as its buttons need, so any spare width goes to the
            // info area between them.
            nfloat toolStripWidthLeft = _toolStripViewLeft.WidthForButtons();
            nfloat toolStripWidthRight = _toolStripViewRight.WidthForButtons();
            int spacing = 32;

            // Left strip, info area and right strip are pinned edge to edge across the bar, with
            // the info area at least 32 points wide and all three centred vertically.
            var horizontalConstraints = NSLayoutConstraint.FromVisualFormat(
                                String.Format("H:|[toolstripLeft(=={0})]-[info(>={1})]-[toolstripRight(=={2})]|", toolStripWidthLeft, spacing, toolStripWidthRight),
                                NSLayoutFormatOptions.AlignAllCenterY,
                                null,
                                views);
            _bottomBarView.AddConstraints(horizontalConstraints);

            // Stacks the three labels from 4 points below the info area's top: name 20 high, index
            // 15 and metadata 15, so the labels need 54 points in total.
            int nameHeight = 15;
            int infoHeight = nameHeight + 5;
            int infoTopPadding = 4;
            var verticalConstraints = NSLayoutConstraint.FromVisualFormat(
                                String.Format("V:|-{0}-[infoname(=={1})][infoindex(=={2})][infometadata(=={2})]|", infoTopPadding, infoHeight, nameHeight),
                                0,
                                null,
                                views);
            _infoLabel.AddConstraints(verticalConstraints);

            // Each label spans the info area between standard margins and is at least 32 points
            // wide.
            var horizontalConstraints2 = NSLayoutConstraint.FromVisualFormat(
                                String.Format("H:|-[infoname(>={0})]-|", spacing),
                                0,
                                null,
                                views);
            _infoLabel.AddConstraints(horizontalConstraints2);

            var horizontalConstraints3 = NSLayoutConstraint.FromVisualFormat(
                                String.Format("H:|-[infoindex(>={0})]-|", spacing),
                                0,
                                null,
                                views);
            _infoLabel.AddConstraints(horizontalConstraints3);

            var horizontalConstraints4 = NSLayoutConstraint.FromVisualFormat(
                                String.Format("H:|-[infometadata(>={0})]-|", spacing),
                                0,
                                null,
                                views);
            _infoLabel.AddConstraints(horizontalConstraints4);

            LayoutCaptureViewUI();
        }

        private void LayoutCaptureViewUI()
        {
            // Stretches the single shown capture view to fill the capture area with 10 point
            // insets; nothing happens if the area is empty.
            if (_captureView.Subviews.Length > 0)
            {
                NSView subview = _captureView.Subviews[0];
                _captureView.ApplyFillConstraint(subview, 10f, 10f);
            }
        }
        #endregion child initialization

        #region event and delegates

        /// <summary>
        /// Rebuild the views for each attachment.
        /// </summary>
        private void RebuildCaptureList()
        {
            // Cleared first so a rebuild after the attachment list changes starts over, with no
            // view left for an attachment that is gone.
            _attachmentToImageMap.Clear();

            try
            {
                // An attachment's view is chosen by the extension of its temporary file name.
                foreach (Mirilix.PDF.FileAttachment attachment in _viewModel.CaptureAttachmentList)
                {
                    string tempFile = attachment.GetTempFileName();
                    string ext = Path.GetExtension(tempFile);

                    // Only an attachment that extracted and whose temporary file exists gets a
                    // view; any other is skipped without a report.
                    var success = (attachment.ExtractFileTo(tempFile) && File.Exists(tempFile));

                    if (success)
                    {
                        // Comparison is on the lower-cased extension, so ".MP4" is treated as
                        // video too; every other extension is loaded as an image.
                        switch (ext.ToLowerInvariant())
                        {
                            case ".mp4":
                            case ".m4a":
                                {
                                    // The player reads straight from the temporary file, so that
                                    // file has to stay in place as long as the view is in use.
                                    var player = AVPlayer.FromUrl(NSUrl.FromFilename(tempFile));
                                    var playerLayer = AVPlayerLayer.FromPlayer(player);

                                    var playerView = new AVPlayerView();
                                    playerView.Player = player;
                                    //Fill the layer while keeping the aspect ratio
                                    playerLayer.VideoGravity = AVLayerVideoGravity.ResizeAspectFill;
                                    playerView.WantsLayer = true;
                                    playerView.TranslatesAutoresizingMaskIntoConstraints = false;

                                    playerView.Layer?.AddSublayer(playerLayer);

                                    // Dictionary.Add throws on a key already present, so each
                                    // attachment must appear once in the list; that exception is
                                    // not caught below.
                                    _attachmentToImageMap.Add(attachment, playerView);
                                }
                                break;
                            default:
                                {
                                    // The image is scaled without cropping to fit 640 by 480 and
                                    // centred in a view of that size.
                                    NSImage img = new NSImage(tempFile);
                                    NSImage scaledIcon = ImageUtilities.ScaleImageWithoutCropping(img, new CGRect(0, 0, 640, 480));
                                    var imageView = new NSImageView(new CGRect(0, 0, 640, 480));
                                    imageView.TranslatesAutoresizingMaskIntoConstraints = false;
                                    imageView.Image = scaledIcon;
                                    imageView.ImageAlignment = NSImageAlignment.Center;

                                    _attachmentToImageMap.Add(attachment, imageView);
                                }
                                break;

                        }
                    }

                }
            }
            catch (IOException e)
            {
                // An IOException ends the loop, so attachments after the failing one get no view
                // for this rebuild.
                PDFUtil.Report.Err(e);
            }
        }

        private void HandleViewmodelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentAttachmentIndex":
                    // Moving focus to the view first ends any open editing of the name label
                    // before its text is replaced.
                    _nameLabel.Window?.MakeFirstResponder(this.View);
                    UpdateCurrentSelection(false /*rebuild*/);
                    break;
                // A changed list needs every view rebuilt, while an index change only reuses the
                // existing map.
                case "CaptureAttachmentList":
                    _nameLabel.Window?.MakeFirstResponder(this.View);
                    UpdateCurrentSelection(true /*rebuild*/);
                    break;
            }
        }

        /// <summary>
        /// Update information field (page no. + name).
        /// </summary>
        private void UpdateCurrentSelection(bool pRebuild)
        {
            if(pRebuild)
            {
                RebuildCaptureList();
            }

            // With no attachments left there is nothing to show, so the popover closes instead of
            // indexing an empty list.
            if(_viewModel.CaptureAttachmentList.Count == 0)
            {
                _popover.Close();
            }
            else
            {
                SwitchCapture();
                UpdateInfo();
                // Called here as well as on CanExecuteChanged, so the buttons match the new
                // selection even if no command raised that event.
                UpdateOptions(this, new EventArgs());
            }
        }

        /// <summary>
        /// Iterate through the list of attachments and switch the image based on
        /// the selected index
        /// </summary>
        private void SwitchCapture()
        {
            int currentIndex = _viewModel.CurrentAttachmentIndex;

            // Any playing video is paused before its view is detached, so a capture left behind
            // does not keep playing.
            foreach (NSView subview in _captureView.Subviews)
            {
                (subview as AVPlayerView)?.Player?.Pause();
                subview.RemoveFromSuperview();
            }

            // Picks the view by the attachment at CurrentAttachmentIndex. An attachment that
            // failed to extract is left out of the map, so nothing is shown for it.
            NSView currentView;
            if (_attachmentToImageMap.TryGetValue(_viewModel.CaptureAttachmentList[currentIndex], out currentView))
            {
                _captureView.AddSubview(currentView);
            }
            LayoutCaptureViewUI();
        }

        private void UpdateInfo()
        {
            // Callers ensure the list is not empty, so the current index is expected to point at
            // an existing entry.
            Mirilix.PDF.FileAttachment currentAttachment = _viewModel.CaptureAttachmentList[_viewModel.CurrentAttachmentIndex];

            _nameLabel.StringValue = Path.GetFileNameWithoutExtension(currentAttachment.FileName);
            // The position shown is 1-based, e.g. index 0 in a list of 3 is formatted with 1 and
            // 3.
            _pageCountLabel.StringValue = string.Format(Resources.StrXOfYInParentheses, (_viewModel.CurrentAttachmentIndex + 1), _viewModel.CaptureAttachmentList.Count);
            _metadataLabel.StringValue = currentAttachment.ModDate.ToString();
        }

        /// <summary>
        /// Update the enabled state of the navigation and delete buttons
        /// </summary>
        private void UpdateOptions(object sender, EventArgs e)
        {
            // Enabled states follow the view model's CanExecute for each command, evaluated
            // without a parameter.
            _previousPicture.Enabled = _viewModel.PreviousPhotoCommand.CanExecute(null);
            _nextPicture.Enabled = _viewModel.NextPhotoCommand.CanExecute(null);
            _deletePicture.Enabled = _viewModel.DeleteCaptureCommand.CanExecute(null);

            // Redraws are marked on the main thread so the new enabled states show even when a
            // command raises its change from another thread.
            Mirilix.Framework.Util.MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                _deletePicture.NeedsDisplay = true;
                _previousPicture.NeedsDisplay = true;
                _nextPicture.NeedsDisplay = true;
            });
        }

        /// <summary>
        /// Add a capture from camera.
        /// </summary>
        private void AddCaptureFromCameraClicked(object sender, EventArgs e)
        {
            // Once the camera command returns, the button is sent a mouse-exited event on the main
            // thread.
            _viewModel.AddCaptureFromCameraCommand.Execute(null);

            Mirilix.Framework.Util.MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                _addCaptureFromCameraButton.MouseExited(new NSEvent());
            });
        }

        /// <summary>
        /// Add a capture from file.
        /// </summary>
        private void AddCaptureFromFileClicked(object sender, EventArgs e)
        {
            // The progress model carries the dialog's message and is handed to the command, which
            // works with the same instance.
            Mirilix.Core.Application.ProgressDialogViewModel viewModel = new Mirilix.Core.Application.ProgressDialogViewModel()
            {
                Message = Resources.StrCapture
            };

            ProgressDialog dialog = new ProgressDialog(viewModel, Resources.StrCapture); 

            Task task = _viewModel.AddCaptureFromFileCommand.ExecuteAsync(viewModel);

            // The modal dialog is run only while the import is still in progress; if the task
            // finished at once, no dialog appears.
            if (!task.IsCompleted)
            {
                dialog.RunModal();
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            // A click elsewhere in the view commits the name as if Return was pressed, then takes
            // focus away from the label.
            _nameLabel.SendAction(_nameLabel.Action, this);
            _nameLabel.Window.MakeFirstResponder(View);
        }

        public override void ViewDidAppear()
        {
            // From now on the name label may take focus for editing, and the view model follows
            // undo and redo while the viewer is shown.
            _nameLabel.RefusesFirstResponder = false;
            _viewModel.FollowUndoRedo(true);
            // A capture paused when the viewer went away plays on, if it is still the one shown.
            if (_pausedPlayer != null && _captureView.Subviews.Any(v => (v as AVPlayerView)?.Player == _pausedPlayer))
                _pausedPlayer.Play();
            // Cleared whether or not playback resumed, so a stale player is never resumed later.
            _pausedPlayer = null;
        }

        public override void ViewWillDisappear()
        {
            // Unfinished name edits are dropped, not committed, and undo and redo following stops
            // while the viewer is hidden.
            _nameLabel.AbortEditing();
            _viewModel.FollowUndoRedo(false);
            // Playback stops while the viewer is away, so no capture keeps playing unseen, and
            // starts again when it reappears.
            foreach (NSView subview in _captureView.Subviews)
            {
                AVPlayer player = (subview as AVPlayerView)?.Player;
                // A Rate of zero means the player is not playing; only a playing one is paused and
                // remembered.
                if (player != null && player.Rate != 0)
                {
                    player.Pause();
                    _pausedPlayer = player;
                }
            }
        }
        #endregion event and delegates

        #region actions
        /// <summary>
        /// This selector name matches the Action set on the name label in CreateUI.
        /// </summary>
        [Export("changeName")]
        private void NameFieldEditingEnded()
        {
            string newName = _nameLabel.StringValue;

            // Lets the view model report a rename problem as an error alert without knowing about
            // the UI.
            Action<string> ShowError = delegate(string errorMsg)
            {
                Mac.Common.Application.AApplicationMac.Core.ShowErrorAlert(Resources.StrError, errorMsg);
            };

            // The view model validates and applies the name and reports through ShowError when it
            // refuses.
            bool success = _viewModel.RenameCapture(newName, ShowError);

            if (success)
            {
                UpdateInfo();
                // After a successful rename the labels show the stored name and focus leaves the
                // field.
                _nameLabel.Window.MakeFirstResponder(_captureView);
            }
            else
            {
                // On failure the text stays selected in the field so another name can be typed at
                // once.
                _nameLabel.SelectText(this);
            }
        }

        /// <summary>
        /// Callback to handle mouse clicked on the previous picture button
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void PreviousClicked(object sender, EventArgs e)
        {
            _viewModel.PreviousPhotoCommand.Execute(null);
        }

        /// <summary>
        /// Callback to handle mouse clicked on the next picture button
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void NextClicked(object sender, EventArgs e)
        {
            _viewModel.NextPhotoCommand.Execute(null);
        }

        /// <summary>
        /// Callback to handle exporting the current capture
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportCaptureClicked(object sender, EventArgs e)
        {
            _viewModel.ExportCaptureCommand.Execute(null);
        }

        /// <summary>
        /// Callback to handle exporting all captures
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportAllClicked(object sender, EventArgs e)
        {
            _viewModel.ExportAllCaptureCommand.Execute(null);
        }

        /// <summary>
        /// Callback to handle mouse clicked on the delete picture button
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void DeleteCaptureClicked(object sender, EventArgs e)
        {
            _viewModel.DeleteCaptureCommand.Execute(null);
        }
        #endregion actions

        /// <summary>
        /// Cell for the name label that draws its text on a single line, centred vertically on the
        /// bar's background colour.
        /// </summary>
        private class NameLabelTextFieldCell : BBTextFieldCell
        {
            public NameLabelTextFieldCell()
            {
                this.Scrollable = false;
                this.Wraps = false;
            }

            /// <summary>
            /// Centres the text rectangle vertically within the given height, e.g. a height of 20
            /// and text 14 high gives a y of 3.
            /// </summary>
            public override CGRect TitleRectForBounds(CGRect theRect)
            {
                CGRect frame = theRect;
                return new CGRect(frame.X, (frame.Height - this.AttributedStringValue.Size.Height) / 2, frame.Width, this.AttributedStringValue.Size.Height);
            }

            public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
            {
                // The whole cell is filled with the bar's grey first, so the previous text is
                // covered before the new name is drawn truncated to fit.
                CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;
                context.SetFillColor(Constants.DARK_GREY.CGColor);
                context.FillRect(cellFrame);

                //Draw the cell
                this.AttributedStringValue.DrawString(TitleRectForBounds(cellFrame), NSStringDrawingOptions.UsesLineFragmentOrigin | NSStringDrawingOptions.TruncatesLastVisibleLine);

            }
        }
    }

}
