/*
 * Shows a borderless splash window on its own STA background thread and closes it when the main
 * form is first activated or when CloseSplash is called. Before the splash runs its message loop,
 * that thread checks two ID values in the registry. If either is missing, it launches a generator
 * program. It also copies the system default proxy's host and port into the registry. The instance
 * that calls ShowSplash holds the thread, the splash form created on that thread and the main
 * form, and CloseSplash clears all three so a later ShowSplash can start again. Painting, registry
 * and process failures are swallowed so startup continues.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using System.Net;
using System.Diagnostics;
using System.Reflection;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using System.Management;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class SplashForm : System.Windows.Forms.Form
	{
		#region constant
		/// <summary>
		/// ソフトウェア情報登録先レジストリキー.
		/// </summary>
		private const string MCREW_REG_SUBKEY = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
		/// <summary>
		/// プロキシ情報登録先レジストリキー.
		/// </summary>
		private const string PROXY_REG_SUBKEY = @"SOFTWARE\Sony Corporation\Mcrew Music Server\Proxy";

		/// <summary>
		/// GUID1情報を取得するときに使用するキー</summary>
		private const string GUID1_REG_VAL = "$cx-id";
		/// <summary>
		/// GUID2情報を取得するときに使用するキー</summary>
		private const string GUID2_REG_VAL = "$cx-id2";
		/// <summary>
		/// インストールパス情報を取得するときに使用するキー</summary>
		private const string INSTALLPATH_REG_VAL = "InstallPath";
		/// <summary>
		/// プロキシサーバー使用情報を取得するときに使用するキー</summary>
		private const string USE_PROXY_SERVER_VAL = "UseProxyServer";
		/// <summary>
		/// プロキシサーバー(ユーザ登録)使用情報を取得するときに使用するキー</summary>
		private const string USE_IEPROXY_SERVER_VAL = "UseIEProxy";
		/// <summary>
		/// guid設定exe</summary>
		private const string GUIDGEN_EXE = "OrgGuidGen.exe";
		#endregion


		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;
		/// <summary>
		/// Clipped to 400 by 225, the same size as the client area, and drawn at the origin on each
		/// paint.
		/// </summary>
		private Image splashimg;
		/// <summary>
		/// Assigned inside StartThread on the splash thread, so it stays null briefly after
		/// ShowSplash returns; CloseSplash skips closing the window while it is null.
		/// </summary>
		private SplashForm _form;
		private Form _mainForm;
		private Thread _thread;
		public SplashForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			// 
			InitializeComponent();
			// ちらつかないようにする
			this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint,true); 
			// Together with AllPaintingInWmPaint and DoubleBuffer, the background erase is skipped
			// and drawing goes through an off-screen buffer.
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint,true); 
			this.SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer,true); 


			Image im = MnResource.GetPicture("SPLASH_png");
			splashimg = MnPaintLib.CreateClipImage(im,0,0,400,225);

		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SplashForm));
			this.AutoScaleMode = AutoScaleMode.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(400, 225);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SplashForm";
			this.Text = "Splash";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
		}
		#endregion
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			
			//景色描画
			BackGroundPaintG(pe.Graphics);
			base.OnPaint(pe);
		} 

		private void BackGroundPaintG(System.Drawing.Graphics g)
		{
			try 
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				g.DrawImage(splashimg,0,0);
				string verbuf;
				Font drawFont = new Font("Arial",7.9f,FontStyle.Regular, GraphicsUnit.Point, 0);
				// バージョン情報を取得したいアセンブリを使用
				Assembly aseembly = Assembly.GetExecutingAssembly();
				// バージョン情報を取得
				Version ver = aseembly.GetName().Version;
				verbuf = "Ver." + ver.ToString();
				g.DrawString(verbuf,drawFont,new SolidBrush(ColDef.ABOUTBOX_STR_GRAY),18f,152f);
			}
			catch 
			{
			}
		}


		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}

		public SplashForm Form
		{
			get 
			{
				return _form;
			}
		}

		public void ShowSplash(Form mainForm) 
		{
			// A second call is ignored while a splash is starting or running.
			if (_form != null || _thread != null) 
			{
				return;
			}
			_mainForm = mainForm;
			if (_mainForm != null) 
			{
				_mainForm.Activated += new EventHandler(_mainForm_Activated);
			}
			_thread = new System.Threading.Thread(new ThreadStart(StartThread));
			_thread.Name = "SplashForm";
			_thread.IsBackground = true;
			// Windows Forms needs an STA thread for its message loop, and IsBackground keeps this
			// thread from holding the process open.
			_thread.SetApartmentState(ApartmentState.STA);
			_thread.Start();
		}
		public void ShowSplash()
		{
			ShowSplash(null);
		}

		private void StartThread()
		{
			// Both checks run before the window is created, so the splash only appears after they
			// finish, which can take about 11 seconds while waiting on the generator.
			this.checkGUID();
			this.checkIEProxy();
			_form = new SplashForm();
			// Blocks this thread until the splash form closes.
			System.Windows.Forms.Application.Run(_form);
		}

		private void _mainForm_Activated(object sender, EventArgs e) 
		{
			this.CloseSplash();
		}
		public void CloseSplash()
		{
			if ((_form != null) && !_form.IsDisposed) 
			{
				if (_form.InvokeRequired) 
				{
					try 
					{
						// The window belongs to the splash thread, so Invoke runs Close there; an
						// exception, for example when the handle is already gone, is ignored.
						_form.Invoke(new MethodInvoker(_form.Close));
					}
					catch 
					{
					}
				}
				else 
				{
					_form.Close();
				}
			}
			if (_mainForm != null) 
			{
				// Unsubscribing stops later activations from calling CloseSplash again.
				_mainForm.Activated -= new EventHandler(_mainForm_Activated);
				_mainForm.Activate();
			}
			if (_thread != null) 
			{
				_thread.Abort();
			}


			// Resetting these fields lets the guard in ShowSplash pass again.
			_form = null;
			_thread = null;
			_mainForm = null;
		}

		/// <summary>
		/// GUID 確認。存在しない場合は、OrgGuidGen を起動し設定更新させる。
		/// うまくいかない場合はそのまま続行する。
		/// </summary>
		private void checkGUID()
		{
			string guid = null;
			string guid2 = null;
			string installpath = null;
			try 
			{
				// If the key is absent, OpenSubKey returns null, the next line throws, and the
				// catch returns without launching anything.
				RegistryKey retKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(MCREW_REG_SUBKEY);
				guid = (string)retKey.GetValue(GUID1_REG_VAL);
				guid2 = (string)retKey.GetValue(GUID2_REG_VAL);
				if ((guid == null) || (guid2 == null) || (guid == "") || (guid2 == ""))
				{
					installpath=(string)retKey.GetValue(INSTALLPATH_REG_VAL);
				}
				retKey.Close();
			}
			catch 
			{
				return;
			}
			try
			{
				if ((guid == null) || (guid2 == null) || (guid == "") || (guid2 == ""))
				{
					// ID できてない
					Process gp=new Process();
					// The stored path is joined directly to the file name, so it must end with a
					// path separator.
					gp.StartInfo.FileName = installpath + GUIDGEN_EXE;
					gp.Start(); 
					DateTime d1 = System.DateTime.Now;
					long elapstime=0;
					while(!gp.HasExited)
					{
						System.Threading.Thread.Sleep(100);
						// The cast truncates, so 10.9 seconds gives 10 and the loop continues; it
						// breaks at 11 and leaves the process running.
						elapstime = (long)(System.DateTime.Now-d1).TotalSeconds;
						if (elapstime > 10)
						{
							break;
						}
					}
				}
			}
			catch
			{
			}
		}
		private void checkIEProxy()
		{
			string ephost="";
			int epport=0;
			int useepserv,useieserv;
			try
			{
				WebProxy proxy;
				Uri epuri=new Uri("http://www.test");
				IWebProxy webProxy= WebRequest.DefaultWebProxy;
				// For the default proxy, GetProxy returns the target address itself when no proxy
				// applies, and IsBypassed reports that case.
				proxy = new WebProxy(webProxy.GetProxy(epuri));
				bool bypass = webProxy.IsBypassed(epuri);
				if ((proxy != null) && (proxy.Address != null) && (!bypass))
				{
					if(proxy.Address != null)
					{
						epuri = proxy.Address;
					}
				}
				else
				{
					epuri = null;                   
				}
				if(epuri==null)
				{
					ephost="";
					epport=0;
				}
				else
				{
					ephost=epuri.Host;
					epport=epuri.Port;
				}
			}
			catch
			{
				return;
			}
			try
			{
				RegistryKey retKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(PROXY_REG_SUBKEY,true);
				// A missing value reads as 0; a value that is not stored as an integer makes the
				// cast throw, and the catch skips the write.
				useepserv=(int)retKey.GetValue(USE_IEPROXY_SERVER_VAL, 0);
				useieserv=(int)retKey.GetValue(USE_IEPROXY_SERVER_VAL, 0);
				if ((useieserv==1)&&(useepserv==1))
				{
					// The write happens only when the flag is 1; an empty host and port 0 are
					// written when no proxy applies.
					retKey.SetValue("PortNoIE",epport);
					retKey.SetValue("ServerNameIE",ephost);
				}
				retKey.Close();
			}
			catch
			{
			}
		}

		public Form MainForm
		{
			get 
			{
				return _mainForm;
			}
			set 
			{
				_mainForm = value;
				// Subscribes the same way ShowSplash(mainForm) does, so the first activation
				// closes the splash.
				if (_mainForm != null) 
				{
					_mainForm.Activated += new EventHandler(_mainForm_Activated);
				}
			}
		}
	}
}
