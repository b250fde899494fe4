/*
 * File properties model holding descriptive strings: title, author, subject, project, revisor and
 * client. All six are plain settable strings.
 */
using PDF = Mirilix.PDF;
using View = Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace Tabs
    {
        namespace Properties
        {
            public interface IFilePropertiesModel: IPropertiesModel
            {
                string Title { get; set; }
                string Author { get; set; }
                string Subject { get; set; }
                string Project { get; set; }
                string Revisor { get; set; }
                string Client { get; set; }
			}
        }
    }
}
