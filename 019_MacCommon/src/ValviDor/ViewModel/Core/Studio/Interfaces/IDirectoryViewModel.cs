using System.Collections.Generic;
using ValviDor.ViewModel.Core.Studio;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// A project folder. Its sub-folders and its whole content (folders and files) are loaded
    /// when first asked for; Result is null until then.
    /// </summary>
    public interface IDirectoryViewModel : IStudioItemViewModel
    {
        AsyncResult<IEnumerable<IStudioItemViewModel>> Directories { get; }

        AsyncResult<IEnumerable<IStudioItemViewModel>> Items { get; }
    }
}
