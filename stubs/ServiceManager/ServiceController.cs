// Stands in for System.ServiceProcess.ServiceController (the Windows service manager; Mono's throws):
// a service is the ServiceBase program in the install folder (this assembly's folder) that declares
// its ServiceName, run by mono-service with the lock file <install>/run/<exe>.lock holding its pid.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace System.ServiceProcess
{
	internal class ServiceController
	{
		static readonly string dir = Path.GetDirectoryName(typeof(ServiceController).Assembly.Location);
		static Dictionary<string, string> exes;
		readonly string name;

		public ServiceController(string name) { this.name = name; }

		// The program declaring this ServiceName; null for a service that another product registered in
		// the service database (HKLM\SYSTEM\CurrentControlSet\Services) but no program here runs;
		// any other name is unknown, as Windows reports on first use.
		string Exe
		{
			get
			{
				lock (dir)
					if (exes == null)
					{
						exes = new Dictionary<string, string>();
						foreach (string f in Directory.GetFiles(dir, "*.exe"))
							try
							{
								foreach (Type t in Assembly.LoadFrom(f).GetTypes())
									if (t.IsSubclassOf(typeof(ServiceBase)) && !t.IsAbstract)
										using (ServiceBase s = (ServiceBase)Activator.CreateInstance(t, true)) exes[s.ServiceName] = f;
							}
							catch (Exception) { }
					}
				string e;
				if (!exes.TryGetValue(name, out e) && Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + name) == null) throw new InvalidOperationException("Service " + name + " was not found on computer '.'.");
				return e;
			}
		}

		string Lock { get { return Path.Combine(Path.Combine(dir, "run"), Path.GetFileName(Exe) + ".lock"); } }

		int Pid { get { int p; return Exe != null && File.Exists(Lock) && int.TryParse(File.ReadAllText(Lock).Trim(), out p) && Directory.Exists("/proc/" + p) ? p : 0; } }

		// mono-service writes the lock before OnStart and catches SIGTERM once OnStart has returned: till then it is starting
		public ServiceControllerStatus Status
		{
			get
			{
				int p = Pid;
				try
				{
					if (p > 0)
						foreach (string l in File.ReadAllLines("/proc/" + p + "/status"))
							if (l.StartsWith("SigCgt:")) return (Convert.ToUInt64(l.Substring(7).Trim(), 16) & 0x4000) != 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.StartPending;
				}
				catch (IOException) { } // ended meanwhile
				return ServiceControllerStatus.Stopped;
			}
		}

		public void Start()
		{
			if (Pid > 0) throw new InvalidOperationException("An instance of the service " + name + " is already running.");
			if (Exe == null) throw new InvalidOperationException("Cannot start service " + name + ": its program is missing.");
			Directory.CreateDirectory(Path.GetDirectoryName(Lock));
			File.Delete(Lock); // left by a service that did not stop cleanly; mono-service refuses to start beside it
			Process.Start("mono-service", "-l:\"" + Lock + "\" \"" + Exe + "\"").WaitForExit();
		}

		public void Stop()
		{
			int p = Pid;
			if (p == 0) throw new InvalidOperationException("Cannot stop service " + name + ": it is not running.");
			Process.Start("kill", "-TERM " + p).WaitForExit();
		}

		public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
		{
			DateTime end = DateTime.UtcNow + timeout;
			while (Status != desiredStatus)
			{
				if (DateTime.UtcNow > end) throw new System.ServiceProcess.TimeoutException("Time out has expired and the operation has not been completed.");
				Thread.Sleep(250);
			}
		}

		public void Close() { }

		public void Dispose() { }
	}
}
