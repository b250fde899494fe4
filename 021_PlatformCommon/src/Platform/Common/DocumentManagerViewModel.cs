using System.Collections.Generic;
using Mirilix.Framework.Doc.Interface;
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

		private ACloudStorageAccount m_oCurrentEditAccount;

		/// <summary>
		/// The account whose name and password the user is editing; null when none is.
		/// </summary>
		public ACloudStorageAccount CurrentEditAccount
		{
			get { return m_oCurrentEditAccount; }
			set
			{
				m_oCurrentEditAccount = value;
				NotifyPropertyChanged("CurrentEditAccount");
			}
		}
	}
}
