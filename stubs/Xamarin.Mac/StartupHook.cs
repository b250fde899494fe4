// Stand-in for Apple's Cocoa framework loading (Xamarin.Mac host): the startup hook that answers the program's imports of Apple libraries by path.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// Named by the program's runtimeconfig (STARTUP_HOOKS), so it runs before Main: for the program's assembly it
/// sets a DllImport resolver that maps the Cocoa framework's path (/System/Library/Frameworks/...) to the small
/// native library built from stubs/Xamarin.Mac/Native beside the program.
/// </summary>
internal static class StartupHook
{
	const string FrameworksPrefix = "/System/Library/Frameworks/";
	internal const string NativeLibraryName = "libCocoaStandIn.so";

	public static void Initialize()
	{
		AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => Hook(e.LoadedAssembly);
		foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			Hook(assembly);
	}

	static void Hook(Assembly assembly)
	{
		if (assembly.GetName().Name != "ValviDor")
			return;
		try
		{
			NativeLibrary.SetDllImportResolver(assembly, Resolve);
		}
		catch (InvalidOperationException)
		{
			// A resolver is already set for this assembly.
		}
	}

	static IntPtr Resolve(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
	{
		if (!libraryName.StartsWith(FrameworksPrefix, StringComparison.Ordinal))
			return IntPtr.Zero;
		IntPtr handle;
		return NativeLibrary.TryLoad(Path.Combine(AppContext.BaseDirectory, NativeLibraryName), out handle) ? handle : IntPtr.Zero;
	}
}
