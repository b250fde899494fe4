/*
 * Draws a row with an image, a name label and an ID label side by side, placed by Auto Layout
 * constraints built from one visual-format string. The ID label's width rule depends on the cell's
 * current width. A frame-change notification observer calls FrameChanged, which rebuilds the
 * constraints only when the width crosses the threshold, so ordinary resizes do not churn the
 * layout. The observer is dropped when the view leaves its window or is disposed, and restored
 * when it joins a window. Subclasses can change the ID width rule and the trailing spacing.
 */
using AppKit;
using Foundation;
using MacUIControls;
using ObjCRuntime;


namespace Mac.Common
{
	public class ImageLabelCell : NSView
    {
        #region Constants

		/// <summary>
		/// Fixed image width in points, inserted as {0} into the horizontal format string.
		/// </summary>
		public const int IMAGE_WIDTH = 20;
        /// <summary>
        /// Kept as a string because it is concatenated straight into the visual-format size
        /// predicate.
        /// </summary>
        public const string ID_WIDTH = "86";
        /// <summary>
        /// Frame width in points that switches the ID label between fixed and capped width.
        /// </summary>
        public const int WIDTH_CONSTRAINT_THRESHOLD = 150;

        /// <summary>
        /// Kept so SetConstraints can remove the previous horizontal constraints before adding new
        /// ones; leaving them would make old and new rules conflict.
        /// </summary>
        private NSLayoutConstraint[] _widthConstraints;
        private NSLayoutConstraint _heightConstraint;
        /// <summary>
        /// Token returned by AddObserver; null means the view is not currently observing frame
        /// changes.
        /// </summary>
        private NSObject _frameObserver;

        #endregion

        #region Constructor

        /// <summary>
        /// Subclasses that fill the views after construction, such as SessionCell, start from empty
        /// strings here.
        /// </summary>
        public ImageLabelCell() : this(string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// -1 means no width has been recorded yet, which makes the first FrameChanged call always
        /// rebuild the constraints.
        /// </summary>
        private float _previousFrameWidth = -1;
        public ImageLabelCell(string pImagePath, string pFirstLabel, string pSecondLabel)
            : base()
        {
            ImageView = new NSImageView();
            ImageView.Image = ImageUtilities.GetImage(pImagePath);
            ImageView.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(ImageView);

            NameView = new BBLabel(pFirstLabel);
            NameView.TranslatesAutoresizingMaskIntoConstraints = false;
            NameView.TextColor = NSColor.White;
            AddSubview(NameView);

            IDView = new BBLabel(pSecondLabel);
            IDView.TranslatesAutoresizingMaskIntoConstraints = false;
            IDView.TextColor = NSColor.White;
            AddSubview(IDView);

            // Must follow the three AddSubview calls, because the format's views dictionary refers
            // to all three views.
            SetConstraints();

            // Scoped to this view, so only its own frame changes reach FrameChanged.
            _frameObserver = NSNotificationCenter.DefaultCenter.AddObserver(FrameChangedNotification, FrameChanged, this);
        }

        #endregion

        #region Properties

        public NSImageView ImageView
        {
            get;
            private set;
        }

        public BBLabel NameView
        {
            get;
            private set;
        }

        public BBLabel IDView
        {
            get;
            private set;
        }

        /// <summary>
        /// Example: at width 200 this returns "(==86)", giving "[ID(==86)]" in the format; at width
        /// 120 or exactly 150 it returns "(&lt;=86)".
        /// </summary>
        public virtual string IDWidthConstraint
        {
            get
            {
                if (Frame.Width > WIDTH_CONSTRAINT_THRESHOLD)
                {
                    return "(==" + ID_WIDTH + ")";
                }
                else
                {
                    return "(<=" + ID_WIDTH + ")";
                }
            }
        }

        /// <summary>
        /// Points between the ID label and the trailing edge, inserted as {2} in the format string.
        /// </summary>
        protected virtual int IdRightSpacing
        {
            get
            {
                return 4;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Can be called repeatedly; each call first removes the constraints it added last time,
        /// then rebuilds them for the current width.
        /// </summary>
        public void SetConstraints()
        {
            var existingConst = _widthConstraints;
            
            if (existingConst != null)
            {
                RemoveConstraints(existingConst);
            }
           
            if (_heightConstraint != null)
            {
                RemoveConstraint(_heightConstraint);
            }

            // The keys are the names the format string uses for each view.
            var dict = NSMutableDictionary.FromObjectsAndKeys(
                                new NSView[] { ImageView, NameView, IDView },
                                new NSString[] { new NSString("Image"), new NSString("Name"), new NSString("ID") }
                       );
            // With the defaults at width 200 the format becomes
            // "|[Image(==20)]-4-[Name(>=50)]-8-[ID(==86)]-4-|".
            _widthConstraints = NSLayoutConstraint.FromVisualFormat(
                                    // note ID{1} is "ID" + IDWidthConstraint
                                    string.Format("|[Image(=={0})]-4-[Name(>=50)]-8-[ID{1}]-{2}-|", IMAGE_WIDTH, IDWidthConstraint, IdRightSpacing),
                                    (NSLayoutFormatOptions)0,
                                    null,
                                    dict);
            AddConstraints(_widthConstraints);

            // Only the image is centred vertically; the labels get no vertical constraint here.
            _heightConstraint = NSLayoutConstraint.Create(ImageView,
                                                          NSLayoutAttribute.CenterY,
                                                          NSLayoutRelation.Equal,
                                                          this,
                                                          NSLayoutAttribute.CenterY,
                                                          1f,
                                                          0f);
            AddConstraint(_heightConstraint);
        }

        /// <summary>
        /// Example: previous width 120 and new width 160 crosses 150, so constraints are rebuilt;
        /// going from 160 to 170 only records the new width. The notification argument is not read.
        /// </summary>
        public void FrameChanged(NSNotification pNotification)
        {
            bool frameCrossedThreshold = false;
            if (_previousFrameWidth < 0
                || (_previousFrameWidth < WIDTH_CONSTRAINT_THRESHOLD && Frame.Width >= WIDTH_CONSTRAINT_THRESHOLD)
                || (_previousFrameWidth >= WIDTH_CONSTRAINT_THRESHOLD && Frame.Width < WIDTH_CONSTRAINT_THRESHOLD))
            {
                frameCrossedThreshold = true;
            }

            // Always recorded, so the next call compares against the latest width even when
            // nothing was rebuilt.
            _previousFrameWidth = (float)Frame.Width;

            if (frameCrossedThreshold)
            {
                SetConstraints();
            }
        }

        /// <summary>
        /// Because _previousFrameWidth is not reset, the FrameChanged call on re-attach rebuilds
        /// only if the width crossed the threshold while detached.
        /// </summary>
        public override void ViewWillMoveToWindow(NSWindow newWindow)
        {
            base.ViewWillMoveToWindow(newWindow);
            if (newWindow == null)
            {
                RemoveFrameObserver();
            }
            else if (_frameObserver == null)
            {
                _frameObserver = NSNotificationCenter.DefaultCenter.AddObserver(FrameChangedNotification, FrameChanged, this);
                FrameChanged(null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Removed before base disposal so the notification center no longer calls FrameChanged
            // on a disposed view.
            RemoveFrameObserver();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Safe to call repeatedly: the token is cleared after removal, and a second call finds
        /// null and does nothing.
        /// </summary>
        private void RemoveFrameObserver()
        {
            if (_frameObserver != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(_frameObserver);
                _frameObserver = null;
            }
        }

        #endregion

	}
}
