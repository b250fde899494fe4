/*
 * Reads the Mac's hardware serial number through IOKit: it finds the IOPlatformExpertDevice
 * service, reads its IOPlatformSerialNumber property as a CFString, converts it to a managed
 * string and releases the service. Returns an empty string when the service or property is
 * missing.
 */
using System;

using Foundation;

namespace ElriLio.Utilities
{

    public static class SerialNumberMac
    {

		[System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint="IOServiceGetMatchingService")]
        private static extern uint IOServiceGetMatchingService(uint masterPort, nint matching);

		[System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint="IOServiceMatching")]
		private static extern nint IOServiceMatching(
			string s);

		[System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint="IORegistryEntryCreateCFProperty")]
		private static extern nint IORegistryEntryCreateCFProperty(
			uint entry, nint key, nint allocator, uint options);

		[System.Runtime.InteropServices.DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint="IOObjectRelease")]
		private static extern int IOObjectRelease(uint o);

        public static string GetSerialNumber()
        {
            string serial_number = string.Empty;

            // Port 0 selects the default port, and IOServiceMatching builds the matching
            // dictionary for the lookup.
            uint platformExpert = IOServiceGetMatchingService(0, IOServiceMatching("IOPlatformExpertDevice"));

            // A zero handle means no service matched, so the empty default is returned.
            if (platformExpert > 0)
            {
                NSString cfstr_SERIAL_NUMBER = (NSString)"IOPlatformSerialNumber";
                IntPtr serial_number_cf_string = IORegistryEntryCreateCFProperty(platformExpert, cfstr_SERIAL_NUMBER.Handle, IntPtr.Zero, 0);

                if (serial_number_cf_string != IntPtr.Zero)
                {
                    serial_number = NSString.FromHandle(serial_number_cf_string);
                }

                // The service is released after the property read, whether or not the property was
                // found.
                IOObjectRelease(platformExpert);
            }

            return serial_number;
        }
    }
}
