namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A file picked to go into a session or a project. A file picked from the disk has only its
    /// local path; its name is then the path's file name.
    /// </summary>
    public class FileModel
    {
        string _name;

        public FileModel(string pFilePath, string pName, bool pIsOpen, string pId, string pPassword)
        {
            FilePath = pFilePath;
            _name = pName;
            IsOpen = pIsOpen;
            Id = pId;
            Password = pPassword;
        }

        public string FilePath { get; private set; }

        public string Name
        {
            get { return string.IsNullOrEmpty(_name) ? System.IO.Path.GetFileName(FilePath) : _name; }
        }

        /// <summary>
        /// True for a document already open in the application.
        /// </summary>
        public bool IsOpen { get; private set; }

        public string Id { get; private set; }

        public string Password { get; private set; }
    }
}
