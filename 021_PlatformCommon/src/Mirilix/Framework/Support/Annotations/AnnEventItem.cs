using System.Collections.Generic;
using Mirilix.PDF.Annotations;

namespace Mirilix.Framework.Support.Annotations
{
	/// <summary>
	/// What happened to an annotation inside a batch.
	/// </summary>
	public enum AnnEventEnum
	{
		Add,
		Update,
		Modify,
		MultiToggle,
		Parent,
		Delete,
	}

	/// <summary>
	/// One annotation change gathered by a batch, handed on when the batch ends.
	/// </summary>
	public class AnnEventItem
	{
		public AnnEventItem(Annotation pAnnotation, AnnEventEnum pItemType)
		{
			Annotation = pAnnotation;
			ItemType = pItemType;
		}

		public Annotation Annotation { get; private set; }

		public AnnEventEnum ItemType { get; private set; }
	}

	/// <summary>
	/// Gets a batch's changes when it ends: pCancelled when it was dropped, pSilent when no
	/// selection or UI action should follow.
	/// </summary>
	public delegate void AnnotationListHandler(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading);
}
