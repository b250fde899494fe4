/*
 * Filter kinds for location, sort and search, with explicit values so they stay fixed if members
 * are reordered.
 */
namespace PlatformCommon
{
	public enum FilterType
	{ 
		Location = 0, 
		Sort = 1, 
		Search = 100
	}

}
