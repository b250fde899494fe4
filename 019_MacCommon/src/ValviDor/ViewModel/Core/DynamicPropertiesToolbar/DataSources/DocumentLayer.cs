using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.PDF.OptionalContent;
using ValviDor.Model.Core.Interfaces.DocumentModels.Layers;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources
{
    /// <summary>
    /// A layer of a document (one of its optional content groups) as a layer dropdown lists and
    /// picks it. Its key is the group's place among the document's groups.
    /// </summary>
    public class DocumentLayer : ILayerModel, ILayerTreeNode
    {
        public DocumentLayer(Document pDocument, OCGroup pGroup)
        {
            Group = pGroup;
            Key = pDocument.DocCatalog.OCProperties.GetOCGroups().IndexOf(pGroup).ToString();
        }

        public OCGroup Group { get; }

        public string Key { get; }

        public string Title
        {
            get { return Group.Name; }
        }

        public ILayerModel Layer
        {
            get { return this; }
        }

        /// <summary>
        /// The entries of the document's layer tree (its default order): "none" first, then each
        /// layer at its depth; a locked layer cannot be chosen.
        /// </summary>
        public static IEnumerable<LayerItem> ListLayers(Document pDocument)
        {
            var items = new List<LayerItem> { LayerItem.NoneLayerItem };
            OCProperties properties = pDocument?.DocCatalog.OCProperties;
            if (properties != null)
            {
                AddLayers(pDocument, properties.DefaultConfiguration.Order, 0, items);
            }
            return items;
        }

        private static void AddLayers(Document pDocument, OCOrder pOrder, int pLevel, List<LayerItem> pItems)
        {
            foreach (OCOrder child in pOrder.Children)
            {
                if (child.OCGroup == null)
                {
                    AddLayers(pDocument, child, pLevel, pItems);
                    continue;
                }
                pItems.Add(new LayerItem(new DocumentLayer(pDocument, child.OCGroup), pLevel, !child.OCGroup.Locked));
                AddLayers(pDocument, child, pLevel + 1, pItems);
            }
        }
    }
}
