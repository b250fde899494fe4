using System.ComponentModel;

namespace Mac.Common.Utility
{
    /// <summary>
    /// An icon of a Studio item. Result is what was loaded for it (an image name, or the PNG
    /// bytes of a thumbnail) and is null until it is there; Normal, Pressed and MouseOver are the
    /// image names of a button icon in each of its states.
    /// </summary>
    public class GenericIconResult : INotifyPropertyChanged
    {
        private object _result;

        public event PropertyChangedEventHandler PropertyChanged;

        public GenericIconResult()
        {
        }

        public GenericIconResult(object pResult)
        {
            _result = pResult;
        }

        public GenericIconResult(string pNormal, string pPressed, string pMouseOver)
        {
            Normal = pNormal;
            Pressed = pPressed;
            MouseOver = pMouseOver;
        }

        public object Result
        {
            get { return _result; }
            set
            {
                if (!Equals(_result, value))
                {
                    _result = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Result)));
                }
            }
        }

        public string Normal { get; }

        public string Pressed { get; }

        public string MouseOver { get; }
    }
}
