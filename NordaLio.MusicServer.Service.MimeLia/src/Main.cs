/*
 * Runs as a Windows service that opens a UPnPManager, writes each startup-state change through
 * RegEdit, and starts a watch thread once the manager opens. Every 5 seconds the thread compares
 * the paged memory of the process named "MimeLia" with page-file use and, at or above a configured
 * percentage, closes the manager and launches a restarter program. Power events stop the service
 * or start it again through the same OnStop and OnStart paths. The installer registers the service
 * to start automatically under LocalSystem and calls RegEdit hooks after install and uninstall.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Threading;
using System.Diagnostics;

namespace NordaLio.MusicServer.Service.MimeLia
{
    public class UPnPService : ServiceBase
    {
        private System.ComponentModel.Container components;
        private UPnPManager UPnP;
        private Thread MemoryThread;
        /// <summary>
        /// Set by OnStop and read by the watch thread only at the top of each loop, so a stop can
        /// wait through one 5-second sleep and poll.
        /// </summary>
        private bool MemoryThreadEnd;

        public UPnPService()
        {
            InitializeComponent();
        }

        static void Main()
        {
            ServiceBase[] ServicesToRun = new ServiceBase[] { new UPnPService() };
            Run(ServicesToRun);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            AutoLog = true;
            CanPauseAndContinue = false;
            CanShutdown = true;
            CanStop = true;
            CanHandlePowerEvent = true;
            this.ServiceName = "McrewWebradioServer";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The null checks let power events call this again without opening a second manager or
        /// thread; a failed open clears UPnP and throws before the watch thread starts.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            if (UPnP == null) {
                RegEdit.WriteStartupStatus(StartupStatus.Process);
                UPnP = new UPnPManager();
                ServerStartError error;
                // A start with no arguments opens with true; restarts from OnPowerEvent pass
                // "Restart" and so open with false.
                if (args.Length == 0) {
                    error = UPnP.Open(true);
                }
                else {
                    error = UPnP.Open(false);
                }
                if (error != ServerStartError.NoError) {
                    UPnP = null;
                    RegEdit.WriteStartupStatus(StartupStatus.Failed);
                    throw new ApplicationException(error.ToString());
                }
                RegEdit.WriteStartupStatus(StartupStatus.Succeeded);
            }
            if (MemoryThread == null) {
                MemoryThreadEnd = false;
                MemoryThread = new Thread(new ThreadStart(MemoryWatchProc));
                if (MemoryThread != null) {
                    MemoryThread.Name = "メモリ監視スレッド";
                    MemoryThread.Start();
                }
            }
        }

        protected override void OnStop()
        {
            // Failed is written in both branches, so after a stop the stored status reads Failed
            // rather than Stopping.
            RegEdit.WriteStartupStatus(StartupStatus.Stopping);
            if (UPnP != null) {
                UPnP.Close();
                UPnP = null;
                RegEdit.WriteStartupStatus(StartupStatus.Failed);
            }
            else {
                RegEdit.WriteStartupStatus(StartupStatus.Failed);
            }
            if (MemoryThread != null) {
                MemoryThreadEnd = true;
                // Join blocks until the watch thread sees the flag, which may take up to one full
                // sleep interval.
                MemoryThread.Join();
                MemoryThread = null;
            }
        }

        protected override void OnShutdown()
        {
            OnStop();
        }

        /// <summary>
        /// Returning true in every case, QuerySuspend included, grants any suspend request.
        /// </summary>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            switch (powerStatus) {
                case PowerBroadcastStatus.Suspend:
                    OnStop();
                    break;
                // A wake without user input brings only ResumeAutomatic; a user's wake brings
                // ResumeSuspend after it, when the server may already run again.
                case PowerBroadcastStatus.ResumeAutomatic:
                case PowerBroadcastStatus.ResumeSuspend:
                    if (UPnP == null) {
                        RegEdit.WriteStartupStatus(StartupStatus.Failed);
                        OnStart(new string[] { "Restart" });
                    }
                    break;
                case PowerBroadcastStatus.QuerySuspend:
                    OnStop();
                    break;
                // A suspend that was vetoed elsewhere after QuerySuspend already stopped the
                // server, so it is started again here.
                case PowerBroadcastStatus.QuerySuspendFailed:
                    RegEdit.WriteStartupStatus(StartupStatus.Failed);
                    OnStart(new string[] { "Restart" });
                    break;
                case PowerBroadcastStatus.ResumeCritical:
                    RegEdit.WriteStartupStatus(StartupStatus.Failed);
                    OnStart(new string[] { "Restart" });
                    break;
            }
            return true;
        }

        /// <summary>
        /// Worked example: page-file use 2,000,000, paged size 1,500,000, percent 0.75, times 100
        /// gives 75; with a limit of 70 the loop breaks and a restart follows.
        /// </summary>
        private void MemoryWatchProc()
        {
            while (true) {
                if (MemoryThreadEnd) {
                    return;
                }
                Thread.Sleep(5000);
                if (WmfControl.GetExitControl() == WmfExitControl.NotExit) {
                    uint pagefilelimit = 0, pagefileuse = 0;
                    if (WinAPI.GetPageFile(out pagefilelimit, out pagefileuse)) {
                        // Only the first process with this name is measured; with none the count
                        // is 0 and no restart is triggered.
                        Process[] processes = System.Diagnostics.Process.GetProcessesByName("MimeLia");
                        UInt64 memorycount;
                        if (processes.Length > 0) {
                            memorycount = (uint)processes[0].PagedMemorySize64;
                        }
                        else {
                            memorycount = 0;
                        }
                        // With pagefileuse at 0 a nonzero count divides to infinity and triggers a
                        // restart, while a zero count gives NaN, which fails the comparison.
                        double percent = memorycount/(double)pagefileuse;
                        int percentlimit = RegEdit.GetRestartMemory();
                        if (percent * 100 >= percentlimit) {
                            break;
                        }
                    }
                }
            }
            // After the loop breaks this thread ends, but the MemoryThread field stays set, so a
            // later OnStop joins an already finished thread.
            if (UPnP != null) {
                UPnP.Close();
                UPnP = null;
            }
            Restart();
        }

        private void Restart()
        {
            try {
                // A missing or empty restarter path skips the launch, and any exception from the
                // lookup or from Process.Start is swallowed.
                string path = RegEdit.GetPath(PathId.Restarter);
                if (path != null && !path.Equals("")) {
                    Process proc = new Process();
                    proc.StartInfo.FileName = path;
                    // The restarter receives three service names, this service's own name among
                    // them.
                    proc.StartInfo.Arguments = "McrewWebradioServer McrewMusicStreamingServer McrewUPnPMusicServer";
                    proc.StartInfo.CreateNoWindow = true;
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.RedirectStandardOutput = true;
                    proc.Start();
                }
            }
            catch (Exception) {
            }
        }
    }

    /// <summary>
    /// RunInstaller(true) lets the installation tool find this class and run its installers.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller serviceInstaller;
        private System.ServiceProcess.ServiceInstaller debugServiceInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
            this.debugServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller
            // 
            this.serviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;
            this.serviceInstaller.ServiceName = "McrewWebradioServer";
            this.serviceInstaller.DisplayName = "Mcrew Webradio Server";
            this.serviceInstaller.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.serviceInstaller_AfterInstall);
            this.serviceInstaller.AfterUninstall += new InstallEventHandler(serviceInstaller_AfterUnInstall);
            this.serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            this.Installers.AddRange(new System.Configuration.Install.Installer[] { this.serviceProcessInstaller, this.serviceInstaller });
        }

        /// <summary>
        /// Runs after the service is registered, passing its name to RegEdit; the uninstall handler
        /// below undoes it the same way.
        /// </summary>
        void serviceInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            RegEdit.DependOnForGenericServer(this.serviceInstaller.ServiceName);
        }

        void serviceInstaller_AfterUnInstall(object sender, InstallEventArgs e)
        {
            RegEdit.DependOffForGenericServer(this.serviceInstaller.ServiceName);
        }

        private void debugServiceInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
        }
    }
}
