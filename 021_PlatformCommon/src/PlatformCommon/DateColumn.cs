using System;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;

#endif

using Mirilix.PDF.Interfaces;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    public class DateColumn : AMarkupColumn
    {
        public DateColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Date)
        {
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetDateFull();
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }

        public override string GetStringValueForSorting(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetDateShort();
        }

        public override int Compare(IAnnotationNode pAnn1, IAnnotationNode pAnn2)
        {
            return DateTime.Compare(pAnn1.ModDate, pAnn2.ModDate);
        }

        public override bool NeedsSectionSorting()
        {
            return true;
        }
    }
}
