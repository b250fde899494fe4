/*
 * Tracks, per document, whether its annotations have been loaded, and keeps a list of the
 * document's file-attachment annotations. Opening a document queues a thread-pool scan that loads
 * each page's annotations under the document and page lock and collects the attachments. Save,
 * close and unload cancel a running scan, and saved, closed and unloaded remove the status so that
 * a later start loads again. Outside a batch, the add and delete events change the stored list
 * directly; during a batch, the batch's event items are applied once at its end. The status map is
 * concurrent, and the attachment map and its lists share one lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Mirilix.Framework.Support.Annotations
{
	public class AnnotationManager
	{
		/// <summary>
		/// In a load the status goes Start, Loading, Complete, or from Loading through Canceling to
		/// Canceled when a cancel is seen between pages; None is what GetLoadStatus reports for a
		/// document with no entry.
		/// </summary>
		public enum LoadStatus
		{
			None,
			Start,
			Loading,
			Canceling,
			Canceled,
			Complete
		}


		/// <summary>
		/// One entry per document; having no entry means loading has not started, and removing the
		/// entry lets LoadAnnotationsStart queue a new load. The pool thread and the event thread
		/// both read and change it, so a change that depends on the status is one TryUpdate.
		/// </summary>
		ConcurrentDictionary<Mirilix.PDF.Document,LoadStatus> m_oLoadStatusDict;
		/// <summary>
		/// Set at batch begin and cleared at batch end; it is one flag for all documents, and while
		/// it is set the add and delete handlers leave the lists alone.
		/// </summary>
		bool m_bInBatchAnnotation;

		/// <summary>
		/// Null until the first list is stored, then created by whichever of
		/// DoFileAttachmentsLoaded or GetFileAttachments with force runs first.
		/// </summary>
		Dictionary < Mirilix.PDF.Document, List<Mirilix.PDF.Annotations.AnnotationFileAttachment >> m_oFileAttachments;

		/// <summary>
		/// Held for every read or change of m_oFileAttachments and of the lists it stores, which the
		/// pool thread's load and the event thread's handlers both reach.
		/// </summary>
		object m_oFileAttachmentsLock;


		internal AnnotationManager()
		{
			m_oLoadStatusDict = new ConcurrentDictionary<Mirilix.PDF.Document, LoadStatus>();
			m_oFileAttachments = null;
			m_oFileAttachmentsLock = new object();
			m_bInBatchAnnotation = false;
			
			// The handlers below are attached to Core's shared document and batch events as soon
			// as the manager is built.
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationAdd += new Mirilix.PDF.HandlerAnnotation(Documents_OnAnnotationAdd);
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationDelete += new Mirilix.PDF.HandlerAnnotation(Documents_OnAnnotationDelete);
			Mirilix.Framework.Redline.Core.Documents.OnDocOpen += new Mirilix.PDF.HandlerDocumentBool(Documents_OnDocOpen);
			Mirilix.Framework.Redline.Core.Documents.OnDocClose += new Mirilix.PDF.HandlerDocument(Documents_OnDocClose);
			Mirilix.Framework.Redline.Core.Documents.OnDocClosed += new Mirilix.PDF.HandlerDocumentBool(Documents_OnDocClosed);
			Mirilix.Framework.Redline.Core.Documents.OnDocSave += new Mirilix.PDF.HandlerDocument(Documents_OnDocSave);
			Mirilix.Framework.Redline.Core.Documents.OnDocSaved += new Mirilix.PDF.HandlerDocument(Documents_OnDocSaved);
			Mirilix.Framework.Redline.Core.Documents.OnBeforeDocUnload += new Mirilix.PDF.HandlerDocument(Documents_OnBeforeDocUnload);
			Mirilix.Framework.Redline.Core.Documents.OnDocUnloaded += new Mirilix.PDF.HandlerDocument(Documents_OnDocUnloaded);

			Mirilix.Framework.Redline.Core.BatchAnnotationManager.OnBeginBatch += new BatchHandler(BatchAnnotationManager_OnBeginBatch);
			Mirilix.Framework.Redline.Core.BatchAnnotationManager.OnEndBatch += new AnnotationListHandler(BatchAnnotationManager_OnEndBatch);

		}


		public event Mirilix.PDF.Handler OnFileAttachmentsLoaded;

		#region Event Handlers
		void Documents_OnDocOpen(Mirilix.PDF.Document pDocument, bool pBool)
		{
			LoadAnnotationsStart(pDocument);
		}

		void Documents_OnDocSave(Mirilix.PDF.Document pDocument)
		{
			LoadAnnotationsCancel(pDocument);
		}

		void Documents_OnDocSaved(Mirilix.PDF.Document pDocument)
		{
			LoadAnnotationsReset(pDocument);
		}

		void Documents_OnDocClose(Mirilix.PDF.Document pDocument)
		{
			LoadAnnotationsCancel(pDocument);
		}

		/// <summary>
		/// Cancel runs before reset because a worker that finds no entry never sees Canceling,
		/// scans to the end and writes Complete back, re-adding the entry.
		/// </summary>
		void Documents_OnDocClosed(Mirilix.PDF.Document pDocument, bool pBool)
		{			
			LoadAnnotationsCancel(pDocument);
			LoadAnnotationsReset(pDocument);
		}

		void Documents_OnBeforeDocUnload(Mirilix.PDF.Document pDocument)
		{
			LoadAnnotationsCancel(pDocument);
		}

		void Documents_OnDocUnloaded(Mirilix.PDF.Document pDocument)
		{
			LoadAnnotationsCancel(pDocument);
			LoadAnnotationsReset(pDocument);
		}
		
		#endregion

		#region Loading Annotations

		/// <summary>
		/// Queues work only for a document with no entry, so the first call returns Start, a call
		/// during the scan returns Loading, and a call after the scan returns Complete without
		/// rescanning.
		/// </summary>
		public LoadStatus LoadAnnotationsStart(Mirilix.PDF.Document pDocument)
		{
			LoadStatus eLoadStatus = LoadStatus.None;

			if(m_oLoadStatusDict.TryGetValue(pDocument, out eLoadStatus) == false)
			{
				eLoadStatus = LoadStatus.Start;
				m_oLoadStatusDict[pDocument] = eLoadStatus;
	
				System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(LoadAnnotations_Thread), pDocument);
			}

			return eLoadStatus;
		}

		public LoadStatus GetLoadStatus(Mirilix.PDF.Document pDocument)
		{
			LoadStatus eLoadStatus = LoadStatus.None;

			if (m_oLoadStatusDict.TryGetValue(pDocument, out eLoadStatus) == true)
			{
				return eLoadStatus;
			}

			return LoadStatus.None;
		}

		void LoadAnnotations_Thread(object pArg)
		{
			try //make sure exceptions don't escape
			{
				Mirilix.PDF.Document oDocument = pArg as Mirilix.PDF.Document;

				// The load goes ahead only while the status is still Start, which TryUpdate turns into
				// Loading. If a reset or cancel changed it before the pool thread ran, the work item
				// does nothing.
				if (oDocument != null && oDocument.DocCatalog != null && m_oLoadStatusDict.TryUpdate(oDocument, LoadStatus.Loading, LoadStatus.Start) == true)
				{

					List<Mirilix.PDF.Annotations.AnnotationFileAttachment> fileAttachments = new List<Mirilix.PDF.Annotations.AnnotationFileAttachment>();

					// The stored list as it is before the scan, so that what the add handlers store
					// while the pages are scanned can be told apart when the list is replaced.
					List<Mirilix.PDF.Annotations.AnnotationFileAttachment> storedBefore;
					lock (m_oFileAttachmentsLock)
					{
						// A copy is taken under the lock because the stored list is the live one
						// that the add and delete handlers change.
						storedBefore = new List<Mirilix.PDF.Annotations.AnnotationFileAttachment>(GetFileAttachments(oDocument, true));
					}


					Mirilix.PDF.Pages oPages = oDocument.DocCatalog.Pages;

					// i is incremented only inside load_handler, so the loop moves to the next
					// page only once the handler has run; otherwise the same index is tried again
					// after another cancel check.
					for (int i = 0; i < oPages.Count; )
					{
						Mirilix.PDF.Page page = oPages[i];

						// Checked once per pass, so a page that is already loading finishes first;
						// on a cancel the worker returns without storing any list, which ends
						// LoadAnnotationsCancel's wait.
						if (m_oLoadStatusDict.TryUpdate(oDocument, LoadStatus.Canceled, LoadStatus.Canceling) == true)
						{
							return;
						}

						// The handler captures i and fileAttachments, and it counts attachments
						// from AnnotationsWithRemote, not only the page's own ones.
						Mirilix.PDF.Handler load_handler = delegate()
						{

							page.Annotations.Load(false, true);
							i++;
							foreach (Mirilix.PDF.Annotations.Annotation oAnnot in page.Annotations.AnnotationsWithRemote)
							{
								if (oAnnot is Mirilix.PDF.Annotations.AnnotationFileAttachment)
								{
									fileAttachments.Add((Mirilix.PDF.Annotations.AnnotationFileAttachment) oAnnot);
								}
							}
						};

						//We need to lock the document and page first before adding to load status, we don't want another thread trying to access it 
						oDocument.TryLockDocumentAndPage(page.Index, 5, load_handler);

					}

					// The indexer replaces any status, so a Canceling written after the last check
					// becomes Complete, and the cancel's wait then ends on that.
					m_oLoadStatusDict[oDocument] = LoadStatus.Complete;

					lock (m_oFileAttachmentsLock)
					{
						// An attachment added during the scan on a page already passed is not in
						// the scanned list, so it is carried over from the stored list before that
						// list is replaced.
						foreach (Mirilix.PDF.Annotations.AnnotationFileAttachment oAttachment in GetFileAttachments(oDocument, true))
						{
							// Example: the stored list holds A before the scan; during the scan B
							// is added on page 0, which was already scanned, so the scan finds
							// only A. B is in neither storedBefore nor the scan, so it is kept.
							if (storedBefore.Contains(oAttachment) == false && fileAttachments.Contains(oAttachment) == false)
							{
								fileAttachments.Add(oAttachment);
							}
						}

						// The lock is re-entrant for this thread, so the nested locks in
						// GetFileAttachments and DoFileAttachmentsLoaded pass; no handler change
						// can fall between the merge and the replacement.
						DoFileAttachmentsLoaded(oDocument, fileAttachments);
					}
					Mirilix.Framework.Redline.Core.DoAnnotationsLoaded(oDocument);
				
				}
			}
			catch (System.Exception oError)
			{
				// An exception leaves the status as it was, for instance Loading, so only a reset
				// lets LoadAnnotationsStart queue a new load.
				Mirilix.PDF.Util.PDFUtil.Report.Err(oError);
			}
		}

		/// <summary>
		/// Returns false only if the status is still Canceling after 100 waits of 100 ms, about ten
		/// seconds; it returns true with no entry, or at Start, Canceled or Complete.
		/// </summary>
		public bool LoadAnnotationsCancel(Mirilix.PDF.Document pDocument)
		{
			LoadStatus eLoadStatus = LoadStatus.None;
			int iCount = 0;

			if (m_oLoadStatusDict.TryGetValue(pDocument, out eLoadStatus) == true)
			{
				switch (eLoadStatus)
				{
					case LoadStatus.None:
					// A queued load still at Start is left as it is; the callers that also reset
					// remove the entry, so the worker's TryUpdate from Start fails and it does
					// nothing.
					case LoadStatus.Start:
						return true;					
					case LoadStatus.Loading:
					case LoadStatus.Canceling:
						// Canceling replaces only the status read above: a load that has just set
						// Complete keeps it, and the loop below then ends at once.
						m_oLoadStatusDict.TryUpdate(pDocument, LoadStatus.Canceling, eLoadStatus);

						// Blocks the calling thread until the worker reaches its next check
						// between pages.
						while (GetLoadStatus(pDocument) == LoadStatus.Canceling && iCount++ < 100)
						{
							System.Threading.Thread.Sleep(100);
						}

						if(iCount >= 100)
						{
							return false;
						}
						return true;
					case LoadStatus.Canceled:
					case LoadStatus.Complete:
						return true;
				}
			}

			return true;
		}

		//trash the load status so it can get loaded again
		public bool LoadAnnotationsReset(Mirilix.PDF.Document pDocument)
		{
			// Removing a missing entry does nothing, and the method always returns true.
			m_oLoadStatusDict.TryRemove(pDocument, out _);
			return true;
		}
		#endregion

		#region BatchAnnotation


		void BatchAnnotationManager_OnBeginBatch(Mirilix.PDF.Document pDoc)
		{
			m_bInBatchAnnotation = true;
		}


		/// <summary>
		/// Applies the batch's Add and Delete items for file attachments to each document's list,
		/// creating an empty list where none exists; Update and Parent items are skipped, and the
		/// items are applied whether or not the batch was cancelled.
		/// </summary>
		void BatchAnnotationManager_OnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
		{
			m_bInBatchAnnotation = false;

			bool needsFileAttachmentRefresh = false;

			foreach (AnnEventItem oAnnotation in pAnnots)
			{
				if (oAnnotation.Annotation is Mirilix.PDF.Annotations.AnnotationFileAttachment)
				{
					lock (m_oFileAttachmentsLock)
					{
						List<Mirilix.PDF.Annotations.AnnotationFileAttachment> fileAttachments = GetFileAttachments(oAnnotation.Annotation.Document, true);

						needsFileAttachmentRefresh = true;
						switch (oAnnotation.ItemType)
						{
							case AnnEventEnum.Add:							
								fileAttachments.Add(oAnnotation.Annotation as Mirilix.PDF.Annotations.AnnotationFileAttachment);
								break;
							case AnnEventEnum.Delete:
								fileAttachments.Remove(oAnnotation.Annotation as Mirilix.PDF.Annotations.AnnotationFileAttachment);
								break;

						}
					}

				}
			}

			if (needsFileAttachmentRefresh == true)
			{
				DoFileAttachmentsLoaded();
			}

		}


		#endregion
		#region FileAttachments

		/// <summary>
		/// Rescans only after a Complete load, on the caller's thread and without the document and
		/// page lock, and it replaces the stored list without merging.
		/// </summary>
		public void ReloadFileAttachments(Mirilix.PDF.Document pDocument)
		{
			LoadStatus eLoadStatus = LoadStatus.None;

			if (pDocument != null && m_oLoadStatusDict.TryGetValue(pDocument, out eLoadStatus) == true && eLoadStatus== LoadStatus.Complete)
			{
				List<Mirilix.PDF.Annotations.AnnotationFileAttachment> fileAttachments = new List<Mirilix.PDF.Annotations.AnnotationFileAttachment>();

				Mirilix.PDF.Pages oPages = pDocument.DocCatalog.Pages;

				for (int i = 0; i < oPages.Count; i++)
				{
					Mirilix.PDF.Page page = oPages[i];
					page.Annotations.Load(false, true);

					foreach (Mirilix.PDF.Annotations.Annotation oAnnot in page.Annotations.AnnotationsWithRemote)
					{
						if (oAnnot is Mirilix.PDF.Annotations.AnnotationFileAttachment)
						{
							fileAttachments.Add((Mirilix.PDF.Annotations.AnnotationFileAttachment)oAnnot);
						}
					}
				}
			
				DoFileAttachmentsLoaded(pDocument, fileAttachments);
			}
		}

		void Documents_OnAnnotationAdd(Mirilix.PDF.Annotations.Annotation pAnnotation)
		{
			// Attachments on temporary documents are not recorded; with force, a document not seen
			// before first gets an empty list.
			if (!m_bInBatchAnnotation && !pAnnotation.Document.IsTemp && pAnnotation is Mirilix.PDF.Annotations.AnnotationFileAttachment)
			{
				lock (m_oFileAttachmentsLock)
				{
					List<Mirilix.PDF.Annotations.AnnotationFileAttachment> fileAttachments = GetFileAttachments(pAnnotation.Document, true);

					fileAttachments.Add(pAnnotation as Mirilix.PDF.Annotations.AnnotationFileAttachment);
				}

				DoFileAttachmentsLoaded();
			}
		}

		void Documents_OnAnnotationDelete(Mirilix.PDF.Annotations.Annotation pAnnotation)
		{
			if (!m_bInBatchAnnotation && pAnnotation is Mirilix.PDF.Annotations.AnnotationFileAttachment)
			{
				lock (m_oFileAttachmentsLock)
				{
					List<Mirilix.PDF.Annotations.AnnotationFileAttachment> fileAttachments = GetFileAttachments(pAnnotation.Document, true);

					// Remove on a list without the item does nothing.
					fileAttachments.Remove(pAnnotation as Mirilix.PDF.Annotations.AnnotationFileAttachment);
				}

				DoFileAttachmentsLoaded();
			}
		}

		/// <summary>
		/// The list object itself is stored, so later handler changes go into the same list the
		/// worker built.
		/// </summary>
		internal void DoFileAttachmentsLoaded(Mirilix.PDF.Document pDocument, List<Mirilix.PDF.Annotations.AnnotationFileAttachment> pFileAttachments)
		{
			lock (m_oFileAttachmentsLock)
			{
				if (m_oFileAttachments == null)
				{
					m_oFileAttachments = new Dictionary<Mirilix.PDF.Document, List<Mirilix.PDF.Annotations.AnnotationFileAttachment>>();
				}

				m_oFileAttachments[pDocument] = pFileAttachments;
			}

			DoFileAttachmentsLoaded();
		}

		internal void DoFileAttachmentsLoaded()
		{
		}

		public List<Mirilix.PDF.Annotations.AnnotationFileAttachment> GetFileAttachments(Mirilix.PDF.Document pDocument)
		{
			return GetFileAttachments(pDocument, false);
		}

		/// <summary>
		/// Without force, an unknown document gives null; with force, an empty list is stored and
		/// returned, so later loads and handlers share it.
		/// </summary>
		List<Mirilix.PDF.Annotations.AnnotationFileAttachment> GetFileAttachments(Mirilix.PDF.Document pDocument, bool pForce)
		{
			List<Mirilix.PDF.Annotations.AnnotationFileAttachment> fileAttachments;

			lock (m_oFileAttachmentsLock)
			{
				if(m_oFileAttachments != null && m_oFileAttachments.TryGetValue(pDocument, out fileAttachments) == true)
				{				
					return fileAttachments;
				}

				if(pForce == true)
				{
					if (m_oFileAttachments == null)
					{
						m_oFileAttachments = new Dictionary<Mirilix.PDF.Document, List<Mirilix.PDF.Annotations.AnnotationFileAttachment>>();
					}

					fileAttachments = new List<Mirilix.PDF.Annotations.AnnotationFileAttachment>();
					m_oFileAttachments[pDocument] = fileAttachments;

					return fileAttachments;
				}
			}

			return null;
		}
		#endregion
	}
}
