/*
 * Generic base for preferences panel view models. It stores the model as IModel and exposes it as
 * T through ThisModel, which gives null when the model is unset or of another type. Update and
 * Load do nothing, and the property checks allow, show and enable every property.
 */
using System;
using System.Reflection;
using Mirilix.PDF.User.Preferences;
using VeldaTix;
using Mirilix.Tabs.Properties;
using Mirilix.View.Panels;

namespace PlatformCommon.Preferences
{
  public class PreferencesPanelViewModel<T>: ReactorObject, IPreferencesPanelViewModel
    where T : class
  {
    public PreferencesPanelViewModel()
    {
    }

    public virtual IModel Model { get; set; }

    public T ThisModel
    {
      get { return Model as T; }
    }

    public event PanelChangedHandler OnPanelChanged;

    public void Update()
    {
    }

	public void Load()
	{
	}

    public virtual bool CanExecute(PropertyInfo pProperty)
    {
      return true;
    }

    public virtual bool IsHidden(PropertyInfo pProperty)
    {
      return false;
    }

    public virtual bool IsDisabled(PropertyInfo pProperty)
    {
      return false;
    }

    public virtual bool IsPropertySupported(String pPropertyName)
    {
      return true;
    }
  }
}
