using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CompactDatabase;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests.CompactDatabase
{
	// The program runs from its own Main in a domain of its own, so that it is the entry assembly its
	// resources are read from; the test drives its window from outside, as a user would.
	public class CompactDatabaseTests : IDisposable
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
		static readonly string Exe = typeof(Form1).Assembly.Location;
		readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		readonly AppDomain domain;
		readonly Thread program;

		public CompactDatabaseTests()
		{
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "registry"));
			domain = AppDomain.CreateDomain(dir, null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(Exe) });
			domain.SetData("dir", dir);
			domain.DoCallBack(Install);
			program = new Thread(() => domain.ExecuteAssembly(Exe)) { IsBackground = true }; // a failed test leaves no window holding the run open
			program.Start();
			domain.DoCallBack(() => Find("Form1"));
		}

		public void Dispose()
		{
			for (int i = 0; i < 50 && program.IsAlive; i++) // a close sent while the message box is still closing is dropped
			{
				domain.DoCallBack(() => { Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(); if (f != null) f.BeginInvoke((Action)f.Close); });
				program.Join(200);
			}
			// Main holds its mutex until its thread ends; a new process would start without it, one in this process takes it over.
			using (Mutex m = new Mutex(false, @"Global\McCompactDB")) try { m.WaitOne(0); } catch (AbandonedMutexException) { m.ReleaseMutex(); }
			Directory.Delete(dir, true);
		}

		// The strings of the click handler: the product's key, the .sdf path and the services it controls.
		static List<string> Strings()
		{
			MethodInfo m = typeof(Form1).GetMethod("button1_Click", Any);
			byte[] il = m.GetMethodBody().GetILAsByteArray();
			List<string> s = new List<string>();
			for (int i = 0; i + 5 <= il.Length; i++)
				if (il[i] == 0x72 && il[i + 4] == 0x70) s.Add(m.Module.ResolveString(BitConverter.ToInt32(il, i + 1)));
			return s;
		}

		static string Dir { get { return (string)AppDomain.CurrentDomain.GetData("dir"); } }
		static string Mdb { get { return Path.Combine(Dir, "DB/McServer.mdb"); } }
		static string Sdf { get { return Dir + Strings().First(x => x.EndsWith(".sdf")).Replace('\\', '/'); } }

		// What the setup leaves: the install folder in the registry, the services registered with the
		// service database, and both databases with 2000 rows of which 1990 were deleted.
		static void Install()
		{
			List<string> s = Strings();
			RegistryKey k = Registry.LocalMachine.CreateSubKey(s.First(x => x.StartsWith("SOFTWARE")));
			k.SetValue("InstallPath", Dir);
			k.CreateSubKey("UPnP").SetValue("$home", Dir + @"\home.exe");
			foreach (string n in s.Where(x => x.Length > 0 && x.All(char.IsLetter))) Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + n);
			foreach (string f in new[] { Mdb, Sdf })
			{
				Directory.CreateDirectory(Path.GetDirectoryName(f));
				Sql(f, "CREATE TABLE t(id INTEGER PRIMARY KEY, v TEXT); WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i+1 FROM n WHERE i<2000) INSERT INTO t(v) SELECT hex(randomblob(200)) FROM n; DELETE FROM t WHERE id > 10");
			}
		}

		static string Sql(string file, string sql)
		{
			using (SqliteConnection c = new SqliteConnection("Data Source=" + file))
			{
				c.Open();
				SqliteCommand cmd = c.CreateCommand();
				cmd.CommandText = sql;
				return Convert.ToString(cmd.ExecuteScalar());
			}
		}

		static Form Find(string type)
		{
			for (int i = 0; i < 300; i++, Thread.Sleep(100))
				try { Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == type); if (f != null) return f; }
				catch (InvalidOperationException) { }
			throw new TimeoutException(type);
		}

		// Closes the message box the program shows and hands back its text.
		static void CloseBox()
		{
			Form b = Find("MessageBoxForm");
			AppDomain.CurrentDomain.SetData("box", b.GetType().GetField("msgbox_text", Any).GetValue(b));
			for (int i = 0; i < 100 && !b.Visible; i++) Thread.Sleep(100); // a close sent before it shows is dropped
			for (int i = 0; i < 100 && b.Visible; i++, Thread.Sleep(100)) b.BeginInvoke((Action)b.Close);
		}

		static void Click()
		{
			Form f = Find("Form1");
			f.BeginInvoke((Action)(() => ((Button)f.Controls[0]).PerformClick()));
			CloseBox();
		}

		string Shown(string key)
		{
			domain.SetData("key", key);
			domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("text", typeof(Form1).GetField((string)AppDomain.CurrentDomain.GetData("key"), Any).GetValue(null)));
			string text = (string)domain.GetData("text");
			Assert.False(string.IsNullOrEmpty(text));
			return text;
		}

		[Fact]
		public void SecondStartIsRefused()
		{
			domain.DoCallBack(() => { new Thread(() => typeof(Form1).GetMethod("Main", Any).Invoke(null, null)) { IsBackground = true }.Start(); CloseBox(); });
			Assert.Equal(Shown("MainMutexError"), domain.GetData("box"));
		}

		[Fact]
		public void CompactsBothDatabases()
		{
			domain.DoCallBack(Click);
			Assert.Equal(Shown("SuccessComplete"), domain.GetData("box"));
			Assert.True(program.Join(10000)); // the program ends on success
			domain.DoCallBack(() =>
			{
				foreach (string f in new[] { Mdb, Sdf })
				{
					Assert.True(new FileInfo(f).Length < 100000); // rewritten without the deleted rows' pages
					Assert.Equal("1,2,3,4,5,6,7,8,9,10", Sql(f, "SELECT group_concat(id) FROM t"));
					Assert.Equal("4000", Sql(f, "SELECT sum(length(v)) FROM t"));
				}
			});
			Assert.Empty(Directory.GetFiles(dir, "*_temp*", SearchOption.AllDirectories));
		}

		// The HTTP and UPnP services (their stand-in, started by the service stopper the tray uses) run.
		[Fact]
		public void RestartsTheServicesItStopped()
		{
			string stopper = Path.GetDirectoryName(Exe) + "/MimeLiaStopper.exe", run = Path.GetDirectoryName(Exe) + "/run/";
			string[] names = Strings().Where(x => x.Length > 0 && x.All(char.IsLetter)).Take(3).ToArray();
			Process.Start("mono", stopper + " /start " + names[1] + " " + names[2]).WaitForExit();
			string[] pids = { File.ReadAllText(run + names[1] + ".exe.lock"), File.ReadAllText(run + names[2] + ".exe.lock") };
			try
			{
				domain.DoCallBack(Click);
				Assert.Equal(Shown("SuccessComplete"), domain.GetData("box"));
				Assert.NotEqual(pids[0], File.ReadAllText(run + names[1] + ".exe.lock")); // stopped, and started again
				Assert.NotEqual(pids[1], File.ReadAllText(run + names[2] + ".exe.lock"));
			}
			finally { Process.Start("mono", stopper + " " + string.Join(" ", names)).WaitForExit(); }
		}

		[Fact]
		public void DatabaseThatCannotBeCompactedReportsError()
		{
			domain.DoCallBack(() => File.WriteAllText(Sdf, "not a database"));
			domain.DoCallBack(Click);
			Assert.Equal(Shown("ErrorComplete"), domain.GetData("box"));
			domain.DoCallBack(() =>
			{
				Assert.Equal("not a database", File.ReadAllText(Sdf));
				Assert.True(new FileInfo(Mdb).Length > 500000); // not compacted after the first one failed
			});
			Assert.Empty(Directory.GetFiles(dir, "*_temp*", SearchOption.AllDirectories));
		}
	}
}
