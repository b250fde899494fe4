using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.OptionalContent;
using Resources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// A layer of a document as the layers panel edits it: an entry of the optional content order
    /// (an entry without a group is the root). Changes go to the order, the document's groups and
    /// the markups on them, and redraw the document.
    /// </summary>
    public class LayerModel : BaseViewModel, ILayerModel
    {
        #region Members
        private float m_fCurrentProgress;
        #endregion

        #region Constructors
        public LayerModel(OCOrder pLayer, LayerDescriptor pDescriptor)
        {
            Layer = pLayer;
            Descriptor = pDescriptor;
            Children = pLayer.Children.Select(o => (ILayerModel)new LayerModel(o, pDescriptor)).ToList();
        }

        /// <summary>
        /// Adds a new layer named pTitle at the end of the document's default layer order, giving
        /// the document layers when it has none.
        /// </summary>
        public LayerModel(string pTitle, Document pDocument, LayerDescriptor pDescriptor)
            : this(new OCOrder(), pDescriptor)
        {
            Change(pDocument, Resources.StrAddLayer, () =>
            {
                Layer = NewLayer(pDocument, pTitle);
                pDocument.DocCatalog.OCProperties.DefaultConfiguration.Order.Children.Add(Layer);
            });
            RefreshDocument();
        }
        #endregion

        #region Properties
        public OCOrder Layer { get; private set; }

        public LayerDescriptor Descriptor { get; private set; }

        public List<ILayerModel> Children { get; private set; }

        public string Title
        {
            get { return Layer.OCGroup != null ? Layer.OCGroup.Name : string.Empty; }
        }

        public bool Visible
        {
            get { return Layer.OCGroup == null || Layer.OCGroup.Visible; }
            set
            {
                if (Layer.OCGroup == null)
                    return;
                Layer.OCGroup.Visible = value;
                NotifyPropertyChanged(nameof(Visible));
                RefreshDocument();
            }
        }

        /// <summary>
        /// Set by DeleteLayer once the layer is gone.
        /// </summary>
        public bool DeleteSuccess { get; private set; }

        /// <summary>
        /// How far DeleteLayer has come, from 0 to 1.
        /// </summary>
        public float CurrentProgress
        {
            get { return m_fCurrentProgress; }
            private set { m_fCurrentProgress = value; NotifyPropertyChanged(nameof(CurrentProgress)); }
        }
        #endregion

        #region Editing
        public void RefreshDocument()
        {
            Descriptor?.RefreshDocument?.Invoke();
        }

        public void AddNewChild(Document pDocument, string pTitle)
        {
            Change(pDocument, Resources.StrAddLayer, () => Insert(0, NewLayer(pDocument, pTitle)));
        }

        public void AddNewSiblings(ILayerModel pSibling, Document pDocument, bool pBefore, int pIndex, string pTitle)
        {
            Change(pDocument, Resources.StrAddLayer, () => Insert(pIndex, NewLayer(pDocument, pTitle)));
        }

        public void ReorderChildren(ILayerModel pTarget, ILayerModel pDragged, Document pDocument)
        {
            Change(pDocument, Resources.StrReorderLayers, () =>
            {
                Detach(pDocument, pDragged.Layer);
                pTarget.Layer.Children.Add(pDragged.Layer);
            });
            if (!pTarget.Children.Contains(pDragged))
                pTarget.Children.Add(pDragged);
            RefreshDocument();
        }

        public void RearrangeSiblings(ILayerModel pSibling, ILayerModel pDragged, Document pDocument, bool pBefore, int pIndex)
        {
            Change(pDocument, Resources.StrReorderLayers, () =>
            {
                Detach(pDocument, pDragged.Layer);
                Children.Remove(pDragged);
                int index = Children.IndexOf(pSibling);
                index = index < 0 ? Children.Count : (pBefore ? index : index + 1);
                Children.Insert(index, pDragged);
                int orderIndex = pSibling != null ? Layer.Children.IndexOf(pSibling.Layer) : -1;
                orderIndex = orderIndex < 0 ? Layer.Children.Count : (pBefore ? orderIndex : orderIndex + 1);
                Layer.Children.Insert(orderIndex, pDragged.Layer);
            });
            RefreshDocument();
        }

        public void RenameLayer(Document pDocument, string pName)
        {
            if (Layer.OCGroup == null || string.IsNullOrWhiteSpace(pName))
                return;
            Change(pDocument, Resources.StrEditLayer, () => Layer.OCGroup.Name = pName.Trim());
            NotifyPropertyChanged(nameof(Title));
        }

        /// <summary>
        /// Deletes pChild and the layers nested in it from the document. The markups on them are
        /// deleted with pDeleteAnnotations, and with pDeleteContent (the engine keeps no other page
        /// content per layer, so what the pages show on the layer is its markups); else they are
        /// left on no layer.
        /// </summary>
        public void DeleteLayer(ILayerModel pChild, bool pDeleteAnnotations, bool pDeleteContent, int pProgressID)
        {
            DeleteSuccess = false;
            CurrentProgress = 0;
            var groups = new List<OCGroup>();
            CollectGroups(pChild.Layer, groups);
            Document doc = FindDocument(pChild.Layer);
            Change(doc, Resources.StrDeleteLayer, () =>
            {
                if (doc != null)
                {
                    int pageCount = doc.Pages.Count;
                    for (int i = 0; i < pageCount; i++)
                    {
                        Page page = doc.Pages[i];
                        foreach (Annotation annot in page.Annotations.ToList())
                        {
                            if (annot.OptionalContentGroup == null || !groups.Contains(annot.OptionalContentGroup))
                                continue;
                            if (pDeleteAnnotations || pDeleteContent)
                                page.Annotations.Delete(annot);
                            else
                                annot.OptionalContentGroup = null;
                        }
                        CurrentProgress = (float)(i + 1) / pageCount;
                    }
                    OCProperties properties = doc.DocCatalog.OCProperties;
                    if (properties != null)
                    {
                        properties.GetOCGroups().RemoveAll(groups.Contains);
                        if (groups.Contains(doc.ActiveOCGroup))
                            doc.ActiveOCGroup = null;
                    }
                }
                Layer.Children.Remove(pChild.Layer);
            });
            Children.Remove(pChild);
            CurrentProgress = 1;
            DeleteSuccess = true;
        }

        /// <summary>
        /// Puts the selected markups of the document on pGroup (null: on no layer), as one change.
        /// </summary>
        public static void AddMarkupToLayer(IBatchAnnotationManager pBatchAnnotationManager, IDocumentContextCore pDocumentContext, OCGroup pGroup)
        {
            if (pDocumentContext == null || pDocumentContext.ActiveAnnotations == null)
                return;
            Document doc = pDocumentContext.Document;
            pBatchAnnotationManager.Begin(doc, Resources.StrMarkupLayer);
            try
            {
                foreach (Annotation annot in pDocumentContext.ActiveAnnotations)
                    annot.OptionalContentGroup = pGroup;
            }
            finally
            {
                pBatchAnnotationManager.End(doc);
            }
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Makes pChange to pDocument as one change, as AddMarkupToLayer does (a layer of no open
        /// document changes no document). The layers show in the document's content, so its undo
        /// and redo rebuild the document, which reloads the layers panel.
        /// </summary>
        private static void Change(Document pDocument, string pTransaction, System.Action pChange)
        {
            var manager = Mirilix.Framework.Redline.Core.BatchAnnotationManager;
            manager.Begin(pDocument, pTransaction, false, Mirilix.Framework.Support.Annotations.BatchAnnotationManager.BatchRebuildType.DocumentRebuild);
            try
            {
                pChange();
            }
            finally
            {
                if (pDocument != null)
                    manager.End(pDocument);
            }
        }

        private void Insert(int pIndex, OCOrder pLayer)
        {
            int index = System.Math.Max(0, System.Math.Min(pIndex, Children.Count));
            Layer.Children.Insert(System.Math.Min(index, Layer.Children.Count), pLayer);
            Children.Insert(index, new LayerModel(pLayer, Descriptor));
            RefreshDocument();
        }

        /// <summary>
        /// A new group named pTitle in the document's layers (made when it has none), in a new
        /// order entry.
        /// </summary>
        private static OCOrder NewLayer(Document pDocument, string pTitle)
        {
            if (pDocument.DocCatalog.OCProperties == null)
                pDocument.DocCatalog.OCProperties = new OCProperties();
            var group = new OCGroup(pTitle);
            pDocument.DocCatalog.OCProperties.GetOCGroups().Add(group);
            return new OCOrder { OCGroup = group };
        }

        /// <summary>
        /// Takes pLayer out of whichever entry of the document's layer orders holds it.
        /// </summary>
        private static void Detach(Document pDocument, OCOrder pLayer)
        {
            OCProperties properties = pDocument?.DocCatalog.OCProperties;
            if (properties == null)
                return;
            foreach (OCConfiguration config in properties.Configurations)
                Detach(config.Order, pLayer);
        }

        private static bool Detach(OCOrder pParent, OCOrder pLayer)
        {
            if (pParent == null)
                return false;
            if (pParent.Children.Remove(pLayer))
                return true;
            return pParent.Children.Any(c => Detach(c, pLayer));
        }

        private static void CollectGroups(OCOrder pLayer, List<OCGroup> pGroups)
        {
            if (pLayer.OCGroup != null)
                pGroups.Add(pLayer.OCGroup);
            foreach (OCOrder child in pLayer.Children)
                CollectGroups(child, pGroups);
        }

        private Document FindDocument(OCOrder pLayer)
        {
            if (Descriptor?.Documents == null)
                return null;
            return Descriptor.Documents.FirstOrDefault(d => d.DocCatalog.OCProperties != null &&
                d.DocCatalog.OCProperties.Configurations.Any(c => c.Order == pLayer || Contains(c.Order, pLayer)));
        }

        private static bool Contains(OCOrder pParent, OCOrder pLayer)
        {
            return pParent != null && (pParent.Children.Contains(pLayer) || pParent.Children.Any(c => Contains(c, pLayer)));
        }
        #endregion
    }
}
