/*
 * Shows one layer as a row. A layer with an OCGroup gets a checkbox label tied to the model's
 * Visible flag, plus an icon that marks the document's active OCGroup; any other layer gets a
 * plain white label. Clicking the checkbox only flips Model.Visible, and the check state is then
 * set back from the model's PropertyChanged event, which keeps model and view in step. Cleanup
 * must be called when the row is dropped, because the model's event keeps a reference to this cell
 * until it is unhooked.
 */
using System.ComponentModel;

using AppKit;
using Mirilix.Core.Application;
using Mirilix.MacCommon.Properties;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
	public class LayerCell : BBViewLayerBacked
	{
		public LayerCell(LayerModel pModel)
		{
			Model=pModel;
			Model.PropertyChanged+=Model_PropertyChanged;
			SetupUI();
		}

		public LayerModel Model {get; private set;}

		public CheckmarkLabelView CheckmarkLabelView {get; private set;}
		public NSImageView MarkupLayerImageView {get; private set;}

		private void SetupUI()
		{
			if (Model.Layer.OCGroup != null)
			{
				var factory=new DarkControlFactory();
				CheckmarkLabelView=new CheckmarkLabelView(Model.Title, Model.Visible, (_, __) =>
				{
					Model.Visible=!Model.Visible;
				}, factory);
				CheckmarkLabelView.TranslatesAutoresizingMaskIntoConstraints=false;
				CheckmarkLabelView.TextColor=NSColor.White;
				MarkupLayerImageView=new NSImageView {TranslatesAutoresizingMaskIntoConstraints=false};
				// The icon is set only here, so a later change of the active OCGroup shows only
				// after the cell is built again.
				MarkupLayerImageView.Image=(Mac.Common.Application.AApplicationMac.Core.ActiveDocument.ActiveOCGroup == Model.Layer.OCGroup) ? ImageUtilities.GetImage(ResourcesMac.MarkupLayerIcon) : null;
				AddSubview(CheckmarkLabelView);
				AddSubview(MarkupLayerImageView);
				NSMutableDictionary views=NSMutableDictionary.FromObjectsAndKeys(new NSView[] {CheckmarkLabelView, MarkupLayerImageView}, new NSString[] {new NSString("checkmark"), new NSString("markuplayer")});
				// The checkbox sits at the standard leading margin and the icon is pinned flush to
				// the trailing edge, with any spare width between them.
				AddConstraints(NSLayoutConstraint.FromVisualFormat("H:|-[checkmark]-(>=0)-[markuplayer]|", 0, null, views));
				ConstraintUtilities.VerticallyCenterControls(this);
			}
			else
			{
				var label=new BBLabel(Model.Title);
				label.TranslatesAutoresizingMaskIntoConstraints=false;
				label.TextColor=NSColor.White;
				AddSubview(label);
				NSMutableDictionary views=NSMutableDictionary.FromObjectsAndKeys(new NSView[] {label}, new NSString[] {new NSString("grouplabel")});
				AddConstraints(NSLayoutConstraint.FromVisualFormat("H:|-[grouplabel]", 0, null, views));
				ConstraintUtilities.VerticallyCenterControls(this);
			}
		}

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
			case "Visible":
				// CheckmarkLabelView is only created when the layer has an OCGroup, so a "Visible"
				// change on a label-only row has no checkmark to update.
				CheckmarkLabelView?.SetState(Model.Visible);
				break;
			}
		}

		public void Cleanup()
		{
			Model.PropertyChanged-=Model_PropertyChanged;
		}
	}
}
