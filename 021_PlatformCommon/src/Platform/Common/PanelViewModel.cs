/*
 * Base class for the property panel view models. It works out which annotations a panel acts on
 * from the active document context. It also parses numbers or expressions typed by the user,
 * raises OnPanelChanged, and supplies permissive defaults for loading, updating, visibility,
 * enabling and support checks that subclasses override. The selection lookup takes group-selected
 * annotations first, then the context's active annotations, and finally the core temp annotation.
 * Subclasses set Model and read it back through their own typed accessor.
 */
#region Using Directives
using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using Mirilix.Tabs;
using Mirilix.Tabs.Properties;
using Mirilix.View.Panels;
using System.Reflection;
using Mirilix.PDF.Properties;
using VeldaTix;
using PlatformCommon;
#endregion // Using Directives

namespace Platform.Common
{
    public class PanelViewModel : VeldaTix.ReactorObject, IPanelViewModel
    {
        #region Constructors
        public PanelViewModel()
        {
        }
        #endregion // Constructors

        #region Methods
        public event PanelChangedHandler OnPanelChanged;

        /// <summary>
        /// Returns null, not an empty list, when Core is null. Otherwise it always returns a list,
        /// which may be empty.
        /// </summary>
        public virtual List<Annotation> ActiveAnnotations
        {
            get
            {
                if (Core == null)
                    return null;
                List<Annotation> annotations = new List<Annotation>();
                var context = AApplicationBase.Core.ActiveDocumentContext;
                if (context != null)
                {
                    if (context.SelectedInGroupAnnotations.IsEmpty)
                    {
                        // Copies the context's collection, so callers may change the returned list
                        // without touching the context's selection.
                        annotations = new List<Annotation>(context.ActiveAnnotations);
                    }
                    else
                    {
                        annotations = context.SelectedInGroupAnnotations.ToAnnotList();
                    }
                }
                // Fallback to the temp, if anything
                if (annotations.Count == 0 && Redline.Core.TempAnnotation != null)
                {
                    // Reached when nothing is selected or there is no document context. The
                    // fallback then holds at most the single temp annotation.
                    annotations.Add(Redline.Core.TempAnnotation);
                }
                return annotations;
            }
        }

        /// <summary>
        /// Uses the same precedence as ActiveAnnotations: the first group-selected annotation, then
        /// the context's active annotation, then the temp annotation.
        /// </summary>
        public virtual Annotation ActiveAnnotation
        {
            get
            {
                if (Core == null)
                    return null;
                Annotation annotation = null;
                var context = AApplicationBase.Core.ActiveDocumentContext;
                if (context != null)
                {
                    if (context.SelectedInGroupAnnotations.IsEmpty)
                    {
                        annotation = context.ActiveAnnotation;
                    }
                    else
                    {
                        annotation = context.SelectedInGroupAnnotations.FirstAnnotation;
                    }
                }
                // Fallback to the temp, if anything
                if (annotation == null)
                {
                    annotation = Redline.Core.TempAnnotation;
                }
                return annotation;
            }
        }

        /// <summary>
        /// Tries a plain float parse first, then falls back to the expression evaluator. For "2.5"
        /// the first step succeeds. For "3*4" float.TryParse fails and the text is handed to the
        /// evaluator. Any exception returns false with pValue left at 0. float.TryParse uses the
        /// current culture.
        /// </summary>
        protected bool TryParseExpression(string pText, out float pValue)
        {
            pValue = 0;
            try
            {
                if (float.TryParse(pText, out pValue))
                {
                    return true;
                }
                ExpressionEvaluator exp = new ExpressionEvaluator();
                exp.Parse(pText, true);
                decimal value = exp.Evaluate(null);
                // Converting from decimal to float can round values that float cannot represent
                // exactly.
                pValue = decimal.ToSingle(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing when there are no subscribers. The optional parameter is passed unchanged
        /// to the handlers.
        /// </summary>
        internal void DoOnPanelChanged(object pParameter = null)
        {
            if (OnPanelChanged != null)
            {
                OnPanelChanged(pParameter);
            }
        }

        /// <summary>
        /// Default hook that does nothing. Subclasses push their edited values here.
        /// </summary>
        public virtual void Update()
        {
            // implement this to update specific properties.
        }

        /// <summary>
        /// Default hook that does nothing. GeneralPropertiesViewModel overrides it to fill its
        /// model.
        /// </summary>
        public virtual void Load()
        {
            // implement this to load the properties.
        }

        /// <summary>
        /// The defaults in this class make every property executable, visible, enabled and
        /// supported until a subclass narrows them.
        /// </summary>
        public virtual bool CanExecute(PropertyInfo pProperty)
        {
            return true;
        }

        public virtual bool IsHidden(PropertyInfo pProperty)
        {
            return false;
        }

        public virtual bool IsDisabled(PropertyInfo pInfo)
        {
            return false;
        }

        public virtual bool IsPropertySupported(string pPropertyName)
        {
            return true;
        }
        #endregion // Methods

        #region Properties
        /// <summary>
        /// Set by subclasses. Derived classes cast it to their own model interface, so the type
        /// assigned must match that interface.
        /// </summary>
        public virtual IModel Model { get; set; }
        #endregion // Properties
    }
}
