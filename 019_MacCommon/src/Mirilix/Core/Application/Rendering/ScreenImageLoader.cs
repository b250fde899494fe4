using System.ComponentModel;

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    /// The image a screen element shows. Result is the image's name as the image factory takes
    /// it; setting it tells the bound views.
    /// </summary>
    public class ScreenImageLoader : INotifyPropertyChanged
    {
        private string _result;

        public event PropertyChangedEventHandler PropertyChanged;

        public ScreenImageLoader(string pImageName)
        {
            _result = pImageName;
        }

        public string Result
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Result)));
                }
            }
        }
    }
}
