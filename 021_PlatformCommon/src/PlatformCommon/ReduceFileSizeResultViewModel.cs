/*
 * Presents the outcome of a file size reduction as ready-made display strings. The constructor
 * reads the original and estimated sizes from ReduceFileSizeData, measures the actual size of the
 * file at Data.FileName on disk, and formats all three along with the percentage saved. The OK
 * command closes both the reduction and options dialogs through the dialog service.
 */
using System.IO;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Cleanse.ReduceFileSize;

namespace PlatformCommon
{
  public class ReduceFileSizeResultViewModel : BaseViewModel
  {
    public ReduceFileSizeResultViewModel(ReduceFileSizeData pData, IReduceFileSizeDialogService pDialogService)
    {
      Data = pData;
      DialogService = pDialogService;

      FileName = pData.FileName;

      Original = ReduceFileSizeOptionsViewModel.FormatSizeOfBytes(pData.FileSize);
      Estimated = ReduceFileSizeOptionsViewModel.FormatSizeOfBytes(pData.FileSizeReduced);

      // FileInfo.Length throws FileNotFoundException when the file is absent, so the reduced file
      // must already exist at pData.FileName when this view model is built.
      FileInfo lSizeReducesFile = new FileInfo(pData.FileName);
      Final = ReduceFileSizeOptionsViewModel.FormatSizeOfBytes(lSizeReducesFile.Length);

      // The cast forces float division; integer division would truncate the ratio to 0 for any
      // smaller file. A 1000-byte file reduced to 400 bytes gives 0.4, so Percent shows 100 - 40 =
      // 60.
      float lReductionRatio = lSizeReducesFile.Length / (float)pData.FileSize;

      Percent = ReduceFileSizeOptionsViewModel.FormatPercent(100 - lReductionRatio * 100);

      OkPressedResultDialogCommand = new RelayCommand(OkPressedResultDialogCommandExecute, this);
    }

    public ReduceFileSizeData Data { get; private set; }

    public IReduceFileSizeDialogService DialogService { get; private set; }

    public RelayCommand OkPressedResultDialogCommand { get; private set; }

    #region Properties

    private string _fileName;
    public string FileName
    {
      get { return _fileName; }

      set
      {
        _fileName = value;
        NotifyPropertyChanged("FileName");
      }
    }

    private string _original;
    public string Original
    {
      get { return _original; }

      set
      {
        _original = value;
        NotifyPropertyChanged("Original");
      }
    }

    private string _estimated;
    public string Estimated
    {
      get { return _estimated; }

      set
      {
        _estimated = value;
        NotifyPropertyChanged("Estimated");
      }
    }

    private string _final;
    public string Final
    {
      get { return _final; }

      set
      {
        _final = value;
        NotifyPropertyChanged("Final");
      }
    }

    private string _percent;
    public string Percent
    {
      get { return _percent; }

      set
      {
        _percent = value;
        NotifyPropertyChanged("Percent");
      }
    }

    public string Title
    {
      get { return Resources.StrResults; }
    }

    #endregion

    private void OkPressedResultDialogCommandExecute(object pCallback)
    {
      // The reduction dialog is dismissed first, then the options dialog; the command parameter is
      // ignored.
      DialogService.DismissReductionDialog();
      DialogService.DismissOptionsDialog();
    }
  }
}
