/*
 * Combo-box variant of the dropdown interaction. The input manager creates its policy on first
 * access and caches it, so Init and Reset share one instance.
 */
namespace PlatformCommon
{
    public class EditFormComboBoxFieldContent : EditDropdownBase
    {
        private IEditDropDownPolicy m_oPolicy;

        public EditFormComboBoxFieldContent(string pKey)
            : base(pKey)
        {
        }

        protected override IEditDropDownPolicy PlatformPolicy
        {
            get 
            {
                if (m_oPolicy == null)
                {
                    m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateEditComboBoxPolicy(this);
                }
                return m_oPolicy; 
            }
        }
    }
}
