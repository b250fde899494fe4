/*
 * Preferences model for file access whose only content is a box model created in the constructor.
 */
using Mirilix.PDF.User.Preferences;


namespace PlatformCommon.Preferences
{
  public class FileAccessPreferencesModel : PreferencesModel, IFileAccessPreferencesModel
  {

    public FileAccessPreferencesModel()
    {
	  Box = new FileAccessPreferencesBoxModel();
    }

	public IFileAccessPreferencesBoxModel Box { get; set; }
  }
}
