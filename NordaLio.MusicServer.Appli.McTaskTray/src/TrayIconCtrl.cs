/*
 * Runs a tray icon that shows the combined state of a group of background Windows services and
 * offers a menu to start or stop them, open the main program or the log viewer, and start or abort
 * a rescan of the watched music folders. Main allows a single instance through a global mutex
 * whose access list grants every user full access; the constructor then sets up the music library
 * objects and the menu. A 500 ms timer and each menu opening call UpdateTrayIconStatus under a
 * second global mutex. It turns status values read from the registry into one state, then into an
 * icon, tooltip and menu. Begin, Finished and Aborted events from the library set UpdateF, which
 * switches that refresh to an eight-frame animation while a scan runs.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Reflection;
using System.Resources;

using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.McTaskTray
{
    /// <summary>
    /// TrayIconCtrl の概要の説明です。
    /// </summary>
    public class TrayIconCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Base registry key under HKEY_LOCAL_MACHINE. The install path, the "$port-task" value
        /// used by the autolink mode, the per-service status values and the MyMusic value are read
        /// from it or written under it.
        /// </summary>
        protected const string BaseRegKeyName = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
        /// <summary>
        /// An empty subkey name makes GetInstallPath read the install path value directly from the
        /// base key.
        /// </summary>
        protected const string InstPathRegKeyName = @"";
        protected const string InstPathRegValueName = @"InstallPath";
        /// <summary>
        /// Executable names. Each is started from the install directory returned by GetInstallPath,
        /// joined with a backslash.
        /// </summary>
        protected const string NorvoLioExeName = @"McrewServer.exe";
        protected const string MimeLiaStopperExeName = @"MimeLiaStopper.exe";
        protected const string McLogExeName = @"McLogViewer.exe";
        /// <summary>
        /// Mutex names. They are used with a "Global\" prefix, so one object is shared by every
        /// session on the machine.
        /// </summary>
        protected const string McTrayIconMutexName = @"McTrayIconMutex";
        protected const string McTrayIconServiceMutexName = @"McTrayIconServiceMutex";

        private System.Windows.Forms.NotifyIcon trayIcon;
        private System.Windows.Forms.ContextMenu popupMenu;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItemSeparator2;
        private System.Windows.Forms.MenuItem menuItemSeparator3;
        private System.Windows.Forms.MenuItem menuItemStopService;
        private System.Windows.Forms.MenuItem menuItemStartService;
        private System.Windows.Forms.MenuItem menuItemSeparator1;
        private System.Windows.Forms.MenuItem menuItemApplication;
        private System.Windows.Forms.MenuItem menuItemSeparator4;
        private System.Windows.Forms.MenuItem menuItemLogViewer;
        /// <summary>
        /// Ticks every 500 ms (set in InitializeComponent) and is enabled at the end of the
        /// constructor; each tick refreshes the icon.
        /// </summary>
        private System.Windows.Forms.Timer timerIntervalCheck;
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// RegKeyName is the base key. Its "InstallPath" value (PathKey) gives programPath, and
        /// SetMyMusicPath writes the "MyMusic" value under it.
        /// </summary>
        private static string RegKeyName = BaseRegKeyName;
        private static string MyMusicKey = @"MyMusic";
        private static string PathKey = InstPathRegValueName;

        /// <summary>
        /// Filled by GetSuperviseFolder when the update menu item asks for a rescan of the current
        /// watched folders.
        /// </summary>
        private SuperviseFolderInfo[] RecommendList;

        #region サーバー展開部分コード
        /// <summary>
        /// バーチャルミュージックライブラリーオブジェクト
        /// </summary>
        private static VirtualMusicLibrary MLibV = null;
        /// <summary>
        /// 仮想PC管理オブジェクト
        /// </summary>
        private VirtualPCManager PCMan;
        #endregion

        /// <summary>
        /// Folder that holds the database and content directories. It comes from the registry
        /// install path or, failing that, the startup directory plus a trailing backslash.
        /// </summary>
        private string programPath;

        /// <summary>
        /// Longest wait for one service to reach Running or Stopped in AllServiceStart and
        /// AllServiceStop.
        /// </summary>
        protected static readonly TimeSpan WaitForStatusTimeout = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Longest time popupMenu_Popup waits for the shared service mutex before skipping the
        /// refresh.
        /// </summary>
        protected static readonly TimeSpan WaitForServiceMutexTimeout = TimeSpan.FromSeconds(4);
        
        /// <summary>
        /// Order matters: AllServiceStart starts these front to back, AllServiceStop stops them
        /// back to front, and the start and stop menu items pass them to the helper in this order.
        /// </summary>
        protected static readonly string[] ServiceShortNames = new[] {
            "McrewWebradioServer",
            "McrewMusicStreamingServer",
            "McrewUPnPMusicServer",
            "McrewPccdService"
        };
        /// <summary>
        /// Folder watcher service. It is handled after the four services above in every start and
        /// stop path.
        /// </summary>
        protected static readonly string McrewFolderWatcherShortNames = "McrewFolderWatcher";
        protected static readonly string ServerRunningText;
        protected static readonly string ServerStartingText;
        protected static readonly string ServerStoppedText;
        protected static readonly string ServerStoppingText;
        protected static readonly string UpdatingText;
        protected static readonly string TrayIconName;
        protected static readonly string MenuApplicationText;
        protected static readonly string MenuStartServiceText;
        protected static readonly string MenuStopServiceText;
        protected static readonly string MenuExitText;
        protected static readonly string MenuItemUpdate;
        protected static readonly string MenuLogViewer;
        protected static readonly string ErrorTextCannotExecApp;
        protected static readonly string ErrorTrayIconAlreadyExec;
        protected static readonly string ErrorTextCannotLogViewer;
        protected static readonly string ErrorStartup;
        protected static readonly System.Drawing.Icon ServerRunningIcon;
        protected static readonly System.Drawing.Icon ServerStartingIcon;
        protected static readonly System.Drawing.Icon ServerStoppedIcon;
        protected static readonly System.Drawing.Icon ServerStoppingIcon;

        /// <summary>
        /// トレイアイコンの２重登録を防止するためのシステム同期オブジェクト
        /// </summary>
        protected static System.Threading.Mutex McTrayIconMutex;

        /// <summary>
        /// Windowsサービスの２重制御を防止するためのシステム同期オブジェクト
        /// </summary>
        protected static System.Threading.Mutex McTrayIconServiceMutex;

        /// <summary>
        /// Set while AllServiceStart or AllServiceStop runs. UpdateTrayIconStatus shows starting or
        /// stopping while they are set, whatever the registry says.
        /// </summary>
        private bool _ServiceStarting;
        private MenuItem menuItemUpdate;
        private bool _ServiceStopping;
        protected static readonly System.Drawing.Icon UpdateAnimetionIcon1;
        protected static readonly System.Drawing.Icon UpdateAnimetionIcon2;
        protected static readonly System.Drawing.Icon UpdateAnimetionIcon3;
        protected static readonly System.Drawing.Icon UpdateAnimetionIcon4;
        protected static readonly System.Drawing.Icon UpdateAnimetionIcon5;
        protected static readonly System.Drawing.Icon UpdateAnimetionIcon6;
        protected static readonly System.Drawing.Icon UpdateAnimetionIcon7;
        protected static readonly System.Drawing.Icon UpdateAnimetionIcon8;

        /// <summary>
        /// Loads every icon and text from the embedded resource set, then creates the shared
        /// service mutex. A failed resource lookup is only traced, so the fields after it stay
        /// null. The mutex step sits outside the try, so any exception there escapes the static
        /// constructor.
        /// </summary>
        static TrayIconCtrl()
        {
            try
            {
                System.Reflection.Assembly assembly = typeof(TrayIconCtrl).Assembly;
                System.Resources.ResourceManager res = new System.Resources.ResourceManager("NordaLio.MusicServer.Appli.McTaskTray.Resource", assembly);
                ServerRunningIcon = (System.Drawing.Icon)res.GetObject("ServerRunning_Icon");
                ServerStartingIcon = (System.Drawing.Icon)res.GetObject("ServerStarting_Icon");
                ServerStoppedIcon = (System.Drawing.Icon)res.GetObject("ServerStopped_Icon");
                ServerStoppingIcon = (System.Drawing.Icon)res.GetObject("ServerStopping_Icon");
                ServerRunningText = res.GetString("ServerRunningText_String");
                ServerStartingText = res.GetString("ServerStartingText_String");
                ServerStoppedText = res.GetString("ServerStoppedText_String");
                ServerStoppingText = res.GetString("ServerStoppingText_String");
                UpdatingText = res.GetString("Updating_String");
                TrayIconName = res.GetString("TrayIconName_String");
                MenuApplicationText = res.GetString("Menu_Application_String");
                MenuStartServiceText = res.GetString("Menu_StartService_String");
                MenuStopServiceText = res.GetString("Menu_StopService_String");
                MenuExitText = res.GetString("Menu_Exit_String");
                MenuItemUpdate = res.GetString("Menu_Update_String");
                MenuLogViewer = res.GetString("Menu_LogViewer_String");
                ErrorTextCannotExecApp = res.GetString("Error_CannotExecuteApplication_String");
                ErrorTrayIconAlreadyExec = res.GetString("Error_TrayIconAlreadyExist_String");
                ErrorTextCannotLogViewer = res.GetString("Error_CannotExecuteLogViewer_String");
                // The startup error text is a format string; TrayIconName fills its first
                // placeholder.
                ErrorStartup = string.Format(res.GetString("Error_Startup_String"), TrayIconName);
                UpdateAnimetionIcon1 = (System.Drawing.Icon)res.GetObject("UpdateAnimetion1_Icon");
                UpdateAnimetionIcon2 = (System.Drawing.Icon)res.GetObject("UpdateAnimetion2_Icon");
                UpdateAnimetionIcon3 = (System.Drawing.Icon)res.GetObject("UpdateAnimetion3_Icon");
                UpdateAnimetionIcon4 = (System.Drawing.Icon)res.GetObject("UpdateAnimetion4_Icon");
                UpdateAnimetionIcon5 = (System.Drawing.Icon)res.GetObject("UpdateAnimetion5_Icon");
                UpdateAnimetionIcon6 = (System.Drawing.Icon)res.GetObject("UpdateAnimetion6_Icon");
                UpdateAnimetionIcon7 = (System.Drawing.Icon)res.GetObject("UpdateAnimetion7_Icon");
                UpdateAnimetionIcon8 = (System.Drawing.Icon)res.GetObject("UpdateAnimetion8_Icon");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }

            bool createdNew;
            // Created unowned. Whichever instance runs first creates it, and later ones open the
            // same object.
            McTrayIconServiceMutex = TrayIconCtrl.CreateMutexForEveryone(false, "Global\\" + McTrayIconServiceMutexName, out createdNew);
        }

        /// <summary>
        /// Creates or opens a named Win32 mutex whose DACL has one entry: MUTEX_ALL_ACCESS for the
        /// world (Everyone) SID, so processes in other sessions and under other accounts can open
        /// it. createdNew is false when CreateMutex reports ERROR_ALREADY_EXISTS. In that case the
        /// existing object is opened and initiallyOwned has no effect, as CreateMutex defines.
        /// Every native buffer is freed on both success and failure. A failing step throws
        /// ApplicationException with its error code.
        /// </summary>
        protected static Mutex CreateMutexForEveryone(bool initiallyOwned, string name, out bool createdNew)
        {
            const uint MUTEX_ALL_ACCESS = 0x001F0001;
            const uint ERROR_ALREADY_EXISTS = 183;
            // SECURITY_WORLD_SID_AUTHORITY; with one sub-authority of 0 it forms the world SID.
            byte[] WorldSidAuthority = { 0, 0, 0, 0, 0, 1 };

            IntPtr pSid = IntPtr.Zero;
            IntPtr pAcl = IntPtr.Zero;
            // Buffer sizes follow the layouts used below: a 6-byte identifier authority, a 32-byte
            // EXPLICIT_ACCESS, a 20-byte security descriptor and a 12-byte SECURITY_ATTRIBUTES
            // with 4-byte pointers; 48, 40 and 24 bytes with 8-byte pointers.
            IntPtr pAuth = Marshal.AllocHGlobal(6);
            IntPtr pEa = Marshal.AllocHGlobal(IntPtr.Size == 8 ? 48 : 32);
            IntPtr pSd = Marshal.AllocHGlobal(IntPtr.Size == 8 ? 40 : 20);
            IntPtr pSA = Marshal.AllocHGlobal(IntPtr.Size == 8 ? 24 : 12);
            Mutex mutex = null;

            try
            {
                Marshal.Copy(WorldSidAuthority, 0, pAuth, 6);
                // One sub-authority, value 0; the other seven arguments are ignored.
                if (!AllocateAndInitializeSid(pAuth, 1, 0, 0, 0, 0, 0, 0, 0, 0, out pSid))
                {
                    // Reset so the finally block does not call FreeSid on a value that was never
                    // allocated.
                    pSid = IntPtr.Zero;
                    throw new ApplicationException(
                        "AllocateAndInitializeSid failed." +
                        "(" + GetLastError().ToString() + ")");
                }

                // EXPLICIT_ACCESS fields sit at fixed offsets: permissions at 0, mode at 4,
                // inheritance at 8, then the TRUSTEE from 12 on (16 with 8-byte pointers), with
                // the SID pointer in its last field at 28 (40).
                int trustee = IntPtr.Size == 8 ? 16 : 12;
                Marshal.WriteInt32(pEa, 0, (int)MUTEX_ALL_ACCESS);
                Marshal.WriteInt32(pEa, 4, 2); // grfAccessMode = SET_ACCESS
                Marshal.WriteInt32(pEa, 8, 0); // grfInheritance = NO_INHERITANCE
                Marshal.WriteIntPtr(pEa, trustee, IntPtr.Zero); // pMultipleTrustee = NULL
                Marshal.WriteInt32(pEa, trustee + IntPtr.Size, 0); // MULTIPLE_TRUSTEE_OPERATION = NO_MULTIPLE_TRUSTEE
                Marshal.WriteInt32(pEa, trustee + IntPtr.Size + 4, 0); // TRUSTEE_FORM = TRUSTEE_IS_SID
                Marshal.WriteInt32(pEa, trustee + IntPtr.Size + 8, 5); // TRUSTEE_TYPE = TRUSTEE_IS_WELL_KNOWN_GROUP
                Marshal.WriteIntPtr(pEa, IntPtr.Size == 8 ? 40 : 28, pSid);

                // Builds a new ACL holding just the entry above. On success the ACL is freed with
                // LocalFree in the finally block.
                uint res = SetEntriesInAcl(1, pEa, IntPtr.Zero, out pAcl);
                if (res != 0)
                {
                    pAcl = IntPtr.Zero;
                    throw new ApplicationException(
                        "SetEntriesInAcl failed." +
                        "(" + res.ToString() + ")");
                }

                // Revision 1 is SECURITY_DESCRIPTOR_REVISION. The descriptor lives in pSd, which
                // is only needed until CreateMutex returns.
                if (!InitializeSecurityDescriptor(pSd, 1))
                {
                    throw new ApplicationException(
                        "InitializeSecurityDescriptor failed." +
                        "(" + GetLastError().ToString() + ")");
                }

                // bDaclPresent true with the ACL built above, so access is limited to what that
                // single entry grants.
                if (!SetSecurityDescriptorDacl(pSd, true, pAcl, false))
                {
                    throw new ApplicationException(
                        "SetSecurityDescriptorDacl failed." +
                        "(" + GetLastError().ToString() + ")");
                }

                // SECURITY_ATTRIBUTES holds nLength 12 (24), the descriptor pointer at offset 4
                // (8), and bInheritHandle 0, so child processes do not inherit the handle.
                Marshal.WriteInt32(pSA, 0, IntPtr.Size == 8 ? 24 : 12);
                Marshal.WriteIntPtr(pSA, IntPtr.Size, pSd);
                Marshal.WriteInt32(pSA, 2 * IntPtr.Size, 0);
                IntPtr handle = CreateMutex(pSA, initiallyOwned, name);
                if (handle == IntPtr.Zero)
                {
                    throw new ApplicationException(
                        "CreateMutex failed." +
                        "(" + GetLastError().ToString() + ")");
                }
                // Valid because CreateMutex is imported with SetLastError, so the CLR keeps the
                // error it sets even on success.
                if (Marshal.GetLastWin32Error() == ERROR_ALREADY_EXISTS)
                {
                    createdNew = false;
                }
                else
                {
                    createdNew = true;
                }

                mutex = new Mutex();
                // The SafeWaitHandle owns the native handle (ownsHandle true), so closing or
                // disposing the returned Mutex closes it.
                mutex.SafeWaitHandle = new SafeWaitHandle(handle, true);
            }
            finally
            {
                // These buffers are only needed during the calls above and are released whether or
                // not an exception was thrown.
                Marshal.FreeHGlobal(pSA);
                Marshal.FreeHGlobal(pSd);
                if (pAcl != IntPtr.Zero)
                {
                    LocalFree(pAcl);
                }
                Marshal.FreeHGlobal(pEa);
                if (pSid != IntPtr.Zero)
                {
                    FreeSid(pSid);
                }
                Marshal.FreeHGlobal(pAuth);
            }

            return mutex;
        }

        [DllImport("kernel32.dll")]
        protected static extern uint GetLastError();
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        protected static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, [MarshalAs(UnmanagedType.LPWStr)]string lpName);
        [DllImport("kernel32.dll", SetLastError = true)]
        protected static extern IntPtr LocalFree(IntPtr hMem);
        [DllImport("advapi32.dll")]
        protected static extern uint SetEntriesInAcl(uint cCountOfExplicitEntries, IntPtr pListOfExplicitEntries, IntPtr OldAcl, out IntPtr NewAcl);
        [DllImport("advapi32.dll", SetLastError = true)]
        protected static extern bool InitializeSecurityDescriptor(IntPtr pSecurityDescriptor,uint dwRevision);
        [DllImport("advapi32.dll", SetLastError = true)]
        protected static extern bool SetSecurityDescriptorDacl(IntPtr pSecurityDescriptor,bool bDaclPresent,IntPtr pDacl,bool bDaclDefaulted);
        [DllImport("advapi32.dll", SetLastError=true)]
        protected static extern bool AllocateAndInitializeSid(IntPtr pIdentifierAuthority,byte nSubAuthorityCount,
                uint dwSubAuthority0,uint dwSubAuthority1,uint dwSubAuthority2,uint dwSubAuthority3,uint dwSubAuthority4,
                uint dwSubAuthority5,uint dwSubAuthority6,uint dwSubAuthority7,out IntPtr pSid);
        [DllImport("advapi32.dll")]
        protected static extern void FreeSid(IntPtr pSid);

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName,string lpWindowName);
        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args != null && args.Length >= 1 && args[0].ToLower().Equals("autolink"))
            {
                SuperviseFolderInfo[] dummy = null;
                RemoteEvent obj = null;

                obj = (RemoteEvent)Activator.GetObject(typeof(RemoteEvent),
                    "tcp://localhost:" + Registry.LocalMachine.OpenSubKey(RegKeyName).GetValue("$port-task") + "/allupdate");
                obj.SendEvent2(UpdateType.AllModified, dummy);
                return;
            }

            try
            {
                OperatingSystem os = System.Environment.OSVersion;
                // On OS major version 5 or lower, non-administrators are turned away. The error
                // box appears only when arguments were given; a plain start exits silently.
                if (5 >= os.Version.Major)
                {
                    AppDomain domain = Thread.GetDomain();
                    domain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                    WindowsPrincipal principal = (WindowsPrincipal)Thread.CurrentPrincipal;

                    if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        if (args != null && args.Length >= 1)
                            MessageBox.Show(ErrorStartup, TrayIconName, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                        return;
                    }
                }

                bool createdNew;
                // Requests initial ownership. The first instance keeps the mutex for the life of
                // the process, which is what makes later launches see createdNew false.
                McTrayIconMutex = TrayIconCtrl.CreateMutexForEveryone(true, "Global\\" + McTrayIconMutexName, out createdNew);

                if (!createdNew)
                {
                    // With no already-running text in the resources, a second launch just exits.
                    if (ErrorTrayIconAlreadyExec != null && ErrorTrayIconAlreadyExec.Length > 0)
                    {
                        bool fStart = false;
                        // Looks for another process named McTaskTray whose main window title
                        // equals TrayIconName and brings that window forward. The message box is
                        // shown only if no such process is found.
                        foreach (Process p in Process.GetProcesses())
                        {
                            if (p.MainWindowHandle != IntPtr.Zero)
                            {
                                string ProcessName = p.ProcessName;
                                string WindowTitle = p.MainWindowTitle;

                                if (ProcessName == "McTaskTray" && WindowTitle == TrayIconName)
                                {
                                    fStart = true;

                                    IntPtr hwnd = FindWindow(null, WindowTitle);
                                    if (hwnd != IntPtr.Zero && IsWindowVisible(hwnd))
                                    {
                                        SetForegroundWindow(hwnd);
                                    }

                                    break;
                                }
                            }
                        }

                        if (!fStart)
                        {
                            MessageBox.Show(ErrorTrayIconAlreadyExec, TrayIconName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }
                else
                {
                    // The instance is not stored in a variable. It works through its tray icon,
                    // menu and timer events, which the message loop started below dispatches.
                    new TrayIconCtrl();

                    //更新開始
                    new UpdateStart(MLibV);

                    // Runs a message loop with no form until menuItemExit_Click calls
                    // Application.Exit.
                    System.Windows.Forms.Application.Run();
                }

                // Keeps McTrayIconMutex referenced until Main ends, after the message loop has
                // returned.
                GC.KeepAlive(McTrayIconMutex);
            }
            catch (Exception ex)
            {
                // Any exception from startup or from the message loop lands here and is shown as a
                // message box before Main returns.
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }



        /// <summary>
        /// Keys whose "startup-status" value gives the first three entries of the combined status,
        /// in this order. ServiceRegPath2 supplies a fourth entry from "startup-status(PCCD)" under
        /// the base key.
        /// </summary>
        private string[] ServiceRegPath = {RegKeyName.ToString(),
                                             RegKeyName_HTTP.ToString(),
                                             RegKeyName_UPNP.ToString()
                                         };
        private string[] ServiceRegPath2 = {RegKeyName.ToString()
                                          };

        #region Mutex

        /// <summary>
        /// Held from a scan's Begin event until its Finished or Aborted event in
        /// MLibV_SuperviseFolderEvent.
        /// </summary>
        private UpdateMutex mutex = new UpdateMutex();

        #endregion

        /// <summary>
        /// Resolves programPath, opens the database and music library objects, subscribes to scan
        /// events, then sets up the menu, icon and timer. The handle is created before the scan
        /// event is wired, so a callback that arrives on another thread can be marshalled. The
        /// first icon refresh runs before the icon is made visible, so it never appears without an
        /// icon or text.
        /// </summary>
        public TrayIconCtrl()
        {
            // Opened writable, although only the install path is read here.
            RegistryKey rKey = Registry.LocalMachine.OpenSubKey(RegKeyName, true);
            if (rKey == null)
                programPath = Application.StartupPath + "\\";
            else
            {
                string path = (string)rKey.GetValue(PathKey);
                if (path == null)
                    programPath = Application.StartupPath + "\\";
                else
                    programPath = path;
                rKey.Close();
            }
            if (PCMan == null)
            {
                PCMan = new VirtualPCManager();
                // Database path relative to programPath. The fallback path ends in a backslash; a
                // registry path is used exactly as stored.
                PCMan.Init(programPath + "DB\\McServer.mdb");
                PCMan.AppliOmg(274);
                PCMan.AppliGS();
            }
            // The library object comes from the PC manager and is initialised with the Content
            // folder under programPath.
            MLibV = (VirtualMusicLibrary)PCMan.GetObject(ObjectType.MusicLibrary);
            MLibV.Init(programPath + "Content\\");
            // The control is never shown, so its handle is created here on the UI thread for
            // InvokeRequired and Invoke to work.
            this.CreateHandle();
            MLibV.SuperviseFolderEvent += new SuperviseProcEventHandler(MLibV_SuperviseFolderEvent);

            InitializeComponent();

            // Replaces the designer's placeholder captions with the localized texts from the
            // resources.
            this.menuItemApplication.Text = MenuApplicationText;
            this.menuItemStartService.Text = MenuStartServiceText;
            this.menuItemStopService.Text = MenuStopServiceText;
            this.menuItemExit.Text = MenuExitText;
            this.menuItemUpdate.Text = MenuItemUpdate;
            this.menuItemLogViewer.Text = MenuLogViewer;

            this.UpdateTrayIconStatus();

            this.trayIcon.Visible = true;
            this.Name = TrayIconName;

            // タイマー起動
            timerIntervalCheck.Enabled = true;

            SetMyMusicPath();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード
        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.popupMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemApplication = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator1 = new System.Windows.Forms.MenuItem();
            this.menuItemStartService = new System.Windows.Forms.MenuItem();
            this.menuItemStopService = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator4 = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.timerIntervalCheck = new System.Windows.Forms.Timer(this.components);
            this.menuItemUpdate = new System.Windows.Forms.MenuItem();
            this.menuItemLogViewer = new System.Windows.Forms.MenuItem();
            // 
            // trayIcon
            // 
            trayIcon.ContextMenu = this.popupMenu;
            trayIcon.Text = "";
            trayIcon.DoubleClick += new System.EventHandler(this.trayIcon_DoubleClick);
            // 
            // popupMenu
            // 
            this.popupMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemApplication,
            this.menuItemSeparator1,
            this.menuItemStartService,
            this.menuItemStopService,
            this.menuItemSeparator2,
            this.menuItemLogViewer,
            this.menuItemSeparator3,
            this.menuItemUpdate,
            this.menuItemSeparator4,
            this.menuItemExit});
            this.popupMenu.Popup += new System.EventHandler(this.popupMenu_Popup);
            // 
            // menuItemApplication
            // 
            this.menuItemApplication.Index = 0;
            this.menuItemApplication.Text = "&Application";
            this.menuItemApplication.Click += new System.EventHandler(this.menuItemApplication_Click);
            // 
            // menuItemSeparator1
            // 
            this.menuItemSeparator1.Index = 1;
            this.menuItemSeparator1.Text = "-";
            // 
            // menuItemStartService
            // 
            this.menuItemStartService.Index = 2;
            this.menuItemStartService.Text = "&Start service";
            this.menuItemStartService.Click += new System.EventHandler(this.menuItemStartService_Click);
            // 
            // menuItemStopService
            // 
            this.menuItemStopService.Index = 3;
            this.menuItemStopService.Text = "&Stop service";
            this.menuItemStopService.Click += new System.EventHandler(this.menuItemStopService_Click);
            // 
            // menuItemSeparator3
            // 
            this.menuItemSeparator3.Index = 4;
            this.menuItemSeparator3.Text = "-";
            // 
            // menuItemLogViewer
            // 
            this.menuItemLogViewer.Index = 5;
            this.menuItemLogViewer.Text = "LOG Viewer";
            this.menuItemLogViewer.Click += new System.EventHandler(this.menuItemLogViewer_Click);
            // 
            // menuItemSeparator2
            // 
            this.menuItemSeparator2.Index = 6;
            this.menuItemSeparator2.Text = "-";
            // 
            // menuItemUpdate
            // 
            this.menuItemUpdate.Index = 7;
            this.menuItemUpdate.Text = "Update";
            this.menuItemUpdate.Click += new System.EventHandler(this.menuItemUpdate_Click);
            // 
            // menuItemSeparator4
            // 
            this.menuItemSeparator4.Index = 8;
            this.menuItemSeparator4.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Index = 9;
            this.menuItemExit.Text = "E&xit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // timerIntervalCheck
            // 
            this.timerIntervalCheck.Interval = 500;
            this.timerIntervalCheck.Tick += new System.EventHandler(this.timerIntervalCheck_Tick);
            // 
            // TrayIconCtrl
            // 
            this.Name = "TrayIconCtrl";
            this.Size = new System.Drawing.Size(150, 35);
        }
        #endregion

        /// <summary>
        /// Guarded by lock(this) because it is written by AllServiceStart and read by
        /// UpdateTrayIconStatus.
        /// </summary>
        protected bool ServiceStarting
        {
            get
            {
                lock (this)
                {
                    return this._ServiceStarting;
                }
            }

            set
            {
                lock (this)
                {
                    this._ServiceStarting = value;
                }
            }
        }

        /// <summary>
        /// Same locking as ServiceStarting; set while AllServiceStop runs.
        /// </summary>
        protected bool ServiceStopping
        {
            get
            {
                lock (this)
                {
                    return this._ServiceStopping;
                }
            }

            set
            {
                lock (this)
                {
                    this._ServiceStopping = value;
                }
            }
        }

        /// <summary>
        /// Returns the "InstallPath" value only when it exists and is a string. Otherwise it
        /// returns Application.StartupPath. Neither result gets a trailing separator, so callers
        /// add a backslash.
        /// </summary>
        protected string GetInstallPath()
        {
            string exePath = Application.StartupPath;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(BaseRegKeyName);

            if (key != null)
            {
                RegistryKey instPathKey = key;
                if (InstPathRegKeyName.Length > 0)
                {
                    instPathKey = key.OpenSubKey(InstPathRegKeyName);
                }

                if (instPathKey != null)
                {
                    object value = instPathKey.GetValue(InstPathRegValueName);
                    if (value != null && value.GetType() == typeof(string))
                    {
                        exePath = (string)value;
                    }

                    instPathKey.Close();
                    instPathKey = null;
                }

                key.Close();
                key = null;
            }

            return exePath;
        }

        protected void Debug_TraceWriteException(Exception exception)
        {
        }

        protected void Debug_MessageShowException(Exception exception)
        {
        }

        /// <summary>
        /// Returns one entry per name, in the same order. An entry stays null when building its
        /// ServiceController throws.
        /// </summary>
        private protected ServiceController[] GetServiceControllers(string[] shortNames)
        {
            int count = shortNames.Length;
            ServiceController[] controllers = new ServiceController[count];
            for (int i = 0; i < count; ++i)
            {
                controllers[i] = null;

                try
                {
                    controllers[i] = new ServiceController(shortNames[i]);
                }
                catch (Exception exception)
                {
                    Debug_TraceWriteException(exception);
                }
            }

            return controllers;
        }

        /// <summary>
        /// A null controller, or one whose Status throws (for example a service that is not
        /// installed), is reported as Stopped.
        /// </summary>
        private protected ServiceControllerStatus[] GetServiceControllersStatus(ServiceController[] controllers)
        {
            int count = controllers.Length;
            ServiceControllerStatus[] status = new ServiceControllerStatus[count];
            for (int i = 0; i < count; ++i)
            {
                status[i] = ServiceControllerStatus.Stopped;

                try
                {
                    if (controllers[i] != null)
                    {
                        status[i] = controllers[i].Status;
                    }
                }
                catch (Exception exception)
                {
                    Debug_TraceWriteException(exception);
                }
            }

            return status;
        }

        /// <summary>
        /// Builds the combined status from the registry rather than from the service manager. The
        /// array holds ServiceRegPath.Length + ServiceRegPath2.Length entries, four with the
        /// current arrays. A missing key, a value outside 1 to 4 or a read error yields Stopped for
        /// that entry.
        /// </summary>
        protected ServiceControllerStatus[] GetServiceControllersStatus_forRegistry()
        {
            int count = this.ServiceRegPath.Length;
            int count2 = this.ServiceRegPath2.Length;
            int total = count + count2;
            ServiceControllerStatus[] status = new ServiceControllerStatus[total];

            for (int i = 0; i < count; ++i)
            {
                status[i] = ServiceControllerStatus.Stopped;

                try
                {
                    RegistryKey startUpKey = Registry.LocalMachine.OpenSubKey(this.ServiceRegPath[i].ToString());
                    if (startUpKey != null)
                    {
                        // The value is read as an int: 1 is StartPending, 2 Running, 3 Stopped and
                        // 4 StopPending. Any other number, or a missing value (read as 0, so that the
                        // key is closed: Mono rereads it only then), keeps Stopped. One not stored as
                        // a 32-bit number throws and is caught, which also leaves Stopped.
                        int currentStatus = (int)startUpKey.GetValue(StartUpStatusKey, 0);
                        if (currentStatus == 1)
                        {
                            status[i] = ServiceControllerStatus.StartPending;
                        }
                        else if (currentStatus == 2)
                        {
                            status[i] = ServiceControllerStatus.Running;
                        }
                        else if (currentStatus == 3)
                        {
                            status[i] = ServiceControllerStatus.Stopped;
                        }
                        else if (currentStatus == 4)
                        {
                            status[i] = ServiceControllerStatus.StopPending;
                        }
                        startUpKey.Close();
                    }
                }
                catch (Exception exception)
                {
                    Debug_TraceWriteException(exception);
                }
            }

            // The second group reads the PCCD value and is stored after the first group, at index
            // count onward.
            for (int i = 0; i < count2; ++i)
            {
                status[i + count] = ServiceControllerStatus.Stopped;

                try
                {
                    RegistryKey startUpKey = Registry.LocalMachine.OpenSubKey(this.ServiceRegPath2[i].ToString());
                    if (startUpKey != null)
                    {
                        int currentStatus = (int)startUpKey.GetValue(StartUpStatusKey2, 0);
                        if (currentStatus == 1)
                        {
                            status[i + count] = ServiceControllerStatus.StartPending;
                        }
                        else if (currentStatus == 2)
                        {
                            status[i + count] = ServiceControllerStatus.Running;
                        }
                        else if (currentStatus == 3)
                        {
                            status[i + count] = ServiceControllerStatus.Stopped;
                        }
                        else if (currentStatus == 4)
                        {
                            status[i + count] = ServiceControllerStatus.StopPending;
                        }
                        startUpKey.Close();
                    }
                }
                catch (Exception exception)
                {
                    Debug_TraceWriteException(exception);
                }
            }

            return status;
        }

        /// <summary>
        /// True only when every entry equals value; an empty array gives true.
        /// </summary>
        protected bool CompareAllStatusIs(ServiceControllerStatus[] status, ServiceControllerStatus value)
        {
            bool ok = true;

            int count = status.Length;
            for (int i = 0; i < count; ++i)
            {
                if (status[i] != value)
                {
                    ok = false;
                    break;
                }
            }

            return ok;
        }

        /// <summary>
        /// True when at least one entry equals value; an empty array gives false.
        /// </summary>
        protected bool CompareOneStatusIs(ServiceControllerStatus[] status, ServiceControllerStatus value)
        {
            bool ok = false;

            int count = status.Length;
            for (int i = 0; i < count; ++i)
            {
                if (status[i] == value)
                {
                    ok = true;
                    break;
                }
            }

            return ok;
        }

        /// <summary>
        /// Collapses the per-service statuses into one value. The checks run in order: all Running
        /// → Running; any Stopped → Stopped; all StartPending → StartPending; all StopPending →
        /// StopPending. Then any StopPending → Running if some entry is Running, else PausePending.
        /// Any remaining StartPending → Stopped. Examples: [Running, StopPending, Running, Running]
        /// gives Running; [StartPending, StopPending, StartPending, StartPending] gives
        /// PausePending; [StartPending, Running, Running, Running] gives Stopped. A thrown
        /// exception also leaves Stopped.
        /// </summary>
        protected ServiceControllerStatus GetUnifiedStatus()
        {
            ServiceControllerStatus result = ServiceControllerStatus.Stopped;

            try
            {
                ServiceControllerStatus[] status = GetServiceControllersStatus_forRegistry();
                if (CompareAllStatusIs(status, ServiceControllerStatus.Running))
                {
                    result = ServiceControllerStatus.Running;
                }
                else if (CompareOneStatusIs(status, ServiceControllerStatus.Stopped))
                {
                    result = ServiceControllerStatus.Stopped;
                }
                else if (CompareAllStatusIs(status, ServiceControllerStatus.StartPending))
                {
                    result = ServiceControllerStatus.StartPending;
                }
                else if (CompareAllStatusIs(status, ServiceControllerStatus.StopPending))
                {
                    result = ServiceControllerStatus.StopPending;
                }
                else if (CompareOneStatusIs(status, ServiceControllerStatus.StopPending))
                {
                    if (CompareOneStatusIs(status, ServiceControllerStatus.Running))
                    {
                        result = ServiceControllerStatus.Running;
                    }
                    else
                    {
                        // PausePending is not a real service state here. It marks a mix of
                        // stop-pending and start-pending entries with none running;
                        // UpdateTrayIconStatus shows it as stopping with both menu items enabled.
                        result = ServiceControllerStatus.PausePending;
                    }
                }
                else if (CompareOneStatusIs(status, ServiceControllerStatus.StartPending))
                {
                    result = ServiceControllerStatus.Stopped;
                }
            }
            catch (Exception exception)
            {
                Debug_TraceWriteException(exception);
            }

            return result;
        }

        /// <summary>
        /// Refreshes the update item, then either advances the scan animation or redraws the status
        /// icon. Callers hold McTrayIconServiceMutex. In animation mode only the icon changes: the
        /// tooltip set by the Begin event stays, and the start and stop items keep their last
        /// state.
        /// </summary>
        protected void UpdateTrayIconStatus()
        {
            // 宣言部
            ServiceControllerStatus status;
            bool startOK = false;
            bool stopOK = false;
            bool startOK_Checked = false;
            bool stopOK_Checked = false;
            bool result = false;

            //同期オブジェクト(McVirtualManとインスタンス監視機能)の監視
            Mutex mtx = CreateMutexForEveryone(false, "Global\\McrewServer", out result);
            // The mutex is opened only to learn whether it already existed, then closed. The
            // update item is enabled only when "Global\McrewServer" was not already open in some
            // process.
            mtx.Close();

            if (!result)
            {
                this.menuItemUpdate.Enabled = false;
            }
            else
            {
                this.menuItemUpdate.Enabled = true;
            }

            //処理
            if (UpdateF || UpdateAnimeF)
            {
                // When the scan animation starts, its first frame is 8 if the services run and 4
                // otherwise. startFrame is recomputed on every tick, so a status change during a scan
                // moves the end frame.
                int startFrame = 0;

                status = GetUnifiedStatus();
                if (status == ServiceControllerStatus.Running)
                {
                    startFrame = 8;
                }
                else
                {
                    startFrame = 4;
                }

                // Only the first animated tick sets the frame; later ticks continue from
                // UpdateIconIndex.
                if (!UpdateAnimeF)
                {
                    UpdateAnimeF = true;
                    UpdateIconIndex = startFrame;
                }

                if (!UpdateF)
                {
                    // Clearing UpdateAnimeF here still lets this tick draw frame startFrame, so the
                    // animation always ends on the frame matching the status read on that tick.
                    // With services running the sequence is 8, 1, 2, ..., 7, 8, and the normal
                    // icon returns on the next tick.
                    if (UpdateIconIndex == startFrame)
                        UpdateAnimeF = false;
                }

                // Each case shows one frame and moves to the next, wrapping 8 to 1. With services
                // stopped the run is 4, 5, 6, 7, 8, 1, 2, 3, 4. Index 0 matches no case and
                // changes nothing.
                switch (UpdateIconIndex)
                {
                    case 1:
                        trayIcon.Icon = UpdateAnimetionIcon1;
                        UpdateIconIndex = 2;
                        break;
                    case 2:
                        trayIcon.Icon = UpdateAnimetionIcon2;
                        UpdateIconIndex = 3;
                        break;
                    case 3:
                        trayIcon.Icon = UpdateAnimetionIcon3;
                        UpdateIconIndex = 4;
                        break;
                    case 4:
                        trayIcon.Icon = UpdateAnimetionIcon4;
                        UpdateIconIndex = 5;
                        break;
                    case 5:
                        trayIcon.Icon = UpdateAnimetionIcon5;
                        UpdateIconIndex = 6;
                        break;
                    case 6:
                        trayIcon.Icon = UpdateAnimetionIcon6;
                        UpdateIconIndex = 7;
                        break;
                    case 7:
                        trayIcon.Icon = UpdateAnimetionIcon7;
                        UpdateIconIndex = 8;
                        break;
                    case 8:
                        trayIcon.Icon = UpdateAnimetionIcon8;
                        UpdateIconIndex = 1;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // 起動・起動中の検知がおかしいので以下のロジック変更

                status = GetUnifiedStatus();

                // Checks run in order, so a starting flag or StartPending state wins over
                // stopping, and stopping wins over Running and Stopped. Start is enabled only in
                // Stopped and PausePending; stop only in Running and PausePending. Start is
                // checked while starting or running; stop while stopping or stopped.
                if ((status == ServiceControllerStatus.StartPending) || (this.ServiceStarting))
                {
                    startOK = false;
                    startOK_Checked = true;
                    stopOK = false;
                    stopOK_Checked = false;
                    trayIcon.Text = ServerStartingText;
                    trayIcon.Icon = ServerStartingIcon;
                }
                else if ((status == ServiceControllerStatus.StopPending) || (this.ServiceStopping))
                {
                    startOK = false;
                    startOK_Checked = false;
                    stopOK = false;
                    stopOK_Checked = true;
                    trayIcon.Text = ServerStoppingText;
                    trayIcon.Icon = ServerStoppingIcon;
                }
                else if (status == ServiceControllerStatus.Running)
                {
                    startOK = false;
                    startOK_Checked = true;
                    stopOK = true;
                    stopOK_Checked = false;
                    trayIcon.Text = ServerRunningText;
                    trayIcon.Icon = ServerRunningIcon;
                }
                else if (status == ServiceControllerStatus.Stopped)
                {
                    startOK = true;
                    startOK_Checked = false;
                    stopOK = false;
                    stopOK_Checked = true;
                    trayIcon.Text = ServerStoppedText;
                    trayIcon.Icon = ServerStoppedIcon;
                }
                else if (status == ServiceControllerStatus.PausePending)
                {
                    startOK = true;
                    startOK_Checked = false;
                    stopOK = true;
                    stopOK_Checked = false;
                    trayIcon.Text = ServerStoppingText;
                    trayIcon.Icon = ServerStoppingIcon;
                }

                // Each menu property is assigned only when it differs, so the 500 ms timer does
                // not rewrite unchanged items.
                if (this.menuItemStartService.Enabled != startOK)
                {
                    this.menuItemStartService.Enabled = startOK;
                }

                if (this.menuItemStartService.Checked != startOK_Checked)
                {
                    this.menuItemStartService.Checked = startOK_Checked;
                }

                if (this.menuItemStopService.Enabled != stopOK)
                {
                    this.menuItemStopService.Enabled = stopOK;
                }

                if (this.menuItemStopService.Checked != stopOK_Checked)
                {
                    this.menuItemStopService.Checked = stopOK_Checked;
                }
            }
        }

        /// <summary>
        /// Refreshes the menu state as it opens. It waits up to four seconds for the shared mutex;
        /// on timeout the menu shows the state from the last refresh.
        /// </summary>
        private void popupMenu_Popup(object sender, System.EventArgs e)
        {
            try
            {
                if (McTrayIconServiceMutex.WaitOne(WaitForServiceMutexTimeout, false))
                {
                    try
                    {
                        UpdateTrayIconStatus();
                    }
                    finally
                    {
                        McTrayIconServiceMutex.ReleaseMutex();
                    }
                }
                else
                {
                    Trace.WriteLine("popupMenu_Popup: cannot lock mutex.");
                }
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
            }
        }

        /// <summary>
        /// Aborts a running scan, shuts the PC manager down and hides the icon before leaving the
        /// message loop. Application.Exit runs even when one of these steps throws.
        /// </summary>
        private void menuItemExit_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (UpdateF)
                {
                    MLibV.AbortSuperviseProc();
                }
                if (PCMan != null)
                {
                    PCMan.Exit();
                }

                if (trayIcon != null)
                {
                    // Hiding first removes the icon from the notification area at once instead of
                    // leaving it behind after exit.
                    trayIcon.Visible = false;
                }

                Application.Exit();
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
                Application.Exit();
            }
        }

        /// <summary>
        /// Starts the main program from the install directory; any failure shows
        /// ErrorTextCannotExecApp.
        /// </summary>
        private void menuItemApplication_Click(object sender, System.EventArgs e)
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = GetInstallPath() + "\\" + NorvoLioExeName;
                p.Start();
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
                MessageBox.Show(ErrorTextCannotExecApp, TrayIconName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Acts only when the combined status is Stopped or PausePending. It starts the stop helper
        /// with "/start" and the four service names plus the folder watcher, and returns without
        /// waiting. The registry status read by the timer then shows progress.
        /// </summary>
        private void menuItemStartService_Click(object sender, System.EventArgs e)
        {
            try
            {
                ServiceControllerStatus status = GetUnifiedStatus();

                if (status == ServiceControllerStatus.Stopped || status == ServiceControllerStatus.PausePending)
                {
                    Process p = new Process();
                    p.StartInfo.Arguments = "/start " + ServiceShortNames[0] + " " +
                        ServiceShortNames[1] + " " + ServiceShortNames[2] + " " + ServiceShortNames[3] + " " +
                        McrewFolderWatcherShortNames;
                    p.StartInfo.FileName = GetInstallPath() + "\\" + MimeLiaStopperExeName;
                    p.Start();
                }
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
            }
        }

        /// <summary>
        /// Acts only when the combined status is Running or PausePending. It passes the same five
        /// names as the start item but without "/start".
        /// </summary>
        private void menuItemStopService_Click(object sender, System.EventArgs e)
        {
            try
            {
                ServiceControllerStatus status = GetUnifiedStatus();

                switch (status)
                {
                    case ServiceControllerStatus.Running:
                    case ServiceControllerStatus.PausePending:
                        Process p = new Process();
                        p.StartInfo.Arguments = ServiceShortNames[0] + " " +
                            ServiceShortNames[1] + " " + ServiceShortNames[2] + " " + ServiceShortNames[3] + " " +
                            McrewFolderWatcherShortNames;
                        p.StartInfo.FileName = GetInstallPath() + "\\" + MimeLiaStopperExeName;
                        p.Start();
                        break;
                }
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
            }
        }

        /// <summary>
        /// Starts each of the four services in order and waits up to 20 seconds for each to report
        /// Running before the next. The folder watcher follows, outside ServiceStarting. A
        /// Win32Exception for one service is traced and the loop moves on; other exceptions end the
        /// loop.
        /// </summary>
        private void AllServiceStart()
        {
            this.ServiceStarting = true;

            try
            {
                ServiceController[] controllers = GetServiceControllers(ServiceShortNames);

                for (int i = 0; i < controllers.Length; ++i)
                {
                    try
                    {
                        if (controllers[i] != null
                            && controllers[i].Status != ServiceControllerStatus.Running)
                        {
                            controllers[i].Start();
                            controllers[i].WaitForStatus(ServiceControllerStatus.Running, TrayIconCtrl.WaitForStatusTimeout);
                            // サービスの起動を確率させるスリープ
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                    catch (System.ComponentModel.Win32Exception e)
                    {
                        Trace.WriteLine(e.ToString());
                    }
                }
                for (int i = 0; i < controllers.Length; ++i)
                {
                    controllers[i].Dispose();
                    controllers[i] = null;
                }
                controllers = null;
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
            }

            // Cleared before the folder watcher starts, so the icon leaves the starting state once
            // the four main services are handled.
            this.ServiceStarting = false;

            // 添付フォルダ監視スレッド起動(McFolderWatcher)
            try
            {
                ServiceController controller = new ServiceController(McrewFolderWatcherShortNames);
                if (controller != null)
                {
                    if (controller.Status != ServiceControllerStatus.Running)
                    {
                        controller.Start();
                        controller.WaitForStatus(ServiceControllerStatus.Running, TrayIconCtrl.WaitForStatusTimeout);
                    }
                    controller.Dispose();
                    controller = null;
                }
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
            }
        }

        /// <summary>
        /// Mirrors AllServiceStart in reverse: the four services are stopped from last to first,
        /// each waited on for up to 20 seconds. The folder watcher is stopped after ServiceStopping
        /// is cleared.
        /// </summary>
        private void AllServiceStop()
        {
            this.ServiceStopping = true;

            try
            {
                ServiceController[] controllers = GetServiceControllers(ServiceShortNames);

                for (int i = controllers.Length - 1; i >= 0; --i)
                {
                    try
                    {
                        if (controllers[i] != null
                            && controllers[i].Status != ServiceControllerStatus.Stopped)
                        {
                            controllers[i].Stop();
                            controllers[i].WaitForStatus(ServiceControllerStatus.Stopped, TrayIconCtrl.WaitForStatusTimeout);
                            // サービスの停止を確率させるスリープ
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                    catch (System.ComponentModel.Win32Exception e)
                    {
                        Trace.WriteLine(e.ToString());
                    }
                }
                for (int i = 0; i < controllers.Length; ++i)
                {
                    controllers[i].Dispose();
                    controllers[i] = null;
                }
                controllers = null;
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
            }

            this.ServiceStopping = false;

            // 添付フォルダ監視スレッド停止(McFolderWatcher)
            try
            {
                ServiceController controller = new ServiceController(McrewFolderWatcherShortNames);
                if (controller != null)
                {
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TrayIconCtrl.WaitForStatusTimeout);
                    }
                    controller.Dispose();
                    controller = null;
                }
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
            }
        }

        /// <summary>
        /// Tries the shared mutex without waiting. When another instance holds it, this tick skips
        /// the refresh, and the next tick 500 ms later tries again.
        /// </summary>
        private void timerIntervalCheck_Tick(object sender, System.EventArgs e)
        {
            try
            {
                if (McTrayIconServiceMutex.WaitOne(0, false))
                {
                    try
                    {
                        UpdateTrayIconStatus();
                    }
                    finally
                    {
                        McTrayIconServiceMutex.ReleaseMutex();
                    }
                }

                // Runs on every tick, whether or not the refresh ran.
                GC.Collect();
            }
            catch (Exception exception)
            {
                Debug_TraceWriteException(exception);
            }
        }

        /// <summary>
        /// Double-clicking the icon does the same as the Application menu item.
        /// </summary>
        private void trayIcon_DoubleClick(object sender, System.EventArgs e)
        {
            menuItemApplication_Click(sender, e);
        }

        /// <summary>
        /// メニューの「更新」ボタン押下時の処理
        /// </summary>
        /// <param name="sender">不使用</param>
        /// <param name="e">不使用</param>
        private void menuItemUpdate_Click(object sender, System.EventArgs e)
        {
            // The update item toggles. During a scan it aborts it; otherwise it asks for a rescan
            // of the currently watched folders. Nothing happens when "Global\McrewServer" already
            // existed, the same test that disables the item in UpdateTrayIconStatus.
            bool result;

            //同期オブジェクト(McVirtualManとインスタンス監視機能)の監視
            Mutex mtx = CreateMutexForEveryone(false, "Global\\McrewServer", out result);
            mtx.Close();

            if (!result)
            {
                System.Diagnostics.Trace.WriteLine("×");
                return;
            }

            if (UpdateF)
            {
                MLibV.AbortSuperviseProc();
            }
            else
            {
                //監視Pathそのままで更新要求
                MLibV.GetSuperviseFolder(out RecommendList);
                String[] strarray = new String[RecommendList.Length];
                for (int i = 0; i < RecommendList.Length; i++)
                {
                    strarray[i] = RecommendList[i].Path;
                }
                MLibV.ModifiedSuperviseFolder(strarray);
            }
        }

        /// <summary>
        /// LOG Viewer起動
        /// </summary>
        /// <param name="sender">不使用</param>
        /// <param name="e">不使用</param>
        private void menuItemLogViewer_Click(object sender, EventArgs e)
        {
            // Starts the log viewer from the install directory; any failure shows
            // ErrorTextCannotLogViewer.
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = GetInstallPath() + "\\" + McLogExeName;
                p.Start();
            }
            catch (Exception exception)
            {
                Debug_MessageShowException(exception);
                MessageBox.Show(ErrorTextCannotLogViewer, TrayIconName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// SuperviseFolderイベントコールバック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private delegate void SuperviseFolderEventHandler(object sender, SuperviseProcEventArgs args);
        /// <summary>
        /// Handles scan progress from the music library. A call from another thread is re-sent
        /// synchronously to the UI thread through Invoke, so all flag and menu changes run on the
        /// thread that owns the control. Begin takes the update mutex, sets UpdateF (which starts
        /// the animation) and switches the item to its stop caption. Aborted releases the mutex and
        /// sets MutexCloseF. A Finished event after that skips a second release and clears the
        /// flag. The update caption is restored only by Finished.
        /// </summary>
        private void MLibV_SuperviseFolderEvent(object sender,
            SuperviseProcEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SuperviseFolderEventHandler(MLibV_SuperviseFolderEvent), new object[] { sender, args });
                return;
            }
            System.Reflection.Assembly assembly = typeof(TrayIconCtrl).Assembly;
            // The resource set is reopened on each event only to fetch the menu captions below.
            System.Resources.ResourceManager res = new System.Resources.ResourceManager("NordaLio.MusicServer.Appli.McTaskTray.Resource", assembly);
            if (args.Code == NotifySuperviseProc.Begin)
            {
                this.mutex.WaitOne();
                System.Diagnostics.Trace.WriteLine("Start");
                this.UpdateF = true;
                this.menuItemUpdate.Text = res.GetString("Menu_Stop_String");
                // トレイアイコン ホバーテキスト変更
                trayIcon.Text = UpdatingText;
            }
            else if (args.Code == NotifySuperviseProc.Finished)
            {
                if (!this.MutexCloseF)
                    this.mutex.ReleseMutex();
                this.MutexCloseF = false;
                System.Diagnostics.Trace.WriteLine("Finished");
                this.menuItemUpdate.Text = res.GetString("Menu_Update_String");
                this.UpdateF = false;
            }
            else if (args.Code == NotifySuperviseProc.Aborted)
            {
                this.mutex.ReleseMutex();
                this.MutexCloseF = true;
                System.Diagnostics.Trace.WriteLine("Abort");
                this.UpdateF = false;
            }
        }

        #region OSDINFO
        /// <summary>
        /// Registry keys for two more services. Their "startup-status" values fill entries 2 and 3
        /// of the combined status.
        /// </summary>
        private static string RegKeyName_HTTP = @"SOFTWARE\Sony Corporation\Mcrew Music Server\HTTP";
        private static string RegKeyName_UPNP = @"SOFTWARE\Sony Corporation\Mcrew Music Server\UPnP";

        /// <summary>
        /// Value names holding 1 to 4 (start pending, running, stopped, stop pending); the PCCD one
        /// is read only from the base key.
        /// </summary>
        private static string StartUpStatusKey = @"startup-status";
        private static string StartUpStatusKey2 = @"startup-status(PCCD)";


        /// <summary>
        /// True between a scan's Begin event and its Finished or Aborted event. It also makes Exit
        /// abort the scan and makes the update item abort instead of rescan.
        /// </summary>
        private bool UpdateF = false;
        /// <summary>
        /// Stays true after UpdateF clears until the animation reaches its end frame.
        /// </summary>
        private bool UpdateAnimeF = false;
        /// <summary>
        /// Next animation frame, 1 to 8. Zero only before the first animation starts.
        /// </summary>
        private int UpdateIconIndex = 0;
        /// <summary>
        /// Set by Aborted so that a Finished event arriving after it does not release the update
        /// mutex a second time.
        /// </summary>
        private bool MutexCloseF = false;
        #endregion

        /// <summary>
        /// MyMusicパスをレジストリへ設定
        /// </summary>
        private void SetMyMusicPath()
        {
            // UPnPの場合は、レジストリへ所得したパスを保存する。
            if (NordaLio.MusicServer.Library.McVirtualMan.M4AInfo.Metod == GetM4AMetaMethod.XML)
            {
                // 所得したMyMusicパスを保存用
                string GetMyMusicPath = "";

                // 存在していないときエクセプション発生、空文字列を設定
                try
                {
                    // 所得
                    GetMyMusicPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
                }
                catch (Exception)
                {
                }

                // Writes the My Music path under the base key. An empty string is written when the
                // folder lookup failed, and registry errors are ignored, so the constructor never
                // fails at this step.
                try
                {
                    RegistryKey rKey = Registry.LocalMachine.OpenSubKey(RegKeyName, true);
                    if (rKey != null)
                    {
                        rKey.SetValue(MyMusicKey, GetMyMusicPath);
                        rKey.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
