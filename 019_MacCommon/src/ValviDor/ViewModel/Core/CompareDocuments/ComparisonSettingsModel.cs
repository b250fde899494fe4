/*
 * Stores one named set of compare-documents options as fields behind properties. Every setter
 * stores the value and then calls the base class's RaisePropertyChanged with the property's name.
 * The old value is never compared, so assigning the same value still notifies. No setter checks or
 * clamps its value, so ranges are left to whoever reads the model. The color and apply options are
 * held as raw integers.
 */
using Mirilix.Core.Utilities.Eventing.Weak;
using ValviDor.Model.Core.Interfaces;

namespace ValviDor.ViewModel.Core.CompareDocuments
{
	/// <summary>
	/// A compare-documents preset; each change is raised under the property's name, so the
	/// bound dialog follows the active preset.
	/// </summary>
	public class ComparisonSettingsModel : WeakPropertyChangedNotifier, IComparisonSettingsModel
	{
		/// <summary>
		/// Every field starts at its type's default (null, zero or false), because the class sets
		/// no initial values.
		/// </summary>
		private string m_Name;
		private float m_GridSize;
		private int m_Sensitivity;
		private int m_DensityThreshold;
		private bool m_CompareAutoAlign;
		private float m_CompareOffsetX;
		private float m_CompareOffsetY;
		private int m_ProxDetect;
		private int m_Dpi;
		private bool m_RenderMarkups;
		private float m_MarginIgnore;
		/// <summary>
		/// Held as an int; this class does no conversion to or from a color.
		/// </summary>
		private int m_MarkupColorInt;
		private int m_MarkupFillColorInt;
		private int m_MarkupOpacity;
		private float m_MarkupWidth;
		private bool m_MarkupCloud;
		private bool m_MarkupLock;
		private string m_MarkupSubject;
		/// <summary>
		/// Held as an int; this class defines no named values for it.
		/// </summary>
		private int m_MarkupApplyInt;
		private bool m_UseCustomSavePath;
		/// <summary>
		/// Stored whether or not UseCustomSavePath is set; the two properties are independent here.
		/// </summary>
		private string m_CustomSavePath;
		private string m_FileSuffix;

		public string Name
		{
			get { return m_Name; }
			// Setting the name notifies like any other option; nothing here keeps names unique
			// across presets.
			set { m_Name = value; RaisePropertyChanged(nameof(Name)); }
		}

		public float GridSize
		{
			get { return m_GridSize; }
			set { m_GridSize = value; RaisePropertyChanged(nameof(GridSize)); }
		}

		public int Sensitivity
		{
			get { return m_Sensitivity; }
			set { m_Sensitivity = value; RaisePropertyChanged(nameof(Sensitivity)); }
		}

		public int DensityThreshold
		{
			get { return m_DensityThreshold; }
			set { m_DensityThreshold = value; RaisePropertyChanged(nameof(DensityThreshold)); }
		}

		/// <summary>
		/// This is independent of CompareOffsetX and CompareOffsetY; setting one leaves the others
		/// unchanged.
		/// </summary>
		public bool CompareAutoAlign
		{
			get { return m_CompareAutoAlign; }
			set { m_CompareAutoAlign = value; RaisePropertyChanged(nameof(CompareAutoAlign)); }
		}

		/// <summary>
		/// The X and Y offsets are separate properties, so changing both raises two notifications,
		/// one after the other.
		/// </summary>
		public float CompareOffsetX
		{
			get { return m_CompareOffsetX; }
			set { m_CompareOffsetX = value; RaisePropertyChanged(nameof(CompareOffsetX)); }
		}

		public float CompareOffsetY
		{
			get { return m_CompareOffsetY; }
			set { m_CompareOffsetY = value; RaisePropertyChanged(nameof(CompareOffsetY)); }
		}

		public int ProxDetect
		{
			get { return m_ProxDetect; }
			set { m_ProxDetect = value; RaisePropertyChanged(nameof(ProxDetect)); }
		}

		public int Dpi
		{
			get { return m_Dpi; }
			set { m_Dpi = value; RaisePropertyChanged(nameof(Dpi)); }
		}

		public bool RenderMarkups
		{
			get { return m_RenderMarkups; }
			set { m_RenderMarkups = value; RaisePropertyChanged(nameof(RenderMarkups)); }
		}

		public float MarginIgnore
		{
			get { return m_MarginIgnore; }
			set { m_MarginIgnore = value; RaisePropertyChanged(nameof(MarginIgnore)); }
		}

		public int MarkupColorInt
		{
			get { return m_MarkupColorInt; }
			set { m_MarkupColorInt = value; RaisePropertyChanged(nameof(MarkupColorInt)); }
		}

		public int MarkupFillColorInt
		{
			get { return m_MarkupFillColorInt; }
			set { m_MarkupFillColorInt = value; RaisePropertyChanged(nameof(MarkupFillColorInt)); }
		}

		public int MarkupOpacity
		{
			get { return m_MarkupOpacity; }
			set { m_MarkupOpacity = value; RaisePropertyChanged(nameof(MarkupOpacity)); }
		}

		public float MarkupWidth
		{
			get { return m_MarkupWidth; }
			set { m_MarkupWidth = value; RaisePropertyChanged(nameof(MarkupWidth)); }
		}

		public bool MarkupCloud
		{
			get { return m_MarkupCloud; }
			set { m_MarkupCloud = value; RaisePropertyChanged(nameof(MarkupCloud)); }
		}

		public bool MarkupLock
		{
			get { return m_MarkupLock; }
			set { m_MarkupLock = value; RaisePropertyChanged(nameof(MarkupLock)); }
		}

		public string MarkupSubject
		{
			get { return m_MarkupSubject; }
			set { m_MarkupSubject = value; RaisePropertyChanged(nameof(MarkupSubject)); }
		}

		public int MarkupApplyInt
		{
			get { return m_MarkupApplyInt; }
			set { m_MarkupApplyInt = value; RaisePropertyChanged(nameof(MarkupApplyInt)); }
		}

		public bool UseCustomSavePath
		{
			get { return m_UseCustomSavePath; }
			set { m_UseCustomSavePath = value; RaisePropertyChanged(nameof(UseCustomSavePath)); }
		}

		public string CustomSavePath
		{
			get { return m_CustomSavePath; }
			set { m_CustomSavePath = value; RaisePropertyChanged(nameof(CustomSavePath)); }
		}

		public string FileSuffix
		{
			get { return m_FileSuffix; }
			set { m_FileSuffix = value; RaisePropertyChanged(nameof(FileSuffix)); }
		}
	}
}
