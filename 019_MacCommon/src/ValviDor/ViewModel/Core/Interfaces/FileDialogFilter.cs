using System;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// A named group of file extensions for an open or save dialog. Each extension starts with a
    /// period (".pdf"); ".*" allows any file.
    /// </summary>
    public class FileDialogFilter
    {
        public FileDialogFilter(string pName, string[] pExtensions)
        {
            Name = pName;
            Extensions = pExtensions;
        }

        public string Name { get; private set; }

        public string[] Extensions { get; private set; }
    }
}
