/*
 * Combines a slider with optional icons on its left and right into one Auto Layout view, and
 * republishes the slider's actions as an integer ValueChanged event. The constructor creates the
 * slider, subscribes to slider activation and to the shared color-theme change, and then lays out
 * the subviews. Dispose removes both subscriptions. On a theme change, each icon view that exists
 * is given a fresh image from its themed icon. The layout is built once, so icons cannot be added
 * or removed after construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ElriLio.UIControls;

namespace Mac.Common
{
    public class BBSliderImageControl : NSView
    {
        #region Event

        public class SliderValueChangedEventArgs : EventArgs
        {
            public int Value { get; set; }
        }

        public event EventHandler<SliderValueChangedEventArgs> ValueChanged;

        protected virtual void OnValueChanged(SliderValueChangedEventArgs e)
        {
            // Copying the delegate to a local means that a handler removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler<SliderValueChangedEventArgs> handler = ValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }   
        
        #endregion

        private NSSlider _slider;
        public NSSlider Slider => _slider;
        private ThemedIcon _leftImage;
        private ThemedIcon _rightImage;

        private NSImageView _leftImageView;
        private NSImageView _rightImageView;

        #region Constructors

        /// <summary>
        /// Builds a slider with no icons, which gives the horizontal format H:|-[SliderView]-|.
        /// </summary>
        public BBSliderImageControl() : this(null, null) { }

        public BBSliderImageControl(ThemedIcon leftImage, ThemedIcon rightImage) : base()
        {
            _slider = new BBStyledSlider();
            _leftImage = leftImage;
            _rightImage = rightImage;

            _slider.Activated += sliderView_Activated;
            // The subscription is to a shared singleton, so it keeps this view reachable until
            // Dispose removes it.
            DefaultColors.Singleton.ColorThemeChanged += Singleton_ColorThemeChanged;

            SetConstraints();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _slider.Activated -= sliderView_Activated;
            DefaultColors.Singleton.ColorThemeChanged -= Singleton_ColorThemeChanged;
        }

        #region Private Methods

        private void SetConstraints()
        {
            // The control itself is sized only by constraints, so whoever adds it must constrain
            // its position and size.
            TranslatesAutoresizingMaskIntoConstraints = false;
            
            StringBuilder constraint = new StringBuilder("H:|");
            List<string> verticalConstraints = new List<string>();
            // views and labels are parallel lists. FromObjectsAndKeys pairs them by index, so each
            // Add to one needs a matching Add to the other.
            List<NSView> views = new List<NSView>();
            List<string> labels = new List<string>();

            if (_leftImage != null)
            {
                _leftImageView = new NSImageView() {TranslatesAutoresizingMaskIntoConstraints = false, Image = _leftImage.GetImage()};

                AddSubview(_leftImageView);
                
                views.Add(_leftImageView);
                labels.Add("LeftImage");
                constraint.Append("[LeftImage]");
                verticalConstraints.Add("V:|[LeftImage]|");
            }

            AddSubview(_slider);
            // Standard spacing surrounds the slider, while the icons sit flush against the edges.
            // With both icons the final string is H:|[LeftImage]-[SliderView]-[RightImage]|.
            constraint.Append("-[SliderView]-");
            verticalConstraints.Add("V:|[SliderView]|");
            views.Add(_slider);
            labels.Add("SliderView");

            if (_rightImage != null)
            {
                _rightImageView = new NSImageView() {TranslatesAutoresizingMaskIntoConstraints = false, Image = _rightImage.GetImage()};

                AddSubview(_rightImageView);
                views.Add(_rightImageView);
                labels.Add("RightImage");
                constraint.Append("[RightImage]");
                verticalConstraints.Add("V:|[RightImage]|");
            }

            constraint.Append("|");

            var viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(views.ToArray(), labels.ToArray());
            AddConstraints(NSLayoutConstraint.FromVisualFormat(constraint.ToString(), 0, null, viewsDictionary));

            // Each subview gets its own vertical rule pinning it to the top and bottom, so every
            // subview spans the full height.
            foreach (string con in verticalConstraints)
            {
                AddConstraints(NSLayoutConstraint.FromVisualFormat(con, 0, null, viewsDictionary));
            }
        }

        private void Singleton_ColorThemeChanged(object sender, EventArgs e)
        {
            // An image view exists only when its icon was given, so these checks also keep a null
            // icon field from being read.
            if(_leftImageView != null)
            {
                _leftImageView.Image = _leftImage.GetImage();
            }
            if(_rightImageView != null)
            {
                _rightImageView.Image = _rightImage.GetImage();
            }
        }

        #endregion

        #region Event Handlers

        private void sliderView_Activated(object sender, EventArgs e)
        {
            OnValueChanged(new SliderValueChangedEventArgs { Value = _slider.IntValue });
        }

        #endregion
    }
}
