// Stands in for MCFirewallSettingGuide.exe, the firewall guide that 011 (MCIcfSetting2) starts from the
// install folder after its screen closes; the first commit lacks it. It records its start as a line
// in run/MCFirewallSettingGuide.log of its own folder (the install folder) and exits.
using System;
using System.IO;

class Guide
{
	static void Main(string[] args)
	{
		string log = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "run"), "MCFirewallSettingGuide.log");
		Directory.CreateDirectory(Path.GetDirectoryName(log));
		File.AppendAllText(log, DateTime.Now.ToString("s") + " started " + string.Join(" ", args) + Environment.NewLine);
		Console.WriteLine("Firewall guide: allow the server's programs in the firewall settings.");
	}
}
