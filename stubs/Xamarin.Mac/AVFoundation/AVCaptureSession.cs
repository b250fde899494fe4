// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVCaptureSession.
using System.Collections.Generic;
using Foundation;

namespace AVFoundation
{
	/// <summary>Keeps its inputs, outputs, connections and preset; running it delivers nothing without a device.</summary>
	public class AVCaptureSession : NSObject
	{
		public static readonly NSString PresetLow = new NSString("AVCaptureSessionPresetLow");
		public static readonly NSString PresetMedium = new NSString("AVCaptureSessionPresetMedium");
		public static readonly NSString PresetHigh = new NSString("AVCaptureSessionPresetHigh");
		public static readonly NSString PresetPhoto = new NSString("AVCaptureSessionPresetPhoto");

		readonly List<AVCaptureInput> m_inputs = new List<AVCaptureInput>();
		readonly List<AVCaptureOutput> m_outputs = new List<AVCaptureOutput>();
		int m_configuring;

		public NSString SessionPreset { get; set; } = PresetHigh;

		public AVCaptureInput[] Inputs => m_inputs.ToArray();

		public AVCaptureOutput[] Outputs => m_outputs.ToArray();

		public bool Running { get; private set; }

		/// <summary>Only the presets the session knows can be set.</summary>
		public bool CanSetSessionPreset(NSString preset) => preset == PresetLow || preset == PresetMedium || preset == PresetHigh || preset == PresetPhoto;

		public void AddInput(AVCaptureInput input)
		{
			m_inputs.Add(input);
			foreach (var output in m_outputs)
				Connect(input, output);
		}

		public void AddOutput(AVCaptureOutput output)
		{
			m_outputs.Add(output);
			foreach (var input in m_inputs)
				Connect(input, output);
		}

		static void Connect(AVCaptureInput input, AVCaptureOutput output)
		{
			// A device input feeds each output one connection of its device's media type.
			var device = (input as AVCaptureDeviceInput)?.Device;
			if (device != null)
				output.m_connections.Add(new AVCaptureConnection(device.MediaType));
		}

		public void RemoveConnection(AVCaptureConnection connection)
		{
			foreach (var output in m_outputs)
				output.m_connections.Remove(connection);
		}

		public void BeginConfiguration() => m_configuring++;

		public void CommitConfiguration()
		{
			if (m_configuring > 0)
				m_configuring--;
		}

		public void StartRunning() => Running = true;

		public void StopRunning() => Running = false;
	}
}
