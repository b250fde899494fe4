/*
 * Maps a resource name and extension, optionally with a subfolder and locale, to a path, and lists
 * paths by extension. The properties name the root folder and the stamp, profile and toolset
 * subfolders.
 */
namespace SelleTro.Bundle
{
	public interface IBundleManager
	{
		string PathForResource (string pResource, string pExtension);
		string PathForResource (string pResource, string pExtension, string pSubpath);
		string PathForResource (string pResource, string pExtension, string pSubpath, string pLocale);
		
		string ResourcePath {
			get;
		}

		string StampResourceSubpath {
			get;
		}

		string ProfileResourceSubpath {
			get;
		}
		
		string ToolsetResourceSubpath {
			get;
		}

		string[] PathsForResources (string pExtension, string pSubpath, string pLocaleCode);
	}
}
