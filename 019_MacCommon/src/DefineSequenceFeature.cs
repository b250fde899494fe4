/*
 * Opens the sequence settings dialog for the tool chest's active item. It edits the item's
 * existing sequence, or a fresh one built around the item, and the Visible getter decides when
 * this command is offered. Changes are applied only on OK: a new sequence is attached and the item
 * refreshed, then the item's owning tool set is saved.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using Mirilix.Core.Utilities.GUI;
using ElriLio.UIControls;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using ValviDor.Model;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mac.Common;
using Mac.Common.Application;
using Mac.Common.User;
using MacUIControls;
using PlatformCommon.ToolChest;

namespace Mac.Common
{
	public class DefineSequenceFeature : Feature
	{
		readonly AApplicationMac _container;

		public DefineSequenceFeature(AApplicationMac pContainer) : base("DefineSequence", string.Empty, Resources.StrDefineEllipsis)
		{
		}

		protected override void FeatureHandler(object sender, EventArgs e)
		{
			var activeItem = AApplicationMac.Core.ToolChest.ActiveItem;
			bool isNewSequence = activeItem.Sequence == null;
			// When the item has no sequence, the new one is not attached yet, so cancelling leaves
			// the item unchanged.
			var sequence = activeItem.Sequence ?? new ToolChestSequence(activeItem);

			var sequenceViewModel = new SequenceViewModel(sequence, isNewSequence);

			sequenceViewModel.DialogService.ShowModal(sequenceViewModel, pClosed => {

            if (pClosed.Result == BBDialogResult.OK)
			{
				if (isNewSequence)
				{
					activeItem.AttachSequence(sequence);
                    activeItem.Refresh(AApplicationMac.Core.ToolChest.ItemSize);
				}

				activeItem.ToolSetOwner.SaveToFile();
			}
			});
		}

		public override bool Visible
		{
			get
			{
				var activeItem = AApplicationMac.Core.ToolChest.ActiveItem;

				if (activeItem != null)
				{
					if (activeItem.Sequence == null)
					{
						// An item without a sequence shows the command only if it has a free-text
						// annotation and is in normal display mode; an item with a sequence always
						// shows it.
						return activeItem.Annotations.Exists((Annotation ann) => { return ann is AnnotationFreeText; }) &&
							activeItem.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.Normal;
					}

					return true;
				}

				return false;
			}
			set
			{
				base.Visible = value;
			}
		}
	}
}
