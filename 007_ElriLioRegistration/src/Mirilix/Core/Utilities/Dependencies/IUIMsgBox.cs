using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// A platform message box: shows a message over its owner and gives the button chosen.
    /// </summary>
    public interface IUIMsgBox
    {
        BBDialogResult MsgBox(IWindow pOwner, string strMsg, IUIMsgBoxEnums.MSGBOX_BUTTONS buttons = IUIMsgBoxEnums.MSGBOX_BUTTONS.BUTTON_OK, IUIMsgBoxEnums.MSGBOX_ICON icon = IUIMsgBoxEnums.MSGBOX_ICON.BB_ICON_INFO, int iHelpID = 10);

        void ShowHelp(IControl pControl, int pHelpId);
    }
}
