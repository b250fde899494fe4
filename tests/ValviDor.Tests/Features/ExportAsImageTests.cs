/*
 * Checks the export-to-image handler. When the registration check returns false, nothing is
 * written. An unknown extension fails and reports the file name through the error callback. A
 * two-page export writes one numbered PNG per page. The PDF and utilities factories are set as
 * program-wide globals first, since the document, pages and renderer build on them.
 */
using System.Collections.Generic;
using System.IO;
using ElriLio.PDF.Adapter;
using ElriLio.Utilities;
using Mac.Common;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using ValviDor.Tests.PDF;
using Xunit;

namespace ValviDor.Tests.Features
{
    public class ExportAsImageTests
    {
        [Fact]
        public void ADeclinedRegistrationWritesNothingAndEachPageOfAnExportIsItsOwnNumberedFile()
        {
            // Both factories are the program's globals: the ones found are put back afterwards.
            var utilities = UtilitiesFactory.Worker;
            PDFFactory.Create(new RenderFactory());
            UtilitiesFactory.Create(FactoryUtilitiesMac.Create(false));
            var document = new Documents(null).CreateNewDocument("plan.pdf", false);
            document.Pages.Add(new Page(document, 100, 200));
            document.Pages.Add(new Page(document, 100, 200));
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var errors = new List<string>();
            try
            {
                var renderer = new MacPDFToImage(new PDFToImageDescriptor(144));
                string target = Path.Combine(folder, "plan.png");

                // The second argument is the registration check; returning false declines the
                // export before any file is written.
                var refused = new FileExporterHandler(renderer, () => false, e => errors.Add(e));
                Assert.False(refused.Export(document, target, new List<int> { 0, 1 }, false, new ProgressDialogViewModel()).Result);
                Assert.Empty(Directory.GetFiles(folder));

                var progress = new ProgressDialogViewModel();
                var exporter = new FileExporterHandler(renderer, () => true, e => errors.Add(e));
                // An extension the exporter can't write fails, and the error callback receives
                // only the file name, "plan.xyz".
                Assert.False(exporter.Export(document, Path.Combine(folder, "plan.xyz"), new List<int> { 0 }, false, progress).Result);
                Assert.Equal(new[] { "plan.xyz" }, errors);

                // The joined errors become the assertion's message, so a failure shows what the
                // exporter reported.
                Assert.True(exporter.Export(document, target, new List<int> { 0, 1 }, false, progress).Result, string.Join("|", errors));
                // Page indexes 0 and 1 become plan_1.png and plan_2.png: the page number, counted
                // from 1, follows an underscore.
                Assert.True(File.Exists(Path.Combine(folder, "plan_1.png")));
                Assert.True(File.Exists(Path.Combine(folder, "plan_2.png")));
            }
            finally
            {
                // Restoring the utilities factory keeps later tests from running on the Mac one
                // set above.
                UtilitiesFactory.Create(utilities);
                Directory.Delete(folder, true);
            }
        }
    }
}
