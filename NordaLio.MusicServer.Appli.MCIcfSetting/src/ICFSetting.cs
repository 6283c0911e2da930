/*
 * Runs a settings tool's startup. It takes a global named mutex so that only one copy runs, then
 * checks the Windows version and service pack, and then requires the caller to be in the
 * Administrators role. If those pass, it asks ICFPreCheck what to do: launch HTML, open the main
 * screen through ScreenManager, or show an error dialog. If another copy already holds the mutex,
 * it searches running processes for that copy's window and brings it forward, or shows a message.
 * The version fields are static and are filled only by GetOSVerEx and GetServicePackEx, so those
 * must run before the fields are read.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;
using NordaLio.MusicServer.Appli.MCIcfSetting.Icf;
using NordaLio.MusicServer.Appli.MCIcfSetting.Screen;
using Message = NordaLio.MusicServer.Appli.MCIcfSetting.Screen.Message;

namespace NordaLio.MusicServer.Appli.MCIcfSetting
{
	public class ICFSetting : System.Windows.Forms.Form
	{
        /// <summary>
        /// The values are set explicitly, so casting to and from int always gives 0, 1 and 2.
        /// </summary>
        public enum OpenStatus : int{
            CLOSE = 0,
            OPEN = 1,
            ERROR = 2
        };

        /// <summary>
        /// This is the managed form of the Win32 OSVERSIONINFOEX structure that GetVersionEx fills
        /// by reference. Field order and sizes must match the native layout: szCSDVersion is a
        /// fixed inline 128-character buffer, and the two sbyte fields map single bytes.
        /// </summary>
        public struct OSVERSIONINFOEX {        
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;        
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public sbyte wProductType;
            public sbyte wReserved; 
        }

        /// <summary>
        /// These user32 calls are used only when another copy is already running, to bring its
        /// window to the front.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName,  string lpWindowName);
        [DllImport("user32.dll")]
        private static extern Boolean IsWindowVisible(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern Boolean SetForegroundWindow(IntPtr hWnd);   

		/// <summary>
		/// Only Dispose touches this container; InitializeComponent never assigns it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Main creates this and uses it to choose the launch path and to call Finish.
		/// </summary>
		private static ICFPreCheck ICFPre;

		# region "Global View Manager" 
		/// <summary>
		/// Main assigns this only on the path where the main screen is shown.
		/// </summary>
		public static ScreenManager screenMan;
		#endregion

        /// <summary>
        /// These stay at zero until GetOSVerEx or GetServicePackEx fills them.
        /// </summary>
        private static int OS_Major_Ver;
        private static int OS_Minor_Ver;
        private static int SP_Major_Ver;
        private static int SP_Minor_Ver;
        [DllImport("kernel32.Dll")] public static extern short GetVersionEx(ref OSVERSIONINFOEX o);
        #region Method "GetServicePackEx"
        public static void GetServicePackEx()
        {
            OSVERSIONINFOEX osInfo = new OSVERSIONINFOEX();
            // The size field must be set before the call so the API knows which structure form it
            // was given; Marshal.SizeOf gives the unmanaged size.
            osInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));                
            GetVersionEx(ref osInfo);
            // The short service pack numbers are widened to int, so for example Service Pack 2
            // gives 2.
            SP_Major_Ver = (int)osInfo.wServicePackMajor;
            SP_Minor_Ver = (int)osInfo.wServicePackMinor;                        
        }
        #endregion  Method "GetServicePackEx"

        #region Method "GetOSVerEx"
        public static void GetOSVerEx()
        {
            OSVERSIONINFOEX osInfo = new OSVERSIONINFOEX();
            osInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            GetVersionEx(ref osInfo);
            // A major version of 5 covers Windows 2000 and XP, and 6 or more covers later
            // releases. Main uses this to decide whether a service pack check is needed.
            OS_Major_Ver = osInfo.dwMajorVersion;
            OS_Minor_Ver = osInfo.dwMinorVersion;                        
        }
        #endregion  Method "GetOSVerEx"
		
		public ICFSetting()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void  Dispose( bool disposing )
		{
			// disposing is true only on an explicit Dispose, so the managed container is never
			// touched during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			//
			// ICFSetting
			//
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "ICFSetting";
			this.Text = "ICFSetting";

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
            // Multi Start Check Mutex

            // Corrupted by Mixed User Right and Admin Right:
            // a mutex created by an admin user can not be opened by a normal user.
            // It work always.
            bool iMutexCreateFirst;
            // The "Global\\" prefix puts the mutex in the machine-wide namespace, so copies
            // running in different sessions or under different users share it.
            System.Threading.Mutex iSingleAccess = Win32Mutex.CreateMutexForEveryone(false, "Global\\" + "McrewServerICF", out iMutexCreateFirst);

            MnResource.InitResource();
		    ResourceManager mResourceMan  = new ResourceManager("MCIcfSetting.Resource.Strings",typeof(ICFSetting).Assembly);

            // A zero timeout tries to take the mutex without waiting; this returns false at once
            // when another process holds it.
            if (iSingleAccess.WaitOne(0,false))
            {
				//1.7
                GetOSVerEx(); // OS VER Check
                // A major version below 5 means a release older than Windows 2000. The error
                // dialog is shown and Main then reaches its end without starting the UI.
                if(OS_Major_Ver  < 5)
                {
                    // OS Ver 4-  →error message & terminate
                    string[] sMessage5_1 = new string[10];
                    sMessage5_1[0] = mResourceMan.GetString("Error5_1");
                    sMessage5_1[1] = mResourceMan.GetString("Error5_2");
                    sMessage5_1[2] = mResourceMan.GetString("Error5_3");
                    Message frm_Message5 = new Message(sMessage5_1, mResourceMan);
                    frm_Message5.ShowDialog();
                }
                else
                {
                    // Only major version 5 has its service pack checked. For example, 5 with
                    // Service Pack 1 gives 1 < 2, so the error is shown and Main returns, while
                    // version 6 or later skips this check.
                    if(OS_Major_Ver == 5)
                    {
                        GetServicePackEx();
                        if(SP_Major_Ver < 2)
                        {
                            // OS Ver 2k SP1-  →error message & terminate
                            string[] sMessage5_1 = new string[10];
                            sMessage5_1[0] = mResourceMan.GetString("Error5_1");
                            sMessage5_1[1] = mResourceMan.GetString("Error5_2");
                            sMessage5_1[2] = mResourceMan.GetString("Error5_3");
                            Message frm_Message5 = new Message(sMessage5_1, mResourceMan);
                            frm_Message5.ShowDialog();
                            return;                            
                        }                        
                    }

                    int iDialogOpen  = 0 ;
                    int useragent  = 1 ;
                    ICFPre = new ICFPreCheck();
                    if (ICFPre != null)
                    {
                        // The result picks the branch below: 0 launches HTML, 1 opens the main
                        // screen, and 2 shows an error. LaunchMode is then passed to
                        // ScreenManager.
                        useragent = ICFPre.CheckDialogOpen();
                        iDialogOpen = ICFPre.LaunchMode;
                        // Added for 2.5 ICF-Check
                        // 2k or Later, ICF Use, Check Admin If failed.  Terminate Setting Tool.
                        try
                        {
                            AppDomain domain = Thread.GetDomain();
                            // The policy must be set before Thread.CurrentPrincipal is read. Only
                            // then does the principal become a WindowsPrincipal, which the cast on
                            // the next line needs.
                            domain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                            WindowsPrincipal currentUser =  (WindowsPrincipal) Thread.CurrentPrincipal;
                            // A user without the Administrator role gets Finish(false) and an
                            // error dialog, and Main returns before any UI runs.
                            if (currentUser.IsInRole(WindowsBuiltInRole.Administrator))
                            {
                                // Is Lm Admin!!
                            }
                            else 
                            {
                                // Is Lm User!!
                                ICFPre.Finish(false);
                                // Not Lm Admin so, Alert Error
                                string[] sMessage5_1 = new string[10];
                                sMessage5_1[0] = mResourceMan.GetString("Error5_1");
                                sMessage5_1[1] = mResourceMan.GetString("Error5_2");
                                sMessage5_1[2] = mResourceMan.GetString("Error5_3");
                                Message frm_Message5 = new Message(sMessage5_1, mResourceMan);
                                frm_Message5.ShowDialog();
                                return;
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // Only the HTML path calls Finish(true); every other result calls
                        // Finish(false). A result of 0 matches neither branch below, so Main ends
                        // after launching HTML.
                        if(useragent == 0)
                        {
                            ICFPre.LaunchHTML(1);
                            ICFPre.Finish(true);
                        }
                        else
                        {
                            ICFPre.Finish(false);
                        }

                        if (useragent == 1)
                        {
                            // 起動可能
                            screenMan = new ScreenManager(iDialogOpen);
                            if (screenMan != null)
                            {                                                                
                                // Application.Run blocks in the message loop until the main form
                                // closes.
                                Application.Run(screenMan.MainScreen);                           
                                screenMan.MainScreen.Close();
                                // Keeping the mutex reachable until after the message loop stops
                                // it from being collected, and so released, while the screen is
                                // open.
                                GC.KeepAlive(iSingleAccess);
                            }
                        }
                        else if (useragent == 2)
                        {
                            // This shows the Error3 message when ICFPreCheck returns 2, and Main
                            // then ends.
                            string[] sMessage3 = new string[10];
                            sMessage3[0] = mResourceMan.GetString("Error3_1");
                            sMessage3[1] = mResourceMan.GetString("Error3_2");
                            Message frm_Message3 = new Message(sMessage3,mResourceMan);
                            frm_Message3.ShowDialog();
                        }
                    }
                    else
                    {
                        // create error!!
                        string[] sMessage3 = new string[10];
                        sMessage3[0] = mResourceMan.GetString("Error3_1");
                        sMessage3[1] = mResourceMan.GetString("Error3_2");
                        Message frm_Message3 = new Message(sMessage3, mResourceMan);
                        frm_Message3.ShowDialog();
                    }
                    
                }
            }
            else
            {
                
                // Already Run but it was default name, so not show.
                //check Process list
                string sProcessName;
		        string sWindowTitle;
				bool bFound  = false;
		        System.Diagnostics.Process[] Proc;
		        // The loop goes through every process and stops at the first one named
		        // MCIcfSetting whose main window title equals the "MessageName" resource string,
		        // comparing both case-insensitively.
		        Proc = System.Diagnostics.Process.GetProcesses();    
                foreach (System.Diagnostics.Process p in Proc)
		        {
                    // Processes with no main window, such as services, are skipped because they
                    // have no title to match.
                    if (p.MainWindowHandle != System.IntPtr.Zero) 
                    {
                        sProcessName = p.ProcessName;
                        sWindowTitle = p.MainWindowTitle;
                        string sManagerWindowTitle = mResourceMan.GetString("MessageName"); 			    
                        if(sProcessName.ToUpper() == "MCIcfSetting".ToUpper() && 
                           sWindowTitle.ToUpper() == sManagerWindowTitle.ToUpper())
                        {
                            bFound  = true; 
                            IntPtr winH;
                            // The window is looked up again by title alone and is brought forward
                            // only if it is visible, so a hidden window is matched but left in
                            // place.
                            winH = FindWindow(null, sWindowTitle);
                            if ( ( winH != IntPtr.Zero ) && IsWindowVisible(winH) )
                            {
                                SetForegroundWindow(winH);
                            }                    
                            break;                                                        
                        }
                    }         
		        }
                // No matching window was found, so the Error4 message is shown instead of bringing
                // anything forward.
                if(!bFound)
                {
                    // Activate Service already Exists
                    string[] sMessage4_1 = new string[10];
                    sMessage4_1[0] = mResourceMan.GetString("Error4_1");
                    sMessage4_1[1] = mResourceMan.GetString("Error4_2");
                    Message frm_Message4 = new Message(sMessage4_1, mResourceMan);
                    frm_Message4.ShowDialog();
                }

            }
		}

	}
}
