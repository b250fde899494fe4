/*
 * Holds six document information strings (title, author, subject, project, revisor, client) for
 * the file properties panel. Each starts as an empty string rather than null. The view model
 * reflects over these properties and uses each property name as a document info key.
 */
using Mirilix.Core.Application.Annotations;
using Mirilix.Framework;
using Mirilix.PDF;
using Mirilix.Tabs.Properties;

namespace Platform.Common.Dock.Properties
{
    /// <summary>
    /// File properties model.
    /// </summary>
    public class FilePropertiesModel : IFilePropertiesModel
    {
        public FilePropertiesModel()
        {
            Title = string.Empty;
            Author = string.Empty;
            Subject = string.Empty;
            Project = string.Empty;
            Revisor = string.Empty;
            Client = string.Empty;
        }

        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
        public string Project { get; set; }
        public string Revisor { get; set; }
        public string Client { get; set; }
    }
}
