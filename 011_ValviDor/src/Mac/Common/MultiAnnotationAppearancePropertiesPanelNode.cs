/*
 * Builds an appearance properties panel with two appearance sections and binds them to the current
 * annotations, taking the active document's selection when it is non-empty and the temporary
 * redline annotations otherwise. A cloud-plus pair of exactly two annotations goes to a dedicated
 * path that puts the cloud in the first section and the callout in the second and hands each to
 * its view model. Any other set is bound in order, one annotation per section, and each section's
 * label is refreshed from its annotation.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Annotations;
using Mirilix.Tabs.Properties;
using Mirilix.Core.Framework.DocumentView;
using PlatformCommon;

namespace Mac.Common
{
    public class MultiAnnotationAppearancePropertiesPanelNode : Dock.Properties.ParentNode, IMultiAnnotationAppearancePropertiesNode
    {
        public MultiAnnotationAppearancePropertiesPanelNode()
        {
            Children = new List<IPropertiesSectionNode>
            {
                new Dock.Properties.AppearancePropertiesNode(),
                new Dock.Properties.AppearancePropertiesNode(),
            };
            Label = Resources.StrAppearance;
        }

        public override void Bind()
        {
            // Falls back to the temporary annotations only when the active selection is empty.
            var annotations = AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations.Count > 0 ? 
                AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations :
                Mirilix.Framework.Redline.Core.TempAnnotations;

            // The cloud-plus path needs exactly two annotations; a larger set that holds a
            // cloud-plus is bound one by one instead.
            if (EditCloudPlus.ContainsCloudPlus(annotations) && annotations.Count == 2)
            {
                BindCloudPlus(annotations);
				// Returning here keeps the generic loop from binding the same sections again in
				// list order.
				return;
            }

            // The enumerator advances once per annotation, and List's Current is null once it
            // passes the end, so annotations beyond the section count are left unbound.
            var enumerator = Children.GetEnumerator();
            foreach (var ann in annotations)
            {
                enumerator.MoveNext();
                if (enumerator.Current == null)
                    return;

                var node = enumerator.Current as Dock.Properties.AppearancePropertiesNode;
                BindAnnotationToNode(node, ann);
            }
        }

        private void BindCloudPlus(System.Collections.Generic.List<Annotation> pAnnots)
        {
            // Grab the necessary annotation references
            var callout = pAnnots.FirstOrDefault((a) => a is AnnotationFreeText);
            var cloud = pAnnots.FirstOrDefault((a) => a is AnnotationPolygon);
            
            // Bind the cloud and the callout to their nodes
            BindAnnotationToNode(Children[0] as Dock.Properties.AppearancePropertiesNode, cloud);
            BindAnnotationToNode(Children[1] as Dock.Properties.AppearancePropertiesNode, callout);
            
            // Bind the target annotations to the necessary view models
            ((Children[0] as Dock.Properties.AppearancePropertiesNode).Child.ViewModel as Dock.Properties.AnnotationCloudPlusCloudViewModelMac).SetTarget(cloud);
            ((Children[1] as Dock.Properties.AppearancePropertiesNode).Child.ViewModel as Dock.Properties.AnnotationCloudPlusCalloutViewModelMac).SetTarget(callout);
        }

        private void BindAnnotationToNode(Dock.Properties.AppearancePropertiesNode pNode, Annotation pAnn)
        {
            pNode.Bind(pAnn);
            // The label is set after binding, so it reflects the annotation just bound.
            pNode.Label = GetNodeLabel(pAnn);
        }

        private string GetNodeLabel(Annotation pAnn)
        {
            // A cloud-plus callout or cloud gets its feature name, and any other annotation shows
            // its TYPE value as text.
            var annType = AInteractionBase.DetermineCloudPlusItemType(pAnn);
            if (annType == CloudPlusItemType.Callout)
                return Resources.StrFeatureCallout;
            else if (annType == CloudPlusItemType.Cloud)
                return Resources.StrFeatureCloud;
            else
                return pAnn.TYPE.ToString();
        }
    }
}
