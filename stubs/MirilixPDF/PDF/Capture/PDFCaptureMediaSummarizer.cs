// Stand-in for the PDF engine: PDFCaptureMediaSummarizer, which builds a report of the media attached to markups into a document (nothing is drawn).
using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Util.Report;

namespace Mirilix.PDF.Capture
{
	public partial class PDFCaptureMediaSummarizer
	{
		/// <summary>One markup whose attachments go into the report.</summary>
		public partial class CaptureMediaItem
		{
			public CaptureMediaItem (Annotation pAnnotation, object pMedia, object pPreview, int pIndex)
			{
				Annotation = pAnnotation; Media = pMedia; Preview = pPreview; Index = pIndex;
			}

			public Annotation Annotation { get; }
			public object Media { get; }
			public object Preview { get; }
			public int Index { get; }
		}

		readonly IReportTracker m_oTracker;
		readonly ReportBuilder m_oBuilder;
		readonly List<CaptureMediaItem> m_oItems;

		public PDFCaptureMediaSummarizer (IReportTracker pTracker, Document pDocument, ReportBuilder pBuilder, List<CaptureMediaItem> pItems)
		{
			m_oTracker = pTracker; Document = pDocument; m_oBuilder = pBuilder; m_oItems = pItems;
		}

		public Document Document { get; }
		public float Width { get; set; }
		public float Height { get; set; }
		public bool AttachMediaAsLinked { get; set; }
		public float ContentPadding { get; set; }
		public float MarginTop { get; set; }
		public float MarginBottom { get; set; }
		public float MarginLeft { get; set; }
		public float MarginRight { get; set; }
		public string Title { get; set; }

		/// <summary>Adds a report page of Width by Height to the document, then reports each item's progress.
		/// False when the tracker is cancelled or there is nothing to report.</summary>
		public bool Process ()
		{
			if (m_oItems == null || m_oItems.Count == 0 || Width <= 0 || Height <= 0)
				return false;
			m_oBuilder.NewPage (Width, Height);
			foreach (var item in m_oItems) {
				if (m_oTracker != null && m_oTracker.Canceled)
					return false;
				m_oTracker?.UpdateProgress ();
			}
			return true;
		}
	}
}
