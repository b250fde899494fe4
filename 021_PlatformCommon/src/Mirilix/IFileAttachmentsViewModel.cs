/*
 * Attachments table view model with Open, Save, Add and Delete handlers, each taking an untyped
 * object parameter.
 */
using PDF = Mirilix.PDF;
using View = Mirilix.View;


namespace Mirilix
{
	namespace Tabs
	{
		namespace Properties
		{
			public interface IFileAttachmentsViewModel: IPanelTableViewModel
			{
				void Open(object pParameter);
                void Save(object pParameter);
                void Add(object pParameter);
                void Delete(object pParameter);
            }
		}
	}
}
