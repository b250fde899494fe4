using System;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Utilities;
using Mirilix.Framework;
using static Mirilix.Framework.Redline;

namespace Mirilix.Framework.Support.Annotations
{
	/// <summary>
	/// This class will let you do batches of annotation.
	/// You must call Begin and End.
	/// </summary>
	public class BatchAnnotationManager : IBatchAnnotationManager, Mirilix.Core.Application.Annotations.IBatchAnnotationManager
	{
		#region BatchAnnotationDoc

        public enum BatchRebuildType
        {
            AnnotationRebuild,
            DocumentRebuild,
        }

		/// <summary>
		/// State for one document's open batch. It is created by the outermost Begin, which also
		/// starts the document transaction. Nested Begins only raise the depth.
		/// </summary>
		class BatchAnnotationDoc
		{
			int m_iNestedDepth;
			Document m_oDoc;
			bool m_bSilent;
			List<AnnEventItem> m_oAnnotEventList;
			bool m_bSuspendRefresh;

            public bool RemoteLoading { get; private set; }

            public BatchAnnotationDoc(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, bool pSuspendRefresh, bool pRemoteLoading)
			{
				m_iNestedDepth = 1;
				m_oDoc = pDoc;
				m_bSilent = pSilent;
				m_oAnnotEventList = new List<AnnEventItem>();
				m_bSuspendRefresh = pSuspendRefresh;
                RemoteLoading = pRemoteLoading;

                switch (pRebuildType)
                {
                    case BatchRebuildType.AnnotationRebuild:
                    default:
                        // Annots rebuild is the default for any unlisted value and avoids a full
                        // document rebuild.
                        m_oDoc.TransactionStart(pTransaction, DocTransRebuildEnum.Annots, null); //avoid rebuilding whole document (it hurts perf)
                        break;

                    case BatchRebuildType.DocumentRebuild:
                        m_oDoc.TransactionStart(pTransaction, DocTransRebuildEnum.Document, null);
                        break;

                }
			}

			public Document Document
			{
				get
				{
					return m_oDoc;
				}
			}

			public bool Silent
			{
				get
				{
					return m_bSilent;
				}
			}

			public List<AnnEventItem> AnnotEventList
			{
				get
				{
					return m_oAnnotEventList;
				}
			}

			public bool SuspendRefresh
			{
				get
				{
					return m_bSuspendRefresh;
				}
			}

			public void NestAdd()
			{
				m_iNestedDepth++;
			}

			//returns true if the total depth has reached 0
			public bool NestSubtract()
			{
				m_iNestedDepth--;
				return (m_iNestedDepth <= 0);
			}

			internal void Add(Annotation pAnnotation, AnnEventEnum annEventEnum)
			{
				m_oAnnotEventList.Add(new AnnEventItem(pAnnotation, annEventEnum));
			}
		}

		#endregion

		//store reference to batch annotation per document
		Dictionary<Document, BatchAnnotationDoc> m_oBatchAnnotDict;

		//delegate to stub out the delay to invoke on the main thread
		delegate void BatchAnnotManBegin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, bool pSuspendRefresh, bool pRemoteLoading);
		delegate void BatchAnnotManEnd(Document pDoc, string pText);

		//constructor
		public BatchAnnotationManager()
		{
			m_oBatchAnnotDict = new Dictionary<Document, BatchAnnotationDoc>();

			Mirilix.Framework.Redline.Core.Documents.OnAnnotationAdd += new HandlerAnnotation(Documents_OnAnnotationAdd);
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate += new HandlerAnnotation(Documents_OnAnnotationUpdate);
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationParentUpdate += new HandlerAnnotation(Documents_OnAnnotationParentUpdate);
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationDelete += new HandlerAnnotation(Documents_OnAnnotationDelete);
			Mirilix.Framework.Redline.Core.Documents.OnBatchAnnotationBegin += new HandlerDocumentStringBool(Documents_OnBatchAnnotationBegin);
			Mirilix.Framework.Redline.Core.Documents.OnBatchAnnotationEnd += new HandlerDocument(Documents_OnBatchAnnotationEnd);

		}

		#region Event Handlers

		public event BatchHandler OnBeginBatch;
		public event AnnotationListHandler OnEndBatch;

		void Documents_OnBatchAnnotationBegin(Document pDocument, string pTransaction, bool pRemoteLoading)
		{
			// Always non-silent with refresh suspended. The remote-loading flag is passed through
			// from the event.
			Begin(pDocument, pTransaction, false, BatchRebuildType.AnnotationRebuild, true, pRemoteLoading); //will never be silent because these events are exposed to app and app explicitly wans events
		}

		void Documents_OnBatchAnnotationEnd(Document pDocument)
		{
			End(pDocument);
		}

		void Documents_OnAnnotationAdd(Annotation pAnnotation)
		{
			if (pAnnotation != null)
			{
				BatchAnnotationDoc m_batchAnnotation;

				// Changes are recorded only while the document is batching. Outside a batch they
				// are not collected here.
				if (m_oBatchAnnotDict.TryGetValue(pAnnotation.Document, out m_batchAnnotation) == true)
				{
					m_batchAnnotation.Add(pAnnotation, AnnEventEnum.Add);
				}
			}
		}

		void Documents_OnAnnotationUpdate(Annotation pAnnotation)
		{
			if (pAnnotation != null)
			{
				BatchAnnotationDoc m_batchAnnotation;
								
				if (m_oBatchAnnotDict.TryGetValue(pAnnotation.Document, out m_batchAnnotation) == true)
				{
					m_batchAnnotation.Add(pAnnotation, AnnEventEnum.Update);
				}
			}
		}

		void Documents_OnAnnotationParentUpdate(Annotation pAnnotation)
		{
			if (pAnnotation != null)
			{
				BatchAnnotationDoc m_batchAnnotation;
				
				if (m_oBatchAnnotDict.TryGetValue(pAnnotation.Document, out m_batchAnnotation) == true)
				{
					m_batchAnnotation.Add(pAnnotation, AnnEventEnum.Parent);
				}
			}
		}

		void Documents_OnAnnotationDelete(Annotation pAnnotation)
		{
			if (pAnnotation != null)
			{
				BatchAnnotationDoc m_batchAnnotation;
				
				if (m_oBatchAnnotDict.TryGetValue(pAnnotation.Document, out m_batchAnnotation) == true)
				{
					m_batchAnnotation.Add(pAnnotation, AnnEventEnum.Delete);
				}
			}
		}

		#endregion

		#region Accessors

		/// <summary>
		/// Returns whether we are batching annotations on any document
		/// </summary>
		public bool AnyQueueing
		{
			get
			{
				return (m_oBatchAnnotDict.Count > 0);
			}
		}

		/// <summary>
		/// Returns whether the given pdf document is queueing annotations (batching)
		/// </summary>
		public bool GetQueueing(Document pDoc)
		{
			return m_oBatchAnnotDict.ContainsKey(pDoc);
		}

		#endregion

		#region Begin & End

		/// <summary>
		/// Begins a nested batch on the given document with the given transaction label
		/// </summary>
		public void Begin(Document pDoc, string pTransaction)
		{
			Begin(pDoc, pTransaction, false, BatchRebuildType.AnnotationRebuild, true, false);
		}

		/// <summary>
		/// Begins a nested batch on the given document with the given transaction label
		/// </summary>
		public void Begin(Document pDoc, string pTransaction, PagePosition pPagePos)
		{
            Begin(pDoc, pTransaction, false, BatchRebuildType.AnnotationRebuild, true, false);
		}

		/// <summary>
		/// Begins a nested batch on the given document with the given transaction label
		/// </summary>
		/// <param name="pDoc">Document for passed on docTransaction</param>
		/// <param name="pTransaction">Label of the document transaction</param>
		/// <param name="pSilent">Prevents USR and selection</param>
		public void Begin(Document pDoc, string pTransaction, bool pSilent)
		{
            Begin(pDoc, pTransaction, pSilent, BatchRebuildType.AnnotationRebuild, true, false);
		}

        /// <summary>
        /// Begins a nested batch on the given document with the given transaction label
        /// </summary>
        /// <param name="pDoc">Document for passed on docTransaction</param>
        /// <param name="pTransaction">Label of the document transaction</param>
        /// <param name="pSilent">Prevents USR and selection</param>
        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType)
        {
            Begin(pDoc, pTransaction, pSilent, pRebuildType, true, false);
        }

		/// <summary>
		/// Begins a nested batch on the given document with the given transaction label
		/// </summary>
		/// <param name="pDoc">Document for passed on docTransaction</param>
		/// <param name="pTransaction">Label of the document transaction</param>
		/// <param name="pSilent">Sends events for completed annotations but doesn't trigger UI actions/selection</param>
        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, bool pSuspendRefresh)
        {
            Begin(pDoc, pTransaction, pSilent, pRebuildType, pSuspendRefresh, false);
        }

        /// <summary>
        /// A null document is ignored. An inner Begin only increases the depth: its transaction
        /// label, silent flag, rebuild type and other arguments are discarded, and OnBeginBatch is
        /// raised only for the outermost Begin.
        /// </summary>
        public void Begin(Document pDoc, string pTransaction, bool pSilent, BatchRebuildType pRebuildType, bool pSuspendRefresh, bool pRemoteLoading)
        {
            if (pDoc != null)
            {
                BatchAnnotationDoc m_batchAnnotation;
                if (m_oBatchAnnotDict.TryGetValue(pDoc, out m_batchAnnotation))
                {
                    m_batchAnnotation.NestAdd();
                    return;
                }

                m_oBatchAnnotDict[pDoc] = new BatchAnnotationDoc(pDoc, pTransaction, pSilent, pRebuildType, pSuspendRefresh, pRemoteLoading);

                if (OnBeginBatch != null)
                {
                    OnBeginBatch(pDoc);
                }
            }
        }

		/// <summary>
		/// Ends a batch transaction for a document by finishing the document transaction.
		/// </summary>
		public void End(Document pDoc)
		{
			End(pDoc, null);
		}

		/// <summary>
		/// Runs on the main thread. The entry is removed before OnEndBatch is raised, so listeners
		/// see the document as no longer batching. The finally block makes sure the document
		/// transaction is ended even if a listener throws.
		/// </summary>
		void BatchAnnotationManagerEnd(Document pDoc, string pText)
			{
			BatchAnnotationDoc m_batchAnnotation;
			if (m_oBatchAnnotDict.TryGetValue(pDoc, out m_batchAnnotation) == true)
			{
				if (m_batchAnnotation.NestSubtract() == true)
				{
					try
					{
						string text = pText;

						if (string.IsNullOrEmpty(text) == true)
						{
							// The fallback to the document's transaction text only affects the
							// text passed to listeners. TransactionEnd still receives the original
							// pText.
							text = pDoc.TransactionText;
						}

						m_oBatchAnnotDict.Remove(pDoc);

						if (OnEndBatch != null)
						{
							OnEndBatch(m_batchAnnotation.AnnotEventList, text, m_batchAnnotation.Silent, false, m_batchAnnotation.RemoteLoading);
						}
					}
					finally
					{
						if (pDoc != null)
						{
							if (pText != null)
							{
								pDoc.TransactionEnd(pText, null);
							}
							else
							{
								pDoc.TransactionEnd();
							}
						}
					}
				}
			}

		}

		/// <summary>
		///  Ends a batch transaction for a document on the main thread by finishing the document transaction
		/// </summary>
		public void End(Document pDoc, string pText)
		{			
			ICoreClassFactory factory = Mirilix.Framework.Redline.Core.Container.GetFactory();
			IMainThreadInvoker oInvoker = factory.GetMainThreadInvoker();

			oInvoker.BeginInvoke(() =>
				{					
					BatchAnnotationManagerEnd(pDoc, pText);

				});


		}

		/// <summary>
		/// Aborts a batch transaction for a document by canceling the document transaction and rebuilds the document.
		/// </summary>
		public void Cancel(Document pDoc)
		{
			Cancel(pDoc, null);
		}

		/// <summary>
		/// Runs on the calling thread, unlike End. Listeners get true as the cancelled flag. The
		/// transaction is then cancelled and the whole document is always rebuilt, whatever rebuild
		/// type the batch started with.
		/// </summary>
		public void Cancel(Document pDoc, string pText)
		{
			BatchAnnotationDoc m_batchAnnotation;
			if (m_oBatchAnnotDict.TryGetValue(pDoc, out m_batchAnnotation) == true)
			{
			if (m_batchAnnotation.NestSubtract() == true)
			{
				try
				{
					string text = pText;

					if (string.IsNullOrEmpty(text) == true)
					{
						text = pDoc.TransactionText;
					}

					m_oBatchAnnotDict.Remove(pDoc);

					if (OnEndBatch != null)
					{
						OnEndBatch(m_batchAnnotation.AnnotEventList, text, m_batchAnnotation.Silent, true, m_batchAnnotation.RemoteLoading);
					}
				}
				finally
				{
					DocTransRebuildEnum eRebuild = DocTransRebuildEnum.Document;
						if (pDoc != null)
						{
							pDoc.TransactionCancel(true);
						}
					
					RebuildDocument(eRebuild, pDoc, true, String.Empty);
				}
			}
		}

		}

        /// <summary>
        /// The Document flag takes priority over Annots, so only one of the two rebuild events is
        /// raised. The other flags are checked separately. The dirty update always runs, which
        /// requires pDoc to be non-null.
        /// </summary>
        private void RebuildDocument(DocTransRebuildEnum pDocTransRebuildEnum, Document pDoc, bool pIsUndo, string pText)
        {
            if ((pDocTransRebuildEnum & DocTransRebuildEnum.Document) == DocTransRebuildEnum.Document)
            {
                PlatformCommon.PlatformRedlineBase.Platform.RebuildDocEvent(pDoc, pText);
            }
            else if ((pDocTransRebuildEnum & DocTransRebuildEnum.Annots) == DocTransRebuildEnum.Annots)
            {
                PlatformCommon.PlatformRedlineBase.Platform.RebuildDocAnnotationsEvent(pDoc, pText);
            }

            if ((pDocTransRebuildEnum & DocTransRebuildEnum.DocInfo) == DocTransRebuildEnum.DocInfo)
            {
                PlatformCommon.PlatformRedlineBase.Platform.RebuildDocInfoEvent(pDoc);
            }

            // update the outline items
            if ((pDocTransRebuildEnum & DocTransRebuildEnum.Outline) == DocTransRebuildEnum.Outline)
            {
                RebuildOutline(pDoc);
            }

            if ((pDocTransRebuildEnum & DocTransRebuildEnum.SecurityState) == DocTransRebuildEnum.SecurityState)
            {
                pDoc.SecurityTransactionEventRebuild(pIsUndo);
            }

            if ((pDocTransRebuildEnum & DocTransRebuildEnum.ClearStates) == DocTransRebuildEnum.ClearStates)
            {
                pDoc.ResetStateModels();
            }
            pDoc.DoDirtyUpdate(false);
        	}
       
         void RebuildOutline(Mirilix.PDF.Document pDoc)
        {
            pDoc.DocCatalog.ReloadOutline();
            PlatformCommon.AApplicationBase.Core.RebuildBookmarksOutline(pDoc.DocCatalog.Outline);
        	}

        #endregion
	}
	}
