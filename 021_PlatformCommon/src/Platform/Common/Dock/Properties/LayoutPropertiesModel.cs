/*
 * Holds the values shown in the layout section of a properties panel: nine position, endpoint and
 * size fields kept as text, plus a numeric rotation. Each setter goes through
 * RaiseAndSetIfChanged, so listeners are notified only when the value actually changes. The
 * attributes tell the panel how to draw each property. The text fields use a units text box, and
 * all ten carry SkipIfHidden.
 */
using Mirilix.Tabs.Properties;
using VeldaTix;
using SelleTro.Attributes;
using SelleTro.Mac;

namespace Platform.Common.Dock.Properties
{
    public class LayoutPropertiesModel : ReactorObject, ILayoutPropertiesModel
    {
        /// <summary>
        /// Coordinates and sizes are strings because LayoutPropertiesViewModel fills them with text
        /// already converted to display units.
        /// </summary>
        private string _X;
        private string _Y;
        private string _X1;
        private string _Y1;
        private string _X2;
        private string _Y2;
        private string _Width;
        private string _Height;
        private string _Length;
        /// <summary>
        /// Rotation stays numeric. Its Increment attribute sets a 0 to 359 range in steps of 1,
        /// with Wraps set.
        /// </summary>
        private float _Rotation;

        #region ctor

        public LayoutPropertiesModel()
        {
        }
        #endregion

        #region Model Properties

        [SkipIfHidden, TextUnitsBox]
        public string X
        {
            get { return _X; }
            // Assigning the same string again raises no notification.
            set { this.RaiseAndSetIfChanged (ref _X, value); }
        }

        [SkipIfHidden, TextUnitsBox]
        public string Y
        {
            get { return _Y; }
            set { this.RaiseAndSetIfChanged(ref _Y, value); }
        }

        [SkipIfHidden, TextUnitsBox]
        public string X1
        {
            get { return _X1; }
            set { this.RaiseAndSetIfChanged(ref _X1, value); }
        }

        [SkipIfHidden, TextUnitsBox]
        public string Y1
        {
            get { return _Y1; }
            set { this.RaiseAndSetIfChanged(ref _Y1, value); }
        }

        [SkipIfHidden, TextUnitsBox]
        public string X2
        {
            get { return _X2; }
            set { this.RaiseAndSetIfChanged(ref _X2, value); }
        }

        [SkipIfHidden, TextUnitsBox]
        public string Y2
        {
            get { return _Y2; }
            set { this.RaiseAndSetIfChanged(ref _Y2, value); }
        }

        [SkipIfHidden, TextUnitsBox]
        public string Width
        {
            get { return _Width; }
            set { this.RaiseAndSetIfChanged(ref _Width, value); }
        }

        [SkipIfHidden, TextUnitsBox]
        public string Height
        {
            get { return _Height; }
            set { this.RaiseAndSetIfChanged(ref _Height, value); }
        }

        [SkipIfHidden, TextUnitsBox]
        public string Length
        {
            get { return _Length; }
            set { this.RaiseAndSetIfChanged(ref _Length, value); }
        }

        [SkipIfHidden, PropertyLabel("Rotation:"), Increment(MinValue = 0, MaxValue = 359, Increment = 1, Wraps = true)]
        public float Rotation
        {
            get { return _Rotation; }
            set { this.RaiseAndSetIfChanged(ref _Rotation, value); }
        }

        #endregion
    }

}
