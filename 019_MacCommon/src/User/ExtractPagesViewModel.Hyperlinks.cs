using System.Linq;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using PlatformCommon;

namespace Mac.Common.User
{
	public partial class ExtractPagesViewModel
	{
		/// <summary>
		/// A link on an extracted page that goes to a page of the source document which was not
		/// extracted with it would point nowhere in the new file: it is made a link to that page
		/// in the source file, named relative (by its file name alone). Links to extracted pages,
		/// to other files and to web addresses are left as they are.
		/// </summary>
		void UpdateHyperlinks(Document pNewDocument)
		{
			var source = AApplicationBase.Core.ActiveDocument;
			if(source == null)
			{
				return;
			}
			foreach(Page page in pNewDocument.DocCatalog.Pages)
			{
				foreach(var link in page.Annotations.OfType<AnnotationHyperlink>())
				{
					var goTo = link.ActionClick as ActionGoTo;
					if(goTo == null || goTo.Page == null || goTo.Page.Document != source)
					{
						continue;
					}
					var remote = (ActionGoToR)AAction.CreateAction(pNewDocument, AAction.ActionTypeEnu.GoToR);
					remote.FileName = source.FileName;
					remote.EditFit(goTo.Page);
					link.ActionClick = remote;
				}
			}
		}
	}
}
