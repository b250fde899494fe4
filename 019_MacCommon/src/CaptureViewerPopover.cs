/*
 * Shows a popover that presents a view model's capture attachments one at a time: images scaled to
 * fit 640 by 480, and .mp4 or .m4a files in a player view. Below the capture sits a bar with
 * navigation, export and delete buttons and a three-line info area. At construction each
 * attachment is extracted to a temporary file and turned into a view kept in
 * _attachmentToImageMap; the UI is then built and the view for the current index is put into
 * _captureViewContainer. Afterwards the view model drives everything: clicks only execute its
 * commands, and its PropertyChanged notifications either swap the shown view or, when the list
 * itself changes, rebuild every view first. Closing the popover pauses a playing player, and
 * showing it again resumes that player if its view is still displayed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AppKit;
using AVFoundation;
using AVKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Mac.Common.Menu;
using Mac.Common.ToolStrip;
using Mac.Common.User;
using MacUIControls;

namespace Mac.Common
{
	public class CaptureViewerPopover : NSPopover
    {
        /// <summary>
        /// Bounding box that ResizeImage fits every still image into, keeping its aspect ratio.
        /// </summary>
        const float MAX_IMAGE_WIDTH = 640;
        const float MAX_IMAGE_HEIGHT = 480;
        const float CONTAINER_HEIGHT_ADJUSTMENT = 100f;
        const float CONTAINER_WIDTH_ADJUSTMENT = 60f;

        /// <summary>
        /// One view per successfully extracted attachment, keyed by the attachment object.
        /// Attachments that failed to extract have no entry, so lookups use TryGetValue.
        /// </summary>
        Dictionary<FileAttachment, NSView> _attachmentToImageMap;
        /// <summary>
        /// Player paused by DidClose, held so that DidShow can resume it. It is cleared on every
        /// show.
        /// </summary>
        AVPlayer _pausedPlayer;
        CaptureViewerViewModel _viewModel;
        /// <summary>
        /// Fixed 700 by 580 frame; it sets the popover's content size and the name label's
        /// preferred width.
        /// </summary>
        readonly CGRect _containerViewRect;
        readonly CGRect TOOLSTRIP_BUTTON_RECT = new CGRect(0, 0, 48, 48);

        #region Properties

        BBViewLayerBacked _containerView;
        NSView _captureViewContainer;
		BBViewLayerBacked _bottomBarView;
		ToolStripView _toolStripViewLeft, _toolStripViewRight;
        CaptureToolStripButton _addPhotoFromCamera, _addPhotoFromFile, _previousPicture, _nextPicture;
        CaptureToolStripDropDown _exportCapture;
        CaptureToolStripButton _deletePicture;
        BBViewLayerBacked _infoLabel;
        public BBLabel _nameLabel, _pageCountLabel, _metadataLabel;

        #endregion

        /// <summary>
        /// RebuildCaptureList must run before SetupUI, because CreateUI takes the first built view
        /// from the map as the container's initial subview.
        /// </summary>
        public CaptureViewerPopover(CaptureViewerViewModel pCaptureViewModel)
        {
            _containerViewRect = new CGRect(0f, 0f, 700f, 580f);
            _viewModel = pCaptureViewModel;
            _attachmentToImageMap = new Dictionary<FileAttachment, NSView>();

			Behavior = NSPopoverBehavior.Semitransient;

            RebuildCaptureList();
            SetupUI();

            // Subscribed only after the UI exists, since both handled properties lead to
            // SwitchCapture and UpdateInfo, which touch the views.
            _viewModel.PropertyChanged += HandleViewmodelPropertyChanged;

            // Playback stops when the popover closes, so no capture keeps playing unseen, and
            // starts again when it is shown again.
            DidClose += (sender, e) =>
            {
                // The container normally holds one view, so at most one player is paused here; if
                // several were playing, only the last one would be remembered.
                foreach (var view in _captureViewContainer.Subviews)
                {
                    var player = (view as AVPlayerView)?.Player;
                    if (player != null && player.Rate != 0)
                    {
                        player.Pause();
                        _pausedPlayer = player;
                    }
                }
            };
            DidShow += (sender, e) =>
            {
                // The player is resumed only when its view is still in the container. If the
                // selection changed while the popover was closed, SwitchCapture has removed that
                // view, so the player stays paused.
                if (_pausedPlayer != null && _captureViewContainer.Subviews.Any(v => (v as AVPlayerView)?.Player == _pausedPlayer))
                    _pausedPlayer.Play();
                _pausedPlayer = null;
            };
        }

        #region UI

        /// <summary>
        /// Order matters: views must exist before constraints refer to them, and
        /// UpdateCurrentSelection then replaces the initial placeholder and sets the info text and
        /// button states.
        /// </summary>
        void SetupUI()
        {
            CreateUI();
            LayoutUI();
            UpdateCurrentSelection();
        }

        void CreateUI()
        {
            _containerView = new BBViewLayerBacked(_containerViewRect);
            _containerView.TranslatesAutoresizingMaskIntoConstraints = false;
            _containerView.BackgroundColor = Constants.DARKER_GREY;

            _captureViewContainer = new NSView();
            _captureViewContainer.TranslatesAutoresizingMaskIntoConstraints = false;
            // Shows the first built view so the container has a subview for LayoutCaptureViewUI to
            // constrain. When no attachment was extracted, an empty view stands in.
            // UpdateCurrentSelection in SetupUI then swaps in the view for the current index.
            _captureViewContainer.AddSubview(_attachmentToImageMap.Values.FirstOrDefault() ?? new NSView());

            _bottomBarView = new BBViewLayerBacked();
            _bottomBarView.TranslatesAutoresizingMaskIntoConstraints = false;
            _bottomBarView.BackgroundColor = Constants.DARK_GREY;

            _toolStripViewLeft = new ToolStripView(32f);
            _toolStripViewLeft.BackgroundColor = Constants.DARK_GREY;
            _toolStripViewLeft.TranslatesAutoresizingMaskIntoConstraints = false;
            _toolStripViewRight = new ToolStripView(32f);
            _toolStripViewRight.BackgroundColor = Constants.DARK_GREY;
            _toolStripViewRight.TranslatesAutoresizingMaskIntoConstraints = false;

            _addPhotoFromCamera = new CaptureToolStripButton(Mirilix.MacCommon.Properties.ResourcesMac.CaptureFromCameraIcon, "PLACEHOLDERTEXT", TOOLSTRIP_BUTTON_RECT, AddCaptureFromCameraClicked);
			_addPhotoFromCamera.TranslatesAutoresizingMaskIntoConstraints = false;
			_addPhotoFromFile = new CaptureToolStripButton(Mirilix.MacCommon.Properties.ResourcesMac.CaptureFromFileIcon, "PLACEHOLDERTEXT", TOOLSTRIP_BUTTON_RECT, AddCaptureFromImageClicked);
			_addPhotoFromFile.TranslatesAutoresizingMaskIntoConstraints = false;
			_previousPicture = new CaptureToolStripButton(Mirilix.MacCommon.Properties.ResourcesMac.NavPrevious, Resources.StrPrevious, TOOLSTRIP_BUTTON_RECT, PreviousClicked);
			_previousPicture.TranslatesAutoresizingMaskIntoConstraints = false;
            // Previous and next buttons refresh whenever their commands report a change in
            // executability. The delete command has no such subscription, so its button refreshes
            // only through UpdateCurrentSelection.
            _viewModel.PreviousPhotoCommand.CanExecuteChanged += UpdateOptions;
            _nextPicture = new CaptureToolStripButton(Mirilix.MacCommon.Properties.ResourcesMac.NavNext, Resources.StrNext, TOOLSTRIP_BUTTON_RECT, NextClicked);
			_nextPicture.TranslatesAutoresizingMaskIntoConstraints = false;
            _viewModel.NextPhotoCommand.CanExecuteChanged += UpdateOptions;
            // Clicking the drop-down button and choosing its "current" menu item both run
            // ExportCaptureClicked.
            _exportCapture = new CaptureToolStripDropDown(Mirilix.MacCommon.Properties.ResourcesMac.MarkupListExport, Resources.StrExportCaptureMedia, TOOLSTRIP_BUTTON_RECT, ExportCaptureClicked);
            var exportCapture = new Menu.NativeMenuItem(Resources.StrExportCurrent, null, null, ExportCaptureClicked);
            _exportCapture.AddMenuItem(exportCapture);
            var exportAll = new Menu.NativeMenuItem(Resources.StrExportAll, null, null, ExportAllClicked);
            _exportCapture.AddMenuItem(exportAll);
            _exportCapture.TranslatesAutoresizingMaskIntoConstraints = false;
			_deletePicture = new CaptureToolStripButton(Mirilix.MacCommon.Properties.ResourcesMac.EditDelete, Resources.StrDelete, TOOLSTRIP_BUTTON_RECT, DeleteCaptureClicked);
			_deletePicture.TranslatesAutoresizingMaskIntoConstraints = false;

            _toolStripViewLeft.Add(_addPhotoFromCamera);
            _toolStripViewLeft.Add(_addPhotoFromFile);
            _toolStripViewLeft.Add(_previousPicture);
            _toolStripViewRight.Add(_nextPicture);
            _toolStripViewRight.Add(_exportCapture);
            _toolStripViewRight.Add(_deletePicture);

            _infoLabel = new BBViewLayerBacked();
            _infoLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _infoLabel.BackgroundColor = Constants.DARK_GREY;
            _nameLabel = new BBLabel(String.Empty);
			_nameLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            // A third of the 700-point container, about 233 points; longer names are truncated in
            // the middle.
            _nameLabel.PreferredMaxLayoutWidth = _containerViewRect.Width / 3;
			_nameLabel.LineBreakMode = NSLineBreakMode.TruncatingMiddle;
			_nameLabel.Font = NSFont.BoldSystemFontOfSize(11.5f);
            _nameLabel.TextColor = NSColor.White;
            _nameLabel.Alignment = NSTextAlignment.Center;
            _nameLabel.BackgroundColor = NSColor.Clear;
            _infoLabel.AddSubview(_nameLabel);
            _pageCountLabel = new BBLabel(String.Empty);
            _pageCountLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _pageCountLabel.TextColor = NSColor.White;
            _pageCountLabel.Alignment = NSTextAlignment.Center;
            _pageCountLabel.BackgroundColor = NSColor.Clear;
            _infoLabel.AddSubview(_pageCountLabel);
            _metadataLabel = new BBLabel(String.Empty);
            _metadataLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _metadataLabel.TextColor = NSColor.White;
            _metadataLabel.BackgroundColor = NSColor.Clear;
            _metadataLabel.Alignment = NSTextAlignment.Center;
            _infoLabel.AddSubview(_metadataLabel);

            _bottomBarView.AddSubview(_toolStripViewLeft);
			_bottomBarView.AddSubview(_toolStripViewRight);
            _bottomBarView.AddSubview(_infoLabel);

            _containerView.AddSubview(_captureViewContainer);
            _containerView.AddSubview(_bottomBarView);
          
            ContentViewController = new NSViewController
            {
                View = _containerView,
                PreferredContentSize = _containerViewRect.Size,
            }; 
        }

        void LayoutUI()
        {
			var views = NSDictionary.FromObjectsAndKeys(new NSObject[] { _captureViewContainer, _bottomBarView,  _infoLabel, _toolStripViewLeft, _toolStripViewRight, _nameLabel, _pageCountLabel, _metadataLabel },
														new NSString[] { new NSString("captureContainer"), new NSString("bottombar"), new NSString("info"), new NSString("toolstripLeft"), new NSString("toolstripRight"),
                                                                        new NSString("infoname"), new NSString("infoindex"), new NSString("infometadata")  });

            // Both tool strips are fixed at the 48-point button height. The info column's three
            // 16-point labels also add up to 48.
            var bottomVert = NSLayoutConstraint.FromVisualFormat("V:[toolstripLeft(==" + TOOLSTRIP_BUTTON_RECT.Height + ")]", NSLayoutFormatOptions.None, null, views);
            _bottomBarView.AddConstraints(bottomVert);
            var rightVert = NSLayoutConstraint.FromVisualFormat("V:[toolstripRight(==" + TOOLSTRIP_BUTTON_RECT.Height + ")]", NSLayoutFormatOptions.None, null, views);
			_bottomBarView.AddConstraints(rightVert);
            _bottomBarView.ApplyVerticalFillConstraint(_infoLabel);

			var leftWidth = _toolStripViewLeft.WidthForButtons();
            var rightWidth = _toolStripViewRight.WidthForButtons();
			int infoMinWidth = 32;
            
			// Left and right strips get fixed widths sized to their buttons, and the info column
			// takes the remaining space but is never narrower than 32. AlignAllCenterY keeps the
			// three centred vertically; the constraint is added to _containerView, a common
			// ancestor of all three.
			var mainBottomHorz = NSLayoutConstraint.FromVisualFormat(String.Format("H:|[toolstripLeft(=={0})]-[info(>={1})]-[toolstripRight(=={2})]|", leftWidth, infoMinWidth, rightWidth), NSLayoutFormatOptions.AlignAllCenterY, null, views);
            _containerView.AddConstraints(mainBottomHorz);

            var infoHeightSingle = 16;
            var infoVert = NSLayoutConstraint.FromVisualFormat(String.Format("V:|[infoname(=={0})]-0-[infoindex(=={0})]-0-[infometadata(=={0})]|", infoHeightSingle), NSLayoutFormatOptions.None, null, views);
            _infoLabel.AddConstraints(infoVert);
            var nameInfoHorz = NSLayoutConstraint.FromVisualFormat(String.Format("H:|-[infoname(>={0})]-|", infoMinWidth), NSLayoutFormatOptions.None, null, views);
            _infoLabel.AddConstraints(nameInfoHorz);
            var indexInfoHorz = NSLayoutConstraint.FromVisualFormat(String.Format("H:|-[infoindex(>={0})]-|", infoMinWidth), NSLayoutFormatOptions.None, null, views);
            _infoLabel.AddConstraints(indexInfoHorz);
            var metadataInfoHorz = NSLayoutConstraint.FromVisualFormat(String.Format("H:|-[infometadata(>={0})]-|", infoMinWidth), NSLayoutFormatOptions.None, null, views);
            _infoLabel.AddConstraints(metadataInfoHorz);

            _containerView.ApplyHorizontalFillConstraint(_bottomBarView);
            _containerView.ApplyHorizontalPaddingConstraint(_captureViewContainer, 20f);

            // Read after the bottom bar's internal constraints are added, so the fitting height
            // reflects the strips and the stacked labels.
            var bottomBarHeight = _bottomBarView.FittingSize.Height;
            // Leaves 10 points above the capture area and 10 between it and the bottom bar. The
            // bar is pinned to the bottom edge at its fitting height, and the capture container
            // takes whatever height remains.
            var mainVert = NSLayoutConstraint.FromVisualFormat(String.Format("V:|-{0}-[captureContainer]-{0}-[bottombar(=={1})]|", 10, bottomBarHeight), NSLayoutFormatOptions.None, null, views);
            _containerView.AddConstraints(mainVert);

            LayoutCaptureViewUI();
        }

        /// <summary>
        /// Only the first subview is constrained. This holds because CreateUI adds exactly one view
        /// and SwitchCapture removes every subview before adding one.
        /// </summary>
        void LayoutCaptureViewUI()
        {
			var captureView = _captureViewContainer.Subviews[0];
            _captureViewContainer.ApplyFillConstraint(captureView, 10, 10);
        }

        /// <summary>
        /// Fits the image inside 640 by 480 by comparing the two scale factors, and scales it up or
        /// down. For a 1280 by 720 image the width scale is 0.5 and the height scale about 0.67, so
        /// the width stays 640 and the height becomes 640 / 1.78 = 360. For a 300 by 600 image the
        /// height scale 0.8 is the smaller one, so the height stays 480 and the width becomes 480 *
        /// 0.5 = 240.
        /// </summary>
        NSImage ResizeImage(NSImage image)
        {
            var imageSize = image.Size;
            var maxRect = new CGRect(0, 0, MAX_IMAGE_WIDTH, MAX_IMAGE_HEIGHT);
            var adjustedRect = maxRect;

            var aspect = imageSize.Width / imageSize.Height;
            var widthScale = maxRect.Width / imageSize.Width;
            var heightScale = maxRect.Height / imageSize.Height;
            if(widthScale < heightScale)
            {
                adjustedRect.Height = (nfloat)(maxRect.Width / aspect);
            }
            else
            {
                adjustedRect.Width = (nfloat)(maxRect.Height * aspect);
            }

            // The new image has the fitted size, and the original is drawn into a rectangle at its
            // origin, so the whole bitmap is filled.
            var resizedImage = new NSImage(adjustedRect.Size);
            resizedImage.LockFocus();
            image.Draw(adjustedRect);
            resizedImage.UnlockFocus();
            return resizedImage;
        }

        /// <summary>
        /// Discards the previous views and rebuilds them from the view model's current list; no
        /// view from an earlier build is reused.
        /// </summary>
        void RebuildCaptureList()
        {
            _attachmentToImageMap.Clear();
            try
            {
                foreach (var attachment in _viewModel.CaptureAttachmentList)
                {
                    string filePath = attachment.GetTempFileName();
                    var extension = Path.GetExtension(filePath);

                    // The file must both be reported as extracted and exist on disk. Otherwise the
                    // attachment is skipped and later shown as an empty view.
                    var extracted = attachment.ExtractFileTo(filePath) && File.Exists(filePath);
                    if (extracted)
                    {
                        // Type is chosen only by the temporary file's extension, compared
                        // case-insensitively. Anything other than .mp4 or .m4a is loaded as an
                        // image.
                        switch(extension.ToLowerInvariant())
                        {
                            case ".mp4":
                            case ".m4a":
                                var player = AVPlayer.FromUrl(NSUrl.FromFilename(filePath));
                                var playerLayer = AVPlayerLayer.FromPlayer(player);
                                var playerView = new AVPlayerView();
                                playerView.Player = player;
                                playerLayer.VideoGravity = AVLayerVideoGravity.ResizeAspectFill;
                                playerView.WantsLayer = true;
                                playerView.TranslatesAutoresizingMaskIntoConstraints = false;
                                var myBackLayer = playerView.Layer;
                                if (myBackLayer != null)
                                    myBackLayer.AddSublayer(playerLayer);

                                // Dictionary.Add throws if the same attachment object appears
                                // twice in the list; that exception is not an IOException and
                                // leaves the loop.
                                _attachmentToImageMap.Add(attachment, playerView);
                                break;
                            default:
                                var resizedImage = ResizeImage(new NSImage(filePath));

                                var imageView = new NSImageView(new CGRect(0,0, MAX_IMAGE_WIDTH, MAX_IMAGE_HEIGHT ));
                                imageView.TranslatesAutoresizingMaskIntoConstraints = false;
                                imageView.Image = resizedImage;
                                imageView.ImageAlignment = NSImageAlignment.Center;
                            
                                _attachmentToImageMap.Add(attachment, imageView);
                                break;
                        }
                    }
                }
            }
            catch(IOException ioex)
            {
                PDFUtil.Report.Err(ioex);
            }
        }

		/// <summary>
		/// An index change only swaps the displayed view. A change of the list itself first
		/// rebuilds every view, since attachments may have been added or removed.
		/// </summary>
		void HandleViewmodelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            switch(e.PropertyName)
            {
                case nameof(CaptureViewerViewModel.CurrentAttachmentIndex):
                    UpdateCurrentSelection(false);
                    break;
                case nameof(CaptureViewerViewModel.CaptureAttachmentList):
                    UpdateCurrentSelection(true);
                    break;
            }
		}

        /// <summary>
        /// Runs on the UI path after any selection or list change. It keeps the shown view, info
        /// labels and button states in step with the view model.
        /// </summary>
        void UpdateCurrentSelection(bool pRebuild = false)
        {
            if(pRebuild)
                RebuildCaptureList();

            // If we deleted all the attachments, just close the popover
            if (_viewModel.CaptureAttachmentList.Count == 0)
                Close();
            else
            {
                SwitchCapture();
                UpdateInfo();
                UpdateOptions(this, new EventArgs());
            }
        }

        void SwitchCapture()
        {
            // The index is used directly against the view model's list, so it must be in range
            // whenever the list is not empty.
            var i = _viewModel.CurrentAttachmentIndex;
            // Every current subview is paused and removed, so leaving a video stops its playback
            // and the container again holds exactly one view after the add below.
            foreach (var view in _captureViewContainer.Subviews)
            {
                (view as AVPlayerView)?.Player?.Pause();
                view.RemoveFromSuperview();
            }
            
            // The view is looked up by the current attachment in the view model's list. An
            // attachment that failed to extract has no entry, so an empty view stands in.
            NSView captureView;
            if (!_attachmentToImageMap.TryGetValue(_viewModel.CaptureAttachmentList[i], out captureView))
                captureView = new NSView();
            _captureViewContainer.AddSubview(captureView);
            LayoutCaptureViewUI();
        }

        void UpdateInfo()
        {
            // The info lines show the file name without extension, the one-based position and the
            // modification date.
            var attachment = _viewModel.CaptureAttachmentList[_viewModel.CurrentAttachmentIndex];
            _nameLabel.StringValue = Path.GetFileNameWithoutExtension(attachment.FileName);
            // The index is zero-based in the view model. For the first of three attachments, the
            // format gets 1 and 3.
            _pageCountLabel.StringValue = String.Format(Resources.StrXOfYInParentheses, _viewModel.CurrentAttachmentIndex + 1, _viewModel.CaptureAttachmentList.Count);
            _metadataLabel.StringValue = attachment.ModDate.ToString();
        }

        /// <summary>
        /// Enabled state comes from each command's CanExecute with a null parameter, the same
        /// parameter the click handlers pass to Execute.
        /// </summary>
        void UpdateOptions(object sender, EventArgs e)
        {
            _previousPicture.Enabled = _viewModel.PreviousPhotoCommand.CanExecute(null);
            _nextPicture.Enabled = _viewModel.NextPhotoCommand.CanExecute(null);
            _deletePicture.Enabled = _viewModel.DeleteCaptureCommand.CanExecute(null);

            // Necessary so that the "CanExecute" state of the buttons is reflected after sub-menus are 
            // shown and dismissed, which could change the visuals.
            _deletePicture.NeedsDisplay = true;
            _previousPicture.NeedsDisplay = true;
            _nextPicture.NeedsDisplay = true;
        }

        #endregion

        #region UI Callbacks

        void AddCaptureFromCameraClicked(object sender, EventArgs e)
        {
            
        }

        void AddCaptureFromImageClicked(object sender, EventArgs e)
        {
        }
            
        /// <summary>
        /// Navigation only executes the command. The view changes when the view model raises
        /// PropertyChanged for CurrentAttachmentIndex.
        /// </summary>
        void PreviousClicked(object sender, EventArgs e)
        {
            _viewModel.PreviousPhotoCommand.Execute(null);
        }

        void NextClicked(object sender, EventArgs e)
        {
            _viewModel.NextPhotoCommand.Execute(null);
        }

        void ExportCaptureClicked(object sender, EventArgs e)
        {
            _viewModel.ExportCaptureCommand.Execute(null);
        }

        void ExportAllClicked(object sender, EventArgs e)
        {
            _viewModel.ExportAllCaptureCommand.Execute(null);
        }

        /// <summary>
        /// After deletion the list change is expected to come back through PropertyChanged, which
        /// rebuilds the views or closes the popover once the list is empty.
        /// </summary>
        void DeleteCaptureClicked(object sender, EventArgs e)
        {
            _viewModel.DeleteCaptureCommand.Execute(null);
        }
            
        #endregion

		#region Inner Classes

		/// <summary>
		/// Tool strip button whose image size is fixed at 32, drawn inside the 48 by 48 frame used
		/// for every button here.
		/// </summary>
		class CaptureToolStripButton : ToolStripButton
		{
			public CaptureToolStripButton(string pImagePath, string pToolTipText, CGRect pFrame, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null) : base(pImagePath, pToolTipText, pFrame, pClickHandler, pFeature, pTitle) { }

			protected override float ImageSize
			{
				get
				{
					return 32;
				}
			}
		}

        /// <summary>
        /// Drop-down counterpart of CaptureToolStripButton, with the same 32-point image size so
        /// the export button matches the others.
        /// </summary>
        class CaptureToolStripDropDown : ToolStripButtonDropDown
		{
			public CaptureToolStripDropDown(string pImagePath, string pToolTipText, CGRect pFrame, Action<object, EventArgs> pClickHandler = null, Feature pFeature = null, string pTitle = null ) : base(pImagePath, pToolTipText, pFrame, pClickHandler, pFeature, pTitle) { }

			protected override float ImageSize
			{
				get
				{
					return 32;
				}
			}
		}

        #endregion
    }
}
