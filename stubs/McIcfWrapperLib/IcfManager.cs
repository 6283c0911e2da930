// Stands in for the firewall manager COM server (McIcfWrapperLib.IcfManagerClass; its interop exists
// nowhere). Only the members that 010 (ICFModule) and 011 (ICFModule2) call. The firewall is a table in
// the file run/firewall.txt of the install folder (this assembly's folder), read on every call and
// written on every change, so every process sees one firewall:
//   PORT <tab> protocol (6 TCP, 17 UDP) <tab> port <tab> rule name <tab> computer   one port rule per name
//   APP <tab> program path <tab> name <tab> 1 enabled / 0 disabled                    an authorised application
//   OFF                                                                               the firewall is switched off
// A port is refused (Add false, Open 3) while a rule of another name holds it; ports outside 1..65535 fail (Open 5).
using System;
using System.Collections.Generic;
using System.IO;

namespace McIcfWrapperLib
{
	public interface IIcfManager
	{
		void Init();
		void Finish();
		bool Add(int protocol, int port, string name, string pc);
		string GetServiceName(int protocol, int port);
		int GetPortNoandStatus(string name, int index);
		int GetPortNo(string name);
		bool GetStatus(int protocol, int port, string name);
		bool GetStatus2(int protocol, int port, string name, bool portCheck);
		bool GetStatusAfterGetPortNo(string name);
		bool Delete(int protocol, int port, string name, string pc);
		bool Delete2(int protocol, int port, string name, string pc, bool portCheck);
		int Open(int protocol, int port, string name, string pc);
		int Open2(int protocol, int port, string name, string pc, bool portCheck);
		bool IsFirewallOn();
		bool IsAppAuthorized(string name);
		bool IsAppEnabled(string path);
		bool AuthorizeApp(string path, string name);
		bool EnableApp(string path, string name);
	}

	public class IcfManagerClass : IIcfManager
	{
		public static readonly string TablePath = Path.Combine(Path.Combine(Path.GetDirectoryName(typeof(IcfManagerClass).Assembly.Location), "run"), "firewall.txt");
		const int OPEN_FAIL = 5, OPEN_SUCCESS = 6, USED_BY_OTHERS = 3;

		List<string[]> Load()
		{
			List<string[]> rows = new List<string[]>();
			if (File.Exists(TablePath))
				foreach (string l in File.ReadAllLines(TablePath))
					if (l.Trim() != "") rows.Add(l.Split('\t'));
			return rows;
		}

		void Save(List<string[]> rows)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(TablePath));
			List<string> lines = new List<string>();
			foreach (string[] r in rows) lines.Add(string.Join("\t", r));
			File.WriteAllLines(TablePath, lines.ToArray());
		}

		static bool IsRule(string[] r, int protocol, int port) { return r[0] == "PORT" && r[1] == protocol.ToString() && r[2] == port.ToString(); }
		static string[] Rule(List<string[]> rows, string name) { return rows.Find(r => r[0] == "PORT" && r[3] == name); }

		public void Init() { Directory.CreateDirectory(Path.GetDirectoryName(TablePath)); }
		public void Finish() { }

		public bool Add(int protocol, int port, string name, string pc) { return Open(protocol, port, name, pc) == OPEN_SUCCESS; }

		public string GetServiceName(int protocol, int port)
		{
			string[] r = Load().Find(x => IsRule(x, protocol, port));
			return r == null ? "" : r[3];
		}

		// index: the caller's row; the rule is found by its name.
		public int GetPortNoandStatus(string name, int index) { return GetPortNo(name); }

		public int GetPortNo(string name)
		{
			string[] r = Rule(Load(), name);
			return r == null ? -1 : int.Parse(r[2]);
		}

		public bool GetStatus(int protocol, int port, string name) { return Load().Exists(r => IsRule(r, protocol, port) && r[3] == name); }
		public bool GetStatus2(int protocol, int port, string name, bool portCheck) { return GetStatus(protocol, port, name); }
		public bool GetStatusAfterGetPortNo(string name) { return Rule(Load(), name) != null; }

		public bool Delete(int protocol, int port, string name, string pc)
		{
			List<string[]> rows = Load();
			int n = rows.RemoveAll(r => IsRule(r, protocol, port) && r[3] == name);
			Save(rows);
			return n > 0;
		}
		public bool Delete2(int protocol, int port, string name, string pc, bool portCheck) { return Delete(protocol, port, name, pc); }

		// Opens the port under the rule's name (a rule of that name on another port moves here).
		public int Open(int protocol, int port, string name, string pc)
		{
			if (port < 1 || port > 65535) return OPEN_FAIL;
			List<string[]> rows = Load();
			if (rows.Exists(r => IsRule(r, protocol, port) && r[3] != name)) return USED_BY_OTHERS;
			rows.RemoveAll(r => r[0] == "PORT" && r[3] == name);
			rows.Add(new string[] { "PORT", protocol.ToString(), port.ToString(), name, pc });
			Save(rows);
			return OPEN_SUCCESS;
		}
		public int Open2(int protocol, int port, string name, string pc, bool portCheck) { return Open(protocol, port, name, pc); }

		public bool IsFirewallOn() { return !Load().Exists(r => r[0] == "OFF"); }
		public bool IsAppAuthorized(string name) { return Load().Exists(r => r[0] == "APP" && r[2] == name); }
		public bool IsAppEnabled(string path) { return Load().Exists(r => r[0] == "APP" && r[1] == path && r[3] == "1"); }

		// Authorises an installed program (disabled until EnableApp); false for a file that is absent.
		public bool AuthorizeApp(string path, string name)
		{
			if (!File.Exists(path)) return false;
			List<string[]> rows = Load();
			if (!rows.Exists(r => r[0] == "APP" && r[1] == path)) rows.Add(new string[] { "APP", path, name, "0" });
			Save(rows);
			return true;
		}

		public bool EnableApp(string path, string name)
		{
			List<string[]> rows = Load();
			string[] a = rows.Find(r => r[0] == "APP" && r[1] == path);
			if (a == null) return false;
			a[3] = "1";
			Save(rows);
			return true;
		}
	}
}
