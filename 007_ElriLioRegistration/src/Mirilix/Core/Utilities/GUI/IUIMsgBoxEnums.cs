namespace Mirilix.Core.Utilities.GUI
{
    /// <summary>
    /// The buttons and icons a message box can show.
    /// </summary>
    public static class IUIMsgBoxEnums
    {
        public enum MSGBOX_BUTTONS
        {
            MSGBOX_OK,
            BUTTON_OK
        }

        public enum MSGBOX_ICON
        {
            MSGBOX_INFORMATION,
            MSGBOX_ERROR,
            MSGBOX_ICON_WARNING,
            BB_ICON_INFO,
            BB_ICON_WARNING,
            BB_ICON_ERROR
        }
    }
}
