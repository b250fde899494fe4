using System;
using Mirilix.Core.Utilities;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// Base of the view models that the dialog service shows. The application sets the dialog
    /// service and the main-thread invoker once at start (SetDefaultDialogService,
    /// SetDefaultMainThreadInvoker); each view model takes the defaults in force when it is created.
    /// </summary>
    public abstract class ViewModel : IViewModel
    {
        private static IDialogService _defaultDialogService;
        private static IMainThreadInvoker _defaultMainThreadInvoker;

        #region Instancing methods
        protected ViewModel()
        {
            DialogService = _defaultDialogService;
            MainThreadInvoker = _defaultMainThreadInvoker;
        }
        #endregion

        #region Defaults
        public static void SetDefaultDialogService(IDialogService pDialogService)
        {
            _defaultDialogService = pDialogService;
        }

        /// <summary>
        /// The dialog service set at start, whose registered factories make the views of view models.
        /// </summary>
        public static IDialogService DefaultDialogService
        {
            get { return _defaultDialogService; }
        }

        public static void SetDefaultMainThreadInvoker(IMainThreadInvoker pMainThreadInvoker)
        {
            _defaultMainThreadInvoker = pMainThreadInvoker;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Shows this view model's dialog and alerts; null when no default was set before the view
        /// model was created.
        /// </summary>
        public IDialogService DialogService { get; protected set; }

        public IMainThreadInvoker MainThreadInvoker { get; protected set; }
        #endregion
    }
}
