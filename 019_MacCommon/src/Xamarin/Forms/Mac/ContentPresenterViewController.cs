using System;
using System.Collections.Generic;
using AppKit;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// A view controller that can present any view controller. Use the 
    /// various <see cref="Add{TViewModel}(Func{BindableViewController})"/> 
    /// to map view model types to view controllers. This view controller 
    /// will determine which view controller it should use to present the 
    /// data context (determined by the data context object type)
    /// </summary>
    /// <remarks>The only hard limit on the view controllers it can present 
    /// is that the view controller must derive from <see cref="BindableViewController"/>, 
    /// and parentless or derive from <see cref="NSViewController"/> if the controller 
    /// has a parent.
    /// 
    /// NOTE: The base <see cref="Content"/> should not be used to manage the version of 
    /// the Content view controller. Instead create a new <see cref="ContentPresenterViewController"/> 
    /// and register it in the map with the desired view controllers.
    /// </remarks>
    public class ContentPresenterViewController : BindableViewController
    {
        #region //Members
        BindableViewController _currentController;
        private readonly Dictionary<Type, Func<BindableViewController>> _dictionary = new Dictionary<Type, Func<BindableViewController>>();
        #endregion //Members
        #region //ctor
        /// <summary>Initializes a new instance of the <see cref="ContentPresenterViewController"/> class.</summary>
        /// <param name="handle">Handle.</param>
        public ContentPresenterViewController(IntPtr handle) : base(handle) { }
        /// <summary>Initializes a new instance of the <see cref="ContentPresenterViewController"/> class.</summary>
        /// <param name="coder">Coder.</param>
        public ContentPresenterViewController(NSCoder coder) : base(coder) { }
        /// <summary>Initializes a new instance of the <see cref="ContentPresenterViewController"/> class.</summary>
        /// <param name="nibNameOrNull">Nib name or null.</param>
        /// <param name="nibBundleOrNull">Nib bundle or null.</param>
        public ContentPresenterViewController(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull) { }
        /// <summary>Initializes a new instance of the <see cref="ContentPresenterViewController"/> class.</summary>
        /// <param name="t">T.</param>
        protected ContentPresenterViewController(NSObjectFlag t) : base(t) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentPresenterViewController"/> class.
        /// </summary>
        public ContentPresenterViewController()
        {
        }
        #endregion //ctor
        #region //Overrides
        public override void LoadView()
        {
            // The root view is created in code rather than loaded from a nib, so child views are
            // attached to it directly.
            View = new NSView
            {
                WantsLayer = true
            };
        }
        #endregion //Overrides
        #region //Public Members
        /// <summary>
        /// Add a View Model to View Controller mapping for the provided <paramref name="factory"/>
        /// </summary>
        /// <param name="factory">Delegate that creates a new view controller.</param>
        /// <typeparam name="TViewModel">View Model type.</typeparam>
        public void Add<TViewModel>(Func<BindableViewController> factory)
        {
            // Dictionary.Add throws if the same view-model type is registered twice; call Remove
            // first to replace a mapping.
            _dictionary.Add(typeof(TViewModel), factory);
        }
        /// <summary>
        /// Remove a View Model to View Controller mapping.
        /// </summary>
        /// <typeparam name="TViewModel">View Model type.</typeparam>
        public void Remove<TViewModel>()
        {
            _dictionary.Remove(typeof(TViewModel));
        }
        #endregion //Public Members
        #region //Protected Members
        /// <summary>
        /// Handles on data context changed.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        protected override void OnDataContextChanged(object oldValue, object newValue)
        {
            // Listeners are notified before the presented controller is swapped.
            base.OnDataContextChanged(oldValue, newValue);

            if (_currentController != null)
            {
                // The old controller's DataContext is cleared before it is detached, so its
                // bindings let go of the outgoing view model.
                _currentController.DataContext = null;
                _currentController.View.RemoveFromSuperview();
                _currentController.RemoveFromParentViewController();
				_currentController = null;
            }

			// The lookup matches the exact runtime type, so a subclass of a registered type finds
			// no mapping. A null or unmapped value leaves the view empty.
			if (newValue != null && _dictionary.TryGetValue(newValue.GetType(), out var factory))
			{
				// A new controller is created on every change, even when the new value has the
				// same type as the old one.
				_currentController = factory();
			}

			if (_currentController != null)
            {
                // The controller is added as a child before its view joins the hierarchy. Its
                // DataContext is set afterwards, once the view is in place.
                AddChildViewController(_currentController);
                View.AddSubview(_currentController.View);
                _currentController.DataContext = DataContext;

                var currentView = _currentController.View;

                // The autoresizing mask is turned off so these four constraints alone pin the
                // child's edges to this view with zero offset.
                currentView.TranslatesAutoresizingMaskIntoConstraints = false;
                View.AddConstraint(NSLayoutConstraint.Create(currentView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1.0f, 0.0f));
                View.AddConstraint(NSLayoutConstraint.Create(currentView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1.0f, 0.0f));
                View.AddConstraint(NSLayoutConstraint.Create(currentView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1.0f, 0.0f));
                View.AddConstraint(NSLayoutConstraint.Create(currentView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1.0f, 0.0f));
            }
        }
        #endregion //Protected Members
    }
}
