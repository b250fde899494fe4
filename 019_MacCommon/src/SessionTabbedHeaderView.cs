/*
 * Builds a tab bar in which each tab is a header strip along the top plus a content view filling
 * the area below it. AddTab hooks the header's click, places its content view under the 25-point
 * header band, and calls LayoutHeaders to redo the horizontal constraints for all headers.
 * Clicking a header makes it the only selected one, and each header's IsSelected setter shows or
 * hides its own content view and recolours itself. Theme changes and disposal pass from the bar to
 * every header, and each header disposes its content view.
 */
using AppKit;
using ElriLio.UIControls;
using CoreGraphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Mirilix.Studio.Client.SDK.Sessions;
using MacUIControls;
using Mirilix.Studio.Client.SDK;
using System.Text;

namespace Mac.Common
{
    public class SessionTabbedHeaderView : BBViewLayerBacked
    {
        const int HEADER_HEIGHT = 25;

        private readonly List<SessionTabHeaderView> _headers;
        private NSLayoutConstraint[] _headerConstraints;

        public SessionTabbedHeaderView()
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;

            _headers = new List<SessionTabHeaderView>();
        }

        protected override void Dispose(bool disposing)
        {
            DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;

            foreach (var header in _headers)
            {
                header.Dispose();
            }

            base.Dispose(disposing);
        }

        private void OnColorThemeChanged(object sender, EventArgs e)
        {
            BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            foreach (var header in _headers)
            {
                header.OnColorThemeChanged();
            }
        }

        /// <summary>
        /// Adds a header to this header bar, and layouts constraints in place.
        ///
        /// This takes the SessionTabHeaderView that has the header bar view, and
        /// the actual tab that will be displayed when pHeader is selected.
        /// </summary>
        /// <param name="pHeader">Header.</param>
        public void AddTab(SessionTabHeaderView pHeader)
        {
            pHeader.Clicked += HeaderClicked;
            _headers.Add(pHeader);

            // Add the header view.
            AddSubview(pHeader);
            // A 24-point header placed 1 point from the top ends at 25, which is where
            // HEADER_HEIGHT starts the content view, so the two do not overlap.
            this.ApplyHeightConstraint(pHeader, 24);
            this.SetPositionFromTop(pHeader, 1);

            // Add the tab.
            pHeader.TabView.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(pHeader.TabView);
            // All content views share the same area, so only the selected one is left visible.
            pHeader.TabView.Hidden = !pHeader.IsSelected;

            this.SetPositionFromTop(pHeader.TabView, HEADER_HEIGHT);
            this.SetPositionFromBottom(pHeader.TabView, 0);
            this.ApplyEqualWidthConstraint(pHeader.TabView, this);

            LayoutHeaders();
        }

        private void HeaderClicked(SessionTabHeaderView pHeaderView)
        {
            foreach (var header in _headers)
            {
                // Every header other than the clicked one is deselected, and each setter shows or
                // hides its own tab.
                header.IsSelected = header == pHeaderView;
            }

            NeedsDisplay = true;
        }

        private void LayoutHeaders()
        {
            // The previous header constraints are removed first so that the new set does not
            // conflict with them.
            if (_headerConstraints != null)
            {
                RemoveConstraints(_headerConstraints);
            }

            var i = 0;
            var indexes = new NSString[_headers.Count];
            var headerBuilder = new StringBuilder();
            headerBuilder.Append("|");
            foreach (var header in _headers)
            {
                AddSubview(header);

                var key = "view" + i;
                indexes[i] = new NSString(key);
                // Each header is pinned to the width of the first and followed by a 2-point gap,
                // so the headers split the bar width equally.
                headerBuilder.Append($"[{key}(==view0)]-2-");

                i++;
            }
            // The trailing "-2-" after the last header is cut off; with two headers the result is
            // "|[view0(==view0)]-2-[view1(==view0)]|". LayoutHeaders is called only from AddTab
            // after a header is added, so there is always a trailing gap to remove.
            headerBuilder.Remove(headerBuilder.Length - 3, 3);
            headerBuilder.Append("|");
            var views = NSMutableDictionary.FromObjectsAndKeys(_headers.ToArray(), indexes);
            _headerConstraints = NSLayoutConstraint.FromVisualFormat(headerBuilder.ToString(), 0, null, views);
            AddConstraints(_headerConstraints);
        }

        public override bool IsFlipped
        {
            get
            {
                return true;
            }
        }
    }

    public class SessionTabHeaderView : BBViewLayerBacked
    {
        private const float headerFontSize = 15;

        public delegate void HandlerHeader(SessionTabHeaderView PageHeader);

        /// <summary>
        /// This single delegate field is invoked on mouse down, and AddTab attaches the bar's
        /// handler to it.
        /// </summary>
        public HandlerHeader Clicked;

        private bool _isSelected;

        public SessionTabHeaderView(String pTitle, BBViewLayerBacked pTab)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            TitleLabel = new BBStyledTextLabel(pTitle) 
            { 
                Font = Fonts.BBFontOfSize(headerFontSize),
                Alignment = NSTextAlignment.Center,
                Selectable = false
            };
            AddSubview(TitleLabel);
            this.ApplyFillConstraint(TitleLabel, this);

            TabView = pTab;
        }

        protected override void Dispose(bool disposing)
        {
            TabView.Dispose();

            base.Dispose(disposing);
        }

        public BBStyledTextLabel TitleLabel 
        { 
            get;
        }

        public BBViewLayerBacked TabView 
        { 
            get;
        }

        public void OnColorThemeChanged()
        {
            // The background is re-read from the theme using the current selection, matching the
            // colours the IsSelected setter picks.
            BackgroundColor = _isSelected ? DefaultColors.Singleton.BBBlue : DefaultColors.Singleton.DefaultUIBackground;

            // Ensure that the label font is up to date.
            var state = TitleLabel.State;
            state.Font = () =>
            {
                return Fonts.BBFontOfSize(headerFontSize);
            };
            TitleLabel.SetState(state);
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // Only an actual change updates the tab and background, so assigning the same
                // value does nothing; a new header starts unselected.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    TabView.Hidden = !_isSelected;
                    BackgroundColor = _isSelected ? DefaultColors.Singleton.BBBlue : DefaultColors.Singleton.DefaultUIBackground;
                }
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            Clicked?.Invoke(this);
        }
    }
}
