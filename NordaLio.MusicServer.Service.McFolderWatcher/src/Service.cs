 using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;

namespace NordaLio.MusicServer.Service.McFolderWatcher
{
  /// <summary> 
  /// Implementation of Service class
  /// </summary>
  public class Service : System.ServiceProcess.ServiceBase
  {
    private System.ComponentModel.Container components;
    private FolderWatcher   Watcher;
    private bool            DeleteThread;

    public Service()
    {
      // This call is required by the Windows.Service designer.
      InitializeComponent();
    }

    // The main entry point for the process
    private static void Main()
    {
      System.ServiceProcess.ServiceBase[] ServicesToRun;
  
      ServicesToRun = new System.ServiceProcess.ServiceBase[] { new Service() };

      System.ServiceProcess.ServiceBase.Run(ServicesToRun);
    }

    /// <summary> 
    /// Required method for Designer support
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      // 
      // Service
      // 
      this.AutoLog = true;
      this.CanPauseAndContinue = false;
      this.CanShutdown = true;
      this.CanStop = true;
      this.CanHandlePowerEvent = true;
      this.ServiceName = "McrewFolderWatcher";
    }

    /// <summary>
    /// Disposes the service and any resources used by it.
    /// </summary>
    /// <param name="disposing">If true, the method is called from user code that needs service (it might release
    /// managed resources)</param>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
          components.Dispose();
      }
      base.Dispose( disposing );
    }
 
    ///
    /// The service start-up code
    ///
    protected override void OnStart(string[] args)
    {
      // Watcher is non-null only while running, so a second OnStart from a resume or failed
      // suspend keeps the running watcher instead of creating another.
      if (null == Watcher)
      {
        Watcher = new FolderWatcher();
        if (false == Watcher.Init())
        {
          Watcher = null;
          throw new ApplicationException("Communication preparation failure.");
        }
        Watcher.Start();
      }

      // Clears the flag a previous Stop set, so the new priority thread is not ended at once.
      DeleteThread = false;
      Thread UserPriThread = new Thread(new ThreadStart(PrioritySet));
      UserPriThread.Start();
    }

    /// <summary>
    ///  prioity change
    /// </summary>
    private void PrioritySet()
    {
      Process myProcess;
      string myProcessName;

      string serviceName = Assembly.GetEntryAssembly().GetName().Name.ToLower();

      // Retries once per second until the process name matches the entry assembly name, ignoring
      // case, then sets Idle once and ends; Stop ends it earlier.
      while(true)
      {
        if (true == DeleteThread)
        {
          return;
        }

        try
        {
          // getting process name
          myProcess = Process.GetCurrentProcess();
          myProcessName = myProcess.ProcessName;

          if (true == myProcessName.ToLower().Equals(serviceName))
          {
            myProcess.PriorityClass = ProcessPriorityClass.Idle;
            break;
          }
        }
        catch(Exception)
        {
        }
        Thread.Sleep(1*1000);
      }
    }

    /// <summary>
    /// Called when the OS must stop the service (e.g., manually or on OS shutdown)
    /// </summary>
    protected override void OnStop()
    {
      Stop();
    }

    /// <summary>
    /// Called when the OS is restarting
    /// </summary>
    protected override void OnShutdown()
    {
      Stop();
    }

    /// <summary>
    /// Called when the machine is being stopped becuase of power-off mode
    /// </summary>
    /// <param name="powerStatus">
    /// <paramref name="powerStatus"/> specifies the computer's current power status
    /// </param>
    /// <returns>
    /// True if stopping the service is to proceed and false otherwise.
    /// </returns>
    protected override bool OnPowerEvent(System.ServiceProcess.PowerBroadcastStatus powerStatus)
    {
      switch (powerStatus)
      {
      // The watcher is stopped before the machine sleeps and rebuilt on resume or when the suspend
      // is cancelled.
      case PowerBroadcastStatus.QuerySuspend:
        Stop();
        break;

      case PowerBroadcastStatus.QuerySuspendFailed:
        OnStart(null);
        break;

      case PowerBroadcastStatus.ResumeCritical:
        OnStart(null);
        break;

      case PowerBroadcastStatus.ResumeSuspend:
        OnStart(null);
        break;
      }
      // Always true, so the service never vetoes a suspend.
      return true;
    }

    /// <summary>
    /// Calls to Stop inside this class bind to this method, not ServiceBase.Stop.
    /// </summary>
    private void Stop()
    {
      // Set first so the priority thread exits even when no watcher exists.
      DeleteThread = true;

      if (Watcher != null)
      {
        Watcher.Stop();

        Watcher.Exit();
        Watcher = null;
      }
    }
  }
}
