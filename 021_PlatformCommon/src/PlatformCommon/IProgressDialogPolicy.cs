/*
 * Shows a progress dialog for a given view model.
 */
using Mirilix.Core.Application;

namespace PlatformCommon
{
    public interface IProgressDialogPolicy
    {
        void ShowProgressDialog(ProgressDialogViewModel pViewModel);
    }
}
