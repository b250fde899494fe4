using AppKit;
using System;
using Foundation;

namespace MacUIControls
{
    /// <summary>
    /// Abstraction over a file-save dialog, so save logic depends on this interface rather than on
    /// NSSavePanel directly. The target location appears twice, as the Directory string and as
    /// DirectoryUrl, and Filename and Url both give the chosen path. Callers should pick one form
    /// and use it consistently. RunModal blocks until the panel closes, while BeginSheet returns at
    /// once and passes the nint response to pCompletion later.
    /// </summary>
    public interface IBBSavePanel
    {
        /// <summary>
        /// Gets or sets an array of file types that are allowed as return 
        /// values for save panels. File types can be specified as filename
        /// extensions or as 4 character o-types. A file is allows if 
        /// it's of one of the specified file types.
        /// </summary>
        string[] AllowedFileTypes { get; set; }

        /// <summary>
        /// Gets or sets an option to permit the user to create a directory
        /// </summary>
        bool CanCreateDirectories { get; set; }

        /// <summary>
        /// Gets or sets whether the extension appears in the name field.
        /// </summary>
        bool ExtensionHidden { get; set; }

        /// <summary>
        /// Gets or sets the filename in the name field.
        /// </summary>
        string NameFieldStringValue { get; set; }

        /// <summary>
        /// Gets or sets the title for the save panel.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the text for the accept button. 
        /// </summary>
        string Prompt { get; set; }

        /// <summary>
        /// Gets or sets the directory for the save panel.
        /// </summary>
        string Directory { get; set; }

        /// <summary>
        /// Gets the fullpath for the name field.
        /// </summary>
        string Filename { get; }

        /// <summary>
        /// Displays the save panel as a modal dialog.
        /// This method displays the receiver, allows the user to choose a path, and then 
        /// indicates how the user dismissed the panel. 
        /// This method also determines whether or not the chosen path is valid, and 
        /// asks the user how to proceed if it's invalid - show another panel, 
        /// continue with the save, or cancel.
        /// </summary>
        nint RunModal();

        /// <summary>
        /// Asynchronously displays the receiver as a sheet on a specified document window.
        /// This method displays the receiver, allows the user to choose a path, and then
        /// indicates how the user dismissed the panel.
        /// </summary>
        void BeginSheet(NSWindow pWindow, Action<nint> pCompletion);

        /// <summary>
        /// Gets the URL selected by the user
        /// </summary>
        NSUrl Url { get; }

        /// <summary>
        /// Gets or sets the directory for the save panel.
        /// </summary>
        NSUrl DirectoryUrl { get; set; }
    }
}
