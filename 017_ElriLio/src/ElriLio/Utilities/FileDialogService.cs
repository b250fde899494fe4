/*
 * Shows macOS open and save panels for the shared file dialog interface and hands back what the
 * user picked. Each method builds a fresh panel, copies the optional filters, title and starting
 * folder onto it, runs it modally and blocks until the user closes it. It then wraps the outcome
 * in an already completed task, so awaiting callers never wait asynchronously. Both methods strip
 * dots from extensions through the same helper before giving them to AppKit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using AppKit;
using Mirilix.Core.Utilities;
using ValviDor.Model.Core.Interfaces;

namespace ElriLio.Utilities
{
    public class FileDialogService : IFileDialogService
    {
        private NSWindow _window;

        public FileDialogService(NSWindow pWindow)
        {
            _window = pWindow;
        }

        public Task<OpenDialogResult> ShowOpenFileDialog(IEnumerable<string> pAllowedExtensions, bool pAllowMultipleSelection, string pInitialDirectory = null, string pDialogTitle = null)
        {
            NSOpenPanel openPanel = new NSOpenPanel();
            openPanel.CanChooseFiles = true;
            openPanel.CanChooseDirectories = false;
            openPanel.CanCreateDirectories = false;
            openPanel.AllowsMultipleSelection = pAllowMultipleSelection;

            if (pAllowedExtensions != null)
                openPanel.AllowedFileTypes = GetAllowedFileTypes(pAllowedExtensions);
            if (pInitialDirectory != null)
                openPanel.Directory = pInitialDirectory;
            if (pDialogTitle != null)
            {
                openPanel.Title = pDialogTitle;
                // Prompt is the text of the confirm button, so a supplied title also replaces that
                // button's label.
                openPanel.Prompt = pDialogTitle;
            }
            nint runModalResult = openPanel.RunModal();

            // RunModal returns 1 for the OK response; any other value, such as a cancel, makes OK
            // false.
            var dialogResult = new OpenDialogResult
            {
                OK = (runModalResult == 1),
                FilePaths = openPanel.Urls.Select(url => url.Path).ToList()
            };

            return Task.FromResult(dialogResult);
        }

        public Task<SaveDialogResult> ShowSaveFileDialog(string pFileName = null, IEnumerable<string> pAllowedExtensions = null, string pInitialDirectory = null, string pDialogTitle = null)
        {
            NSSavePanel savePanel = new NSSavePanel();
            savePanel.Delegate = new CustomSavePanelDelegate();

            if (pAllowedExtensions != null)
                savePanel.AllowedFileTypes = GetAllowedFileTypes(pAllowedExtensions);
            if (pDialogTitle != null)
            {
                savePanel.Title = pDialogTitle;
                savePanel.Prompt = pDialogTitle;
            }
            if (pInitialDirectory != null)
                savePanel.Directory = pInitialDirectory;

            var taskCompletionSource = new TaskCompletionSource<SaveDialogResult>();
            nint runModalResult = savePanel.RunModal();

            // Url is read with a null check, so FileName is null whenever the panel holds no URL.
            var dialogResult = new SaveDialogResult
            {
                OK = (runModalResult == 1),
                FileName = savePanel.Url?.Path
            };

            return Task.FromResult(dialogResult);
        }

        /// <summary>
        /// AppKit expects bare extensions, so ".pdf" becomes "pdf"; a null sequence never reaches
        /// this helper because both callers check for null first.
        /// </summary>
        private string[] GetAllowedFileTypes(IEnumerable<string> pAllowedExtensions)
        {
            return pAllowedExtensions.Select(extension => extension.Replace(".", string.Empty)).ToArray();
        }

        private class CustomSavePanelDelegate : NSOpenSavePanelDelegate
        {
            public override string UserEnteredFilename(NSSavePanel panel, string filename, bool confirmed)
            {
                return filename;
            }
        }
        
    }
}
