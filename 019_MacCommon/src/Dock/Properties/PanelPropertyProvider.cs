/*
 * Supplies the node types that a macOS properties panel tree is built from. ParentNode is a plain
 * section holder with a label, one child panel and a list of child sections, and its Bind
 * overloads do nothing. PanelNode creates a PanelBuilder from its Model and ViewModel on first
 * use. GetView loads the view model, builds the panel and hooks the builder's refresh to the view
 * model's panel-change event; UnhookBuilder undoes that hook. FilePropertiesView is a panel that
 * holds one editable text field filling it.
 */
using Foundation;
using Mirilix.Tabs.Properties;
using PlatformCommon;
using System.Collections.Generic;
using VeldaTix.Cocoa.Mac;
using AppKit;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;

namespace Mac.Common.Dock.Properties
{
    public class ParentNode : NSObject, IPropertiesSectionNode
    {
        public ParentNode() : base()
        {
        }

        public virtual string Label
        {
            get;
            set;
        }

        public virtual IPropertiesPanelNode Child
        {
            get;
            set;
        }

        public virtual List<IPropertiesSectionNode> Children
        {
            get;
            set;
        }

        public virtual void Bind()
        {
        }

        public virtual void Bind(Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
        }
    }

    public class PanelNode : ReactorNSObject, IPropertiesPanelNode
    {
        /// <summary>
        /// Created on the first read of Builder from the Model and ViewModel held at that moment,
        /// so both must be set before then.
        /// </summary>
        PanelBuilder m_oPanelBuilder = null;

        public PanelNode() : base() { }

        public PanelBuilder Builder
        {
            get
            {
                if (m_oPanelBuilder == null)
                {
                    PanelBuilder.IPanelBuilderSettings settings = new PanelBuilder.PanelBuilderSettings()
                    {
                        Model = this.Model,
                        ViewModel = this.ViewModel,
                    };
                    m_oPanelBuilder = new PanelBuilder(settings);
                }
                return m_oPanelBuilder;
            }
        }

        public string Label
        {
            get;
            set;
        }

        public IPropertiesModel Model
        {
            get;
            set;
        }

        public IPanelViewModel ViewModel
        {
            get;
            set;
        }

        public virtual void Load()
        {
        }

        /// <summary>
        /// Order matters: the view model is loaded before the panel is built, and the change
        /// handler is attached afterwards. The built NSView is not returned; the caller gets the
        /// builder cast to T, or null when PanelBuilder does not convert to T.
        /// </summary>
        public virtual T GetView<T>() where T : class
        {
            ViewModel.Load();

            NSView panel = this.Builder.GetPanel();

            this.ViewModel.OnPanelChanged += HandlePanelChanged;

            return this.Builder as T;
        }

        /// <summary>
        /// Reading Height also creates the builder if it does not exist yet.
        /// </summary>
        public float Height { get { return (float)this.Builder.Height; } }

        protected void HandlePanelChanged(object pObj)
        {
            this.Builder.Refresh();
        }

        public virtual void SelectViewModel()
        {
        }

        /// <summary>
        /// Detaches the refresh handler added in GetView, so ViewModel must still be the object it
        /// was attached to.
        /// </summary>
        public void UnhookBuilder()
        {
            this.ViewModel.OnPanelChanged -= HandlePanelChanged;
        }

        /// <summary>
        /// Both helpers read the application-wide annotation property provider, not anything stored
        /// on this node.
        /// </summary>
        internal static Mirilix.PDF.Annotations.Annotation GetActiveAnnotation()
        {
            return AApplicationBase.Core.AnnotationPropertyProvider.ActiveAnnotation;
        }

        internal static List<Mirilix.PDF.Annotations.Annotation> GetActiveAnnotations()
        {
            return AApplicationBase.Core.AnnotationPropertyProvider.ActiveAnnotations;
        }
    }

    public class FilePropertiesView : PanelView
    {
        public FilePropertiesView()
        {
            NSTextField view = new NSTextField();
            view.Editable = true;
            view.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(view);

            // Autoresizing translation is turned off above so that these fill constraints alone
            // size the field to this view.
            MacUIControls.ConstraintUtilities.ApplyFillConstraint(this, view, this);
        }
    }
}
