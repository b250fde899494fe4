using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mirilix.PDF;
using Mirilix.PDF.OptionalContent;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Cleanse;
using Mirilix.PDF.PDFGraphics.ColorSpace;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFTypes;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Framework.Util;
using Mirilix.Apple.Resources;
using PlatformCommon;
using Mirilix.PDF.Util;
using static Mirilix.Framework.Redline;


namespace Mac.Common
{
	/// <summary>
	/// Overlays pages from several layer documents onto a base, either into the existing base
	/// layer's document or into a new document, reporting progress from 0 to 1.
	/// </summary>
	public class OverlayModel : IOverlayModel
	{
		bool _success; // true, process completed
		bool _toBackground; // true, set layers background to current layer
		/// <summary>
		/// Each CheckProgress call adds the previous step's factor and stores the next one, so the
		/// reported value lags one step behind.
		/// </summary>
		float _progressStep; // current total progress ( 0.0f to 1.0f )
		float _progressFactor; // what perspective the progress is currently at
		Documents _documents;
		List<Document> _overlayDocuments;
		DocumentLayerItem _documentLayer;
		List<OCGroup> _ocGroups;
		static readonly int OVERLAY_ID = UniqueID.Get();
		static Document WorkingDoc = null; // Temporary static place holder

		public OverlayModel ()
		{
			InitPrivateFields();
		}

		#region IOverlayModel implementation

		public List<DocumentLayerItem> Layers { get; set; }

		public void ProcessOverlay( Action<float> pProgressCallback, Action pFinished )
		{
			DocumentTransaction docTransaction = null;
			try
			{
				_success = true;
				// The first CheckProgress reports 0.1 before any overlay work is done.
				_progressFactor = 0.1f; // Note, by not moving this, the first step in the overlay progress is 0.1f, and blocks the UI
				Document baseDocument = null;
				DocumentLayerItem baseDLI = null;
				int clearColorInt = BBColor.Transparent.ToArgb();

				if( _documentLayer != null )
				{
					// Opens a transaction on the existing document; the finally block ends or
					// cancels it depending on _success.
					ProcessOverlayWithDocumentLayerItem( ref docTransaction, out baseDocument, out baseDLI );
				}
				else
				{
					// Without a base layer the first entry of Layers becomes the base and is
					// removed from Layers, so Layers must hold at least one item.
					ProcessOverlayWithoutDocumentLayerItem( out baseDocument, out baseDLI );
				}

				int basePageCount = baseDLI.Pages.Count;
				baseDLI.BlendMode = BlendModeEnum.Normal; // Disable blendmode

				if( !CheckProgress( pProgressCallback, 0.1f ) )
					return;

				List<InsertFileData> ifdList = new List<InsertFileData>();
				InsertFileData ifdBase = new InsertFileData( baseDLI );
				// In new-document mode the base copy is overlaid like any other layer; in
				// existing-document mode the base already holds the pages.
				if( _documentLayer == null )
				{
					ifdList.Add( new InsertFileData( baseDocument, baseDLI ) );
				}

				int layerPageCount = 0;
				// Do the overloays
				foreach( DocumentLayerItem itemLayer in this.Layers )
				{
					Document oDoc = _documents.CreateNewDocument( Path.GetFileName( itemLayer.Document.FileName ), true );
					oDoc.DocCatalog.Pages.Insert( 1, itemLayer.Document, itemLayer.Pages, false, false, false, true, false, OVERLAY_ID, true );
					oDoc.DocCatalog.LoadData();
					layerPageCount += oDoc.DocCatalog.Pages.Count;

					// Spreads 0.3 of progress over the layers; for example 3 layers add 0.1 each.
					if( !CheckProgress( pProgressCallback, 0.3f / this.Layers.Count ) )
						return;

					if( basePageCount < oDoc.DocCatalog.Pages.Count )
						basePageCount = oDoc.DocCatalog.Pages.Count;

					// Color markups on current Layer
					int clr = itemLayer.LayerColor.ToArgb();
					// A transparent layer colour means the layer keeps its original colours.
					if( clr != clearColorInt )
					{
						foreach( Page pg in oDoc.DocCatalog.Pages )
						{
							// Only Unflatten markups if the setting does not allow for flattened markups to be included in the overlay
							if( !APreferences.Keg.OverlayPagesIncludeFlattenedMarkups )
							{
								UnflattenDeleteMarkups( pg );
							}

							PDFCleanseColorProcess proc = pg.ProcessColorBegin( OVERLAY_ID );
							if( proc != null )
							{
								foreach( CleanseColorItem val in proc.ColorDictionary.Values )
								{
									val.SetNewColorWhiteCheck( clr );
								}

								// Images are rescaled between the layer colour and white, so dark
								// pixels take the layer colour and light ones stay white.
								proc.SetColorScaleImage( new ColorInterpolation( itemLayer.LayerColor, BBColor.White ), false );
								proc.RunProcess();
							}
						}
					}

					ifdList.Add( new InsertFileData( oDoc, itemLayer ) );
				}

				// All the desired layers are open, apply them to the base page
				Document docFinish = null;
				List<int> pages = new List<int>();
				if( _documentLayer != null )
				{
					docFinish = _documentLayer.Document;
					pages.AddRange( _documentLayer.Pages );
				}
				else
				{
					docFinish = Core.Documents.CreateNewDocument( Resources.StrOverlayVerb, true );
					// The new document gets one page per base page, using the highest page count
					// recorded.
					for( int x = 0; x < basePageCount; x++ )
					{
						pages.Add( x );
					}
				}

				if( !CheckProgress( pProgressCallback, 0.3f ) )
					return;

				_success = ApplyLayeredPage( docFinish, pages, ifdBase, ifdList, _documentLayer != null, true, _toBackground, out _ocGroups, OVERLAY_ID );

				if( !_success )
				{
					if( _documentLayer == null )
						Core.Documents.Close( docFinish, false );
					return;
				}

				if( !CheckProgress( pProgressCallback, 0.5f ) )
					return;

				// Activation runs on the main thread because this method can run off it.
				if( _documentLayer == null )
				{
					MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
						{
							Core.Documents.ActivateNewDocument( docFinish );
						}
					);
				}
				else
				{
					// Base file may have closed while we were working, so check and activate it if it's open
					if( Core.Documents.Contains( _documentLayer.Document ) )
					{
						MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
							{
								Core.ActivateDocument( _documentLayer.Document, true );
							}
						);
					}
				}
				return;
			}
			catch( Exception e )
			{
				PDFUtil.Report.Err( e );
				if( docTransaction != null )
				{
					docTransaction.Document.TransactionCancelInvoke (new Mirilix.Framework.Util.MainThreadInvoker (), true);
					docTransaction = null;
				}
				return;
			}
			finally
			{
				// The transaction exists only in existing-document mode, so _documentLayer is set
				// whenever this block runs.
				if( docTransaction != null )
				{
					if( _success )
					{
						docTransaction.Document.TransactionEnd();

						// Only Save the Document if still in the documents list, the document could of been closed while the overlay is processing 
						if( _documents.Contains( _documentLayer.Document ) )
						{
							// Save base document
							if( _documentLayer.Document.DMSDocument != null )
							{
								bool AutoCheckout = false;
								bool SaveDocument = true;
								// An available managed document is checked out automatically and
								// checked back in only after a save.
								if( _documentLayer.Document.DMSDocument.IsAvailable( true ) )
								{
									_documentLayer.Document.DMSDocument.AutomatedCheckout( OVERLAY_ID ); // Check down with auto check in
									AutoCheckout = true;
								}

								// If the document still can't be edited, the already-ended
								// transaction is cancelled and nothing is saved.
								if( !_documentLayer.Document.DMSDocument.CanEdit( false ) )
								{
									docTransaction.Document.TransactionCancelInvoke( new Mirilix.Framework.Util.MainThreadInvoker(), true );
									SaveDocument = false;
								}

								if( SaveDocument )
								{
									_documentLayer.Document.Save( APreferences.Keg.DocumentSaveMode, -1 );

									if( AutoCheckout )
									{
										_documentLayer.Document.DMSDocument.AutomatedCheckin( -1, Resources.StrOverlayVerb ); // Check in and unlock doc
									}
								}
							}
							else
							{
								_documentLayer.Document.Save( APreferences.Keg.DocumentSaveMode, -1 );
							}
						}
					}
					else // Not success
					{
						docTransaction.Document.TransactionCancelInvoke (new Mirilix.Framework.Util.MainThreadInvoker (), true);
					}
				}

				// pFinished runs on every path, including early returns and exceptions.
				if( pFinished != null )
					pFinished();
			}
		}

		#endregion

		#region Private Methods

		private void InitPrivateFields()
		{
			_documents = new Documents( null );
			_overlayDocuments = new List<Document>();
			Layers = new List<DocumentLayerItem>();
		}

		private void ProcessOverlayWithDocumentLayerItem( ref DocumentTransaction baseDocTransaction, out Document baseDocument, out DocumentLayerItem baseDLI )
		{
			int clearColorInt = BBColor.Transparent.ToArgb();

			// Closing something like a "readonly" will cause an exception
			baseDLI = _documentLayer;
			baseDocument = _documentLayer.Document;

			baseDocTransaction = _documentLayer.Document.TransactionStart( Resources.StrAddLayer, DocTransRebuildEnum.Pages, null );

			// Only modify the pages if something has changed
			int layerColor = _documentLayer.LayerColor.ToArgb();
			int layerBackgroundColor = _documentLayer.BackgroundColor.ToArgb();

			// Pages are changed only when a colour, a background or, in background mode, a
			// non-default opacity or blend mode has to be applied.
			if( layerColor != clearColorInt || layerBackgroundColor != clearColorInt || ( _toBackground && ( _documentLayer.Opacity < 1.0f || _documentLayer.BlendMode != BlendModeEnum.Normal ) ) )
			{
				foreach( int pageIndex in _documentLayer.Pages )
				{
					Page page = baseDocument.DocCatalog.Pages[pageIndex];

					// Only Unflatten markups if the setting does not allow for flattened markups to be included in the Add Layer
					if( !APreferences.Keg.OverlayPagesIncludeFlattenedMarkups )
					{
						UnflattenDeleteMarkups( page );
					}

					// In background mode the background colour goes into the form object below
					// rather than the colour process.
					if( layerColor != clearColorInt || ( layerBackgroundColor != clearColorInt && !_toBackground ) )
					{
						PDFCleanseColorProcess proc = page.ProcessColorBegin( OVERLAY_ID );
						if( proc != null )
						{
							if( layerColor != clearColorInt )
							{
								foreach( CleanseColorItem val   in proc.ColorDictionary.Values )
								{
									val.SetNewColorWhiteCheck( layerColor );
								}

								proc.SetColorScaleImage( new ColorInterpolation( _documentLayer.LayerColor, BBColor.White ), false );
							}

							// Using _documentLayer background color could cause problem with the Actual Size
							if( layerBackgroundColor != clearColorInt && !_toBackground )
							{
								proc.SetBackgrounColor( _documentLayer.BackgroundColor );
							}

							proc.RunProcess();
						}
					}

					if( _toBackground )
					{
						if( _documentLayer.Opacity < 1.0f || _documentLayer.BlendMode != BlendModeEnum.Normal || layerBackgroundColor != clearColorInt )
						{
							// Wraps the page content in a form object so opacity, blend mode and
							// background apply as one layer.
							page.PageToFormObjOnPage( _documentLayer.BlendMode, _documentLayer.Opacity, _documentLayer.BackgroundColor, true, OVERLAY_ID );
						}
					}
				}

			}
		}

		private void ProcessOverlayWithoutDocumentLayerItem( out Document baseDocument, out DocumentLayerItem baseDLI )
		{
			int clearColorInt = BBColor.Transparent.ToArgb();

			// If base layer was not provided, take first document and make it the base layer
			baseDLI = this.Layers[0];
			baseDocument = _documents.CreateNewDocument( Path.GetFileName( baseDLI.Document.FileName ), true );

			// Inserting at -1 puts the copied pages into the new empty document.
			baseDocument.DocCatalog.Pages.Insert( -1, baseDLI.Document, baseDLI.Pages, false, false, false, true, false, OVERLAY_ID, true );
			baseDocument.DocCatalog.LoadData();

			int layerColor = baseDLI.LayerColor.ToArgb();
			if( layerColor != clearColorInt )
			{
				foreach( Page pg in baseDocument.DocCatalog.Pages )
				{
					// Only Unflatten markups if the setting does not allow for flattened markups to be included in the overlay
					if( !APreferences.Keg.OverlayPagesIncludeFlattenedMarkups )
					{
						UnflattenDeleteMarkups( pg );
					}

					PDFCleanseColorProcess proc = pg.ProcessColorBegin( OVERLAY_ID );
					if( proc != null )
					{
						foreach( CleanseColorItem val   in proc.ColorDictionary.Values )
						{
							val.SetNewColorWhiteCheck( layerColor );
						}

						proc.SetColorScaleImage( new ColorInterpolation( baseDLI.LayerColor, BBColor.White ), false );
						proc.RunProcess();
					}
				}
			}

			Layers.RemoveAt( 0 ); // Remove since used as the base
		}

		private static void UnflattenDeleteMarkups( Page pPage )
		{
			pPage.UnFlattenMarkups( OVERLAY_ID, true, null );

			// Annotations are copied to a separate list first because deleting them while
			// enumerating pPage.Annotations would change the collection being read.
			List<Annotation> annotList = new List<Annotation>();
			foreach( Annotation ann in pPage.Annotations )
			{
				// Store all the annots and delete them afterwards. Need to store other we will run into nullpointer exceptions when modifying list in the loop
				annotList.Add( ann );
			}

			for( int x = 0; x < annotList.Count; x++ )
			{
				// Delete all of the current annotations (this will also delete ContainerAnnotations too) but don't keep their data.
				pPage.Annotations.Delete( annotList[x], false );
			}
		}

		private static bool ApplyLayeredPage( Document pDoc,
			List<int> pPageLocations,
			InsertFileData pIFDBase,
			List<InsertFileData> pIFDList,
			bool pAddToActivePage,
			bool pUseFileNameAsLayerName,
			bool pToBackground,
			out List<OCGroup> pOCGroups, int pProgressID )
		{
			pOCGroups = new List<OCGroup>();
			// Callers get null unless AddPageLayers fills the list.
			pOCGroups = null;

			try
			{
				// Sanity checks
				if( pDoc == null || pPageLocations == null || pIFDList == null || pIFDList.Count == 0 )
				{
					return false;
				}

				// With one target page, every layer is stacked onto that page and sized from the
				// first layer's pages.
				bool fixedPageCount = pPageLocations.Count == 1;
				foreach( int pageIndex in pPageLocations )
				{
					if( pageIndex < 0 )
					{
						return false;
					}
				}

				float PDFPageHeight = 0f;
				float PDFPageWidth = 0f;

				// The "*" prefix marks the transaction name when new pages are inserted rather
				// than added to existing ones.
				pDoc.TransactionStart(string.Concat(pAddToActivePage ? string.Empty : "*", Resources.StrLayerPages), DocTransRebuildEnum.Pages | DocTransRebuildEnum.FormData, null);

				if( fixedPageCount )
				{
					// always use the first document for size, since there is nothing else to judge by
					InsertFileData oifd = pIFDList[0];
					List<int> pages = oifd.Pages;
					Pages dpgs = oifd.Document.DocCatalog.Pages;
					foreach( int dpage in pages )
					{
						if( dpgs[dpage].Height > PDFPageHeight )
						{
							PDFPageHeight = dpgs[dpage].Height;
						}
						if( dpgs[dpage].Width > PDFPageWidth )
						{
							PDFPageWidth = dpgs[dpage].Width;
						}
					}

					// Page sizes are in points; dividing by 72 gives inches, for example 612 by
					// 792 points becomes 8.5 by 11.
					PDFPageHeight /= 72;
					PDFPageWidth /= 72;

					// Avoid inserting pages if in Existing Page mode.
					if( pAddToActivePage || pDoc.DocCatalog.Pages.Insert( pPageLocations[0], PDFPageWidth, PDFPageHeight, 1, Page.PageStyleEnum.Normal, null, ImageTypeEnum.ImageUnknown ) )
					{
						for( int i = 0; i < pIFDList.Count; i++ )
						{
							InsertFileData ifd = pIFDList[i];

							WorkingDoc = ifd.Document;

							// perform overlay data copy
							pDoc.DocCatalog.Pages[pPageLocations[0]].AddPageLayers( ref pOCGroups, pIFDBase, ifd, -1, pAddToActivePage, pUseFileNameAsLayerName, pToBackground, pProgressID );
						}
					}
				}
				else
				{
					if( pIFDBase != null )
					{
						HashSet<OCGroup> groups = new HashSet<OCGroup>();

						for( int x = 0; x < pPageLocations.Count; x++ )
						{
							int baseloc = pPageLocations[x];
							// fix sizing
							List<int> pages = pIFDBase.Pages;
							if( x < pages.Count )
							{
								Pages dpgs = pIFDBase.Document.DocCatalog.Pages;
								int dpage = pages[x];
								if( dpgs[dpage].Height > PDFPageHeight )
								{
									PDFPageHeight = dpgs[dpage].Height;
								}
								if( dpgs[dpage].Width > PDFPageWidth )
								{
									PDFPageWidth = dpgs[dpage].Width;
								}
							}

							// This division runs on every loop pass even when no larger page was
							// found, so the running maximum keeps shrinking; a page short enough
							// falls back to the prior value divided again.
							PDFPageHeight /= 72;
							PDFPageWidth /= 72;
							// Avoid inserting pages if in Existing Page mode.
							if( pAddToActivePage || pDoc.DocCatalog.Pages.Insert( baseloc, PDFPageWidth, PDFPageHeight, 1, Page.PageStyleEnum.Normal, null, ImageTypeEnum.ImageUnknown ) )
							{
								for( int i = 0; i < pIFDList.Count; i++ )
								{
									InsertFileData ifd = pIFDList[i];

									WorkingDoc = ifd.Document;

									// perform overlay data copy
									pDoc.DocCatalog.Pages[baseloc].AddPageLayers( ref pOCGroups, pIFDBase, ifd, x, pAddToActivePage, pUseFileNameAsLayerName, pToBackground, pProgressID );

									// Collects the groups from all pages so pOCGroups ends with
									// the union rather than only the last page's groups.
									groups.UnionWith( pOCGroups );

								}
							}

							pOCGroups = new List<OCGroup>( groups );
						}
					}
				}
				pDoc.TransactionEnd();
			}
			catch( Exception ex )
			{
				// cancel transaction before writing exception (needed to clean PDFGlobalResources.)
				pDoc.TransactionCancel( true );
				PDFUtil.Report.Err( ex );
				return false;
			}

			// Reached only when the layers were applied; a failed sanity check or a caught
			// exception has returned false above.
			return true;
		}

		private bool CheckProgress( Action<float> pProgressCallback, float pProgressFactor )
		{
			// Example: factor 0.1 followed by CheckProgress(…, 0.3) reports 0.2 when the previous
			// step was 0.1.
			_progressStep += _progressFactor;
			_progressFactor = pProgressFactor;

			if( pProgressCallback != null )
				pProgressCallback(_progressStep);

			return _success;
		}
		#endregion

		private enum DialogOverlayType
		{
			Overlay = 0,
			AddLayer = 1,
			WaterMark = 2,
			ImportLayer = 3,
		}
	}
}
