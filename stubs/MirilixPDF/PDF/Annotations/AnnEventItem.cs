// Stand-in for the PDF engine: AnnEventItem, one annotation change of a batch, and the handler that gets a batch's changes.
using System.Collections.Generic;

namespace Mirilix.PDF.Annotations
{
	public enum AnnEventEnum { Add, Update, Modify, MultiToggle, Parent, Delete }

	public class AnnEventItem
	{
		public AnnEventItem(Annotation pAnnotation, AnnEventEnum pItemType)
		{
			Annotation = pAnnotation;
			ItemType = pItemType;
		}

		public Annotation Annotation { get; }
		public AnnEventEnum ItemType { get; }
	}

	public delegate void AnnotationListHandler(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading);
}
