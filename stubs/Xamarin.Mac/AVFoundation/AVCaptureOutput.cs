// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVCaptureOutput, its file and video-data outputs, and their delegates.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreFoundation;
using CoreMedia;
using Foundation;

namespace AVFoundation
{
	public class AVCaptureOutput : NSObject
	{
		internal readonly List<AVCaptureConnection> m_connections = new List<AVCaptureConnection>();

		public AVCaptureConnection[] Connections => m_connections.ToArray();

		public AVCaptureConnection ConnectionFromMediaType(NSString mediaType) => m_connections.FirstOrDefault(c => c.MediaType == mediaType?.ToString());
	}

	/// <summary>Records to a file: keeps the file and the delegate, and tells the delegate when recording starts
	/// and finishes. No frames arrive without a device, so the recorded duration stays zero.</summary>
	public class AVCaptureFileOutput : AVCaptureOutput
	{
		IAVCaptureFileOutputRecordingDelegate m_delegate;

		public NSUrl OutputFileURL { get; private set; }

		public bool Recording { get; private set; }

		public CMTime RecordedDuration => CMTime.Zero;

		public void StartRecordingToOutputFile(NSUrl outputFileUrl, IAVCaptureFileOutputRecordingDelegate recordingDelegate)
		{
			OutputFileURL = outputFileUrl;
			m_delegate = recordingDelegate;
			Recording = true;
			// The delegate hears of the start at once, on the calling thread; AVFoundation tells
			// it later, asynchronously, once recording has begun.
			recordingDelegate?.DidStartRecording(this, outputFileUrl, Connections);
		}

		public void StopRecording()
		{
			if (!Recording)
				return;
			Recording = false;
			// Finishing is reported at once with a null error; in AVFoundation stopping is
			// asynchronous and the delegate is called after the file is done.
			m_delegate?.FinishedRecording(this, OutputFileURL, Connections, null);
		}
	}

	public class AVCaptureMovieFileOutput : AVCaptureFileOutput
	{
	}

	public class AVCaptureVideoDataOutput : AVCaptureOutput
	{
		public AVCaptureVideoDataOutputSampleBufferDelegate SampleBufferDelegate { get; private set; }

		public DispatchQueue SampleBufferCallbackQueue { get; private set; }

		public bool AlwaysDiscardsLateVideoFrames { get; set; } = true;

		public void SetSampleBufferDelegate(AVCaptureVideoDataOutputSampleBufferDelegate sampleBufferDelegate, DispatchQueue sampleBufferCallbackQueue)
		{
			SampleBufferDelegate = sampleBufferDelegate;
			SampleBufferCallbackQueue = sampleBufferCallbackQueue;
		}

		public void SetSampleBufferDelegateQueue(AVCaptureVideoDataOutputSampleBufferDelegate sampleBufferDelegate, DispatchQueue sampleBufferCallbackQueue)
			=> SetSampleBufferDelegate(sampleBufferDelegate, sampleBufferCallbackQueue);
	}

	public class AVCaptureVideoDataOutputSampleBufferDelegate : NSObject
	{
		[Export("captureOutput:didOutputSampleBuffer:fromConnection:")]
		public virtual void DidOutputSampleBuffer(AVCaptureOutput captureOutput, CMSampleBuffer sampleBuffer, AVCaptureConnection connection) { }

		[Export("captureOutput:didDropSampleBuffer:fromConnection:")]
		public virtual void DidDropSampleBuffer(AVCaptureOutput captureOutput, CMSampleBuffer sampleBuffer, AVCaptureConnection connection) { }
	}

	public interface IAVCaptureFileOutputRecordingDelegate
	{
		void DidStartRecording(AVCaptureFileOutput captureOutput, NSUrl outputFileUrl, NSObject[] connections);

		void FinishedRecording(AVCaptureFileOutput captureOutput, NSUrl outputFileUrl, NSObject[] connections, NSError error);
	}
}
