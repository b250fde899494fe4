using System;
using Mirilix.Core.Framework;
using System.ComponentModel;

namespace PlatformCommon.HeaderFooter
{
    /// <summary>
    /// The first three members are the header slots and the last three are the footer slots,
    /// numbered 0 to 5 in declaration order.
    /// </summary>
    public enum HeaderTextEditorPosition
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        LowerLeft, 
        LowerCenter,
        LowerRight
    }

    /// <summary>
    /// Abstraction for the fit content option. Created for Mac bindings. 
    /// </summary>
    public interface IFitContentViewModel
    {   
        /// <summary>
        /// Declared here so that Mac bindings can observe FitContentInMargins changes through the
        /// interface without depending on a concrete class.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setting this should raise PropertyChanged so that bound views refresh.
        /// </summary>
        bool FitContentInMargins { get; set; }
    }

    /// <summary>
    /// Cross platform model for implementing CrossplatformDialogs - The implementation classes needs to be referenced in the corresponding bindingsInterface class.
    /// </summary>
    public interface IHeaderFooterDialogService
    {
        // use when asking a user for confirmation before an action. Only these two options allowed
        void PresentYesNoDialog (string pTitle, string pQuestion, Action pYesAction);

        // text field dialog
        void PresentInputDialog (string pTitle, Action<string> pCompletionAction, string pInputText);

        // just want to show an alert message box
        void PresentMessageDialog (string pTitle, string pMessage);

        // show page number options dialog; config is as follows:	
        //   			i.e. all, even, odd, 
        //				{ Setup: [{ Value: 'OddPages', Label: 'Odd Pages'},{},{}], Text: 'Odd Pages'}
        //				{ Setup: [{ Value: 'Page', Label: 'Page'},{}], Text: 'Page {current} of {total}'} 		
        void PresentPageNumberDialog(Action<string> pCompletion);

        // show date options dialog; config is as follows:
        // i.e. creation date, modified dat
        //  { Setup: [{ Value: 'CurrDate', Label: 'Current Date' },{},{}], Text: '{current-date-format}' }
        //  { Setup: [{ Value: 'CreatedDate', Label: 'Created Date' },{}], Text: 'D:{created-date-raw}' }
        void PresentDateDialog (Action<string> pCompletion);
        // can only insert bates number to header
        void PresentBatesNumberDialog (Action<string> pCompletion);

        // this is for adding a page number to footer or header...would call above methods based on selection
        void PresentSelectItemToInsertDialog (Func<string, string> pPreview, Action<string> pCompletion);
    }
}
