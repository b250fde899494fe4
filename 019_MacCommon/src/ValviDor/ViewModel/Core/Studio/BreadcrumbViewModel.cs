using System.Windows.Input;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// One folder of the explorer's path; its command shows that folder.
    /// </summary>
    public class BreadcrumbViewModel : IBreadcrumbViewModel
    {
        public BreadcrumbViewModel(string pText, string pIcon, ICommand pCommand)
        {
            Text = pText;
            Icon = pIcon;
            Command = pCommand;
        }

        public string Text { get; }

        public string Icon { get; }

        public ICommand Command { get; }
    }
}
