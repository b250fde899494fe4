namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The offline PIN the Studio dialogs take as four one-digit fields.
    /// </summary>
    public static class OfflinePin
    {
        /// <summary>
        /// The four digits as one PIN, or null when a field is empty or holds anything but one
        /// digit.
        /// </summary>
        public static string Join(params string[] pDigits)
        {
            foreach (string digit in pDigits)
            {
                if (digit == null || digit.Length != 1 || digit[0] < '0' || digit[0] > '9')
                {
                    return null;
                }
            }
            return string.Concat(pDigits);
        }
    }
}
