using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.PDF;
using Mirilix.PDF.OptionalContent;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// One entry of a document's layer tree (its optional content order): its layer, title and
    /// visibility, its nested layers, and the changes the layers panel makes to them.
    /// </summary>
    public interface ILayerModel : INotifyPropertyChanged
    {
        OCOrder Layer { get; }
        string Title { get; }
        bool Visible { get; set; }
        List<ILayerModel> Children { get; }

        /// <summary>
        /// Makes pDragged the last child of pTarget.
        /// </summary>
        void ReorderChildren(ILayerModel pTarget, ILayerModel pDragged, Document pDocument);

        /// <summary>
        /// Moves pDragged among this entry's children, just before or after pSibling.
        /// </summary>
        void RearrangeSiblings(ILayerModel pSibling, ILayerModel pDragged, Document pDocument, bool pBefore, int pIndex);

        /// <summary>
        /// Adds a new layer named pTitle as this entry's first child.
        /// </summary>
        void AddNewChild(Document pDocument, string pTitle);

        /// <summary>
        /// Adds a new layer named pTitle among this entry's children, at pIndex.
        /// </summary>
        void AddNewSiblings(ILayerModel pSibling, Document pDocument, bool pBefore, int pIndex, string pTitle);

        void RefreshDocument();
    }
}
