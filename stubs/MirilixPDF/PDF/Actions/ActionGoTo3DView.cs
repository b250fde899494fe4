// Stand-in for the PDF engine: the action that shows a view of a 3D annotation.
namespace Mirilix.PDF.Actions
{
	/// <summary>Shows a 3D annotation in one of its views; it keeps the annotation and view it is given.</summary>
	public partial class ActionGoTo3DView : AAction
	{
		public ActionGoTo3DView (Document pDocument) : base (pDocument, ActionTypeEnu.GoTo3DView) { }

		public object Annotation3D { get; private set; }
		public object View3D { get; private set; }

		public void Edit (object pAnnotation3D, object pView3D) { Annotation3D = pAnnotation3D; View3D = pView3D; }
	}
}
