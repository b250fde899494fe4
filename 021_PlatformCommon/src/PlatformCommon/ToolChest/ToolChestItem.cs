/*
 * Holds one tool chest entry: a copy item of one or more annotations, a display mode that decides
 * how it renders, an optional sequence, and a cached image. Items read from XML load in steps: the
 * XmlNode constructor reads mode and sequence, BackGroundFinishLoad finishes the staged copy item,
 * and MainFinishLoad clones it into the live copy item, registers it, renders it and drops the
 * staged data. Refresh renders on the main thread into an offscreen buffer, either the annotations
 * themselves or their property preview with the item image, and Draw centres that image in a row.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using Mirilix.Apple.PDF;
using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Util;
using Mirilix.PDF.Sequences;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.DIContainer;
using Mirilix.PDF.Annotations;
using SelleTro.Logging;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Adapter.FormFunct;
using Mirilix.Framework.Util;

namespace PlatformCommon.ToolChest
{
    public class ToolChestItem
    {
        #region Fields

        /// <summary>
        /// The live copy item is null until the item is loaded, and several members dereference it
        /// without a check, so IsLoaded should be true before they are used.
        /// </summary>
        protected BBCopyItem m_oCopyItem;
        /// <summary>
        /// The last rendered image, replaced by each completed Refresh; Draw does nothing while it
        /// is null.
        /// </summary>
        protected ADrawImage m_oImage;

        private ToolChestItemDisplayMode m_eDisplayMode;
        
        private ToolChestSequence m_oSequence;
        
        /// <summary>
        /// Staged XML and copy item, used only while loading; MainFinishLoad clears both.
        /// </summary>
        private XmlNode m_oBackGroundNode;
        private BBCopyItem m_oBackGroundCopyItem;

		
		#endregion

		#region Public Constants

		public const string NAME = "Mirilix.Framework.Views.ToolChestItem";
		private const float ITEM_HEIGHT=44;

		#endregion

		#region Constructors

		public ToolChestItem()
		{
			m_oCopyItem=null;
            m_oImage = null;
            m_eDisplayMode = ToolChestItemDisplayMode.Properties;
            m_oSequence = null;
            m_oBackGroundNode = null;
            m_oBackGroundCopyItem = null;
        }

        public ToolChestItem(BBCopyItem pCopyItem, string pName) 
          : this()
		{
            m_oCopyItem = pCopyItem;
            // The name goes on the copy item and on its first sub-item, so the copy item needs at
            // least one sub-item.
            m_oCopyItem.Name = pName;
            m_oCopyItem.CopyItemItems[0].Name = pName;
        }

        public ToolChestItem(BBCopyItem pCopyItem, List<string> pNames) 
          : this(pCopyItem, pNames[0]) 
        {
          // Names are assigned by position, so pNames needs at least as many entries as there are
          // sub-items; extra names are ignored.
          int index = 0;

					foreach (BBCopyItemItem item in m_oCopyItem.CopyItemItems) 
          {
              item.Name = pNames[index];

              index++;
          }
        }

        public ToolChestItem(XmlNode pNode)
            : this()
        {
            m_oBackGroundNode = pNode;

            m_oBackGroundCopyItem = new BBCopyItem(pNode);

            // Count measurements are always shown in Properties mode, and their Mode element is
            // not read.
            if (m_oBackGroundCopyItem.PrimaryAnnotation is AnnotationMeasureCount)
            {
                m_eDisplayMode = ToolChestItemDisplayMode.Properties;
            }
            else
            {
                // The Mode element must exist. Its text is parsed case-insensitively, which
                // matches the lowercase name SaveUserSettings writes, and any alias parses to the
                // same value it was written from.
                m_eDisplayMode = (ToolChestItemDisplayMode)Enum.Parse(typeof(ToolChestItemDisplayMode), pNode.SelectSingleNode("Mode").FirstChild.Value, true);
            }

            // The Sequence element is optional; without it the item has no sequence.
            XmlNode oSeq = pNode.SelectSingleNode("Sequence");
            
            if (oSeq != null)
            {
                m_oSequence = new ToolChestSequence(this, oSeq);
            }
        }

		#endregion

		#region Properties

		public ToolSet ToolSetOwner
		{
			get; 
			set;
		}

        #endregion

        #region Private Methods

        public void LoadUserSettings(XmlNode pNode)
        {
            if (m_oCopyItem != null)
            {
                // Saved settings are applied only to an item that is already loaded; before that,
                // the call is ignored.
                m_oCopyItem.BackGroundFinishLoad(pNode);
            }
        }

        public bool IsLoaded
        {
            get
            {
                return m_oCopyItem != null;
            }
        }

        public void BackGroundFinishLoad()
        {
            // Failures are logged and swallowed, so MainFinishLoad still clones the partly loaded
            // staged copy item.
            try
            {
                if (m_oBackGroundCopyItem != null)
                {
                    m_oBackGroundCopyItem.BackGroundFinishLoad(m_oBackGroundNode);
                }
            }
            catch
            {
                LoggerUtilities.Logger.Log("Error loading Tool Set item");
            }
        }

        internal void MainFinishLoad(Dictionary<string, ToolChest.ToolChestLookupItem> pLookupItems, int pItemSize)
        {
            // Skipped when there is no owner or the owner is deleted; the item then stays
            // unloaded, because the staged data is cleared below in either case.
            if (ToolSetOwner != null && !ToolSetOwner.Deleted && m_oBackGroundCopyItem != null)
            {
                // Works on a clone, so the staged copy item is never the one that is drawn or
                // edited.
                m_oCopyItem = m_oBackGroundCopyItem.Clone();

                List<Annotation> lstAnnots = m_oCopyItem.Annotations;

                // A grouped parent whose nesting structure has not been built yet gets it rebuilt
                // from its temporary data before any drawing.
                if (lstAnnots.Count > 0 && lstAnnots[0].IsGroupedParent &&
                   (lstAnnots[0] as AnnotationMarkup).GroupNesting == null)
                {
                    (lstAnnots[0] as AnnotationMarkup).BuildNestedGroupStructureFromTemp();
                }

                if (m_oSequence != null)
                {
                    m_oSequence.UpdateTempAnnotation(pItemSize);
                }

                RegisterItems(pLookupItems);

                Refresh(pItemSize);
            }
            // Cleared in every case, so neither the XML nor the staged copy item is kept after
            // loading.
            m_oBackGroundNode = null;
            m_oBackGroundCopyItem = null;
        }

        /// <summary>
        /// Register all the items
        /// </summary>
        internal void RegisterItems(Dictionary<string, ToolChest.ToolChestLookupItem> pLookupItems)
        {
            // Each sub-item is keyed by its annotation's NameID and, when it has a name, also by
            // that name; assigning through the indexer overwrites any earlier entry with the same
            // key instead of throwing.
            if (m_oCopyItem != null && pLookupItems != null)
            {
                foreach (BBCopyItemItem oCopyItemItem in m_oCopyItem.CopyItemItems)
                {
                    ToolChest.ToolChestLookupItem oItem = new ToolChest.ToolChestLookupItem(this, oCopyItemItem);

                    pLookupItems[oCopyItemItem.Annotation.NameID] = oItem;

                    if (!string.IsNullOrEmpty(oCopyItemItem.Name))
                    {
                        pLookupItems[oCopyItemItem.Name] = oItem;
                    }
                }
            }
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Needs a loaded item; the Mode element and the optional Sequence element written here
            // are what the XmlNode constructor reads back.
            m_oCopyItem.SaveCopyItem(pXmlTextWriter);
            pXmlTextWriter.WriteElementString("Mode", m_eDisplayMode.ToString().ToLower());
            if (m_oSequence != null)
            {
                pXmlTextWriter.WriteStartElement("Sequence");

                m_oSequence.Save(pXmlTextWriter);

                pXmlTextWriter.WriteEndElement();
            }
        }

        #endregion

        #region Public Methods

        public event Handler OnRefresh;

        public void Refresh(int pItemSize)
        {
            if (m_oCopyItem == null)
            {
                return;
            }
            // Rendering and notification run on the main thread; exceptions are reported rather
            // than rethrown, so a failed render keeps the previous image.
            MainThreadInvoker.ExecuteOnMainThread(() =>
              {
                  try
                  {
                      if (DisplayMode == ToolChestItemDisplayMode.Drawing)
                      {
                          RefreshDrawingMode(pItemSize);
                      }
                      else
                      {
                          RefreshPropertiesMode(pItemSize);
                      }

                      // Listeners are notified first, then the owning tool set.
                      if (OnRefresh != null)
                      {
                          OnRefresh();
                      }

                      if (ToolSetOwner != null)
                      {
                          ToolSetOwner.DoOnItemRefreshed();
                      }
                  }
                  catch (Exception ex)
                  {
                      PDFUtil.Report.Err(ex);
                  }
              }, false);
        }

        public virtual void SaveToFile()
        {
            if (ToolSetOwner != null)
            {
                ToolSetOwner.UpdateItem(this);
            }
        }

        private void RefreshDrawingMode(int pItemSize)
        {
            BBCopyItem copyItem = m_oCopyItem;

            // A sequence's display copy item, when there is one, is drawn in place of the item's
            // own.
            if (m_oSequence != null)
            {
                BBCopyItem copyItemSeq = m_oSequence.DisplayCopyItem;

                if (copyItemSeq != null)
                {
                    copyItem = copyItemSeq;
                }
            }

            BBRectangleF oBox = copyItem.BBox.ToBBRectF();

            BBRectangleF oImageRect = new BBRectangleF(0, 0, pItemSize, pItemSize);

            float fWidth = oBox.Width;

            float fHeight = oBox.Height;

            // An empty or inverted bounding box leaves the previous image unchanged.
            if (fWidth <= 0 || fHeight <= 0) return;

            float fWidthRatio = oImageRect.Width / fWidth;
            float fHeightRatio = oImageRect.Height / fHeight;

            // Taking the smaller ratio keeps the aspect: a 200 by 100 box in a 44-unit item gives
            // ratios of 0.22 and 0.44, a scale of 0.22, and a 44 by 22 image.
            float fScale = fWidthRatio > fHeightRatio ? fHeightRatio : fWidthRatio;

            int im_width = (int)Math.Ceiling(fWidth * fScale);
            int im_height = (int)Math.Ceiling(fHeight * fScale);

            APDFGraphics oGraphics = GetGraphics(new BBSizeF(im_width, im_height));

            // If the buffer is wider than the size requested, the scale grows by the same factor,
            // e.g. to 0.44 for an 88-pixel buffer, so the drawing fills the actual pixels.
            fScale *= ((oGraphics.GetBackgroundBuffer() as ADrawImage).Width / (float)im_width);

            // The negative y scale flips the y axis, and the translation shifts by the box's
            // origin and height so that the box lands inside the image.
            oGraphics.ScaleTransform(fScale, -fScale);

            oGraphics.TranslateTransform(-oBox.X, -fHeight - oBox.Y);

            copyItem.Draw(oGraphics, fScale, 1.0f);

            m_oImage = oGraphics.GetBackgroundBuffer() as ADrawImage;
        }

        private void RefreshPropertiesMode(int pItemSize)
        {
            BBRectangleF oImageRect = new BBRectangleF(0, 0, pItemSize, pItemSize);

            bool bCloudPlusType = PrimaryAnnotation.DetermineCloudPlusItemType() != CloudPlusItemType.None;

            // get the item image
            IBBImage oItemImage = AnnotationImages.GetImage(PrimaryAnnotation, false, bCloudPlusType);

            // The top 20-unit strip holds the item image and the properties fill the rest; a
            // 44-unit item leaves a 44 by 24 area starting at y 20.
            BBSizeF iColorSize = new BBSizeF(20, 20);

            // Render the properties into a region that is slightly smaller to allow room for the color demonstrator and to buffer
            // away from the border.
            BBRectangleF iPropertiesRect = new BBRectangleF(0.0f, iColorSize.Height, oImageRect.Width, oImageRect.Height - iColorSize.Height);

            APDFGraphics oGraphics = GetGraphics(oImageRect.Size);

            // Get the im-app scaling factor.  We will want to scale the color images by this factor.
            float fScale = Mirilix.Framework.Redline.Core.BaseDeviceScale;

            // Push the context as we need to come back and flip it around for the item image.
            oGraphics.PushGS(Mirilix.PDF.PDFGraphics.GSCloneEnum.Default);

            oGraphics.ScaleTransform(fScale, fScale);

            if (PrimaryAnnotation != null)
            {
                // Draw the callout text box, too
                if (PrimaryAnnotation.DetermineCloudPlusItemType() == CloudPlusItemType.Callout && 
                    m_oCopyItem.Annotations.Count == 2)
                {
                    // A two-annotation callout gives its text box a sixth of the width, just past
                    // the first sixth, then moves the primary annotation to the fifth sixth; at
                    // width 44 the text box draws at x 8 with width 7, and the primary at x 29.33
                    // with width 7.33.
                    m_oCopyItem.Annotations[1].DrawProperties(oGraphics, new BBRectangle((int)(iPropertiesRect.X + iPropertiesRect.Width / 6 + 1), (int)iPropertiesRect.Y, (int)(iPropertiesRect.Width / 6), (int)iPropertiesRect.Height));
                    iPropertiesRect.Width = iPropertiesRect.Width / 6;
                    iPropertiesRect.X += iPropertiesRect.Width * 3 + iPropertiesRect.Width;
                }

                PrimaryAnnotation.DrawProperties(oGraphics, BBRectangle.Round(iPropertiesRect));
            }

            oGraphics.PopGS();

            // Restore the im-app scaling
            oGraphics.PushGS(Mirilix.PDF.PDFGraphics.GSCloneEnum.Default);

            // Scale the image back to uniform dimentions of the tool chest.
            float fWidth = iColorSize.Width * fScale;
            float fHeight = iColorSize.Height * fScale;

            // Draw it
            oGraphics.ScaleTransform(1, -1);
            oGraphics.TranslateTransform(0, -fHeight);
            if (oItemImage != null)
            {
                // Centred horizontally: with fScale 2 and a 44-unit item, the 40 by 40 image
                // starts at x 24.
                oGraphics.DrawImage(oItemImage.ToADrawImage(oGraphics.PDFGraphicsFactory), new BBRectangleF((oImageRect.Width - iColorSize.Width) * fScale / 2, 0, fWidth, fHeight), true);
            }
            oGraphics.PopGS();

            // In either mode, the cached image is the whole buffer.
            m_oImage = oGraphics.GetBackgroundBuffer() as ADrawImage;
        }

        /// <summary>
        /// Virtual, so a subclass can supply another surface; the buffer is device RGB with 8 bits
        /// per component and width times 4 bytes per row, four bytes per pixel.
        /// </summary>
        protected virtual APDFGraphics GetGraphics(BBSizeF pSize)
        {
            IPDFGraphicsFactory factory = PDFFactory.Worker.CreatePDFGraphicsFactory();

            PDFGraphicsCG oGraphics = new PDFGraphicsCG(factory, null);

            oGraphics.CreateScaledBackgroundGraphics((int)pSize.Width, (int)pSize.Height, 8, (int)pSize.Width * 4, CoreGraphics.CGColorSpace.CreateDeviceRGB());

            return oGraphics;
        }

        public void Draw(APDFGraphics pGraphics,BBRectangleF pDrawRect,float scale,bool isToolChestDetail)
        {
            if(m_oImage==null)
            {
                return;
            }

            // Pixels are divided by scale to give drawing units: an 88-pixel image at scale 2 is
            // 44 units wide, and in a 60-unit row at X 10 its left edge is (int)(10 + 8) = 18.
            float fImageWidth = m_oImage.Size.Width / scale;
            
            float fImageHeight = m_oImage.Size.Height / scale;

            BBRectangleF oImageRect = new BBRectangleF((int)(pDrawRect.X + (pDrawRect.Width - fImageWidth) / 2f), (int)(pDrawRect.Y + (pDrawRect.Height - fImageHeight) / 2f), fImageWidth, fImageHeight);

            pGraphics.DrawImage(m_oImage, oImageRect, true);

            if (isToolChestDetail)
            {
                // Detail cells start at x = pDrawRect.Width; each column then places its text by
                // its own Start, and all columns read the first annotation as markup.
                DrawDetailColumns(pGraphics, new BBRectangleF(pDrawRect.Width, pDrawRect.Y, 100, pDrawRect.Height), m_oCopyItem.Annotations[0] as AnnotationMarkup);
            }
        }

        private static void DrawDetailColumns(APDFGraphics pGraphics, BBRectangleF pDrawRect, AnnotationMarkup pAnnotation)
        {
            List<ToolChestColumn> oColumns = AApplicationBase.Core.ToolChest.GetDetailsModeColumns();
            foreach (ToolChestColumn oColumn in oColumns)
            {
                oColumn.Draw(pGraphics, pDrawRect, pAnnotation);
            }
        }


		public Annotation PrimaryAnnotation 
		{
			get
			{
				// Throws on an item that is not loaded, as the other copy-item properties do.
				return m_oCopyItem.PrimaryAnnotation;
			}
		}

		public BBCopyItem CopyItem
		{
			get
			{
				return m_oCopyItem;
			}
		}

		public List<Annotation> Annotations
		{
                        get
                        {
                            return m_oCopyItem.Annotations;
                        }
		}

        public ToolChestItemDisplayMode DisplayMode
        {
            get
            {
                return m_eDisplayMode;
            }
            set
            {
                // Only an actual change re-renders at the tool chest's current item size and saves
                // through the owning tool set.
                if (m_eDisplayMode != value)
                {
                    m_eDisplayMode = value;
                    Refresh(AApplicationBase.Core.ToolChest.ItemSize);
                    SaveToFile();
                }
            }
        }

        public bool isCloudPlus
        {
            get
            {
                // Only groups qualify, and the annotations of all their sub-items are checked
                // together.
                return IsGroup && 
                    EditCloudPlus.IsCloud9Markup(m_oCopyItem.CopyItemItems.ConvertAll<Annotation>(i => i.Annotation)); 
            }
        }

        public bool SupportsToggleMode
        {
            get
            {
                // Single items other than stamps and count measurements can toggle, and so can
                // cloud-plus groups; other groups can't.
                return ((!IsGroup && !(PrimaryAnnotation is AnnotationBRXStamp) && !(PrimaryAnnotation is AnnotationMeasureCount)) || isCloudPlus);
            }
        }

        private bool IsGroup
        {
            get
            {
                return m_oCopyItem.CopyItemItems.Count > 1;
            }
        }

        public enum ToolChestItemDisplayMode
        {
            Drawing,
            Properties,
            // A properties item sets a tool (an interaction) going.
            Tool = Properties,
            // The Mac tool chest's default: an item shown by its tool's icon, which sets the tool going.
            Icon = Properties,
            // A normal item places its markups, as a drawing item does.
            Normal = Drawing,
            // The older drawing views name the tool state that refuses drops by these names.
            DragOnly = Tool,
            SingleClick = Tool,
            VerticalList = Tool
        }

        public ToolChestSequence Sequence
        {
            get
            {
                return m_oSequence;
            }
        }

        public bool SequenceEnabled
        {
            get
            {
                // A sequence counts as enabled only in Drawing mode.
                return m_oSequence != null && m_oSequence.Enabled && m_eDisplayMode == ToolChestItemDisplayMode.Drawing;
            }
        }

        public ADrawImage Image
        {
            get
            {
                return m_oImage;
            }
        }

        /// <summary>
        /// Stores the given sequence as it is, whereas ImportSequence builds a new one bound to
        /// this item.
        /// </summary>
        public void AttachSequence(ToolChestSequence pSequence)
        {
            m_oSequence = pSequence;
        }

        public void ImportSequence(BSISequenceItem pSequenceItem)
        {
            m_oSequence = new ToolChestSequence(this, pSequenceItem);
        }

        #endregion

        public bool CompareData(ToolChestItem pItem)
        {
            // Items match only when both are in the same mode: Drawing compares the full copy-item
            // data, Properties only the properties, and the aliases fall into these two cases
            // because they share those values.
            switch (m_eDisplayMode)
            {
                case ToolChestItemDisplayMode.Drawing:
                    if (pItem.m_eDisplayMode == ToolChestItemDisplayMode.Drawing)
                    {
                        return m_oCopyItem.CompareData(pItem.CopyItem);
                    }
                    break;
                case ToolChestItemDisplayMode.Properties:
                    if (pItem.m_eDisplayMode == ToolChestItemDisplayMode.Properties)
                    {
                        return m_oCopyItem.CompareDataProperties(pItem.CopyItem);
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// The copy item is deleted first, then the owner removes this item; when neither exists,
        /// nothing happens.
        /// </summary>
        public void DeleteItem()
        {
            if (m_oCopyItem != null)
            {
                m_oCopyItem.Delete();
            }

            if (ToolSetOwner != null)
            {
                ToolSetOwner.DeleteItem(this);
            }
        }
    }

	
	
}
