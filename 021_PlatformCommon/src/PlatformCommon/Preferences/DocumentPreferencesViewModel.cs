/*
 * Creates the document preferences panel model and fills its box with save-mode, page-layout and
 * display lists from the preferences factory utility. PageLayout, SingleDisplay and
 * ContinuousDisplay read 0 here and discard writes; subclasses can override them.
 */
using Mirilix.PDF.User.Preferences;
using VeldaTix;

namespace PlatformCommon.Preferences
{
  public class DocumentPreferencesViewModel: PreferencesPanelViewModel<IDocumentPreferencesModel>, IDocumentPreferencesViewModel
  {
    public DocumentPreferencesViewModel()
    {
      Model = new DocumentPreferencesModel();

	  // ThisModel casts Model, so Model has to be assigned first or these writes would hit null.
	  ThisModel.Box.SaveMode = Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility.GetSaveModes();
	  ThisModel.Box.PageLayout = Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility.GetPageLayout();
	  ThisModel.Box.SingleDisplay = Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility.GetSingleDisplayList();
	  ThisModel.Box.ContinuousDisplay = 	Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility.GetContinuousDisplayList();
    }

    public virtual int PageLayout
    {
      get { return 0; }
      set { }
    }

    public virtual int SingleDisplay
    {
      get { return 0; }
      set { }
    }

    public virtual int ContinuousDisplay
    {
      get { return 0; }
      set { }
    }
  }
}
