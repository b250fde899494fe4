/*
 * Review text policy with a single Init hook.
 */
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.Framework;
using Mirilix.Framework.View;

namespace PlatformCommon
{
	public interface IReviewTextPolicy
	{
		void Init ();
	}
}
