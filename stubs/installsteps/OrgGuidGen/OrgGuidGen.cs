// Stands in for OrgGuidGen.exe, the ID generator that the install wizard (012) and the launcher (016)
// start: it gives the server its IDs, "$cx-id" (a GUID) and "$cx-id2" (the UDN base, a GUID's first
// four groups), under the product's key, keeping any already there. The key is the install wizard's
// own constant, read from MCInstall.exe beside this program (started by a path with backslashes).
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

class OrgGuidGen
{
	static void Main()
	{
		string key = (string)Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(OrgGuidGen).Assembly.Location.Replace('\\', '/')), "MCInstall.exe"))
			.GetType("NordaLio.MusicServer.Appli.MCInstall.Install.InstallModule")
			.GetField("GUIDGEN_REG_SUBKEY", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(key))
		{
			if (string.IsNullOrEmpty((string)rk.GetValue("$cx-id"))) rk.SetValue("$cx-id", Guid.NewGuid().ToString().ToUpper());
			if (string.IsNullOrEmpty((string)rk.GetValue("$cx-id2"))) rk.SetValue("$cx-id2", Guid.NewGuid().ToString().Substring(0, 23));
		}
	}
}
