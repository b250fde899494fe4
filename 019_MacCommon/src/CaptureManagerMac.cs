using CaptureDelegates = Mirilix.Core.Application.CaptureDelegates;
using ICaptureSession = Mirilix.Core.Application.ICaptureSession;
using ICaptureManager = Mirilix.Core.Application.ICaptureManager;
using CaptureViewModel = Mirilix.Core.Application.CaptureViewModel;
using CaptureViewerViewModel = Mirilix.Core.Application.CaptureViewerViewModel;
using CGRect = global::CoreGraphics.CGRect;
using ISaveOpenUtilities = Mirilix.Core.Utilities.ISaveOpenUtilities;
using IDocumentContextCore = Mirilix.Core.Framework.DocumentView.IDocumentContextCore;
using IDocumentCanvasCore = Mirilix.Core.Framework.DocumentView.IDocumentCanvasCore;
using System;
using Mirilix.Core.Application;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Util;
using Mirilix.PDF.UI.Dialogs;
using Mirilix.PDF.Framework.User;
using Mirilix.Core.PDFFramework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Application.Annotations;
using Mirilix.PDF.Datatypes;
using Mirilix.Core.PDF;
using SelleTro.Framework;
using Mirilix.Core.Utilities;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Framework;
using Mirilix.Core.Graphics;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Diagnostics;
using AppKit;
using CoreGraphics;

namespace Mac.Common
{
    /// <summary>
    /// Owns the capture view model, the optional viewer view model and the popover for one capture
    /// session. It maps a capture to platform callbacks.
    /// </summary>
    public class CaptureManagerMac : ICaptureManager
    {
        #region Member variables
        private CaptureViewModel _captureViewModel;
        private CaptureViewerViewModel _captureViewerViewModel;
        private CapturePopover _capturePopover;
        private NSView _parentView;
        private AnnotationMarkup _annotationMarkup;
        private IDocumentCanvasCore _documentCanvas;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureManagerMac"/> class.
        /// </summary>
        /// <param name="pInitialCaptureState">initial state for the camera capture device</param>
        public CaptureManagerMac(CaptureStateEnum pInitialCaptureState, IDocumentCanvasCore pDocumentCanvas, NSView pParentView, AnnotationMarkup pAnnotation = null)
        {
            _parentView = pParentView;
            _annotationMarkup = pAnnotation;
            _documentCanvas = pDocumentCanvas;

            ISaveOpenUtilities saveOpenUtilities = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetSaveOpenUtilities();

            CaptureSessionMac captureSession = new CaptureSessionMac();
            _captureViewModel = new CaptureViewModel(pInitialCaptureState, captureSession, pAnnotation);
            _captureViewModel.OnImageCaptured += DoOnImageCaptured;
            _captureViewModel.OnVideoCaptured += DoOnVideoCaptured;

            // The viewer view model, used for reviewing or saving media, is built only when there
            // is a markup to attach to. Without one, CaptureViewerViewModel stays null.
            if (pAnnotation != null)
            {
                _captureViewerViewModel = new CaptureViewerViewModel(_captureViewModel, pAnnotation,
                    saveOpenUtilities.GetSaveFileLocation,
                    saveOpenUtilities.GetSaveFolderLocation,
                    Mirilix.Framework.Redline.Core.BatchAnnotationManager);
            }

            _capturePopover = new CapturePopover(this);
            _capturePopover.ClosedByUser += () =>
            {
                OnViewerClosedByUser?.Invoke();
            };
        }

        #endregion

        #region Events

        public event CaptureDelegates.CameraMediaCaptured OnImageCaptured;

        public event CaptureDelegates.CameraMediaCaptured OnVideoCaptured;

        #endregion

        #region Properties

        /// <summary>
        /// The VM that controls the capture process, provided to the viewer. Use this to enable controls or disable controls accordingly.
        /// </summary>
        public CaptureViewModel CaptureViewModel
        {
            get
            {
                return _captureViewModel;
            }
        }

        /// <summary>
        /// THe VM that controls the capture use into specifics about how the captured image should be handled.
        /// </summary>
        public CaptureViewerViewModel CaptureViewerViewModel
        {
            get
            {
                return _captureViewerViewModel;
            }
        }

        /// <summary>
        /// Called after a capture has completed successfully and the output is available. This is optional, in case the
        /// platform requries additional action to dismiss the viewer.
        /// </summary>
        public Action OnCaptureSuccess { get; set; }

        /// <summary>
        /// Called if the viewer was closed without admitting a capture. I.E if the user asks to dismiss the viewer or it was done manually.
        /// </summary>
        public Action OnViewerClosedByUser { get; set; }

        #endregion

        #region ICaptureManager Interface
        /// <summary>
        /// With no markup the popover anchors to a 1x1 rect at the view's centre. Otherwise it
        /// anchors to the markup's rect on screen.
        /// </summary>
        public void ShowViewer()
        {
            CGRect captureRect;

            if(_annotationMarkup == null)
            {
                BBPointF center = GraphicUtil.FindCenter(_parentView.Bounds.ToBBRectF());
                captureRect = new CGRect(center.X, center.Y, 1.0f, 1.0f);
            }
            else
            {
                const float kCapturePopoverTopMargin = 30f;
                captureRect = _documentCanvas.PDFToScreen(_annotationMarkup.Rect).ToRect();
                // Converts the top-based screen rect to the view's bottom-up coordinates and lifts
                // it by 30 points of margin. For example, with a frame height of 800 and a rect at
                // Y 100 with height 50, the result is 800 - 30 - 100 - 50 = 620.
                captureRect.Y = _parentView.Frame.Height - kCapturePopoverTopMargin - captureRect.Y - captureRect.Height ;
            }
            _capturePopover.Show(captureRect, _parentView, NSRectEdge.MaxYEdge);
        }

        public void CloseViewer()
        {
            _capturePopover.Close();
        }

        #endregion

        #region Internal implementation



        /// <summary>
        /// The capture is handed to subscribers before OnCaptureSuccess runs. A success handler
        /// that closes or switches the viewer therefore runs after the file has been processed.
        /// </summary>
        private void DoOnImageCaptured(string pFilePath)
        {
            OnImageCaptured?.Invoke(pFilePath);

            OnCaptureSuccess?.Invoke();
        }

        private void DoOnVideoCaptured(string pFilePath)
        {
            OnVideoCaptured?.Invoke(pFilePath);

            OnCaptureSuccess?.Invoke();
        }

        /// <summary>
        /// Nothing in this class subscribes this method. Closing by the user is relayed through the
        /// popover's ClosedByUser handler in the constructor.
        /// </summary>
        private void OnCapturePopover_PopoverClosed()
        {
            OnViewerClosedByUser?.Invoke();
        }

        #endregion
    }
}
