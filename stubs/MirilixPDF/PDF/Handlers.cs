// Stand-in for the PDF engine: the event handler delegates of Mirilix.PDF.
using System.Collections.Generic;
using Mirilix.PDF.Annotations;

namespace Mirilix.PDF
{
	public delegate void HandlerDocument (Document pDocument);
	public delegate void HandlerDocumentBool (Document pDocument, bool pBool);
	public delegate void HandlerDocumentString (Document pDocument, string pString);
	public delegate void HandlerDocumentStringBool (Document pDocument, string pString, bool pBool);
	public delegate void HandlerRemoteDocument (Remote.ARemoteDocument pDocument);
	public delegate void HandlerDocumentProgress (Document pDocument, float pProgress, int pProgressID);
	public delegate void HandlerPage (Page pPage);
	public delegate void HandlerPageProgress (Page pPage, float pProgress, int pProgressID);
	public delegate void HandlerAnnotation (Annotation pAnnotation);
	public delegate void HandlerAnnotations (List<Annotation> pAnnotations);
	public delegate void HandlerAnnotationList (List<Annotation> pAnnotations);
	public delegate void HandlerPageBool (Page pPage, bool pBool);
	public delegate bool HandlerRetBool ();
	public delegate void HandlerBool (bool pBool);
	public delegate void HandlerInt (int pInt);
	public delegate void HandlerFloat (float pFloat);
	public delegate void HandlerDouble (double pDouble);
	public delegate void HandlerString (string pString);
	public delegate void HandlerStringString (string pString1, string pString2);
	public delegate void HandlerStringBool (string pString, bool pBool);
	public delegate bool HandlerStringRetBool (string pString);
	public delegate bool HandlerDocumentStringRetBool (Document pDocument, string pString);
}
