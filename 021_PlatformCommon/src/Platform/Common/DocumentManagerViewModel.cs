using System.Collections.Generic;
using PlatformCommon;

namespace Platform.Common
{
	/// <summary>
	/// The document manager: the accounts' documents shown as rows. Its rows say by their
	/// on-device icon whether a document is kept on the device or only in the cloud.
	/// </summary>
	public class DocumentManagerViewModel : Mirilix.Core.Application.ViewModel.BaseViewModel
	{
		public const string DEVICE_BUTTON_PATH = "Images/DocManagerIcons/on-device.png";
		public const string CLOUD_BUTTON_PATH = "Images/DocManagerIcons/in-cloud.png";

		/// <summary>
		/// Tells the list which rows (section and row) were removed or changed.
		/// </summary>
		public delegate void RowsChangedEventHandler(List<IndexPath> pRows);
	}
}
