// Stand-in for the server's HTTP streaming and UPnP services (McrewMusicStreamingServer, McrewUPnPMusicServer),
// whose programs are not in the code: one program declaring both, run by mono-service for the one named by -n.
// At start a service writes its startup-status 1 (starting) then 2 (running) under its own key below the
// product key (HTTP, UPnP), at stop 3, as the web-radio service (017) does under the product key.
using System.ServiceProcess;
using Microsoft.Win32;

namespace ServerServices
{
    public abstract class Service : ServiceBase
    {
        readonly string key;

        protected Service(string name, string key) { ServiceName = name; this.key = key; }

        void Status(int value)
        {
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(SetupStub.Program.ProductKey() + "\\" + key)) k.SetValue("startup-status", value);
        }

        protected override void OnStart(string[] args) { Status(1); Status(2); }

        protected override void OnStop() { Status(3); }

        static void Main() { Run(new ServiceBase[] { new Http(), new UPnP() }); }
    }

    class Http : Service { public Http() : base("McrewMusicStreamingServer", "HTTP") { } }

    class UPnP : Service { public UPnP() : base("McrewUPnPMusicServer", "UPnP") { } }
}
