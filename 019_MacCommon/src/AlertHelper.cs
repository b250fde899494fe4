/*
 * Translates between the shared dialog enums and AppKit alert types. An icon picks an
 * NSAlertStyle, a dialog result gets its localized button title, and a button set becomes an
 * ordered array of results. The NSAlertButtonReturn that AppKit reports is turned back into a
 * result by its position in such an array. The array's order therefore decides which result each
 * returned button maps to.
 */
using System;
using System.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.Interfaces;

namespace Mac.Common
{
    public static class AlertHelper
    {
        public static NSAlertStyle GetAlertStyle(this AlertIcons pIcon)
        {
            switch (pIcon)
            {
                case AlertIcons.Error:
                    return NSAlertStyle.Critical;
                case AlertIcons.Question:
                    // AppKit has no separate question or success style, so both use the
                    // informational style.
                    return NSAlertStyle.Informational;
                case AlertIcons.Success:
                    return NSAlertStyle.Informational;
                case AlertIcons.Warning:
                    return NSAlertStyle.Warning;
                default:
                    // Any value other than the four listed throws, with the parameter name as the
                    // message.
                    throw new ArgumentException(nameof(pIcon));
            }
        }

        public static string ToLocalizedString(this BBDialogResult pResult)
        {
            switch (pResult)
            {
                case BBDialogResult.OK:
                    return Resources.Okay;
                case BBDialogResult.Cancel:
                    return Resources.Cancel;
                case BBDialogResult.Yes:
                    return Resources.Yes;
                case BBDialogResult.No:
                    return Resources.No;
                case BBDialogResult.Retry:
                    return Resources.StrRetry;
                case BBDialogResult.Ignore:
                    return Resources.StrIgnore;
                case BBDialogResult.Abort:
                    return Resources.StrAbort;
                case BBDialogResult.None:
                    return Resources.StrNone;
                default:
                    throw new ArgumentException(nameof(pResult));
            }
        }

        public static BBDialogResult[] GetResultSource(this AlertButtons pButtons)
        {
            switch (pButtons)
            {
                case AlertButtons.OK:
                    return new[] { BBDialogResult.OK };
                case AlertButtons.OKCancel:
                    return new[] { BBDialogResult.OK, BBDialogResult.Cancel };
                case AlertButtons.YesNo:
                    return new[] { BBDialogResult.Yes, BBDialogResult.No };
                case AlertButtons.YesNoCancel:
                    return new[] { BBDialogResult.Yes, BBDialogResult.No, BBDialogResult.Cancel };
                default:
                    throw new ArgumentException(nameof(pButtons));
            }
        }

        public static BBDialogResult GetSelectedResult(this NSAlertButtonReturn pReturn, BBDialogResult[] pResultSource)
        {
            // Only the first three button returns are accepted; any other return value, such as a
            // fourth button, reaches the throw below.
            if ((long)pReturn >= (long)NSAlertButtonReturn.First && (long)pReturn <= (long)NSAlertButtonReturn.Third)
            {
                // The offset from First is the array index, e.g. Second minus First gives 1, which
                // selects the second result.
                switch ((int)pReturn - (int)NSAlertButtonReturn.First)
                {
                    case 0:
                        // ElementAtOrDefault yields the enum's default value instead of throwing
                        // when the array is shorter, e.g. Third with the two-element OKCancel
                        // array.
                        return pResultSource.ElementAtOrDefault(0);
                    case 1:
                        return pResultSource.ElementAtOrDefault(1);
                    case 2:
                        return pResultSource.ElementAtOrDefault(2);
                }
            }
            throw new ArgumentException(nameof(pReturn));
        }
    }
}
