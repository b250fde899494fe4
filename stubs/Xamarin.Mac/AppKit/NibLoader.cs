// Stand-in for Apple's AppKit (Xamarin.Mac): the nib loader that reads the program's .xib files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Reads a .xib (Interface Builder XML) from the bundle: creates each object by the class registered under its
	/// customClass (else the AppKit class its element names), hands the File's Owner placeholder the owner, sets
	/// the keyed children (a menu item's submenu, a window's content view), the titles, tags, key equivalents and
	/// frames written on the elements (and a button's cell's type and state), then connects outlets (the property of that name) and actions (Target and
	/// Action), and last calls AwakeFromNib on each object it created and on the owner.
	/// </summary>
	internal static class NibLoader
	{
		const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Set by the application: the object the "Application" placeholder stands for, and where a
		/// menu marked systemMenu="main" goes.</summary>
		internal static Func<NSObject> Application;
		internal static Action<NSObject> SetMainMenu;

		static readonly Dictionary<string, string> s_elementClasses = new Dictionary<string, string>
		{
			{ "menu", "NSMenu" }, { "menuItem", "NSMenuItem" }, { "window", "NSWindow" }, { "view", "NSView" },
			{ "customView", "NSView" }, { "button", "NSButton" }, { "textField", "NSTextField" },
			{ "windowController", "NSWindowController" }, { "viewController", "NSViewController" },
			{ "userDefaultsController", "NSUserDefaultsController" }, { "panel", "NSPanel" },
			{ "tableView", "NSTableView" }, { "tableColumn", "NSTableColumn" }, { "stackView", "NSStackView" },
		};

		public static string FindNib(NSBundle bundle, string nibName)
		{
			foreach (var ext in new[] { "xib", "nib" })
			{
				var path = bundle.PathForResource(nibName, ext) ?? bundle.PathForResource(nibName, ext, "Resources");
				if (path != null)
					return path;
			}
			return null;
		}

		public static bool Load(NSBundle bundle, string nibName, NSObject owner, out NSObject[] topLevelObjects)
		{
			topLevelObjects = new NSObject[0];
			var path = FindNib(bundle ?? NSBundle.MainBundle, nibName);
			if (path == null)
			{
				Console.Error.WriteLine("Could not find the nib named \"" + nibName + "\" in " + (bundle ?? NSBundle.MainBundle).ResourcePath);
				return false;
			}
			var root = XDocument.Load(path).Root;
			var objectsElement = root?.Element("objects");
			if (objectsElement == null)
				return false;

			var ids = new Dictionary<string, NSObject>();
			var created = new List<NSObject>();
			var top = new List<NSObject>();
			foreach (var element in objectsElement.Elements())
			{
				var obj = Create(element, owner, ids, created);
				if (obj != null && obj != owner && element.Name.LocalName != "placeholder")
					top.Add(obj);
			}
			foreach (var element in objectsElement.Descendants("connections"))
				Connect(element, ids);
			// The Open Recent submenu is the document controller's to fill.
			foreach (var element in objectsElement.Descendants("menu").Where(m => (string)m.Attribute("systemMenu") == "recentDocuments"))
				if (ids.TryGetValue((string)element.Attribute("id") ?? "", out var recent) && recent is NSMenu recentMenu)
					NSDocumentController.SharedDocumentController.RecentMenu = recentMenu;
			foreach (var obj in created)
				obj.AwakeFromNib();
			// The owner hears it too, once its outlets are connected.
			owner?.AwakeFromNib();
			topLevelObjects = top.ToArray();
			return true;
		}

		static NSObject Create(XElement element, NSObject owner, Dictionary<string, NSObject> ids, List<NSObject> created)
		{
			string id = (string)element.Attribute("id");
			string name = element.Name.LocalName;
			NSObject obj;
			string placeholder = (string)element.Attribute("placeholderIdentifier");
			if (name == "placeholder" || id == "-1" || id == "-2" || id == "-3")
			{
				// File's Owner (-2) is the owner, First Responder (-1) no fixed object, Application (-3) the application.
				obj = placeholder == "IBFilesOwner" || id == "-2" ? owner : placeholder == "NSApplication" || id == "-3" ? Application?.Invoke() : null;
			}
			else
			{
				string className = (string)element.Attribute("customClass");
				if (className == null)
					s_elementClasses.TryGetValue(name, out className);
				if (className == null)
					return null;
				// A cell class named for a control is made first and handed to the control as it is made.
				var cellElement = element.Elements().FirstOrDefault(c => (string)c.Attribute("key") == "cell" && c.Attribute("customClass") != null);
				var cell = cellElement == null ? null : Create(cellElement, owner, ids, created) as NSCell;
				NSControl.NibCell = cell;
				obj = (string)element.Attribute("isSeparatorItem") == "YES" ? Separator(className) : Instantiate(className);
				NSControl.NibCell = null;
				if (obj is NSControl control && cell != null)
				{
					if (control.Cell != cell)
						control.Cell = cell;
					cell.ControlView = control;
				}
				if (obj == null && element.Attribute("customClass") != null)
				{
					// As Cocoa does with an unknown class: say so and make the element's own class instead.
					string fallback;
					if (!s_elementClasses.TryGetValue(name, out fallback))
						fallback = "NSObject";
					Console.Error.WriteLine("Nib: unknown class \"" + className + "\"; using " + fallback + " instead");
					obj = fallback == "NSObject" ? new NSObject() : Instantiate(fallback);
				}
				if (obj == null)
				{
					Console.Error.WriteLine("Nib: no class registered as \"" + className + "\"");
					return null;
				}
				created.Add(obj);
				Configure(obj, element);
			}
			if (id != null && obj != null)
				ids[id] = obj;

			// Children: items of a menu, subviews of a view, columns of a table, keyed children go to the property the key names.
			foreach (var child in element.Elements())
			{
				string childName = child.Name.LocalName;
				if (childName == "items" || childName == "subviews" || childName == "tableColumns")
				{
					foreach (var item in child.Elements())
					{
						var sub = Create(item, owner, ids, created);
						if (sub != null && obj != null)
							Call(obj, childName == "items" ? "AddItem" : childName == "tableColumns" ? "AddColumn" : "AddSubview", sub);
					}
				}
				else if ((string)child.Attribute("key") == "cell" && child.Attribute("customClass") != null && obj is NSControl)
					continue;
				else if (child.Attribute("key") != null && s_elementClasses.ContainsKey(childName) || child.Attribute("customClass") != null)
				{
					var sub = Create(child, owner, ids, created);
					if (sub != null && obj != null)
						SetProperty(obj, (string)child.Attribute("key"), sub);
				}
			}
			if (name == "menu" && (string)element.Attribute("systemMenu") == "main")
				SetMainMenu?.Invoke(obj);
			return obj;
		}

		static NSObject Instantiate(string className)
		{
			var type = Class.Lookup(className);
			if (type == null || type.IsAbstract)
				return null;
			var ctor = type.GetConstructor(Instance, null, new[] { typeof(IntPtr) }, null);
			if (ctor != null)
				return (NSObject)ctor.Invoke(new object[] { IntPtr.Zero });
			ctor = type.GetConstructor(Instance, null, new[] { typeof(NSCoder) }, null);
			if (ctor != null)
				return (NSObject)ctor.Invoke(new object[] { new NSCoder() });
			ctor = type.GetConstructor(Instance, null, Type.EmptyTypes, null);
			return ctor == null ? null : (NSObject)ctor.Invoke(null);
		}

		static NSObject Separator(string className)
		{
			var prop = Class.Lookup(className)?.GetProperty("SeparatorItem", BindingFlags.Static | BindingFlags.Public);
			return prop?.GetValue(null) as NSObject;
		}

		static void Configure(NSObject obj, XElement element)
		{
			foreach (var attr in new[] { "title", "keyEquivalent", "tag", "identifier", "toolTip" })
			{
				var value = (string)element.Attribute(attr);
				if (value != null)
					SetProperty(obj, attr, value);
			}
			// A menu item's key equivalent modifiers, where the nib names them (else Command, as the item has them).
			var mask = element.Elements("modifierMask").FirstOrDefault(m => (string)m.Attribute("key") == "keyEquivalentModifierMask");
			if (obj is NSMenuItem menuItem && mask != null)
				menuItem.KeyEquivalentModifierMask = new[] { ("shift", NSEventModifierMask.ShiftKeyMask), ("control", NSEventModifierMask.ControlKeyMask), ("option", NSEventModifierMask.AlternateKeyMask), ("command", NSEventModifierMask.CommandKeyMask) }
					.Where(m => (string)mask.Attribute(m.Item1) == "YES").Aggregate((NSEventModifierMask)0, (all, m) => all | m.Item2);
			if ((string)element.Attribute("selectable") == "YES")
				SetProperty(obj, "Selectable", true);
			// As AppKit decodes a nib's text field: a label (neither editable nor selectable, so out of the key view loop)
			// unless the nib says editable="YES". A subclass's constructor, run after the decoding, sets its own.
			if (obj.GetType() == typeof(NSTextField) && (string)element.Attribute("editable") != "YES")
				((NSTextField)obj).Editable = ((NSTextField)obj).Selectable = (string)element.Attribute("selectable") == "YES";
			if (obj is NSStackView stack && (string)element.Attribute("orientation") == "vertical")
				stack.Orientation = NSUserInterfaceLayoutOrientation.Vertical;
			// A button's cell: a radio button's or a check box's type, a button's that shows it is on (its behavior changes
			// its look when on: a toggle), and its state.
			var buttonCell = element.Element("buttonCell");
			if (obj is NSButton button && buttonCell != null)
			{
				string type = (string)buttonCell.Attribute("type");
				var behavior = buttonCell.Elements("behavior").FirstOrDefault(b => (string)b.Attribute("key") == "behavior");
				if (type == "radio" || type == "check")
					button.SetButtonType(type == "radio" ? NSButtonType.Radio : NSButtonType.Switch);
				else if (behavior != null && new[] { "changeContents", "changeBackground", "changeGray" }.Any(a => (string)behavior.Attribute(a) == "YES"))
					button.SetButtonType(NSButtonType.Toggle);
				if ((string)buttonCell.Attribute("state") == "on")
					button.State = NSCellStateValue.On;
			}
			var rect = element.Elements("rect").FirstOrDefault(r => (string)r.Attribute("key") == "contentRect" || (string)r.Attribute("key") == "frame");
			if (rect != null)
			{
				Func<string, double> num = n => double.Parse((string)rect.Attribute(n) ?? "0", CultureInfo.InvariantCulture);
				var frame = new CGRect(num("x"), num("y"), num("width"), num("height"));
				if (!SetProperty(obj, "Frame", frame))
					Call(obj, "SetFrame", frame, true);
			}
		}

		static void Connect(XElement connections, Dictionary<string, NSObject> ids)
		{
			var sourceId = (string)connections.Parent.Attribute("id");
			NSObject source;
			if (sourceId == null || !ids.TryGetValue(sourceId, out source) || source == null)
				return;
			foreach (var c in connections.Elements())
			{
				NSObject other;
				if (c.Name.LocalName == "outlet")
				{
					if (ids.TryGetValue((string)c.Attribute("destination") ?? "", out other) && !SetProperty(source, (string)c.Attribute("property"), other))
						Console.Error.WriteLine("Nib: could not connect the outlet \"" + (string)c.Attribute("property") + "\" of " + source.GetType().Name + " to " + other.GetType().Name);
				}
				else if (c.Name.LocalName == "action")
				{
					ids.TryGetValue((string)c.Attribute("target") ?? "", out other);
					SetProperty(source, "Target", other);
					SetProperty(source, "Action", new Selector((string)c.Attribute("selector")));
				}
			}
		}

		/// <summary>Sets the property named so (the first letter taken either case); values are converted from text.</summary>
		static bool SetProperty(object target, string name, object value)
		{
			if (string.IsNullOrEmpty(name))
				return false;
			string pascal = char.ToUpperInvariant(name[0]) + name.Substring(1);
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				// A subclass may hide the property with a get-only one; the settable one further up is used then.
				var prop = t.GetProperties(Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(p => (p.Name == pascal || p.Name == name || p.GetCustomAttribute<ExportAttribute>()?.Selector == name) && p.GetIndexParameters().Length == 0);
				var setter = prop?.GetSetMethod(true);
				if (setter == null)
				{
					// An outlet written as a get-only property over a field of the same name.
					var field = t.GetField(name, Instance | BindingFlags.DeclaredOnly) ?? t.GetField("_" + name, Instance | BindingFlags.DeclaredOnly) ?? t.GetField("m_" + name, Instance | BindingFlags.DeclaredOnly);
					if (field != null && field.FieldType.IsInstanceOfType(value))
					{
						field.SetValue(target, value);
						return true;
					}
					continue;
				}
				object converted = Convert(value, prop.PropertyType);
				if (converted == null && value != null)
					return false;
				setter.Invoke(target, new[] { converted });
				return true;
			}
			return false;
		}

		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (value is string s)
			{
				if (type == typeof(string)) return s;
				if (type == typeof(NSString)) return new NSString(s);
				try
				{
					if (type.IsEnum) return Enum.ToObject(type, long.Parse(s, CultureInfo.InvariantCulture));
					if (type == typeof(nint)) return (nint)long.Parse(s, CultureInfo.InvariantCulture);
					if (type == typeof(nfloat)) return (nfloat)double.Parse(s, CultureInfo.InvariantCulture);
					return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
				}
				catch (FormatException) { return null; }
				catch (InvalidCastException) { return null; }
			}
			return null;
		}

		static bool Call(object target, string method, params object[] args)
		{
			var m = target.GetType().GetMethods(Instance).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length
				&& x.GetParameters().Select((p, i) => p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
			if (m == null)
				return false;
			m.Invoke(target, args);
			return true;
		}
	}
}
