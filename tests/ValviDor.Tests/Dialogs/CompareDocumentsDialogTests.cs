/*
 * Drives the compare-documents dialog's view model end to end with real services. Two one-page PDF
 * files are written to a temporary folder, and a comparison engine is built on the same service
 * API. The Printed preset is made active with its output folder under the temp folder. The first
 * Compare runs while the second document points at a file that doesn't exist: it must fail and
 * leave the result as Cancel. Once the path is corrected, Compare succeeds, sets OK and writes
 * new_compare.pdf into the preset's output folder.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using Mac.Common.CompareDocuments;
using Mirilix.Core.Utilities.GUI;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using ValviDor.ViewModel.Core.CompareDocuments;
using ValviDor.ViewModel.Core.PageRange;
using Xunit;

namespace ValviDor.Tests.Dialogs
{
    public class CompareDocumentsDialogTests
    {
        /// <summary>
        /// The smallest PDF text that parses as a single 100 by 100 point page: a catalog, a page
        /// tree with one kid, the page, and a trailer naming the catalog.
        /// </summary>
        const string OnePagePdf = "%PDF-1.4\n1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj\n"
            + "2 0 obj << /Type /Pages /Kids [3 0 R] /Count 1 >> endobj\n"
            + "3 0 obj << /Type /Page /Parent 2 0 R /MediaBox [0 0 100 100] >> endobj\ntrailer << /Root 1 0 R >>\n%%EOF";

        /// <summary>
        /// Holds the presets and the active one. Change subscriptions are ignored because nothing
        /// here listens for them.
        /// </summary>
        class PresetList : IComparisonSettingsManager
        {
            public ObservableCollection<IComparisonSettingsModel> Presets { get; } = new ObservableCollection<IComparisonSettingsModel>();
            public IComparisonSettingsModel Active { get; set; }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }

        [Fact]
        public void OkWritesTheResultBesideTheChosenFolderAndAMissingDocumentKeepsTheDialogOpen()
        {
            // A random folder name keeps runs apart; the finally block removes it with everything
            // written inside.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                string oldPath = Path.Combine(folder, "old.pdf"), newPath = Path.Combine(folder, "new.pdf");
                File.WriteAllText(oldPath, OnePagePdf);
                File.WriteAllText(newPath, OnePagePdf);
                var api = new CompareDocsServiceAPI(new Documents(null), null, new PDFGraphicsFactory(), null, null, null, null);
                var engine = new CompareDocumentsEngine(api, new PageRasterizer(api), new HistogramClouder(new RightHug(), new IslandChecker()), null, null);
                var presets = new PresetList { Active = ComparisonSettingsConstants.CreatePrinted(Path.Combine(folder, "out")) };
                var docA = new CompareDocsPageRangeViewModel(api, 0, oldPath) { FileName = oldPath };
                // docB starts on a path with no file behind it, which is what makes the first
                // Compare fail.
                var docB = new CompareDocsPageRangeViewModel(api, 0, Path.Combine(folder, "missing.pdf"));
                var dialog = new CompareDocumentsViewModel(docA, docB, new ObservableCollection<string>(), api, engine, presets, null, null);

                Assert.False(dialog.Compare());
                Assert.Equal(BBDialogResult.Cancel, dialog.Result);

                // Pointing docB at the real file is the only change between the two Compare calls.
                docB.FileName = newPath;
                Assert.True(dialog.Compare());
                Assert.Equal(BBDialogResult.OK, dialog.Result);
                // The output is named after the new document with _compare added, inside the
                // preset's out folder.
                Assert.True(File.Exists(Path.Combine(folder, "out", "new_compare.pdf")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
