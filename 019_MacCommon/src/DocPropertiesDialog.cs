using System;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.PDF;
using MacUIControls;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	/// <summary>
	/// Properties of one document, showing its security: one Change Permissions button, enabled
	/// while the document's security view model allows it, closed with OK.
	/// </summary>
	public class DocPropertiesDialog : BBPanel
	{
		public DocPropertiesDialog(Document pDocument)
			: base(Resources.StrProperties)
		{
			Document = pDocument;
			ViewModel = new DocumentSecurityViewModel(pDocument, new DocumentSecurityDialogService());

			var changePermissions = new NSButton();
			changePermissions.TranslatesAutoresizingMaskIntoConstraints = false;
			changePermissions.Title = Resources.StrChangePermissions;
			changePermissions.Enabled = ViewModel.ChangePermissionsButtonCommand.CanExecute(null);
			changePermissions.Activated += (sender, e) => ViewModel.ChangePermissionsButtonCommand.Execute(null);
			ContentView.AddSubview(changePermissions);
			ContentView.AddConstraint(NSLayoutConstraint.Create(changePermissions, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, CONTENT_PADDING));
			LayoutViewBelowTitle(changePermissions);
		}

		public Document Document { get; private set; }

		public DocumentSecurityViewModel ViewModel { get; private set; }
	}
}
