namespace NordaLio.MusicServer.Appli.McTaskTray {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NordaLio.MusicServer.Appli.McTaskTray.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file cannot be executed. Please investigate &apos;{0}&apos; exists..
        /// </summary>
        internal static string Error_CannotExecuteApplication_String {
            get {
                return ResourceManager.GetString("Error_CannotExecuteApplication_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The log viewer cannot be executed. Please install and restart OS..
        /// </summary>
        internal static string Error_CannotExecuteLogViewer_String {
            get {
                return ResourceManager.GetString("Error_CannotExecuteLogViewer_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot start service. Error code={0}.
        /// </summary>
        internal static string Error_CannotStartService_String {
            get {
                return ResourceManager.GetString("Error_CannotStartService_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot stop service. Error code={0}.
        /// </summary>
        internal static string Error_CannotStopService_String {
            get {
                return ResourceManager.GetString("Error_CannotStopService_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot update Library. Try later..
        /// </summary>
        internal static string Error_CannotUpdate_String {
            get {
                return ResourceManager.GetString("Error_CannotUpdate_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It failed to start TaskTray..
        /// </summary>
        internal static string Error_Startup_String {
            get {
                return ResourceManager.GetString("Error_Startup_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TaskTray already exists..
        /// </summary>
        internal static string Error_TrayIconAlreadyExist_String {
            get {
                return ResourceManager.GetString("Error_TrayIconAlreadyExist_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application(&amp;0)....
        /// </summary>
        internal static string Menu_Application_String {
            get {
                return ResourceManager.GetString("Menu_Application_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit TaskTray(&amp;X).
        /// </summary>
        internal static string Menu_Exit_String {
            get {
                return ResourceManager.GetString("Menu_Exit_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LogViewer(&amp;&apos;l&apos;)....
        /// </summary>
        internal static string Menu_LogViewer_String {
            get {
                return ResourceManager.GetString("Menu_LogViewer_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Start service.
        /// </summary>
        internal static string Menu_StartService_String {
            get {
                return ResourceManager.GetString("Menu_StartService_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Stop.
        /// </summary>
        internal static string Menu_Stop_String {
            get {
                return ResourceManager.GetString("Menu_Stop_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop &amp;service.
        /// </summary>
        internal static string Menu_StopService_String {
            get {
                return ResourceManager.GetString("Menu_StopService_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update music library(&amp;&apos;u&apos;).
        /// </summary>
        internal static string Menu_Update_String {
            get {
                return ResourceManager.GetString("Menu_Update_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon ServerRunning_Icon {
            get {
                object obj = ResourceManager.GetObject("ServerRunning_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server is running..
        /// </summary>
        internal static string ServerRunningText_String {
            get {
                return ResourceManager.GetString("ServerRunningText_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon ServerStarting_Icon {
            get {
                object obj = ResourceManager.GetObject("ServerStarting_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server is starting..
        /// </summary>
        internal static string ServerStartingText_String {
            get {
                return ResourceManager.GetString("ServerStartingText_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon ServerStopped_Icon {
            get {
                object obj = ResourceManager.GetObject("ServerStopped_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server is stopped..
        /// </summary>
        internal static string ServerStoppedText_String {
            get {
                return ResourceManager.GetString("ServerStoppedText_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon ServerStopping_Icon {
            get {
                object obj = ResourceManager.GetObject("ServerStopping_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server is stopping..
        /// </summary>
        internal static string ServerStoppingText_String {
            get {
                return ResourceManager.GetString("ServerStoppingText_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mcrew Music Server(TaskTray).
        /// </summary>
        internal static string TrayIconName_String {
            get {
                return ResourceManager.GetString("TrayIconName_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon UpdateAnimetion1_Icon {
            get {
                object obj = ResourceManager.GetObject("UpdateAnimetion1_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon UpdateAnimetion2_Icon {
            get {
                object obj = ResourceManager.GetObject("UpdateAnimetion2_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon UpdateAnimetion3_Icon {
            get {
                object obj = ResourceManager.GetObject("UpdateAnimetion3_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon UpdateAnimetion4_Icon {
            get {
                object obj = ResourceManager.GetObject("UpdateAnimetion4_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon UpdateAnimetion5_Icon {
            get {
                object obj = ResourceManager.GetObject("UpdateAnimetion5_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon UpdateAnimetion6_Icon {
            get {
                object obj = ResourceManager.GetObject("UpdateAnimetion6_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon UpdateAnimetion7_Icon {
            get {
                object obj = ResourceManager.GetObject("UpdateAnimetion7_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (アイコン)。
        /// </summary>
        internal static System.Drawing.Icon UpdateAnimetion8_Icon {
            get {
                object obj = ResourceManager.GetObject("UpdateAnimetion8_Icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updateing....
        /// </summary>
        internal static string Updating_String {
            get {
                return ResourceManager.GetString("Updating_String", resourceCulture);
            }
        }
    }
}
