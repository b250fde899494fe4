/*
 * Shows registration messages as a plain NSAlert titled with the title given at construction.
 */
using System;
using System.Resources;
using System.Reflection;
using Mirilix.Apple.Resources;
using AppKit;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;

// Mac Version:  Ignores owner window entirely.
namespace ElriLio.Registration
{
    public class MsgBoxMac : IUIMsgBox
    {
        protected static char[] _sDelimiters = new char[] { '+' };

        ResourceManager _resourceManager;
        string _title;

        public MsgBoxMac(string pTitle, string pResource)
        {
            Assembly a = UtilitiesFactory.Worker.GetExecutingAssembly();
            _resourceManager = new ResourceManager(pResource, a);
            _title = pTitle;
        }

        #region IUIMsgBox Members

        /// <summary>
        /// Only strMsg is used: the owner, buttons, icon and help ID are ignored, the alert has a
        /// single OK button, and OK is always returned. The literal \r\n text is replaced before a
        /// lone \n, because replacing \n first would leave a stray \r in front of the break.
        /// </summary>
        public BBDialogResult MsgBox(IWindow pOwner, string strMsg, IUIMsgBoxEnums.MSGBOX_BUTTONS buttons = IUIMsgBoxEnums.MSGBOX_BUTTONS.BUTTON_OK, IUIMsgBoxEnums.MSGBOX_ICON icon = IUIMsgBoxEnums.MSGBOX_ICON.BB_ICON_INFO, int iHelpID = 10)
        {
            string message = strMsg.Replace("\\r\\n", "\r\n").Replace("\\n", "\r\n");

            NSAlert alert = NSAlert.WithMessage(_title, Mirilix.Apple.Resources.Resources.StrOk, string.Empty, string.Empty, message);
            alert.RunModal();

            return BBDialogResult.OK;
        }

        #endregion

        #region IUIMsgBoxAdvance Members
        public void ShowHelp(IControl pControl, int pHelpId)
        {
            // Help topics are not supported here, so any call throws.
            throw new NotSupportedException();
        }
        #endregion

    }
}
