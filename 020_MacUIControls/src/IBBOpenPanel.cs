using System;
using System.Linq;
using Foundation;

namespace MacUIControls
{
    /// <summary>
    /// Abstraction over a file-open dialog, so code that picks files depends on this interface
    /// rather than on NSOpenPanel directly. Read Url or Urls only after RunModal returns; with
    /// multiple selection allowed, Urls is the list to use, since Url gives a single selection.
    /// RunModal returns nint to match the AppKit modal response type.
    /// </summary>
    public interface IBBOpenPanel
    {
        /// <summary>
        /// Gets or sets an array of file types that are allowed as return 
        /// values for open panels. File types can be specified as 
        /// filename extensions
        /// or as 4-character OSTypes. A file is allowed if it is of one 
        /// of the specified file types.
        /// </summary>
        string[] AllowedFileTypes { get; set; }

        /// <summary>
        /// Determines whether a user can select multiple files in the file selection dialog.
        /// </summary>
        bool AllowsMultipleSelection { get; set; }

        /// <summary>
        /// Determines whether the user can create directories from this dialog.
        /// </summary>
        bool CanCreateDirectories { get; set; }

        /// <summary>
        /// Determines whether the user can choose a directory in this dialog.
        /// </summary>
        bool CanChooseDirectories { get; set; }

        /// <summary>
        /// Determines whether the user can choose a file in this dialog.
        /// </summary>
        bool CanChooseFiles { get; set; }

        /// <summary>
        /// A string displayed as the title of the open panel.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// A string that is used in prompting the user to select or create files. Replaces 
        /// the default "Choose" text in the accept button on the file dialog.
        /// </summary>
        string Prompt { get; set; }

        /// <summary>
        /// Displays the open panel
        /// </summary>
        nint RunModal();

        /// <summary>
        /// Returns the URLs selected by the user. If the user can select multiple files, 
        /// the URLs are sorted in alphabetical order.
        /// </summary>
        NSUrl[] Urls { get; }

        /// <summary>
        /// Returns the URL selected by the user.
        /// </summary>
        NSUrl Url { get; }

        /// <summary>
        /// Gets or sets the directory for the open panel.
        /// </summary>
        NSUrl DirectoryUrl { get; set; }
    }
}
