using ElriLio.UIControls;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer
{
   partial class SubjectLayerViewController
   {
      [Outlet]
      AddToToolchestDropdownButton _addToToolchestDropdownButton { get; set; }

      [Outlet]
      LayersDropdownButton _layersDropdownButton { get; set; }

      [Outlet]
      BBStyledButton _setAsDefaultButton { get; set; }

      [Outlet]
      BBStyledTextLabel LayerLabel { get; set; }

      [Outlet]
      BBStyledTextLabel SubjectLabel { get; set; }

      [Outlet]
      BBStyledTextField SubjectTextField { get; set; }

      void ReleaseDesignerOutlets()
      {
         if (_layersDropdownButton != null)
         {
            _layersDropdownButton.Dispose();
            _layersDropdownButton = null;
         }

         if (_setAsDefaultButton != null)
         {
            _setAsDefaultButton.Dispose();
            _setAsDefaultButton = null;
         }

         if (LayerLabel != null)
         {
            LayerLabel.Dispose();
            LayerLabel = null;
         }

         if (SubjectLabel != null)
         {
            SubjectLabel.Dispose();
            SubjectLabel = null;
         }

         if (SubjectTextField != null)
         {
            SubjectTextField.Dispose();
            SubjectTextField = null;
         }

         if (_addToToolchestDropdownButton != null)
         {
            _addToToolchestDropdownButton.Dispose();
            _addToToolchestDropdownButton = null;
         }
      }
   }
}
