/*
 * Shows appearance properties for up to two annotations at once through two
 * AppearancePropertiesNode children. Bind uses the document's active annotations, or the temporary
 * annotations when none are active. It then binds a cloud-and-callout pair on a dedicated path, or
 * binds each annotation to the next child in order. Each bound child is labelled from the
 * annotation's cloud-plus item type.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Framework;
using Mirilix.Tabs.Properties;
using Mac.Common.Dock.Properties;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// A parent node for the multi annotation panel
    /// </summary>
    public class MultiAnnotationAppearancePropertiesPanelNode : ParentNode, IMultiAnnotationAppearancePropertiesNode
    {
        /// <summary>
        /// Constructor for <see cref="MultiAnnotationAppearancePropertiesPanelNode"/>
        /// </summary>
        public MultiAnnotationAppearancePropertiesPanelNode()
        {
            // There are exactly two children, so at most two annotations are bound, and
            // BindCloudPlus indexes both slots directly.
            Children = new List<IPropertiesSectionNode>
            {
                new AppearancePropertiesNode(),
                new AppearancePropertiesNode(),
            };
            Label = Mirilix.Apple.Resources.Resources.StrAppearance;
        }

        /// <summary>
        /// Binds to the active annotation
        /// </summary>
        public override void Bind()
        {
            var annots = AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations.Count > 0 ? AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations : Redline.Core.TempAnnotations;
            // The cloud-plus path needs a cloud-plus item and exactly two entries; three
            // annotations, for example, go to the generic loop.
            if (EditCloudPlus.ContainsCloudPlus(annots) && annots.Count == 2)
            {
                BindCloudPlus(annots);
            }
            else
            {
                var enumerator = Children.GetEnumerator();
                foreach (var pAnn in annots)
                {
                    enumerator.MoveNext();
                    // Once enumeration passes the last child, Current yields null, so a third
                    // annotation ends the loop instead of being bound.
                    if (enumerator.Current == null)
                        break;
                    var node = enumerator.Current as AppearancePropertiesNode;
                    BindAnnotationToNode(node, pAnn);
                }
            }
        }

        void BindCloudPlus(List<Mirilix.PDF.Annotations.Annotation> pAnnots)
        {
            // If no annotation of a type is present, FirstOrDefault returns null and that null is
            // passed on to binding.
            var callout = pAnnots.FirstOrDefault(a => a is Mirilix.PDF.Annotations.AnnotationFreeText);
            var cloud = pAnnots.FirstOrDefault(a => a is Mirilix.PDF.Annotations.AnnotationPolygon);
            BindAnnotationToNode(Children[0] as AppearancePropertiesNode, cloud); // pass the "largest" annot, which is the cloud, in first so its cloud only UI shows up
            BindAnnotationToNode(Children[1] as AppearancePropertiesNode, callout);
            (((Children[0] as AppearancePropertiesNode).Child.ViewModel) as AnnotationCloudPlusCloudViewModelMac).SetTarget(cloud);
            (((Children[1] as AppearancePropertiesNode).Child.ViewModel) as AnnotationCloudPlusCalloutViewModelMac).SetTarget(callout);
        }

        void BindAnnotationToNode(AppearancePropertiesNode pNode, Mirilix.PDF.Annotations.Annotation pAnn)
        {
            pNode.Bind(pAnn);
            pNode.Label = GetNodeLabel(pAnn);
        }

        /// <summary>
        /// Callout and cloud items get fixed resource labels; any other item type uses the
        /// annotation's TYPE value as text.
        /// </summary>
        string GetNodeLabel(Mirilix.PDF.Annotations.Annotation pAnn)
        {
            switch(AInteractionBase.DetermineCloudPlusItemType(pAnn))
            {
                case PlatformCommon.CloudPlusItemType.Callout:
                    return Mirilix.Apple.Resources.Resources.StrFeatureCallout;
                case PlatformCommon.CloudPlusItemType.CloudPlus:
                    return Mirilix.Apple.Resources.Resources.StrFeatureCloud;
            }

            return pAnn.TYPE.ToString();
        }
    }
}
