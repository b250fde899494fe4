using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.PDF;
using Resources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The document-security entry point of a document. Changing the permissions of a document
    /// that has a permissions (owner) password first asks for that password; a wrong one stops
    /// with a warning.
    /// </summary>
    public class DocumentSecurityViewModel : BaseViewModel
    {
        readonly Document _document;
        readonly IDocumentSecurityDialogService _dialogService;

        public DocumentSecurityViewModel(Document pDocument, IDocumentSecurityDialogService pDialogService)
        {
            _document = pDocument;
            _dialogService = pDialogService;
            ChangePermissionsButtonCommand = new RelayCommand(ChangePermissions, obj => _document != null, this);
        }

        public ICommand ChangePermissionsButtonCommand { get; private set; }

        void ChangePermissions(object pParameter)
        {
            if (_document.SecurityOwnerPasswordSet)
            {
                var password = _dialogService.PresentInputPasswordBox(System.IO.Path.GetFileName(_document.FileName));
                if (string.IsNullOrEmpty(password))
                {
                    return;
                }
                if (!_document.Authenticate(password))
                {
                    _dialogService.PresentWarning(Resources.IncorrectPassword);
                    return;
                }
            }
            _dialogService.PresentChangePermissionsDialog(_document);
        }
    }
}
