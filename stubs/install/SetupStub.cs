// Stand-in for the product's Windows setup (not in the code): writes the HKLM values the programs read
// under the product key (taken from a built suite assembly) and lays out the install folder with both
// databases created from the schema files of 008 (db/*.sql, copied to out/DB). Run again: same result.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Mono.Data.Sqlite;

namespace SetupStub
{
    public static class Program
    {
        static readonly string Here = Path.GetDirectoryName(typeof(Program).Assembly.Location);

        static int Main(string[] args)
        {
            Install(args.Length > 0 ? args[0] : Here);
            return 0;
        }

        // The key as the suite's own code names it.
        public static string ProductKey()
        {
            foreach (string[] t in new[] {
                new[] { "McVirtualMan.dll", "NordaLio.MusicServer.Library.McVirtualMan.VirtualMusicLibrary" },
                new[] { "McPccdService.exe", "McPccdService.PccdService" } })
            {
                string f = Path.Combine(Here, t[0]);
                if (!File.Exists(f)) continue;
                FieldInfo k = Assembly.LoadFrom(f).GetType(t[1], true).GetField("RegKeyName", BindingFlags.NonPublic | BindingFlags.Static);
                return (string)k.GetRawConstantValue();
            }
            throw new FileNotFoundException("no suite assembly naming the product key in " + Here);
        }

        public static void Install(string dir)
        {
            dir = Path.GetFullPath(dir).TrimEnd('/') + "/";
            foreach (string d in new[] { "DB", "Web", "CDDB/cache", "Content" }) Directory.CreateDirectory(dir + d);
            // the media server's database: where the compact tool (007) looks for it, beside UPnP\$home
            string sdf = SuiteString(dir + "CompactDatabase.exe", @"\\Data\\(\w+\.sdf)");
            string gdb = sdf == null ? dir + "DB/Generic.mdb" : dir + "Data/" + sdf;
            Directory.CreateDirectory(Path.GetDirectoryName(gdb));
            CreateDatabase(dir + "DB/McServer.mdb", Path.Combine(Here, "DB", "McServer.sql"));
            CreateDatabase(gdb, Path.Combine(Here, "DB", "Generic.sql"));
            string disc = Path.GetFullPath(Path.Combine(Here, "..", "run", "disc"));
            Directory.CreateDirectory(disc);
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(ProductKey()))
            {
                k.SetValue("InstallPath", dir);
                k.SetValue("ContentPath", dir + "Content");
                foreach (string[] p in new[] { new[] { "$port-fixed(UPnP)", "51000" }, new[] { "$port-fixed(HTTP)", "50000" },
                                               new[] { "$port-fixed(SENA)", "52000" }, new[] { "$cx-port", "53000" } })
                    k.SetValue(p[0], int.Parse(p[1]));
                k.CreateSubKey("DB").SetValue("ConnectString", gdb);
                k.CreateSubKey("UPnP").SetValue("$home", dir.TrimEnd('/') + "\\home");
                RegistryKey import = k.CreateSubKey("Import");
                if (import.GetValue("index") == null) import.SetValue("index", 0);
                RegistryKey proxy = k.CreateSubKey("Proxy");
                foreach (string v in new[] { "UseProxyServer", "UseIEProxy", "PortNo", "PortNoIE", "RequestUserName" })
                    if (proxy.GetValue(v) == null) proxy.SetValue(v, 0);
                foreach (string v in new[] { "ServerName", "ServerNameIE", "UserName", "Password" })
                    if (proxy.GetValue(v) == null) proxy.SetValue(v, "");
                k.CreateSubKey("CDDrive").SetValue("DiscFolder", disc);
                k.CreateSubKey("WinPos").Close(); // the programs keep their window positions here
                RegistryKey http = k.CreateSubKey("HTTP"); // the server's error log, that 013 lists
                if (http.GetValue("errorlog") == null) http.SetValue("errorlog", dir + "errorlog.xml");
            }
            // the services the programs control, as their Windows setup registers them (some have no program here)
            string tray = Path.Combine(dir, "McTaskTray.exe");
            if (File.Exists(tray))
                foreach (string n in (string[])Assembly.LoadFrom(tray).GetType("NordaLio.MusicServer.Appli.McTaskTray.TrayIconCtrl", true)
                    .GetField("ServiceShortNames", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                    Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + n).Close();
            // Mono reads the user's config in every process: the Windows-API map (stubs/win32) then holds for a
            // program however the path it is started by is written, where its own .config is not found
            string mono = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".mono");
            Directory.CreateDirectory(mono);
            File.WriteAllText(Path.Combine(mono, "config"), File.ReadAllText(typeof(Program).Assembly.Location + ".config").Replace("\"libwin32stub.so\"", "\"" + Path.Combine(Here, "libwin32stub.so") + "\""));
            // Windows always has the Run key that the setup's autolink entry goes under
            Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").Close();
            // the wizard (012) keeps the OMG key's Repository or builds one from the Windows system folder, which Mono lacks
            string wizard = Path.Combine(Here, "MCInstall.exe");
            if (File.Exists(wizard))
                using (RegistryKey omg = Registry.LocalMachine.CreateSubKey((string)Assembly.LoadFrom(wizard).GetType("NordaLio.MusicServer.Appli.MCInstall.Install.InstallModule", true)
                    .GetField("OMG_REG_SUBKEY", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue()))
                    if (omg.GetValue("Repository") == null) omg.SetValue("Repository", dir + "OpenMG");
        }

        // A string as a suite program spells it (a UTF-16 literal in its file), or null
        static string SuiteString(string file, string pattern)
        {
            if (!File.Exists(file)) return null;
            byte[] b = File.ReadAllBytes(file);
            for (int i = 0; i < 2; i++)
            {
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(System.Text.Encoding.Unicode.GetString(b, i, b.Length - i), pattern);
                if (m.Success) return m.Groups[1].Value;
            }
            return null;
        }

        // A database file from its schema; an existing file is kept.
        public static void CreateDatabase(string file, string schema)
        {
            if (File.Exists(file)) return;
            using (SqliteConnection c = new SqliteConnection("Data Source=" + file))
            {
                c.Open();
                using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(schema), c)) cmd.ExecuteNonQuery();
            }
        }
    }
}
