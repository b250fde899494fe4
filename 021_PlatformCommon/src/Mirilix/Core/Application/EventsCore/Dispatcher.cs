using System;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.Annotations;

namespace Mirilix.Core.Application.EventsCore
{
	/// <summary>
	/// The application-wide hub for document-context and annotation-selection changes. The
	/// platform raises each change here once, and every panel listens here rather than on the
	/// context that changed. Handlers run on the raising thread, in the order they subscribed.
	/// </summary>
	public static class Dispatcher
	{
		public static event Action<IDocumentContextCore> OnDocumentContextSwitch;

		public static event Action<IDocumentContextCore, IDocumentContextCore> OnBeforeDocumentContextSwitch;

		public static event Action<IDocumentContextCore> OnDocumentContextPageSwitch;

		public static event Action<IDocumentContextCore> OnBeforeDocumentContextPageSwitch;

		public static event Action<IDocumentContextCore> OnDocumentContextSettled;

		/// <summary>
		/// The flag tells whether the change follows another view, as a linked view does.
		/// </summary>
		public static event Action<IDocumentContextCore, bool> OnDocumentContextUpdate;

		public static event Action<List<Annotation>> OnAnnotationsSwitch;

		public static event Action<Annotation> OnAnnotationPrimarySwitch;

		/// <summary>
		/// Raised by the DocumentContextSwitch event, so a switch reaches both kinds of listener.
		/// </summary>
		internal static void RaiseDocumentContextSwitch(IDocumentContextCore pDocumentContext)
		{
			OnDocumentContextSwitch?.Invoke(pDocumentContext);
		}

		public static void RaiseBeforeDocumentContextSwitch(IDocumentContextCore pOldDocumentContext, IDocumentContextCore pNewDocumentContext)
		{
			OnBeforeDocumentContextSwitch?.Invoke(pOldDocumentContext, pNewDocumentContext);
		}

		public static void RaiseDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
		{
			OnDocumentContextPageSwitch?.Invoke(pDocumentContext);
		}

		public static void RaiseBeforeDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
		{
			OnBeforeDocumentContextPageSwitch?.Invoke(pDocumentContext);
		}

		public static void RaiseDocumentContextSettled(IDocumentContextCore pDocumentContext)
		{
			OnDocumentContextSettled?.Invoke(pDocumentContext);
		}

		public static void RaiseDocumentContextUpdate(IDocumentContextCore pDocumentContext, bool pFollowing)
		{
			OnDocumentContextUpdate?.Invoke(pDocumentContext, pFollowing);
		}

		public static void RaiseAnnotationsSwitch(List<Annotation> pAnnotations)
		{
			OnAnnotationsSwitch?.Invoke(pAnnotations);
		}

		public static void RaiseAnnotationPrimarySwitch(Annotation pAnnotation)
		{
			OnAnnotationPrimarySwitch?.Invoke(pAnnotation);
		}
	}
}
