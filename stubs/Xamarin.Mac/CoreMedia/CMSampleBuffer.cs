// Stand-in for Apple's CoreMedia (Xamarin.Mac): CMSampleBuffer.
using System;
using CoreVideo;

namespace CoreMedia
{
	/// <summary>A captured sample: the image buffer it carries.</summary>
	public class CMSampleBuffer : IDisposable
	{
		readonly CVImageBuffer m_imageBuffer;

		public CMSampleBuffer(CVImageBuffer imageBuffer) { m_imageBuffer = imageBuffer; }

		public CVImageBuffer GetImageBuffer() => m_imageBuffer;

		public void Dispose() { }
	}
}
