/*
 * Shows a content object by picking a view controller for it and pinning that controller's view to
 * fill this view. Setting Content passes the object through KeyTransformer to get a lookup key,
 * which by default is the object's runtime type. It then asks the ViewControllerMapper for a
 * controller built from that key and the object. A found controller replaces any current subviews,
 * while no match, including null content, just empties the view. Constructors without an explicit
 * mapper share the static DefaultViewControllerMapper, so registrations there apply to every such
 * ContentView.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace ElriLio.UIControls
{
    public class ViewControllerMapper
    {
        private Dictionary<object, Func<object, NSViewController>> _mapping;

        public ViewControllerMapper()
        {
            _mapping = new Dictionary<object, Func<object, NSViewController>>();
        }

        public NSViewController GetController(object pKey, object pObject)
        {
            Func<object, NSViewController> funct = null;
            // A null key, an unregistered key and a null factory all give null rather than
            // throwing.
            if(_mapping != null && pKey != null && _mapping.TryGetValue(pKey, out funct))
            {
                return funct?.Invoke(pObject);
            }
            return null;
        }

        public void Add(object pKey, Func<object, NSViewController> pControllerCreationFunct)
        {
            // Dictionary.Add throws on a key that is already registered, so each key maps to
            // exactly one factory.
            _mapping.Add(pKey, pControllerCreationFunct);
        }
    }

    public static class DefaultMapper
    {
        public static ViewControllerMapper DefaultViewControllerMapper = new ViewControllerMapper();
    }

    [Register("ContentView")]
    public class ContentView : EventView
    {
        private ViewControllerMapper _mapping;
        private object _content;
        private NSViewController _controller;

        public ContentView() : base()
        {

            Initialize(DefaultMapper.DefaultViewControllerMapper);
        }

        public ContentView(ViewControllerMapper pMapping) : base()
        {
            Initialize(pMapping);
        }

        public ContentView(IntPtr handle) : base(handle)
        {

            Initialize(DefaultMapper.DefaultViewControllerMapper);
        }

        [Export("initWithCoder:")]
        public ContentView(NSCoder coder) : base(coder)
        {

            Initialize(DefaultMapper.DefaultViewControllerMapper);
        }

        private void Initialize(ViewControllerMapper pMapping)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            _mapping = pMapping;
            KeyTransformer = new KeyTransformer();
        }

        /// <summary>
        /// The mapping from content keys to screens; a new mapping serves the next Content set.
        /// </summary>
        public ViewControllerMapper Mapper
        {
            get { return _mapping; }
            set { _mapping = value; }
        }

        public KeyTransformer KeyTransformer
        {
            get;
            set;
        }

        public object Content
        {
            get
            {
                return _content;
            }
            set
            {
                // The lookup is skipped when the same instance is set again. With object operands
                // this is a reference comparison, so an equal but different instance still
                // rebuilds the view.
                if (_content != value)
                {
                    _content = value;
                    // With the default transformer a Foo instance yields typeof(Foo), so the
                    // mapper must be keyed by Type objects. KeyTransformer must not be null here.
                    var key = KeyTransformer.GetKey(_content);
                    var view = _mapping.GetController(key, _content);
                    if(view != null)
                    {
                        AddNewContentView(view);
                    }
                    else
                    {
                        RemoveContent();
                    }
                }
            }
        }

        private void RemoveContent()
        {
            foreach (var subview in Subviews)
            {
                subview.RemoveFromSuperview();
            }
        }

        private void AddNewContentView(NSViewController pController)
        {
            RemoveContent();
            _controller = pController;

            // Autoresizing masks are turned off so that only the four edge constraints below size
            // the view, with no translated constraints to conflict with them.
            pController.View.TranslatesAutoresizingMaskIntoConstraints = false;
                        
            AddSubview(pController.View);

            NSLayoutConstraint leftcon= NSLayoutConstraint.Create(pController.View, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0);
            NSLayoutConstraint rightcon = NSLayoutConstraint.Create(pController.View, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, 0);
            NSLayoutConstraint topcon = NSLayoutConstraint.Create(pController.View, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0);
            NSLayoutConstraint bottomcon = NSLayoutConstraint.Create(pController.View, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this, NSLayoutAttribute.Bottom, 1, 0);
            AddConstraints(new NSLayoutConstraint[] { leftcon, rightcon, topcon, bottomcon });
        }
    }

    public class KeyTransformer
    {
        public KeyTransformer()
        {

        }

        public virtual object GetKey(object pKey)
        {
            // Null content gives a null key, which GetController treats as no match.
            return pKey?.GetType();
        }
    }
}
