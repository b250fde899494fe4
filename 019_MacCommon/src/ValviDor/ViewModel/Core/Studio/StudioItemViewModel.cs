using Mirilix.Core.Application.ViewModel;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// Base of the Studio view models shown under a name, such as a project's dashboard.
    /// </summary>
    public abstract class StudioItemViewModel : BaseViewModel
    {
        protected StudioItemViewModel(string pName)
        {
            Name = pName;
        }

        public string Name { get; }
    }
}
