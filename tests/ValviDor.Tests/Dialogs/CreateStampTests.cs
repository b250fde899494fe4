/*
 * Checks that the create-stamp dialog keeps OK disabled while opacity is 150. Once opacity is 50,
 * it writes the stamp as a PDF named after its subject into the folder given to the stamp creator.
 */
using System.IO;
using Mirilix.PDF;
using ValviDor.Model.PDF.Core;
using ValviDor.ViewModel.Core.Stamps;
using PlatformCommon;
using Xunit;

namespace ValviDor.Tests.Dialogs
{
    public class CreateStampTests
    {
        [Fact]
        public void AStampIsMadeInTheFolderUnderItsSubjectOnceItsValuesAreValid()
        {
            // The folder isn't created here, so the cleanup checks that it exists; the stamp
            // creator must make it when writing.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var dialog = new CreateStampViewModel(new PDFStampCreator(new Documents(null), folder), new UnitsManager(), "Reviewer");
                dialog.Subject = "Approved";
                dialog.Width.Text = "2";
                dialog.Height.Text = "1";
                dialog.Opacity.Text = "150";
                // An opacity of 150 is out of range, so OK can't run.
                Assert.False(dialog.OkCommand.CanExecute(null));

                dialog.Opacity.Text = "50";
                dialog.OkCommand.Execute(null);

                // The file name is the subject plus .pdf; the author name passed in plays no part
                // in it.
                Assert.Equal(Path.Combine(folder, "Approved.pdf"), dialog.CreatedStampPath);
                Assert.True(File.Exists(dialog.CreatedStampPath));
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
