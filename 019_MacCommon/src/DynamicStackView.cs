/*
 * Horizontal stack view that watches the hidden flag of each arranged subview's layer through
 * key-value observing and collapses hidden subviews out of the layout. Adding a view by either add
 * method registers an observer and records the layer. RemoveView unregisters the observer and
 * removes the view, and disposing removes all views so observers are cleared before the native
 * object goes away. When a layer's hidden flag changes, ObserveValue maps the layer back to its
 * view through the layer's weak delegate and sets that view's visibility priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.PDF.Util;
using CoreAnimation;
using Foundation;

namespace Mac.Common
{
    [Register(nameof(DynamicStackView))]
    public class DynamicStackView : NSStackView
    {
        /// <summary>
        /// Layers this stack currently observes; an entry is added for each view added and removed
        /// by RemoveView.
        /// </summary>
        List<CALayer> _observedViews;

        const string HIDDEN_KEY_PATH = "hidden";

        #region Constructors
        public DynamicStackView()
        {
            Initialize();
        }

        public DynamicStackView(IntPtr pIntPtr) : base(pIntPtr)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public DynamicStackView(NSCoder pCoder) : base(pCoder)
        {
            Initialize();
        }

        void Initialize()
        {
            ConfigureDefaultStackViewProperties();
            _observedViews = new List<CALayer>();
        }
        #endregion
        void ConfigureDefaultStackViewProperties()
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            DetachesHiddenViews = true;
            Distribution = NSStackViewDistribution.EqualSpacing;
            Orientation = NSUserInterfaceLayoutOrientation.Horizontal;
            Alignment = NSLayoutAttribute.CenterY;
            WantsLayer = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveAllViews();
            }

            base.Dispose(disposing);
        }

		public override void AddArrangedSubview(NSView view)
		{
			AddVisibilityObserver(view);
			base.AddArrangedSubview(view);
		}

        public override void AddView(NSView aView, NSStackViewGravity gravity)
        {
            // The gravity argument is ignored, so every added view goes through the observer
            // registration in AddArrangedSubview.
            AddArrangedSubview(aView);
        }

        void AddVisibilityObserver(NSView pToolbarView)
        {
            //It is important to use RemoveView so that observers can be removed first if needed
            if (pToolbarView.Layer == null)
            {
                // A layer is created here when the view has none, and its weak delegate is pointed
                // at the view so an observed layer can be traced back to its view.
                pToolbarView.WantsLayer = true;
                pToolbarView.Layer.WeakDelegate = pToolbarView;
            }

            // This object's Handle is passed as the observation context, and ObserveValue ignores
            // any notification whose context differs.
            pToolbarView.Layer.AddObserver(this, new NSString(HIDDEN_KEY_PATH), 0, Handle);
            _observedViews.Add(pToolbarView.Layer);
        }

        public void RemoveAllViews()
        {
            foreach (var view in ArrangedSubviews)
            {
                RemoveView(view);
                if (!view.GetType().IsSubclassOf(typeof(DynamicStackView)))
                {
                    (view as DynamicStackView)?.RemoveAllViews();
                }
            }
        }

        public override void RemoveView(NSView aView)
        {
            try
            {
                var observedLayer = _observedViews.FirstOrDefault(layer => layer.WeakDelegate as NSView == null ||
                                                                  layer.WeakDelegate as NSView == aView);
                // When no tracked layer matches, the error is reported and the method returns, but
                // the finally block still removes the view from the stack and from its superview.
                if (observedLayer == null)
                {
                    string msg = $"Dynamic stack view error - found unobserved subview: {aView.GetType()}.  This should not happen.";
                    PDFUtil.Report.Err(msg);

                    return;
                }
                aView.Layer.RemoveObserver(this, HIDDEN_KEY_PATH, Handle);
                _observedViews.Remove(observedLayer);
            }
            finally
            {
                RemoveArrangedSubview(aView);
                aView.RemoveFromSuperviewWithoutNeedingDisplay();
            }
        }

        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            if (keyPath != HIDDEN_KEY_PATH || context != Handle) { return; }

            if (!TryGetObservedObjectHidden(ofObject, out bool hidden, out NSView layerParent))
            {
                return;
            }

            if (hidden)
            {
                // Priority 0 takes the view out of the arrangement, since DetachesHiddenViews is
                // set, while MustHold brings it back; the layout is then updated at once.
                SetVisibilityPriority(0.0f, layerParent);
            }
            else
            {
                SetVisibilityPriority(NSStackView.VisibilityPriorityMustHold, layerParent);
            }
            LayoutSubtreeIfNeeded();
        }

        bool TryGetObservedObjectHidden(NSObject ofObject, out bool hidden, out NSView layerParent)
        {
            if (ofObject is CALayer layer)
            {
                hidden = layer.Hidden;
                layerParent = layer.WeakDelegate as NSView;
                return layerParent != null;
            }

            hidden = false;
            layerParent = null;
            return false;
        }
    }
}
