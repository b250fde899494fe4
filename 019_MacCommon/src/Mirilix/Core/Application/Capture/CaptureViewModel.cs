using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.PDF.Annotations;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Drives a capture from the camera: which state the popover is in (taking a photo or video,
    /// reviewing it, or viewing the markup's captures), the file just taken, and the commands
    /// that move between the states. A capture the user keeps is handed on through
    /// OnImageCaptured or OnVideoCaptured.
    /// </summary>
    public class CaptureViewModel : BaseViewModel
    {
        #region Members
        private CaptureStateEnum m_eCurrentCaptureState;
        private string m_sCapturedMediaFilePath;
        #endregion

        #region Constructors
        /// <summary>
        /// A camera image (Image) is taken as a photo. The picker (PreviewPickerMenu) starts in the
        /// viewer of the markup's captures, or with a photo when there is no markup.
        /// </summary>
        public CaptureViewModel(CaptureStateEnum pInitialCaptureState, ICaptureSession pCaptureSession, AnnotationMarkup pAnnotation)
        {
            CaptureSession = pCaptureSession;
            Annotation = pAnnotation;
            switch (pInitialCaptureState)
            {
                case CaptureStateEnum.Image:
                    m_eCurrentCaptureState = CaptureStateEnum.Photo;
                    break;
                case CaptureStateEnum.PreviewPickerMenu:
                    m_eCurrentCaptureState = pAnnotation != null ? CaptureStateEnum.VIEW : CaptureStateEnum.Photo;
                    break;
                default:
                    m_eCurrentCaptureState = pInitialCaptureState;
                    break;
            }

            PresentCaptureFromCameraViewCommand = new RelayCommand(PresentCaptureFromCameraView, obj => CaptureSession.CanCaptureFromCamera(), this);
            PresentViewerCommand = new RelayCommand(obj => CurrentCaptureState = CaptureStateEnum.VIEW, obj => Annotation != null, this);
            ReviewPhotoCommand = new RelayCommand(obj => Review(obj as string, CaptureStateEnum.CaptureStateReviewingPhoto), this);
            ReviewVideoCommand = new RelayCommand(obj => Review(obj as string, CaptureStateEnum.CaptureStateReviewingVideo), this);
            AddCaptureCommand = new RelayCommand(AddCapture, this);
            RetakeCommand = new RelayCommand(Retake, this);
        }
        #endregion

        #region Events
        public event CaptureDelegates.CameraMediaCaptured OnImageCaptured;
        public event CaptureDelegates.CameraMediaCaptured OnVideoCaptured;
        #endregion

        #region Properties
        public ICaptureSession CaptureSession { get; private set; }

        /// <summary>
        /// The markup the captures go to, or null.
        /// </summary>
        public AnnotationMarkup Annotation { get; private set; }

        public CaptureStateEnum CurrentCaptureState
        {
            get { return m_eCurrentCaptureState; }
            set { m_eCurrentCaptureState = value; NotifyPropertyChanged(nameof(CurrentCaptureState)); }
        }

        /// <summary>
        /// The photo or video file under review.
        /// </summary>
        public string CapturedMediaFilePath
        {
            get { return m_sCapturedMediaFilePath; }
            private set { m_sCapturedMediaFilePath = value; NotifyPropertyChanged(nameof(CapturedMediaFilePath)); }
        }

        /// <summary>
        /// Goes to taking a photo or video: the parameter is the state (Photo or Video); without
        /// one, the last of the two is kept, or a photo is taken.
        /// </summary>
        public ICommand PresentCaptureFromCameraViewCommand { get; private set; }
        public ICommand PresentViewerCommand { get; private set; }
        /// <summary>
        /// Reviews the photo or video whose file is the parameter.
        /// </summary>
        public ICommand ReviewPhotoCommand { get; private set; }
        public ICommand ReviewVideoCommand { get; private set; }
        /// <summary>
        /// Keeps the capture under review (the parameter is its file).
        /// </summary>
        public ICommand AddCaptureCommand { get; private set; }
        /// <summary>
        /// Drops the capture under review and goes back to the camera in the same mode.
        /// </summary>
        public ICommand RetakeCommand { get; private set; }
        #endregion

        #region Implementation
        private void PresentCaptureFromCameraView(object pState)
        {
            if (pState is CaptureStateEnum)
                CurrentCaptureState = (CaptureStateEnum)pState;
            else if (CurrentCaptureState != CaptureStateEnum.Video)
                CurrentCaptureState = CaptureStateEnum.Photo;
            else
                CurrentCaptureState = CaptureStateEnum.Video;
        }

        private void Review(string pFilePath, CaptureStateEnum pReviewState)
        {
            CapturedMediaFilePath = pFilePath;
            CurrentCaptureState = pReviewState;
        }

        private void AddCapture(object pFilePath)
        {
            string path = pFilePath as string ?? CapturedMediaFilePath;
            if (CurrentCaptureState == CaptureStateEnum.CaptureStateReviewingVideo)
                OnVideoCaptured?.Invoke(path);
            else
                OnImageCaptured?.Invoke(path);
        }

        private void Retake(object pObject)
        {
            CapturedMediaFilePath = null;
            CurrentCaptureState = CurrentCaptureState == CaptureStateEnum.CaptureStateReviewingVideo ? CaptureStateEnum.Video : CaptureStateEnum.Photo;
        }
        #endregion
    }
}
