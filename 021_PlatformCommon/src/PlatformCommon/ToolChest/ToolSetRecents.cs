/*
 * Keeps tool chest items most-recent-first: AddItem sets a display mode, moves a matching item or
 * the new one to the front, then trims the tail to Keg.ToolSetRecentsMaxRecents. Moving and index
 * inserts do nothing, and RecentsBTXFile does no file work.
 */
using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.APreferences;

namespace PlatformCommon.ToolChest
{
	public class ToolSetRecents : ToolSet
	{
		public ToolSetRecents() : base(ToolChest.RECENT_TOOLS_TITLE, new RecentsBTXFile())
		{
		}

		/*! ADDITIONS */
		public override bool AddItem(ToolChestItem pItem)
		{
			bool retVal = false;
		    bool setCollapsed = false;

            // Detect if the annotation only has a PRIMARY annotation to use a properties-based TCI
			Annotation primary         = pItem.PrimaryAnnotation;
			// A null primary matches none of these checks, so the item falls back to Drawing mode.
			var isDrawingPrimaryType = primary is AnnotationInk || 
                                       primary is AnnotationLine || 
                                       primary is AnnotationShapeBase ||
                                       primary is AnnotationRedact;
            var isBBImage            = primary is AnnotationBBImage;                               

		    if(Keg.ToolSetRecentsProperiesMode && isDrawingPrimaryType && !isBBImage)
		    {
                // Properties mode also needs exactly one copy item; two or more keep Drawing.
                if(pItem.CopyItem.CopyItemItems.Count == 1)
                    setCollapsed = true;
		    }

		    pItem.DisplayMode = setCollapsed
		        ? ToolChestItem.ToolChestItemDisplayMode.Properties
		        : ToolChestItem.ToolChestItemDisplayMode.Drawing;

            // The loop does not break, so with several matches pItem ends as the last one, and
            // only that one is removed and reinserted.
            foreach (ToolChestItem item in Items)
			{
				if (item.CompareData(pItem))
				{
					retVal = true;
					pItem = item;
				}
			}

			if (retVal)
			{
				Items.Remove(pItem);
			}

			Items.Insert(0, pItem);

            //trim list
            RemoveExtraItems();

			// Returns true for a new item and false when an existing one was moved: adding B'
			// matching B to [A,B,C] gives [B,A,C] and false.
			return !retVal;
		}

        public void RemoveExtraItems()
        {
            // With a maximum of 3 and four items, the last one is dropped.
            while (Items.Count > Keg.ToolSetRecentsMaxRecents)
            {
                Items.RemoveAt(Items.Count - 1);
            }
        }

		/*! Overrides */
		public override void DeleteItem(ToolChestItem pItem) 
		{ 
			Items.Remove(pItem);
			DoActiveItemChanged();
		}

		/*! UNSUPPORTED */
		public override void MoveItem(ToolChestItem pItem, int pIndex) {}
		public override void InsertItem(ToolChestItem pItem, int pIndex) {}
		public override bool IsAnnotationSupported(IEnumerable<Annotation> annotations)
		{
			foreach (var annot in annotations)
			{
				if (annot.TYPE == AnnotationTypeEnu.Media_26)
				{
					return false;
				}
			}

		    return base.IsAnnotationSupported(annotations); 
        }
	} // ToolSetRecents

	public class RecentsBTXFile : IToolSetBTXFile
	{
		public RecentsBTXFile() 
		{ 
		}

        public string FullPath
        {
            get { return "Recent Tools"; }
        }

		public string FilePath 
		{ 
			get { return "Recent Tools"; } 
		} 

		public void SaveToFile(ToolSet pToolSet) 
		{
			/* Ignore */
		}

		public void UpdateBTXFile(ToolChestItem pItem, UpdateBTXAction pAction, ToolSet pToolSet, int pIndex = 0)
		{
			/* Ignore */
		}

		public void LoadFromFile(ToolSet pToolSet) 
		{
			/* Ignore */
		}
	} // RecentsBTXFile
}
