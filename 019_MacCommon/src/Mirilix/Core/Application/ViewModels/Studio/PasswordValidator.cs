namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A new password as typed twice. It is valid when it is not empty and both entries match.
    /// </summary>
    public class PasswordValidator
    {
        public PasswordValidator(string pPassword, string pConfirmation)
        {
            Password = pPassword;
            Confirmation = pConfirmation;
        }

        public string Password { get; private set; }

        public string Confirmation { get; private set; }

        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(Password) && Password == Confirmation; }
        }
    }
}
