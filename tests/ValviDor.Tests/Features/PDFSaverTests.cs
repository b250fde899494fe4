/*
 * Checks that the saver asks its registration check first and only then saves. For a document that
 * has never been saved, it then asks the save dialog for a place, writes the file there and takes
 * that path as the document's name. A fake dialog service stands in for the platform dialogs and
 * counts each question, so the test can show that a refusal never reaches a dialog.
 */
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.PDF;
using Xunit;

namespace ValviDor.Tests.Features
{
    public class PDFSaverTests
    {
        /// <summary>Answers every save dialog with one path and counts the questions.</summary>
        private class ChosenPath : ISaveOpenUtilities
        {
            private readonly string m_sPath;
            public int Asked;
            public ChosenPath(string pPath) { m_sPath = pPath; }
            /// <summary>
            /// Every file dialog is answered OK with the one stored path, so any save lands on the
            /// test's temporary file.
            /// </summary>
            public SaveDialogResult GetSaveFileLocation(string pFileToSave, List<string> pAllowedExtensions, string pInitialDirectory, string pDialogTitle)
            {
                Asked++;
                return new SaveDialogResult { OK = true, FileName = m_sPath };
            }
            /// <summary>
            /// A folder request is counted but declined, so an unexpected folder question still
            /// shows up in Asked.
            /// </summary>
            public SaveDialogResult GetSaveFolderLocation(string pDialogTitle) { Asked++; return new SaveDialogResult { OK = false }; }
            public OpenDialogResult GetFilesToOpen(List<string> pAllowedExtensions, string pInitialDirectory, bool pMultipleSelection, string pDialogTitle = null) => new OpenDialogResult();
        }

        [Fact]
        public void ADeclinedRegistrationSavesNothingAndANewDocumentIsSavedWhereTheUserPicks()
        {
            // A random name in the temp folder keeps runs apart and makes sure no file exists
            // before the save.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
            var dialogs = new ChosenPath(path);
            var document = new Documents(null).CreateNewDocument("Untitled.pdf", false);
            try
            {
                // The second argument answers the registration question; with false, neither Save
                // nor SaveAll may ask a dialog or write anything.
                var refused = new PDFSaver(dialogs, () => false, Document.SaveTypeEnum.FULL);
                Assert.False(refused.Save(document));
                Assert.False(refused.SaveAll(new[] { document }));
                Assert.Equal(0, dialogs.Asked);
                Assert.False(File.Exists(path));

                var saver = new PDFSaver(dialogs, () => true, Document.SaveTypeEnum.FULL);
                Assert.True(saver.Save(document));
                // One question is expected because the new document has no file name yet and must
                // be placed by the user.
                Assert.Equal(1, dialogs.Asked);
                Assert.True(File.Exists(path));
                Assert.Equal(path, document.FullFileName);
            }
            finally
            {
                // Runs even when an assertion fails, so no PDF is left in the temp folder.
                File.Delete(path);
            }
        }
    }
}
