using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Apple.Application;

namespace PlatformCommon
{
	/// <summary>
	/// Platform setup for text review.
	/// </summary>
	public interface IReviewTextPolicy
	{
		void Init ();
	}
}
