/*
 * Builds the view model behind a circle annotation's properties panel. The constructor hands the
 * property provider to the base class, attaches a new AnnotationCircleModel, then calls
 * SupportProperty once for each property name the panel handles: the seven shared appearance names
 * first, then the two circle-only entries.
 */
using System;
using System.Drawing;

using Mirilix.PDF.Annotations;
using Mirilix.PDF.Util;
using Mirilix.Tabs.Properties;

using Mirilix.Core.Framework;
using Mirilix.Core.Application.Annotations;
using AppKit;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// Defines the view-model source for a Circle properties panel.
    /// </summary>
    public class AnnotationCircleViewModel : AppearancePropertiesViewModel, IAnnotationCircleViewModel
    {
        /// <summary>
        /// These two names are kept as constants because they are the circle-specific entries; the
        /// shared appearance names are passed as literals.
        /// </summary>
        private const String SizeLabel = "Size";
        private const String InvertLabel = "Invert";
        public AnnotationCircleViewModel(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
            this.Model = new AnnotationCircleModel();

            this.SupportProperty( "Color");
            this.SupportProperty( "FillColor");
            this.SupportProperty( "Highlight");
            this.SupportProperty( "Opacity");
            this.SupportProperty( "FillOpacity");
            this.SupportProperty( "LineWidth");
            this.SupportProperty( "Style");
            // Specific to Circles
            this.SupportProperty( SizeLabel);
            this.SupportProperty( InvertLabel);
        }
    }
}
