/*
 * List-box variant of the dropdown interaction. Its policy comes from the input manager on first
 * access and is cached for all later calls.
 */
namespace PlatformCommon
{
    public class EditFormListBoxContent : EditDropdownBase
    {
        IEditDropDownPolicy m_oPolicy;

        public EditFormListBoxContent(string pKey)
            : base(pKey)
        {
        }

        protected override IEditDropDownPolicy PlatformPolicy
        {
            get 
            {
                if (m_oPolicy == null)
                {
                    m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateEditListBoxPolicy(this);
                }
                return m_oPolicy; 
            }
        }
    }
}
