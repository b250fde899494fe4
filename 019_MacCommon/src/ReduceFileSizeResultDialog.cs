/*
 * Presents the outcome of a size reduction as a fixed table: the file name in bold, then four rows
 * for the original, estimated, final and percent values. All of these are read once from a
 * ReduceFileSizeResultViewModel at construction, with no later updates. Captions and values form
 * two stacks that both chain down from the file name label with the same spacing and the same
 * 20-point side insets. Each caption and its value therefore share a row at full width, and left
 * and right alignment keep the texts apart. OK is the only button; it runs the view model's result
 * command and then the base OK handling.
 */
using AppKit;
using Mirilix.Apple.Resources;
using MacUIControls;
using PlatformCommon;
using System.IO;

namespace Mac.Common
{
    public class ReduceFileSizeResultDialog : BBPanel
    {
        public new ReduceFileSizeResultViewModel ViewModel { get; private set; }

        private BBLabel _fileNameLabel;
        private BBLabel _originalLabel;
        private BBLabel _estimatedLabel;
        private BBLabel _finalLabel;
        private BBLabel _percentLabel;

        private BBLabel _originalValueLabel;
        private BBLabel _estimatedValueLabel;
        private BBLabel _finalValueLabel;
        private BBLabel _percentValueLabel;

        public ReduceFileSizeResultDialog(ReduceFileSizeResultViewModel pViewModel) : base(pViewModel.Title)
        {
            this.ViewModel = pViewModel;
            SetupElements();
        }        
        public override void OkPressed()
        {            
            // The result command runs before the base OK handling.
            ViewModel.OkPressedResultDialogCommand.Execute(null);
            base.OkPressed();
        }
        private void SetupElements()
        {
            // Each setup call anchors its label under one created earlier (captions under
            // captions, values under values, both starting at the file name), so this order must
            // be kept.
            FileNameLabel();
            OriginalLabel();            
            EstimatedLabel();
            FinalLabel();
            PercentLabel();

            OriginalValueLabel();
            EstimatedValueLabel();
            FinalValueLabel();            
            PercentValueLabel();
        }
        private void FileNameLabel()
        {
            // Path.GetFileName drops the directory part, so only the name and extension are shown;
            // a path ending in a separator yields an empty string.
            _fileNameLabel = new BBLabel(Path.GetFileName(ViewModel.FileName));
            _fileNameLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            // Wrap width is tied to the panel's 400-point Width.
            _fileNameLabel.PreferredMaxLayoutWidth = Width;
            _fileNameLabel.Font = NSFont.BoldSystemFontOfSize(12);
            _fileNameLabel.Alignment = NSTextAlignment.Center;
            // The top row sits directly under the title field: no gap, 20 high, and 20 in from
            // both sides.
            ReduceFileSizeDialog.AddComponent(_fileNameLabel, this.ContentView, TitleField, 0, 20, 20, 20);
        }
        private void OriginalLabel()
        {
            _originalLabel = new BBLabel(Resources.StrOriginalResult);
            _originalLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _originalLabel.Alignment = NSTextAlignment.Left;
            // Each row is 12 high with a 5-point gap, so rows advance by 17; the percent row ends
            // 4 × 17 = 68 points below the file name.
            ReduceFileSizeDialog.AddComponent(_originalLabel, this.ContentView, _fileNameLabel, 5, 12, 20, 20);
        }
        private void EstimatedLabel()
        {
            _estimatedLabel = new BBLabel(Resources.StrEstimatedColon);
            _estimatedLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _estimatedLabel.Alignment = NSTextAlignment.Left;
            ReduceFileSizeDialog.AddComponent(_estimatedLabel, this.ContentView, _originalLabel, 5, 12, 20, 20);
        }
        private void FinalLabel()
        {
            _finalLabel = new BBLabel(Resources.StrFinalResult);
            _finalLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _finalLabel.Alignment = NSTextAlignment.Left;
            ReduceFileSizeDialog.AddComponent(_finalLabel, this.ContentView, _estimatedLabel, 5, 12, 20, 20);
        }
        private void PercentLabel()
        {
            _percentLabel = new BBLabel(Resources.StrPercentResult);
            _percentLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _percentLabel.Alignment = NSTextAlignment.Left;
            ReduceFileSizeDialog.AddComponent(_percentLabel, this.ContentView, _finalLabel, 5, 12, 20, 20);
        }
        private void OriginalValueLabel()
        {
            _originalValueLabel = new BBLabel(ViewModel.Original);
            _originalValueLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _originalValueLabel.Alignment = NSTextAlignment.Right;
            // Anchored to the file name label with the same geometry as _originalLabel, so this
            // value lands on the original row at its right end.
            ReduceFileSizeDialog.AddComponent(_originalValueLabel, this.ContentView, _fileNameLabel, 5, 12, 20, 20);
        }
        private void EstimatedValueLabel()
        {
            _estimatedValueLabel = new BBLabel(ViewModel.Estimated);
            _estimatedValueLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _estimatedValueLabel.Alignment = NSTextAlignment.Right;
            ReduceFileSizeDialog.AddComponent(_estimatedValueLabel, this.ContentView, _originalValueLabel, 5, 12, 20, 20);
        }
        private void FinalValueLabel()
        {
            _finalValueLabel = new BBLabel(ViewModel.Final);
            _finalValueLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _finalValueLabel.Alignment = NSTextAlignment.Right;
            ReduceFileSizeDialog.AddComponent(_finalValueLabel, this.ContentView, _estimatedValueLabel, 5, 12, 20, 20);
        }
        private void PercentValueLabel()
        {
            _percentValueLabel = new BBLabel(ViewModel.Percent);
            _percentValueLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _percentValueLabel.Alignment = NSTextAlignment.Right;
            ReduceFileSizeDialog.AddComponent(_percentValueLabel, this.ContentView, _finalValueLabel, 5, 12, 20, 20);
        }


        public ReduceFileSizeDialogService DialogServiceMac { get; set; }


        protected override bool HasOkButton
        {
            get
            {
                return true;
            }
        }
        protected override bool HasCancelButton
        {
            get
            {
                return false;
            }
        }
        protected override bool HasDefaultsButton
        {
            get
            {
                return false;
            }
        }
        protected override int Width
        {
            get
            {
                return 400;
            }
        }
        protected override int Height
        {
            get
            {
                return 180;
            }
        }
    }
}
