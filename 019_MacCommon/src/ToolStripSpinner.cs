/*
 * Wraps a spinning progress indicator as a tool strip item whose Enabled flag controls whether the
 * spinner is shown and animating. The spinner is inset 6 points on every side of the given frame
 * and starts animating as soon as the item is built, matching the initial enabled state.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Mac.Common.ToolStrip;

namespace Mac.Common
{
    public class ToolStripSpinner : BBViewLayerBacked, IToolStripItem
    {
        private readonly NSProgressIndicator _spinner;

        private bool _enabled = true;
        public ToolStripSpinner(CGRect pFrame)
        {
            _spinner = new NSProgressIndicator
            {
                Style = NSProgressIndicatorStyle.Spinning,
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            Frame = pFrame;
            Init();
        }

        private void Init()
        {
            AddSubview(_spinner);
            // The spinner is pinned 6 points inside each edge, and the negative constants pull the
            // bottom and right edges inward.
            AddConstraint(NSLayoutConstraint.Create(_spinner, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 6 ));
            AddConstraint(NSLayoutConstraint.Create(_spinner, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, -6));
            AddConstraint(NSLayoutConstraint.Create(_spinner, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 6));
            AddConstraint(NSLayoutConstraint.Create(_spinner, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, -6));
            _spinner.StartAnimation(this);
        }

        #region Implementation of IToolStripItem

        public bool Enabled
        {
            get 
            {
                return _enabled;
            }
            set
            {
                // Only a real change touches the spinner, so setting the current value again
                // neither restarts nor stops the animation.
                if (_enabled != value)
                {
                    _enabled = value;
                    // Disabling both hides and stops the spinner, and enabling reverses both.
                    _spinner.Hidden = !_enabled;
                    if (_enabled)
                    {
                        _spinner.StartAnimation(this);
                    }
                    else
                    {
                        _spinner.StopAnimation(this);
                    }
                    NeedsDisplay = true;
                }
            }
        }

        public void RefreshState()
        {
        }

        #endregion
    }
}
