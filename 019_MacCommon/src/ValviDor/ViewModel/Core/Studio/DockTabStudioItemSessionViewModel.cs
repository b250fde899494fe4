using Mirilix.Core.Application.ViewModel;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// A session row of the Studio tab's navigator.
    /// </summary>
    public class DockTabStudioItemSessionViewModel : BaseViewModel
    {
        public DockTabStudioItemSessionViewModel(string pId, string pName, string pIcon, bool pIsArchived)
        {
            Id = pId;
            Name = pName;
            Icon = pIcon;
            IsArchived = pIsArchived;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string Icon { get; private set; }

        /// <summary>
        /// A finished session; its row is drawn dimmed.
        /// </summary>
        public bool IsArchived { get; private set; }

        /// <summary>
        /// The name and the ID, one a line.
        /// </summary>
        public string ToolTip
        {
            get { return Name + "\n" + Id; }
        }
    }
}
