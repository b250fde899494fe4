using System.ComponentModel;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// What is known of a session document, and the state of a transfer under way. The document
    /// rows redraw when a transfer property changes.
    /// </summary>
    public class StudioSessionDocumentInfo : INotifyPropertyChanged
    {
        string _transferName;
        float _transferProgress;

        public event PropertyChangedEventHandler PropertyChanged;

        public SessionDocumentData data { get; set; }

        /// <summary>
        /// What the transfer under way is ("Uploading" …), shown after the name; empty when none.
        /// </summary>
        public string TransferName
        {
            get { return _transferName; }
            set { _transferName = value; OnPropertyChanged(nameof(TransferName)); }
        }

        /// <summary>
        /// How far the transfer is, from 0 to 1.
        /// </summary>
        public float TransferProgress
        {
            get { return _transferProgress; }
            set { _transferProgress = value; OnPropertyChanged(nameof(TransferProgress)); }
        }

        void OnPropertyChanged(string pName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pName));
        }
    }
}
