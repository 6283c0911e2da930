using System.ServiceProcess;

namespace McPccdService
{
	/// <summary>
	/// The main entry point for the application.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			ServiceBase[] ServicesToRun;
			// Only PccdService is run, and Run blocks until it stops.
			ServicesToRun = new ServiceBase[] { new PccdService() };

			ServiceBase.Run(ServicesToRun);
		}
	}
}
