using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Cleanse.ReduceFileSize;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
    /// <summary>
    /// Shows the analyzing progress return to the user.
    /// </summary>
    public class ReduceFileSizeAnalyzeViewModel : BaseViewModel, IReduceFileSizeProgressViewModel
    {
        /// <summary>
        /// Per-instance id used to ignore progress events raised by other operations.
        /// </summary>
        private readonly int REDUCE_ID = UniqueID.Get();

        private float _pageFactor;
        private double _progress;
        private bool _success;
        private bool _userCancel;
        private string _type;

        /// <summary>
        /// Initializes a ReduceFileSizeAnalyze view model.
        /// </summary>
        /// <param name="pData">Core data class instance.</param>
        /// <param name="pDialogService">Dialog Service used to present dialogs.</param>
        public ReduceFileSizeAnalyzeViewModel(ReduceFileSizeData pData, IReduceFileSizeDialogService pDialogService)
        {
            Data = pData;
            DialogService = pDialogService;
            Type = Resources.StrAnalyzing;

            CancelPressedCommand = new RelayCommand(CancelPressedCommandExecute, this);
            // Each half of the progress bar spans page count times _pageFactor. For example, 4
            // pages gives 1/8 per page, so page loads move the bar from 0.5 toward 1. A document
            // with zero pages divides by zero here, giving infinity.
            _pageFactor = 1f / (Data.Document.DocCatalog.Pages.Count * 2);

            // Handlers are bound before Run so early progress events are not missed.
            Bind();
            Run();
        }

        public IReduceFileSizeDialogService DialogService { get; private set; }

        /// <summary>
        /// This is the title of this dialog.
        /// </summary>
        public string Title
        {
            get { return Resources.StrFeatureReduceFileSize; }
        }

        /// <summary>
        /// Gets the type of progress to show the user.
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            private set
            {
                _type = value;
                NotifyPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Gets or sets the value of progress.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                NotifyPropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Gets or sets if the operation was a success.  If cancelled by the user this will be false.
        /// </summary>
        public bool Success
        {
            get { return _success; }
            set
            {
                _success = value;
                NotifyPropertyChanged("Success");
            }
        }

        /// <summary>
        /// Gets the core state of the Reduce File Size feature.
        /// </summary>
        public ReduceFileSizeData Data { get; private set; }

        /// <summary>
        /// Gets the command executed when Cancel pressed.
        /// </summary>
        public ICommand CancelPressedCommand { get; private set; }

        /// <summary>
        /// Runs the optimization process to be shown to the user.
        /// </summary>
        private void Run()
        {
            Task.Factory.StartNew(() =>
            {
                // The flag is passed by ref so a cancel pressed while this runs can be observed by
                // Init.
                Data.Init(ref _userCancel, REDUCE_ID);
                if (!_userCancel)
                {
                    Success = true;
                    Progress = 1;
                    Finish();
                }
            });

            Task.Factory.StartNew(() =>
            {
                int count = 0;
                var builder = new StringBuilder(Type);

                // Animates the label with 0 to 3 trailing dots every 750 ms until success or
                // cancel.
                while (!Success && !_userCancel)
                {
                    if (count > 3)
                        count = 0;

                    for (int i = 0; i < count; i++)
                        builder.Append(".");

                    count++;
                    Type = builder.ToString();
                    // Strips the dots so the builder returns to the base text for the next cycle.
                    builder.Replace(".", String.Empty);
                    System.Threading.Thread.Sleep(750);
                }
            });
        }

        /// <summary>
        /// Finish optimization and close dialog.
        /// </summary>
        public void Finish()
        {
            Unbind();
            // Without success, the flag is set so the dot animation loop stops.
            if (!Success)
                _userCancel = true;

            DialogService.DismissAnalyzeDialog();
        }

        #region Events

        /// <summary>
        /// Such that subscribers may bind to CommandManager's event.
        /// </summary>
        event PropertyChangedEventHandler IReduceFileSizeProgressViewModel.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        /// <summary>
        /// Binds to necessary core redline events.
        /// </summary>
        public void Bind()
        {
            Redline.Core.Documents.OnProgressLoad += Documents_OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc += Documents_OnProgressDoc;
        }

        /// <summary>
        /// Unbinds from core redline events.
        /// </summary>
        public void Unbind()
        {
            Redline.Core.Documents.OnProgressLoad -= Documents_OnProgressLoad;
            Redline.Core.Documents.OnProgressDoc -= Documents_OnProgressDoc;
        }

        /// <summary>
        /// Recieve event invocation on a page loaded.
        /// </summary>
        /// <param name="pPage">Page.</param>
        /// <param name="pProgress">Progress of load.</param>
        /// <param name="pProgressID">Identifier for this operation.</param>
        private void Documents_OnProgressLoad(Page pPage, float pProgress, int pProgressID)
        {
            if (pProgressID == REDUCE_ID)
            {
                // Load progress fills the second half of the bar. Page index k at partial progress
                // p reaches 0.5 + (p + k + 1) × _pageFactor.
                Progress = 0.5f + (pProgress + pPage.Index + 1) * _pageFactor;
            }
        }

        /// <summary>
        /// Recieve page save progress invocation.
        /// </summary>
        /// <param name="pDoc">Document.</param>
        /// <param name="pProgress">Progress of save.</param>
        /// <param name="pProgressID">Identifier for this operation.</param>
        private void Documents_OnProgressDoc(Document pDoc, float pProgress, int pProgressID)
        {
            if (pProgressID == REDUCE_ID)
            {
                // Document progress fills the first half of the bar, from 0 to 0.5.
                Progress = pProgress * 0.5f;
            }
        }

        /// <summary>
        /// Execute cancel command.
        /// </summary>
        /// <param name="pCallback">Callack.</param>
        private void CancelPressedCommandExecute(object pCallback)
        {
            // The flag is set before dismissing so the running work and the animation loop both
            // stop.
            _userCancel = true;
            Success = false;
            Unbind();
            DialogService.DismissAnalyzeDialog();
        }
        #endregion
    }
}
