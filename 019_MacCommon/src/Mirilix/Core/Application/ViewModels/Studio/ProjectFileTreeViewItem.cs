using System.ComponentModel;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A folder or file row of a project's file tree; the root folder has no parent. The rows
    /// tell their cells through PropertyChanged when their state changes.
    /// </summary>
    public abstract class ProjectFileTreeViewItem : INotifyPropertyChanged
    {
        bool _isExpanded;
        bool _isSelected;
        bool _includeInSync;
        bool _isCut;

        protected ProjectFileTreeViewItem(ProjectFolderNode pParent)
        {
            Parent = pParent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ProjectFolderNode Parent { get; private set; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            protected set { SetValue(ref _isExpanded, value, "IsExpanded"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetValue(ref _isSelected, value, "IsSelected"); }
        }

        /// <summary>
        /// True when the row's local copy is kept in step with the server.
        /// </summary>
        public bool IncludeInSync
        {
            get { return _includeInSync; }
            set { SetValue(ref _includeInSync, value, "IncludeInSync"); }
        }

        /// <summary>
        /// True while the row is cut, waiting to be pasted elsewhere.
        /// </summary>
        public bool IsCut
        {
            get { return _isCut; }
            set { SetValue(ref _isCut, value, "IsCut"); }
        }

        // What the user's rights in the folder allow for the row.

        public bool CanWrite { get; set; }

        public bool CanDelete { get; set; }

        public bool CanRename { get; set; }

        protected void SetValue(ref bool pField, bool pValue, string pPropertyName)
        {
            if (pField == pValue)
            {
                return;
            }
            pField = pValue;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
    }
}
