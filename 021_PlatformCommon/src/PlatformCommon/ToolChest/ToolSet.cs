using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;

using SelleTro.Redline;

using Mirilix.PDF;
using Mirilix.PDF.Util;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.View.Input;
using Mirilix.Framework;
using Mirilix.PDF.AnnotationUtil;

using SelleTro.Logging;


using static PlatformCommon.ToolChest.ToolChest;


namespace PlatformCommon.ToolChest
{
	/// <summary>
	/// The tool set object is the group of ToolChestItems that are shown above the entire list in the Tool Chest itself.  
	/// If you expand outside of the chest, then you can see all Tool Sets and their respective ToolChestItems.
	/// </summary>
	public class ToolSet : IEnumerable<ToolChestItem>
	{
		/**** Member Variables ****/

        private IToolSetBTXFile m_oBTXFile;

		#region Modifiable
		
		/// <summary> List of Tools in the Tool Set. </summary>
		public List<ToolChestItem> Items { get; set; }

		/// <summary> Title of the Tool Set. </summary>
		public String Title { get; set; }

		/// <summary> Is the Tool Set hidden in the Tool Chest. </summary>
		public Boolean Hidden { get; set; }

		/// <summary>  Is the Tool Set Collapsed in the Tool Chest. </summary>
		public Boolean Collapsed { get; set; }
		
		/** Deleted ToolSet Handling **/
		
		/// <summary> Mark as Deleted (but do not delete) </summary>
		public Boolean Deleted { get; set; }

		public Boolean DetailsMode { get; set; }
		
		public string MeasureScale {get; set;}
		public bool IsScaled {get {return MeasureScale != null;}}
		public bool IsScaleOn {get;set;}

		#endregion

        public Handler OnActiveItemChanged;
        public Handler OnItemRefreshed;

		/**** Constructors ****/
        public ToolSet(String pTitle, IToolSetBTXFile pBTXFile)
        {
            // Init must run first, because loading uses Items and Title. LoadFromFile fills the
            // title from the file only when the given title is empty.
            this.Init( pTitle, pBTXFile);
            pBTXFile.LoadFromFile(this);
        }
		/**** Private Methods ****/

		/// <summary> Initalize the ToolSet that does not require BTX File access.  Inializes all member variables. </summary>
        private void Init( String pTitle, IToolSetBTXFile pBTXFile)
		{
			// Build the ToolSet.
			this.Items = new List<ToolChestItem>();
			this.Hidden = false;
			this.Collapsed = false;
			this.Title = pTitle.Trim();
			// The rename happens before loading, so the file's stored title is not used for this
			// set.
			this.SpecialCaseRenameForPunchkeySymbolsToolSet();
            this.m_oBTXFile = pBTXFile;
		}

		private void SpecialCaseRenameForPunchkeySymbolsToolSet()
		{
			if ( this.Title == "Punch Keys" )
			{
				this.Title = "Punchkey Symbols";
			}
		}

		/** Load ToolSet instance ***/
		
		/// <summary> Load Tools, must call after init has been called </summary>
		public void LoadNow(int pItemSize)
		{
			foreach ( ToolChestItem oItem in Items )
			{
				oItem.BackGroundFinishLoad();
				oItem.MainFinishLoad(null, pItemSize);
			}
		}

		/// <summary>
		/// Adds a new item without updating the btx file.
		/// This function is used by both other AddItem functions and the ToolSetBTXFile LoadFromFile function.
		/// </summary>
		public void AddNewItem(ToolChestItem pItem)
		{
			Items.Add(pItem);
			// Setting the owner here is what lets later Update, Delete and Move calls find the
			// item's set.
			pItem.ToolSetOwner = this;
		}

		/// <summary>
		/// Adds a item to the end of the tool set. This function also updates the BTX file.
		/// </summary>
		public virtual Boolean AddItem(ToolChestItem pItem)
		{
			AddNewItem(pItem);
            m_oBTXFile.UpdateBTXFile(pItem, UpdateBTXAction.AddAtEnd, this);

			return true;
		}

        public virtual void DeleteItem(ToolChestItem pItem)
		{
            // The item is taken out of Items inside UpdateBTXFile, also when the file cannot be
            // updated and is rewritten from Items.
            m_oBTXFile.UpdateBTXFile(pItem, UpdateBTXAction.Delete, this);
			DoActiveItemChanged();
		}

        public void UpdateItem(ToolChestItem pItem)
        {
            m_oBTXFile.UpdateBTXFile(pItem, UpdateBTXAction.Update, this);
        }

		public virtual void MoveItem(ToolChestItem pItem, Int32 pIndex)
		{
			// After the delete, ItemCount is already one less, so an index past the end becomes an
			// append. Example: with 5 items, moving to 9 inserts at 4.
			DeleteItem(pItem);

			// If you want to append to the end
			AApplicationBase.Core.ToolChest.InsertItem(this, pItem, (pIndex > ItemCount ? ItemCount : pIndex));
		}

		/// <summary>
		/// Inserts a new item at the specified index position and updates the BTX file.
		/// </summary>
		public virtual void InsertItem(ToolChestItem pItem, int pIndex)
		{
			// Items.Insert throws ArgumentOutOfRangeException when pIndex is past ItemCount;
			// MoveItem clamps the index before calling.
			Items.Insert(pIndex, pItem);
			pItem.ToolSetOwner = this;
            m_oBTXFile.UpdateBTXFile(pItem, UpdateBTXAction.Insert, this, pIndex);
		}

		/// <summary> Registers the items for JavaScript support. </summary>
		/// <param name="pLookupTable"></param>
		internal void RegisterItems(Dictionary<String, ToolChestLookupItem> pLookupTable)
		{
			foreach (ToolChestItem oItem in Items)
			{
				oItem.RegisterItems(pLookupTable);
			}
		}

		public void ClearItems()
		{
			Items.Clear();
		}

		/// <summary>
		/// Alerts the chest the the active item has changed.  Use Only to MANUALLY set the active item.
		/// Not necessary to call if already used ItemMouseDown, ItemMouseUp, ItemMouseClick, or ItemMouseDoubleClick on the chest.
		/// </summary>
		public void DoActiveItemChanged()
		{
            if (this.OnActiveItemChanged != null)
                this.OnActiveItemChanged();
		}

        /// <summary>
        /// Alert the chest that items need redraw.
        /// </summary>
        public void DoOnItemRefreshed()
        {
            if (this.OnItemRefreshed != null)
                this.OnItemRefreshed();
        }
		
		/// <summary>
		/// Validates whether or not this toolset can support the given annotations.
		/// </summary>
		/// <param name="annotations"></param>
		/// <returns></returns>
		public virtual Boolean IsAnnotationSupported(IEnumerable<Annotation> annotations)
		{
			return true;
		}

		/// <summary>
		/// Returns whether or not the specified ToolChestItem is in this tool set.
		/// </summary>
		/// <param name="pItem"></param>
		/// <returns></returns>
		public bool ContainsItem(ToolChestItem pItem)
		{
			return Items.Contains(pItem);
		}

		/// <summary> Gets the number of items in the tool set. </summary>
		public int ItemCount
		{
			get { return Items.Count; }
		}

        /// <summary>
        /// Gets the item at the specified index. If index value is out of range, will return null.
        /// </summary>
        public ToolChestItem this[int pIndex]
        {
            get
            {
                // An index out of range returns null instead of throwing.
                return pIndex < 0 || pIndex >= Items.Count ? null : Items[pIndex];
            }
        }

        /// <summary>
        /// Gets the path where the file will be at export time.  Use FilePath to get the actual path to the file.
        /// This value is auto generated and cannot be set.
        /// </summary>
        public string FullPath
        {
            get
            {
                return this.m_oBTXFile.FullPath;
            }
        }

        /// <summary>
        /// Gets the path to the file of this tool set. This is non specific to the storage location and is always relative.
        /// This value is auto generated and cannot be set.
        /// </summary>
        public string FilePath
        {
            get
            {
                return this.m_oBTXFile.FilePath;
            }
        }

		#region IEnumerable<ToolItemSetItem> Members

		public IEnumerator<ToolChestItem> GetEnumerator()
		{
			foreach (ToolChestItem oItem in Items)
				yield return oItem;
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (ToolChestItem oItem in Items)
				yield return oItem;
		}

		#endregion

        public void Export(String pFilePath)
        {
            // The existing file at pFilePath is overwritten.
            File.Copy(this.FullPath, pFilePath, true);
        }

        public void SaveToFile()
        {
            this.m_oBTXFile.SaveToFile(this);
        }
	} // End ToolItemSet class
} // End Namespace
