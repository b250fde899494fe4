/*
 * Drop-down edit policy with Init and Reset hooks, used for both combo boxes and list boxes.
 */
namespace PlatformCommon
{
	public interface IEditDropDownPolicy
	{	
		void Init();
		void Reset();
	}
}
