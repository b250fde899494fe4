namespace PlatformCommon
{
	/// <summary>
	/// Camera capture quality, by its index in the resolution preference lists (Low, Medium,
	/// High); Photo is the still-photo preset.
	/// </summary>
	public enum cameraResolutionEnum
	{
		Low,
		Med,
		High,
		Photo
	}
}
