using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using NordaLio.MusicServer.Library.McVirtualMan;
using Xunit;

namespace ServiceControlTests
{
	// 019's server control as 010 and 014 call it, on the install stand-in laid out in out/: it starts,
	// queries and stops the suite's web-radio service (017, out/MimeLia.exe, run by mono-service) through
	// the service-manager stand-in. The service binds the host's addresses and multicasts, so this runs
	// inside stubs/wlanclient/netns.
	public class ServiceControlTests
	{
		static readonly string Out = Path.GetDirectoryName(typeof(VirtualPCManager).Assembly.Location) + "/";
		static readonly string Lock = Out + "run/MimeLia.exe.lock";

		static VirtualServerControl Server(VirtualPCManager man)
		{
			SetupStub.Program.Install(Out);
			Assert.True(man.Init(Out + "DB\\McServer.mdb"));
			Assert.True(man.AppliGS());
			return (VirtualServerControl)man.GetObject(ObjectType.ServerControl);
		}

		// a process that has not ended (a zombie has)
		static bool Alive(int pid)
		{
			try { return !File.ReadAllText("/proc/" + pid + "/stat").Contains(") Z "); }
			catch (IOException) { return false; }
		}

		[Fact]
		public void StartServerRunsTheServiceAndStopServerEndsIt()
		{
			VirtualPCManager man = new VirtualPCManager();
			VirtualServerControl server = Server(man);
			Assert.False(server.IsRunningServer());
			int pid = 0;
			try
			{
				Assert.True(server.StartServer());
				Assert.True(server.IsRunningServer());
				pid = int.Parse(File.ReadAllText(Lock));
				// running means serving: its description port (from the install) takes a connection
				using (RegistryKey k = Registry.LocalMachine.OpenSubKey(SetupStub.Program.ProductKey()))
					new TcpClient("127.0.0.1", (int)k.GetValue("$port-fixed(UPnP)")).Close();
				Assert.True(server.StopServer());
				Assert.False(server.IsRunningServer());
				// mono-service drops the lock as the service stops; its process ends just after
				for (int i = 0; i < 100 && Alive(pid); i++) Thread.Sleep(100);
				Assert.False(Alive(pid));
			}
			finally
			{
				// no service left behind when an assertion failed
				server.StopServer();
				if (File.Exists(Lock)) int.TryParse(File.ReadAllText(Lock), out pid);
				if (pid > 0 && Alive(pid)) Process.GetProcessById(pid).Kill();
				man.Exit();
			}
		}

		[Fact]
		public void AServiceNoProgramDeclaresIsUnknownAndNotStarted()
		{
			VirtualPCManager man = new VirtualPCManager();
			VirtualServerControl server = Server(man);
			typeof(VirtualServerControl).GetField("ServiceShortNames", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(server, new[] { "NoProgramService", "NoProgramService", "NoProgramService" });
			try
			{
				Assert.False(server.StartServer());
				Assert.NotEqual(ServerErrorCode.NOERROR, server.GetLastError());
				Assert.False(server.IsRunningServer());
			}
			finally { man.Exit(); }
		}
	}
}
