// The product's registry key for the stand-ins of the COM servers, as the program that loaded them
// names it (the constant RegKeyName of McVirtualMan's VirtualMusicLibrary or of the MimeLia service's
// RegEdit), so that no stand-in spells it. Compiled into the interop assemblies 001 and 003.
using System;
using System.Reflection;

namespace Stubs
{
	internal static class ProductKey
	{
		static string key;

		public static string Name
		{
			get
			{
				if (key != null) return key;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					string n = a.GetName().Name, t = n == "McVirtualMan" ? "VirtualMusicLibrary" : n == "MimeLia" ? "RegEdit" : null;
					if (t != null)
						foreach (Type y in a.GetTypes())
							if (y.Name == t) return key = (string)y.GetField("RegKeyName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				}
				throw new InvalidOperationException("no program naming the product key is loaded");
			}
		}
	}
}
