/*
 * Edits the layer selected in the OverlayViewModel through a copy of it, which SaveChanges writes
 * back into the same slot.
 */
using PlatformCommon;
using Mirilix.Apple.PDF;

namespace Mac.Common
{
	public class EditLayerViewModel : BaseLayerViewModel
    {
        public EditLayerViewModel(OverlayViewModel pOverlayViewModel, string pTitle)
            :base(pOverlayViewModel, pTitle)
        {
            // A clone, so edits made in the dialog leave the list untouched until SaveChanges.
            // Later code assumes the clone is a DocumentLayerItem.
            LayerItem = ViewModel.Layers[ViewModel.SelectedLayerIndex].Clone() as DocumentLayerItem;

            LayerName = LayerItem.LayerName;
            Color = LayerItem.LayerColor.ToCGColor();
            Doc = LayerItem.Document;
        }

        public void SaveChanges()
        {
            LayerItem.LayerColor = Color.ToBB();
            LayerItem.LayerName = LayerName;
            // Overwrites the selected slot, then raises "Layers" so observers refresh.
            ViewModel.Layers[ViewModel.SelectedLayerIndex] = LayerItem;
            ViewModel.NotifyPropertyChanged("Layers");
        }

        public override bool HasDocument
        {
            get
            {
                return true;
            }
        }
    }
}
