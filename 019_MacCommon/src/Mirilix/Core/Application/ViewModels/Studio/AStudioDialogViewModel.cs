using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirilix.Core.Application.ViewModel;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Base of the Studio dialog view models: a property set to a new value tells the dialog
    /// through PropertyChanged, under the property's own name, which the dialogs switch on.
    /// </summary>
    public abstract class AStudioDialogViewModel : BaseViewModel
    {
        protected void SetValue<T>(ref T pField, T pValue, [CallerMemberName] string pPropertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(pField, pValue))
            {
                return;
            }
            pField = pValue;
            NotifyPropertyChanged(pPropertyName);
        }
    }
}
