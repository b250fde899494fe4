using System;
using System.ComponentModel;
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application.ViewModel
{
    /// <summary>
    /// Base of the shared dialog and panel view models. A property setter calls
    /// NotifyPropertyChanged with the property's name, which tells the bound views; other objects
    /// may call it too when they change state the view model shows. A view model is also the
    /// command manager of the commands it creates with itself as their manager.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged, ICommandManager
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler RequerySuggested;

        /// <summary>
        /// The framework-wide command manager, for commands that are not bound to this view model.
        /// </summary>
        protected ICommandManager CommandManager
        {
            get { return AFramework.Core.CommandManager; }
        }

        public void NotifyPropertyChanged(string pPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
    }
}
