// Stand-in for the server's HTTP streaming and UPnP services, which have no program in the code: this service,
// built once for each (stubs/services/http, upnp), declares its assembly's name as ServiceName, so that the
// service-manager stand-in starts and stops it by that name. At start it writes its startup-status 1 (starting)
// then 2 (running) under its own key below the product key (its assembly title: HTTP or UPnP), at stop 3, as
// the web-radio service (017) does under the product key.
using System.Reflection;
using System.ServiceProcess;
using Microsoft.Win32;

namespace ServerService
{
    public class Service : ServiceBase
    {
        static readonly Assembly Self = typeof(Service).Assembly;

        public Service() { ServiceName = Self.GetName().Name; }

        static void Status(int value)
        {
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(SetupStub.Program.ProductKey() + "\\" + Self.GetCustomAttribute<AssemblyTitleAttribute>().Title))
                k.SetValue("startup-status", value);
        }

        protected override void OnStart(string[] args) { Status(1); Status(2); }

        protected override void OnStop() { Status(3); }

        static void Main() { Run(new Service()); }
    }
}
