using System;
using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.GraphicsState;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Annotations.Status;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Redline = Mirilix.Framework.Redline;

#if IOS

using UIKit;
using UIImage = Mirilix.Apple.Resources.ImageResource;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using Mirilix.Apple.PDF;

#endif

namespace PlatformCommon
{
    public class StatusColumn : AMarkupColumn
    { 
        public StatusColumn(string pName, string pSerializationKey, int pWidth, bool pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Choice)
        {            
        }
    
        public override int GetHeight(IAnnotationNode pAnnotation, bool pWithImage)
        {
            BBRectangleF aRect = GetDrawingRect(new BBRectangleF(0, 0, Width, 0), pWithImage);            
            return PlatformColumnDrawer.GetStatusHeight(GetStringValue(pAnnotation), (int) aRect.Width);
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetStatusString();
        }

        public override string GetStringValueForSorting(IAnnotationNode pAnnotation)
        {
            return pAnnotation.GetStatusSortString();
        }

        public override void EditColumnValue(IAnnotationNode pAnnotation, object pNewValue)
        {
            IndexPath aPath = pNewValue as IndexPath;
            AStateModel aModel = GetStateModel(aPath.Section);
            String aKey = aModel.Key;
            String aState = aModel.States[aPath.Row];

            //Returns the translated status name
            String aStatusText = aModel.LookupUIText(aState);
            List<Annotation> aAnnotations = AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations;
            if (aAnnotations.Count > 0)
            {
                try
                {
                    Redline.Core.BatchAnnotationManager.Begin(AApplicationBase.Core.ActiveDocumentContext.Document, string.Format(Resources.StrSetStateAsX, aStatusText));
                    foreach (Annotation aAnnotation in aAnnotations)
                    {
                        AnnotationMarkup annot = aAnnotation as AnnotationMarkup;
                        if (annot != null)
                        {
                            if (annot.IsGroupedChild)
                            {
                                //The status of the children is synced with the status of the
                                //parent.
                                continue;
                            }
                            annot.AddState(aKey, aState);
                        }
                    }
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(AApplicationBase.Core.ActiveDocumentContext.Document);
                }
            }
        }

        public AStateModel GetStateModel(int pIndex)
        {
            int iteratorValue = 0;
            foreach (var aStateModel in AApplicationBase.Core.ActiveDocumentContext.Document.StateModels)
            {
                if (iteratorValue == pIndex)
                    return aStateModel;
                iteratorValue++;
            }
            return null;
        }

        public override void Draw(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect, bool pDrawImage)
        {
            if (pAnnotation.ShouldDraw)
            {
                DrawColumnImage(pGraphics, pRect, pAnnotation, pDrawImage);
                var aStatus = GetStringValue(pAnnotation);
                PlatformColumnDrawer.DrawStatusText(pGraphics, aStatus, GetDrawingRect(pRect, pDrawImage), true);                
            }
        }

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return pAnnotation.CanEditStatus();                
        }
    }
}
