// Stand-in for MimeLiaStopper.exe, the program the tray icon (018) starts to start or stop the server's
// services (not in the code): "/start name..." starts each named service in the order given, plain
// "name..." stops them in the reverse order, each through the service-manager stand-in, waiting up to
// 20 s for each. A name that cannot be started or stopped is reported and skipped; exit code 1 then.
using System;
using System.ServiceProcess;

namespace MimeLiaStopper
{
    public static class Program
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        public static int Main(string[] args)
        {
            bool start = args.Length > 0 && args[0].ToLower() == "/start";
            int first = start ? 1 : 0, failed = 0;
            for (int n = 0; n < args.Length - first; n++)
            {
                string name = args[start ? first + n : args.Length - 1 - n];
                try
                {
                    ServiceController sc = new ServiceController(name);
                    ServiceControllerStatus want = start ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
                    if (sc.Status == want) continue;
                    if (start) sc.Start(); else sc.Stop();
                    sc.WaitForStatus(want, Wait);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(name + ": " + e.Message);
                    failed++;
                }
            }
            return failed == 0 ? 0 : 1;
        }
    }
}
