/*
 * Redeclares the inherited Scale property on the count model only to attach a label and a range of
 * 10 to 500 in steps of 10.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.DIContainer;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.APreferences;
using ValviDor.ViewModel.Core;
using Mirilix.Tabs.Properties;
using Mirilix.Types;
using SelleTro.Attributes;
using VeldaTix;

namespace Platform.Common.Dock.Properties
{
    public class AnnotationCountModel : AppearancePropertiesModel, IAnnotationCountModel
    {
        public AnnotationCountModel() : base()
        {
        }

        [PropertyLabel("Scale:")]
        [Increment(MinValue = 10, MaxValue = 500, Increment = 10)]
        public override float Scale
        {
            // Both accessors forward to base.Scale, so the stored value and any base logic are
            // unchanged.
            get { return base.Scale; }
            set { base.Scale = value; }
        }
    }
}
