namespace PlatformCommon
{
    /// <summary>
    /// Controls plugging in to hook into the control points, we wanted a way to add control points and a different way to delete them.
    /// The toolbar could do something, but it wasn't global. This still works if it is on the page or not.
    /// </summary>
    public static class ControlPointTracker
    {
        private static string s_sEditControlPointInteraction;
        private static bool s_bIsEditControlPoint;

        static ControlPointTracker()
		{
			// Before any mode is set the stored interaction is "PanZoom", which the type getter
			// reports as Add.
			s_sEditControlPointInteraction = "PanZoom";
			s_bIsEditControlPoint = false;
		}

		#region Interface

		/// <summary>
		/// Returns whether or not we have priority over the next mode changed.
		/// </summary>
		public static bool IsEditControlPoint
		{
			get { return s_bIsEditControlPoint; }
		}

		/// <summary>
		/// Returns the type of control point we are in.
		/// </summary>
		public static EditControlPoint.EditControlPointEnu EditControlPointType
		{
			get
			{
				// Any string other than the three known ones maps to Add.
				switch (s_sEditControlPointInteraction)
				{
					case "AddControlPoint":
						return EditControlPoint.EditControlPointEnu.Add;
					case "SubtractControlPoint":
						return EditControlPoint.EditControlPointEnu.Subtract;
					case "ConvertControlPoint":
						return EditControlPoint.EditControlPointEnu.Convert;
					default:	// Default is the add mode :(
						return EditControlPoint.EditControlPointEnu.Add;
				}
			}
		}

		/// <summary>
		/// Sets the edit control point mode.
		/// </summary>
		public static void SetEditControlPoint(EditControlPoint.EditControlPointEnu pMode)
		{
			// The flag is raised even for an unlisted mode, so the string set earlier is what gets
			// consumed next.
			s_bIsEditControlPoint = true;
			switch (pMode)
			{
				case EditControlPoint.EditControlPointEnu.Add:
					s_sEditControlPointInteraction = "AddControlPoint";
					break;
				case EditControlPoint.EditControlPointEnu.Subtract:
					s_sEditControlPointInteraction = "SubtractControlPoint";
					break;
				case EditControlPoint.EditControlPointEnu.Convert:
					s_sEditControlPointInteraction = "ConvertControlPoint";
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Consumes the interaction that was piped to here.
		/// </summary>
		public static string ConsumeEditControlPoint()
		{
			// The stored mode is handed out once. After that, callers get the input manager's
			// default mode until SetEditControlPoint runs again.
			if (s_bIsEditControlPoint)
			{
				s_bIsEditControlPoint = false;
				return s_sEditControlPointInteraction;
			}
			return AApplicationBase.Core.InputManagerInterface.DefaultInteractionMode;
		}

		#endregion
	}
}
