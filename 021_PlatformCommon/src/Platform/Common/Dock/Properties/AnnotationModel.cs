/*
 * Gives the IAnnotationModel interface a concrete class, with its properties grouped into regions
 * by the feature they configure: tools, appearance, shape, cloud, caption, line, text,
 * measurement, image, note, link and leader line.
 */
using System;

using Mirilix.Tabs.Properties;

using Mirilix.Core.Graphics;
using Mirilix.View.Panels;


namespace Platform.Common.Dock.Properties
{
    public class AnnotationModel : IAnnotationModel
    {
        #region Interface

        #region Interface Implementation
        #region Tools
        public bool Visible
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion // Tools

        #region Appearance
        public BBColor? Color
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        public BBColor? FillColor
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        public bool Highlight
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        public float Opacity
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public float FillOpacity
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public float LineWidth
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion // Appearance

        #region Shape
        public IDropDownList Style
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion // Shape

        #region Cloud
        public float Size
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool Invert
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion // Cloud

        #region Caption
        public bool ShowCaption
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool ShowCaptionLeaderLine
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool ShowAllMeasurements
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IToggledMultiSelectList EditAndShowCaption
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool ShowCentroid
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IDropDownList Shape
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion // Caption

        #region Line
        public IDropDownList LineStart
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IDropDownList LineStartScale
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IDropDownList LineEnd
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IDropDownList LineEndScale
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public BBColor LeaderFillColor
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion // Line

        #region Text
        public IDropDownList Font
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IDropDownList FontSize
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool AutoFontSize
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public float LineSpace
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public float Margin
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public BBColor? TextColor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IHorizontalAlignment HorizontalAlignment
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IVerticalAlignment VerticalAlignment
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IFontStyleSubPanel FontStyle
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IFontScriptSubPanel ScriptStyle
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion // Text

        #region Measurement
        public ICountSymbolSubPanel Symbol
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion // Measurement

        #region BBImage
        public float Scale
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion // BBImage

        #region Note
        public IDropDownList Icon
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion // Note

        #region Link
        public IDropDownList UnderlineStyle
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IDropDownList HyperlinkStyle
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion // Link

        #region Leader Line

        public BBColor? LineEndFillColor
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        #endregion // Leader Line
        #endregion // Interface Implementation
        #endregion // Interface
    }
}
