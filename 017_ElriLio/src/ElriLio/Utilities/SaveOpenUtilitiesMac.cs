/*
 * Shows the macOS save and open panels through the BB panel wrappers and returns the choice as
 * result objects. Each method sets the panel fields it needs, runs the panel modally, and reports
 * OK when it returns 1. Extensions may be given with or without dots, since every dot is removed
 * before the panel gets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MacUIControls;
using Mirilix.Core.Utilities;

namespace ElriLio.Utilities
{
    public class SaveOpenUtilitiesMac : ISaveOpenUtilities
    {
        public SaveOpenUtilitiesMac()
        {

        }

        public SaveDialogResult GetSaveFileLocation(string pFileToSave, List<string> pAllowedExtensions, string pInitialDirectory, string pDialogTitle)
        {
            // Obtained from a static property; each call sets the fields it relies on before
            // running the panel.
            IBBSavePanel sp = BBSavePanel.SavePanel;

            sp.Directory = pInitialDirectory;
            sp.ExtensionHidden = false;

            // Removes every dot, so ".pdf" becomes "pdf"; a null list throws inside Select.
            sp.AllowedFileTypes = pAllowedExtensions.Select(extension => extension.Replace(".", string.Empty)).ToArray();

            sp.NameFieldStringValue = pFileToSave;

            // With a null title, both the title and the button prompt keep whatever values the
            // panel already has.
            if (pDialogTitle != null)
            {
                sp.Title = pDialogTitle;
                sp.Prompt = pDialogTitle;
            }

            // 1 is AppKit's OK response; cancel and other responses give OK false.
            var iModalResult = (int)sp.RunModal();
            // FileName is null when the panel has no URL.
            return new SaveDialogResult()
            {
                OK = iModalResult == 1,
                FileName = sp.Url?.Path
            };
        }

        public SaveDialogResult GetSaveFolderLocation(string pDialogTitle)
        {
            IBBOpenPanel dialog = BBOpenPanel.OpenPanel;

            // Only folders can be picked, and the panel lets the user create new ones.
            dialog.CanChooseFiles = false;
            dialog.CanChooseDirectories = true;
            dialog.CanCreateDirectories = true;

            if (pDialogTitle != null)
            {
                dialog.Title = pDialogTitle;
                dialog.Prompt = pDialogTitle;
            }
            var iModalResult = (int)dialog.RunModal();
            return new SaveDialogResult()
            {
                OK = iModalResult == 1,
                FileName = dialog.Url?.Path
            };
        }

        public OpenDialogResult GetFilesToOpen(List<string> pAllowedExtensions, string pInitialDirectory, bool pMultipleSelection, string pDialogTitle = null)
        {
            IBBOpenPanel dialog = BBOpenPanel.OpenPanel;

            dialog.CanChooseFiles = true;
            dialog.CanChooseDirectories = false;

            dialog.AllowsMultipleSelection = pMultipleSelection;

            dialog.AllowedFileTypes = pAllowedExtensions.Select(extension => extension.Replace(".", string.Empty)).ToArray();

            if (pDialogTitle != null)
            {
                dialog.Title = pDialogTitle;
                dialog.Prompt = pDialogTitle;
            }
            var iModalResult = (int)dialog.RunModal();
            // FilePaths holds every selected path, and more than one only when multiple selection
            // is on.
            return new OpenDialogResult()
                                       {
                                           OK = iModalResult == 1,
                                           FilePaths = dialog.Urls.Select(url => url.Path).ToList()
                                       };
        }
    }
}
