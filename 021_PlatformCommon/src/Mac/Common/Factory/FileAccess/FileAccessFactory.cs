/*
 * Supplies the file-access objects used to track recent files. The first read of
 * FileAccessViewModel builds one view model over a data store on
 * DatabaseManager.FileAccessDatabase and caches it. Every model from GetFileAccessRecentsModel
 * wraps that same cached instance.
 */
using Mirilix.Core.FileAccess;
using Mirilix.Foundation;
using Mirilix.Foundation.Core;
using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Platform.Core.FileAccess;
using Mirilix.PDF.Database;

namespace Mac.Common.Factory.FileAccess
{
    public class FileAccessFactory : IFileAccessFactory
    {
        private IFileAccessViewModel m_oFileAccessViewModel;

		#region Constructors

        public FileAccessFactory()
        {
        }

		#endregion

		#region Properties

		public IFileAccessViewModel FileAccessViewModel
		{
            get
			{
                if (m_oFileAccessViewModel == null)
				{
                    // Built lazily, so the file-access database is first reached here on the first
                    // read and not when the factory is constructed.
                    m_oFileAccessViewModel = new FileAccessViewModel(new FileAccessDataStore(DatabaseManager.FileAccessDatabase));
				}
                return m_oFileAccessViewModel;
			}
		}

		#endregion

		#region Methods

        public IFileAccessModel GetFileAccessRecentsModel()
        {
            // Each call returns a new model, but all of them share the one cached view model.
            return new FileAccessModel(FileAccessViewModel);
        }

		#endregion
	}
}
