/*
 * Document preferences model holding one box model, created in the constructor so Box starts
 * non-null.
 */
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
  public class DocumentPreferencesModel : IDocumentPreferencesModel
  {
    public DocumentPreferencesModel()
    {
      Box = new DocumentPreferencesBoxModel();
    }

	public IDocumentPreferencesBoxModel Box { get; set; }
  }
}
