using System;
using Mirilix.PDF.Columns;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.Views;
using Redline = Mirilix.Framework.Redline;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;

#endif

namespace PlatformCommon
{
    public class CustomColumn : AMarkupColumn
    {
        public CustomColumn(int pDisplayOrder, BSIColumnItem pColumnItem,
            int pWidth, bool pVisible)
            : base(pColumnItem.Name, pWidth, pVisible, MarkupListColumnType.UserDefined)
        {
            this.DisplayOrder = pDisplayOrder;
            this.ColumnItem = pColumnItem;
        }

        public static CustomColumn CreateCustomColumn(int pDisplayOrder,
            BSIColumnItem pColumnItem, int pWidth, bool pVisible)
        {
            switch (pColumnItem.Type)
            {
                case BSIColumnItem.BSIColumnItemType.Date:
                    return new CustomColumnDate(pDisplayOrder, pColumnItem, pWidth, pVisible);

                case BSIColumnItem.BSIColumnItemType.Checkmark:
                    return new CustomColumnCheckmark(pDisplayOrder, pColumnItem, pWidth, pVisible);

                case BSIColumnItem.BSIColumnItemType.Choice:
                    return new CustomColumnChoice(pDisplayOrder, pColumnItem, pWidth, pVisible);

                case BSIColumnItem.BSIColumnItemType.Formula:
                    return new CustomColumnFormula(pDisplayOrder, pColumnItem, pWidth, pVisible);

                case BSIColumnItem.BSIColumnItemType.Number:
                    return new CustomColumnNumber(pDisplayOrder, pColumnItem, pWidth, pVisible);

                case BSIColumnItem.BSIColumnItemType.Text:
                default:
                    return new CustomColumnText(pDisplayOrder, pColumnItem, pWidth, pVisible);
            }
        }

        public int DisplayOrder { get; private set; }

        public BSIColumnItem ColumnItem { get; set; }

        public override string SerializationKey
        {
            get { return "UserDefined" + this.DisplayOrder.ToString(); }
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetCustomColumnString(this.DisplayOrder);
        }

        public virtual object FilterObject(string pData)
        {
            return pData;
        }

        public override object GetFilterObject(IAnnotationNode pAnnotation)
        {
            var aListOfCustomColumns = pAnnotation.Annotation.BSIColumnData;

            string aColumnString = null;
            if (aListOfCustomColumns != null && this.DisplayOrder < aListOfCustomColumns.Count)
            {
                aColumnString = aListOfCustomColumns[this.DisplayOrder];
            }
            else
            {
                aColumnString = string.Empty;
            }
            
            return this.FilterObject(aColumnString);
        }

        protected virtual string GetEditData(Mirilix.PDF.Annotations.AnnotationMarkup pAnnotation,
            object pNewObject)
        {
            return pNewObject.ToString();
        }

        public override void EditColumnValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            string aNewData = GetEditData(pAnnotation.Annotation, pNewValue);
            int aColumnIndex = this.DisplayOrder;
            bool aDataAlreadyExists = false;
         
            var aListOfCustomColumns = pAnnotation.Annotation.BSIColumnData;

            if (aListOfCustomColumns != null && aColumnIndex < aListOfCustomColumns.Count)
            {
                aDataAlreadyExists = aListOfCustomColumns[aColumnIndex] == aNewData;
            }

            // don't edit if data already exists
            if (!aDataAlreadyExists)
            {
                try
                {
                    Redline.Core.BatchAnnotationManager.Begin(pAnnotation.Annotation.Document,
                        "Edit Custom Column");
                    pAnnotation.Annotation.SetBSIColumnData(aColumnIndex, aNewData);
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(
                        pAnnotation.Annotation.Document);
                }
            }
        }

        public virtual string Type { get { return "Custom"; } }
    }
}
