/*
 * Lays out a row of styled tab headers from left to right with auto layout, and turns mouse
 * presses on them into header styles and a HeaderClicked event. The order of _headers is both the
 * layout order and the index used by HeaderClicked and SelectHeader. Every add or remove rebuilds
 * all constraints through LayoutHeaders. MouseDown shows a pressed look, and MouseUp restores the
 * normal or selected look and raises the event. SelectedIndex changes only through SelectHeader,
 * so a click selects a tab only if a HeaderClicked handler calls SelectHeader.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using System.Text;

namespace ElriLio.UIControls
{
    class BBStyledTabHeaders : NSView
    {
        const int DEFAULT_SPACING = 2;
        private List<IStyledView> _headers;

        public event Action<int> HeaderClicked;

        public BBStyledTabHeaders() : this(DefaultStyleSingleton.DefaultStyles.DefaultTabStyle)
        {
        }

        public BBStyledTabHeaders(IStyle pStyle)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            _headers = new List<IStyledView>();
            Spacing = DEFAULT_SPACING;
            Style = pStyle;
            // -1 means no header is selected, and SetStyleBasedOnSelected ignores an index of -1.
            SelectedIndex = -1;
        }

        public int Spacing
        {
            get;
            set;
        }

        public IStyle Style
        {
            get;
            set;
        }

        public int SelectedIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// This leaves SelectedIndex untouched, and SelectHeader's bounds check stops a stale
        /// SelectedIndex from indexing the emptied list.
        /// </summary>
        public void RemoveAll()
        {
            foreach(var header in _headers)
            {
                header.View.RemoveFromSuperview();
            }
            _headers.Clear();
        }

        public void AddHeader(IStyledView pView)
        {
            AddSubview(pView.View);
            _headers.Add(pView);
            // The header takes the container's current Style, so a later change to Style does not
            // reach the Style property of headers already added.
            pView.Style = Style;            
            Style.ApplyState(UIStateEnum.Normal, pView);            
            LayoutHeaders();
        }

        public void RemoveHeader(IStyledView pView)
        {
            pView.View.RemoveFromSuperview();
            _headers.Remove(pView);
            LayoutHeaders();
        }
        
        protected virtual void LayoutHeaders()
        {
            // This drops every constraint on this view, including the vertical fills added on
            // earlier passes, so each pass rebuilds from scratch without duplicates.
            RemoveConstraints(Constraints);
            if(_headers.Count > 0)
            {                
                NSMutableDictionary dict = new NSMutableDictionary();
                StringBuilder builder = new StringBuilder();
                //Because we need to convert it from View or whatever to HorizontalLayout, we need to know what is first and last                
                builder.Append("|");
                int index = 0;
                foreach (var view in _headers)
                {
                    ConstraintUtilities.ApplyVerticalFillConstraint(this, view.View, this);
                    // Only the last header gets no trailing gap. For three headers with Spacing 2
                    // the string becomes |[Header0]-2-[Header1]-2-[Header2], which pins the first
                    // header to the left edge and leaves the right side open.
                    bool isLast = _headers[_headers.Count - 1] == view;
                    string sep = isLast ? string.Empty : string.Format("-{0}-", Spacing);
                    string key = string.Format("Header{0}", index);                    
                    string portion = string.Format("[{0}]{1}", key, sep);
                    dict.Add((NSString)key, view.View);
                    builder.Append(portion);
                    index++;                                        
                }

                var constraints = NSLayoutConstraint.FromVisualFormat(builder.ToString(), NSLayoutFormatOptions.None, new NSDictionary(), dict);
                this.AddConstraints(constraints);
            }
        }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            int index = GetIndexOfPressedView(theEvent);
            if(index != -1)
            {
                SetToOriginalStyle(index);
                HeaderClicked?.Invoke(index);
            }
        }

        private void SetToOriginalStyle(int pIndex)
        {
            SetStyleBasedOnSelected(pIndex, UIStateEnum.Selected, UIStateEnum.Normal);            
        }

        private void SetStyleBasedOnSelected(int pIndex, UIStateEnum pSelectedState, UIStateEnum pNormalState)
        {
            if(pIndex != -1)
            {
                var view = _headers[pIndex];
                // Both the pressed look and the released look depend on whether this header is the
                // selected one, so a selected tab keeps its selected variant.
                if(pIndex == SelectedIndex)
                {
                    Style.ApplyState(pSelectedState, view);
                }
                else
                {
                    Style.ApplyState(pNormalState, view);
                }
            }
        }

        private void SetPressedStyle(int pIndex)
        {
            SetStyleBasedOnSelected(pIndex, UIStateEnum.SelectedPress, UIStateEnum.Pressed);
        }

        private int GetIndexOfPressedView(NSEvent theEvent)
        {
            // This converts the window location into this view's coordinates, where the header
            // frames live because the headers are direct subviews.
            CoreGraphics.CGPoint cgPoint = ConvertPointFromView(theEvent.LocationInWindow, null);
            var p = ConvertPointToView(cgPoint, this);
            int index = -1;
            // The first header whose frame contains the point wins, and a point in a gap or
            // outside every header gives -1.
            foreach (var view in _headers)
            {
                if(view.View.Frame.Contains(p))
                {
                    index = _headers.IndexOf(view);
                    break;
                }
            }

            return index;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            int index = GetIndexOfPressedView(theEvent);
            SetPressedStyle(index);                             
        }

        public void SelectHeader(int pIndex)
        {
            //If we were already selected, set previous to normal
            if(SelectedIndex != -1 && SelectedIndex < _headers.Count)
            {
                var view = _headers[SelectedIndex];
                Style.ApplyState(UIStateEnum.Normal, view);
            }
            SelectedIndex = pIndex;
            //If pIndex wasn't -1, change our selection
            if(pIndex != -1)
            {
                var view = _headers[pIndex];
                Style.ApplyState(UIStateEnum.Selected, view);
            }
        }        
    }
}
