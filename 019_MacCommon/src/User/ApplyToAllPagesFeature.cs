/*
 * Copies the markups that are active on the current page onto other pages: every page, or only the
 * pages selected in the Thumbnails dock. The handler copies the annotations together with their
 * shared bounding box, turns that box's origin into a location that undoes the source page's
 * rotation and crop box, and then maps it for each target page's rotation and size before pasting.
 * All pasting runs inside one document batch, which is closed, and the markup list rebuilt, even
 * if pasting throws.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;


using Mirilix.PDF.Framework.User;

using PlatformCommon;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.View.Input;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.Apple.Resources;
using static Mirilix.Framework.Redline;
using Mac.Common.Application;
using Mac.Common.Docks.Thumbnails;
using Mirilix.PDF;

namespace Mac.Common.User
{
	public class ApplyToAllPagesFeature : Feature
	{
		#region Constructor(s)
		public ApplyToAllPagesFeature() : base("ApplyToAllPages", string.Empty, Resources.StrApplyToAllPages, null, FeatureToolbarType.ToolbarNone) { }
		#endregion 

		#region Public Properties
		/// <summary>
		/// The label follows the Thumbnails dock: with no thumbnail selected the command targets
		/// all pages, and otherwise only the selected ones.
		/// </summary>
		public override string DisplayString
		{
			get {
				var m_oDockTab=Core.DockTabs["Thumbnails"];
				var m_oThumbnailTab=m_oDockTab as ThumbnailTab;
				var m_oThumbnailIndices=m_oThumbnailTab.ViewModel.SelectedThumbnailIndices();
				if (m_oThumbnailIndices.Count == 0)
				{
					return Resources.StrApplyToAllPages;
				}
				return Resources.StrApplyToSelectedPages;
			}
		}

		public override bool Enabled
		{
			get{
				ActiveAnnotationsStateProvider m_oStateProvider=AApplicationMac.Core.ActiveAnnotationsStateProvider;
				// Requires an active document with more than one page, commenting allowed, and a
				// selection that is markup or has a hyperlink but holds neither text markup nor
				// counts.
				return AApplicationMac.Core.ActiveDocument!=null&&AApplicationMac.Core.ActiveDocument.DocCatalog.Pages.Count>1&&m_oStateProvider.CanComment&&(m_oStateProvider.IsMarkup||m_oStateProvider.HasHyperlink)&&!m_oStateProvider.HasTextMarkup&&!m_oStateProvider.HasCount;
			}
		}
		#endregion

		#region override methods
		protected override void FeatureHandler(object sender,EventArgs e)
		{
			IDocumentContext m_oCurrentContext=AApplicationMac.Core.ActiveDocumentContext;
			if (m_oCurrentContext!=null)
			{
				Page m_oCurrentPage=m_oCurrentContext.ActivePage;
				Document m_oCurrentDocument=m_oCurrentContext.Document;
				List<Annotation> m_oAnnotList=m_oCurrentContext.ActiveAnnotations.ToList();
				// Nothing happens when no annotations are active.
				if (m_oAnnotList.Count>0)
				{
					try
					{
						// Every paste below runs inside this batch; End is in finally so the batch
						// is closed even when copying or pasting throws.
						Core.BatchAnnotationManager.Begin(m_oCurrentDocument,Resources.StrApplyMarkupsToAllPages,true);

						BBRectangleF m_oBoundingBox=Annotation.FindBoundingBoxControlPoints(m_oAnnotList);

						BBCopyItem m_oItemsToPaste=CopyItems(m_oAnnotList,m_oBoundingBox);

						BBPointF m_oNormalizedLocation=NormalizeCurrentPageLocation(m_oCurrentPage,m_oBoundingBox);

						PasteItemsOnOtherPages(m_oItemsToPaste,m_oCurrentPage,m_oNormalizedLocation);
					}
					finally
					{
						Core.BatchAnnotationManager.End(m_oCurrentDocument);

						AApplicationMac.Core.MarkupList.RebuildMarkupList();
					}
				}
			}
		}
		#endregion 

		#region private Methods
		/// <summary>
		/// AddItem receives the shared bounding box along with each annotation; sorting and storing
		/// global resources run once, after all items have been added.
		/// </summary>
		private BBCopyItem CopyItems(List<Annotation> pAnnotList,BBRectangleF pBoundingBox)
		{
			BBCopyItem m_oItemsToPaste=new BBCopyItem();
			foreach (Annotation m_oItem in pAnnotList)
			{
				m_oItemsToPaste.AddItem(m_oItem,pBoundingBox);
			}
			m_oItemsToPaste.SortAnnotations();
			m_oItemsToPaste.StoreGlobalResources();
			return m_oItemsToPaste;
		}


		/// <summary>
		/// Turns the bounding box origin into a rotation-independent location relative to the crop
		/// box. At rotation 0, a box at (100, 200) with a crop box starting at (10, 20) gives (90,
		/// 180). At rotation 90 on a page 792 high, a box with X 100, width 50 and Y 200 gives
		/// (200, 642) before the crop offset is applied.
		/// </summary>
		private BBPointF NormalizeCurrentPageLocation(Page pCurrentPage,BBRectangleF pBoundingBox)
		{
			BBRectangleF m_oCurrentPageDimension=pCurrentPage.CropBox;
			BBPointF m_oNormalizedLocation;
			// Any rotation other than 0, 90, 180 or 270, including a negative one that % leaves
			// negative, uses the rotation-0 formula.
			switch (pCurrentPage.Rotate%360)
			{
				case 0:
				default:
					m_oNormalizedLocation=pBoundingBox.Location;
					m_oNormalizedLocation=new BBPointF(m_oNormalizedLocation.X-m_oCurrentPageDimension.X, m_oNormalizedLocation.Y-m_oCurrentPageDimension.Y);
					break;
				case 90:
					m_oNormalizedLocation=new BBPointF(pBoundingBox.Y,pCurrentPage.Height-pBoundingBox.X-pBoundingBox.Width);
					m_oNormalizedLocation=new BBPointF(m_oNormalizedLocation.X-m_oCurrentPageDimension.Y,m_oNormalizedLocation.Y+m_oCurrentPageDimension.X);
					break;
				case 180:
					m_oNormalizedLocation=new BBPointF(pCurrentPage.Width-pBoundingBox.X-pBoundingBox.Width, pCurrentPage.Height-pBoundingBox.Y-pBoundingBox.Height);
					m_oNormalizedLocation=new BBPointF(m_oNormalizedLocation.X+m_oCurrentPageDimension.X, m_oNormalizedLocation.Y+m_oCurrentPageDimension.Y);
					break;
				case 270:
					m_oNormalizedLocation=new BBPointF(pCurrentPage.Width-pBoundingBox.Y-pBoundingBox.Height, pBoundingBox.X);
					m_oNormalizedLocation=new BBPointF(m_oNormalizedLocation.X+m_oCurrentPageDimension.Y,m_oNormalizedLocation.Y-m_oCurrentPageDimension.X);
					break;
			}
			return m_oNormalizedLocation;
		}

		private void PasteItemsOnOtherPages(BBCopyItem pItemsToPaste, Page pCurrentPage, BBPointF pNormalizedLocation)
		{
			var m_oCurrentDocument=pCurrentPage.Document;
			var m_oDockTab=Core.DockTabs["Thumbnails"];
			var m_oThumbnailTab=m_oDockTab as ThumbnailTab;
			var m_oThumbnailIndices=m_oThumbnailTab.ViewModel.SelectedThumbnailIndices();
			// An empty thumbnail selection becomes null, which PageEnumerator reads as every page
			// of the document.
			if (m_oThumbnailIndices.Count==0)
			{
				m_oThumbnailIndices=null;
			}
			PageEnumerator m_oPages=new PageEnumerator(m_oCurrentDocument, m_oThumbnailIndices);
			BBPointF m_oLocation;
			foreach (var m_oPage in m_oPages)
			{
				// The source page is skipped so its markups are not duplicated onto it.
				if (m_oPage!=pCurrentPage)
				{
					List<Annotation> m_oPastedAnnotations;
					switch (m_oPage.Rotate%360)
					{
						case 0:
						default:
							// Y is shifted by the height difference so the markups keep their
							// distance from the top edge: a normalized Y of 700 moved from a page
							// 792 high to one 612 high becomes 520, which is 92 below the top in
							// both cases.
							m_oLocation=new BBPointF(pNormalizedLocation.X, pNormalizedLocation.Y+(m_oPage.Height-pCurrentPage.Height));
							break;
						case 90:
							m_oLocation=new BBPointF(pCurrentPage.Height-pNormalizedLocation.Y, pNormalizedLocation.X);
							break;
						case 180:
							m_oLocation=new BBPointF(pCurrentPage.Width-pNormalizedLocation.X+(m_oPage.Width-pCurrentPage.Width), pCurrentPage.Height-pNormalizedLocation.Y);
							break;
						case 270:
							m_oLocation=new BBPointF(pNormalizedLocation.Y+(m_oPage.Height-pCurrentPage.Height),m_oPage.Width-pNormalizedLocation.X);
							break;
					}
					// The page offset is applied last, to the location already mapped for this
					// page's rotation.
					m_oLocation=m_oPage.AddPageOffset(m_oLocation);
					pItemsToPaste.PasteItem(m_oPage, AApplicationMac.Core.ActiveDocumentContext, m_oLocation, false, true, out m_oPastedAnnotations,false);
					AnnotationMarkup.ResolveTempGroupAndReplyStructure(m_oPastedAnnotations);
				}
			}
		}

		#endregion 

		#region PageEnumerator
		/// <summary>
		/// Yields pages of the document: all of them when the index list is null, otherwise the
		/// pages at the listed indexes in list order, with any duplicate index yielding its page
		/// again. Both GetEnumerator methods hold the same logic, so any change must be made in
		/// both.
		/// </summary>
		private class PageEnumerator : IEnumerable<Page>
		{
			#region Private Members
			private Document m_oDoc;
			private List<int> m_oSelectedPages;
			#endregion

			#region public Methods
			public PageEnumerator(Document pDoc)
			{
				m_oDoc=pDoc;
				m_oSelectedPages=null;
			}

			public PageEnumerator(Document pDoc, List<int> pSelectedPages)
			{
				m_oDoc=pDoc;
				m_oSelectedPages=pSelectedPages;
			}

			public IEnumerator<Page> GetEnumerator()
			{
				if (m_oSelectedPages==null)
				{
					foreach (Page oPage in m_oDoc.DocCatalog.Pages)
					{
						yield return oPage;
					}
				}
				else
				{
					foreach (int nIndex in m_oSelectedPages)
					{
						yield return m_oDoc.DocCatalog.Pages[nIndex];
					}
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				if (m_oSelectedPages==null)
				{
					foreach (Page oPage in m_oDoc.DocCatalog.Pages)
					{
						yield return oPage;
					}
				}
				else
				{
					foreach (int nIndex in m_oSelectedPages)
					{
						yield return m_oDoc.DocCatalog.Pages[nIndex];
					}
				}
			}
			#endregion
		}
		#endregion
	}
}
