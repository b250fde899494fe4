using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The welcome wizard's choices: signing in to Studio or creating a Studio account, each
    /// through the application's Studio dialogs. Skipping needs no command.
    /// </summary>
    public class StudioWelcomeWizardViewModel
    {
        public enum WelcomeWizardOptions
        {
            Login,
            CreateAccount
        }

        readonly StudioViewModel _studioViewModel;

        public StudioWelcomeWizardViewModel(StudioViewModel pStudioViewModel)
        {
            _studioViewModel = pStudioViewModel;
            WelcomeWizardOptionCommand = new RelayCommand(o => RunOption((WelcomeWizardOptions)o));
        }

        /// <summary>
        /// Takes the WelcomeWizardOptions the user chose.
        /// </summary>
        public ICommand WelcomeWizardOptionCommand { get; private set; }

        void RunOption(WelcomeWizardOptions pOption)
        {
            // Without the application's Studio dialogs there is nothing to show.
            var dialogs = _studioViewModel?.Dialogs;
            if (dialogs == null)
            {
                return;
            }
            switch (pOption)
            {
                case WelcomeWizardOptions.Login:
                    dialogs.PresentLoginDialog(new LoginDialogViewModel(_studioViewModel.ServerManager), () => Task.CompletedTask);
                    break;
                case WelcomeWizardOptions.CreateAccount:
                    dialogs.PresentCreateAccountDialog(new CreateAccountViewModel(), () => Task.CompletedTask);
                    break;
            }
        }
    }
}
