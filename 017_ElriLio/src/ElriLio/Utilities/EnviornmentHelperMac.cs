/*
 * Supplies the macOS machine ID from the hardware serial number via SerialNumberMac, and builds
 * the .NET version text from a fixed prefix plus GetEnvironmentVersion().
 */
using System;
using Mirilix.Common.Utilities;
using Mirilix.PDF.Util;

using AppKit;

namespace ElriLio.Utilities
{
	public class EnviornmentHelperMac: EnvironmentHelper
	{
		public override String GetComputerUniqueID()
		{
			return SerialNumberMac.GetSerialNumber ();
		}

		public override string GetDotNetVersion ()
		{
			return "Registry key not found, possible version " + GetEnvironmentVersion ();
		}
	}
}
