// Stand-in for Apple's Objective-C runtime (Xamarin.Mac): Class.
using System;
using System.Linq;
using System.Reflection;
using Foundation;

namespace ObjCRuntime
{
	/// <summary>A class as the runtime knows it: the managed type registered under a name.</summary>
	public class Class
	{
		public Class(Type type)
		{
			Type = type;
			Name = type.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? type.Name;
		}

		public Class(string name)
		{
			Name = name;
			Type = Lookup(name);
		}

		public string Name { get; }

		public Type Type { get; }

		public IntPtr Handle => Type == null ? IntPtr.Zero : Type.TypeHandle.Value;

		public static IntPtr GetHandle(string name) => new Class(name).Handle;

		public static IntPtr GetHandle(Type type) => new Class(type).Handle;

		/// <summary>The type registered under the name ([Register]), else the type of that plain name.</summary>
		public static Type Lookup(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Type plain = null;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
				foreach (var type in types)
				{
					var register = type.GetCustomAttribute<RegisterAttribute>(false);
					if (register != null && register.Name == name)
						return type;
					if (plain == null && register == null && type.Name == name && typeof(NSObject).IsAssignableFrom(type))
						plain = type;
				}
			}
			return plain;
		}
	}
}
