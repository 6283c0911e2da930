// Stands in for MCIcfLauncher.exe, the firewall-setup launcher that the music-folder dialog (006)
// starts from the install folder on Next and Skip; the first commit does not have it. It records that
// it was started: appends a line with the time, the name it was started by and its arguments to the
// file named by $ICF_LAUNCHER_LOG, or else to run/MCIcfLauncher.log beside it, and exits.
using System;
using System.IO;

class MCIcfLauncher
{
	static void Main(string[] args)
	{
		string log = Environment.GetEnvironmentVariable("ICF_LAUNCHER_LOG");
		if (string.IsNullOrEmpty(log)) log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "run", "MCIcfLauncher.log");
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(log)));
		File.AppendAllText(log, DateTime.Now.ToString("s") + " " + Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]) + " started " + string.Join(" ", args) + Environment.NewLine);
	}
}
