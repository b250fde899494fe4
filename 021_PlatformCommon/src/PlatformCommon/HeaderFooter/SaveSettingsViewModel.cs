using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Xml;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Strings = Mirilix.Apple.Resources.Resources;

namespace PlatformCommon.HeaderFooter
{
    /// <summary>
    /// The saved header/footer settings by name, as the manager keeps them: index 0 is the unsaved
    /// custom setting (its name is empty) and cannot be deleted. IsDirty tells whether the current
    /// setting has been changed since it was chosen or saved.
    /// </summary>
    public class SaveSettingsViewModel : BaseViewModel
    {
        private int _currentIndex;
        private bool _isDirty;
        private List<string> _settings;

        public SaveSettingsViewModel(HeadersAndFootersViewModel pHeadersFootersViewModel)
        {
            HeadersFootersViewModel = pHeadersFootersViewModel;
            _settings = HeadersFootersViewModel.HeaderFooterManager.HeaderFooterItemNames;
            SaveCommand = new RelayCommand(SaveCommandExecute, this);
            DeleteCommand = new RelayCommand(DeleteCommandExecute, obj => CurrentIndex != 0, this);
        }

        public HeadersAndFootersViewModel HeadersFootersViewModel { get; private set; }

        /// <summary>
        /// Saves the current setting under the name passed as the parameter, and selects it.
        /// </summary>
        public ICommand SaveCommand { get; private set; }

        /// <summary>
        /// Deletes the selected saved setting and goes back to the custom one.
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        public List<string> Settings
        {
            get { return _settings; }
            private set { _settings = value; NotifyPropertyChanged("Settings"); }
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = value; NotifyPropertyChanged("CurrentIndex"); }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; NotifyPropertyChanged("IsDirty"); }
        }

        /// <summary>
        /// A name may not be blank, and may hold only characters the settings file (XML) can
        /// keep. A refused name is explained through the dialog service.
        /// </summary>
        public static bool ValidateSaveSettingsName(string pName, IHeaderFooterDialogService pDialogService)
        {
            if (string.IsNullOrWhiteSpace(pName))
            {
                pDialogService.PresentMessageDialog(Strings.StrInvalidName, Strings.StrSettingsNameCannotBeBlank);
                return false;
            }
            try
            {
                XmlConvert.VerifyXmlChars(pName);
            }
            catch (XmlException)
            {
                pDialogService.PresentMessageDialog(Strings.StrInvalidName, Strings.StrInvalidCharactersInSaveSettingsName);
                return false;
            }
            return true;
        }

        private void SaveCommandExecute(object pName)
        {
            string name = pName as string;
            if (string.IsNullOrEmpty(name))
                return;
            bool added;
            HeadersFootersViewModel.HeaderFooterManager.SaveItem(name, out added);
            if (added)
                Settings = HeadersFootersViewModel.HeaderFooterManager.HeaderFooterItemNames;
            // Selecting the saved name loads it back, which clears IsDirty.
            CurrentIndex = Settings.IndexOf(name);
            IsDirty = false;
        }

        private void DeleteCommandExecute(object pObject)
        {
            if (CurrentIndex == 0)
                return;
            HeadersFootersViewModel.HeaderFooterManager.RemoveItem(Settings[CurrentIndex]);
            Settings = HeadersFootersViewModel.HeaderFooterManager.HeaderFooterItemNames;
            CurrentIndex = 0;
        }
    }
}
