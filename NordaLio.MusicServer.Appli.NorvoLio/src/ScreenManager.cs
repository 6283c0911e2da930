/*
 * Coordinates two top-level windows: a small launcher form and a larger form that hosts CD
 * ripping, file import, the music library and web radio. The constructor builds the shared virtual
 * backend, hooks both forms' phase-change and close events to this class, restores saved window
 * geometry from the local-machine registry and starts with the launcher. On each phase change, the
 * size of the function being left is recorded, the large form is sized for the new function, and
 * then ScreenFunc is assigned, which swaps which form is visible. On close, the geometry is
 * written back to the registry as "left,top,right,bottom" strings, and then the forms and the
 * backend are shut down.
 */
using System;
using System.Drawing;
using	System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

namespace NordaLio.MusicServer.Appli.NorvoLio
{
	public class ScreenManager
	{
		/// <summary>
		/// Carried by FuncStatusEventArgs. In ScreenFunc, LaunCher returns to the small form, while
		/// Back and NoFunc are stored but change no window.
		/// </summary>
		public enum Function
		{
			LaunCher,
			CDRip,
			FileImport,
			MusicLib,
			WebRadio,
			Back,
			NoFunc
		}

		/// <summary>
		/// GetPhase groups CDRip and FileImport under AlbumRegist, and MusicLib and WebRadio under
		/// MusicLibrary.
		/// </summary>
		public enum Phase
		{
			NullPhase,
			Launcher,
			AlbumRegist,
			MusicLibrary
		}

		/// <summary>
		/// Screen_PhaseChange stores only Easy or Manual into Mode. NullMode makes WinSizeReset
		/// reuse the last mode remembered for CD ripping or file import, and ScreenSizeWrite passes
		/// Back.
		/// </summary>
		public enum RegistMode
		{
			NullMode,
			Easy,
			Manual,
			Back
		}

		/// <summary>
		/// Sent by the screens to Screen_PhaseChange to request a target function and registration
		/// mode.
		/// </summary>
		public class FuncStatusEventArgs : System.EventArgs
		{
			private ScreenManager.Function funcName;
			private ScreenManager.RegistMode modeName;

			public FuncStatusEventArgs( ScreenManager.Function func, ScreenManager.RegistMode mode )
			{
				FuncName = func;
				ModeName = mode;
			}

			public ScreenManager.Function FuncName
			{
				set
				{
					this.funcName = value;
				}
				get
				{
					return this.funcName;
				}
			}

			public ScreenManager.RegistMode ModeName
			{
				set
				{
					this.modeName = value;
				}
				get
				{
					return this.modeName;
				}
			} 

		}
	
		/// <summary>
		/// Applied to the launcher at startup. The launcher record written on close uses the form's
		/// actual size instead.
		/// </summary>
		public static System.Drawing.Size LancherWinSize = new System.Drawing.Size( 600, 255 );
		/// <summary>
		/// Registry subkey under HKLM holding one "left,top,right,bottom" string for each key name
		/// below. If the subkey is missing, nothing is read or saved.
		/// </summary>
		private static string RegKeyWinPos = "SOFTWARE\\Sony Corporation\\Mcrew Music Server\\WinPos";
		private static string LauncherKey = "Launcher";
		private static string CDRipEasyKey = "CDRip(Easy)";
		private static string CDRipManualKey = "CDRip(Manual)";
		private static string ImportAutoKey = "Import(Auto)";
		private static string ImportManualKey = "Import(Manual)";
		private static string MusicLibKey = "MusicLib";
		private static string WebRadioKey = "WebRadio";

		/// <summary>
		/// Minimum width of the large form for every function except WebRadio, whose ScreenFunc
		/// case lowers LimitWidth to 430.
		/// </summary>
		public const int WinWidth = 800;

		/// <summary>
		/// Remembered sizes per function and mode. These defaults are replaced at startup only by a
		/// registry record at least this large, and WinSizeReset updates them when a function is
		/// left.
		/// </summary>
		private System.Drawing.Size CDRipEWin = new System.Drawing.Size( 800, 400 );
		private System.Drawing.Size CDRipMWin = new System.Drawing.Size( 800, 600 );
		private System.Drawing.Size FileEWin = new System.Drawing.Size( 800, 400 );
		private System.Drawing.Size FileMWin = new System.Drawing.Size( 800, 600 );
		private System.Drawing.Size MLibWin =  new System.Drawing.Size( 800, 600 );
		private System.Drawing.Size RadioWin =  new System.Drawing.Size( 430, 600 );


		private System.Windows.Forms.Form mainScreen;

		private SmallScreen					Small;		// ランチャー画面
		private FullScreen					Full;		// CDリップ〜ライブラリー画面
		private CDRipVirtual				CDRipV;		// 各アプリの親クラス

		private	VirtualMusicLibrary			MusicLib;	// アルバムリスト
		private	VirtualWebRadio				WebRadioLib;
		public	AnimetionDlg				exedlg;		// 通常画面→全画面の時のローディングダイアログ

		/// <summary>
		/// When set, initialisation stopped before the forms and dialog were created, so they stay
		/// null and no other member should be used.
		/// </summary>
		public bool							InitError;	// CDROMデバイスが見つからなかったとき true

		/// <summary>
		/// Last mode used for CD ripping and file import. ScreenFunc copies Mode here on entry, and
		/// WinSizeReset reads it back when NullMode is requested.
		/// </summary>
		RegistMode CDMode = RegistMode.Easy;
		RegistMode FileMode = RegistMode.Easy;
		private Function	function;
		private RegistMode	mode;


		public	ScreenManager()
		{
			InitScreenManager();
		}

		private void InitScreenManager()
		{
			InitError = false;

			// Must succeed before anything else, because the large form is built from the
			// libraries this object exposes.
			CDRipV = new CDRipVirtual();
			if(!CDRipV.InitVirtual())
			{
				InitError = true;
				return;
			}

			MusicLib = CDRipV.Mlib;
			WebRadioLib = CDRipV.WRadio;

			Small = new SmallScreen();

			Small.ScreenMan = this;
			Small.Size = LancherWinSize;

			Small.PhaseChange += new SmallScreen.PhaseChangeEventHandler(Screen_PhaseChange);
			Small.ApliClose += new BaseScreen.ApliCloseEventHandler(Screen_ApliClose);

			Full = new FullScreen( CDRipV, MusicLib, WebRadioLib );
			Full.Size = new System.Drawing.Size( WinWidth, 400 );
			Full.LimitWidth = WinWidth;

			Full.PhaseChange += new FullScreen.PhaseChangeEventHandler(Screen_PhaseChange);
			Full.ApliClose += new BaseScreen.ApliCloseEventHandler(Screen_ApliClose);

			// Runs only after both forms exist, because it sets their Location and the remembered
			// sizes.
			ScreenSizeRead();

			// MainScreen returns the launcher, and the large form starts hidden.
			mainScreen = Small;
			Full.Hide();
			Mode = RegistMode.Easy;

			exedlg = new AnimetionDlg( MnResource.GetString("MusicLib_ExeDlgMsg"), "" );

			Small.Activate();
		}

		/// <summary>
		/// First calls WinSizeReset with LaunCher so the size of the function now shown is captured
		/// (unless maximised). It then writes each record from the large form's single shared
		/// location plus that function's size. Example: location (100,50) with CDRipEWin 800x400
		/// writes "100,50,900,450".
		/// </summary>
		private void ScreenSizeWrite()
		{
			WinSizeReset(Function.LaunCher, RegistMode.Back);

			// Opened with write access. If the subkey does not exist, the call returns null and
			// nothing is saved.
			Microsoft.Win32.RegistryKey newkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegKeyWinPos, true);
			if( newkey != null )
			{
				newkey.SetValue(LauncherKey, Small.Location.X.ToString()+","
											+ Small.Location.Y.ToString()+","
											+ (Small.Location.X+Small.Size.Width).ToString()+","
											+ (Small.Location.Y+Small.Size.Height).ToString() );

				newkey.SetValue(CDRipEasyKey, Full.Location.X.ToString()+","
											+ Full.Location.Y.ToString()+","
											+ (Full.Location.X+CDRipEWin.Width).ToString()+","
											+ (Full.Location.Y+CDRipEWin.Height).ToString() );

				newkey.SetValue(CDRipManualKey, Full.Location.X.ToString()+","
											+ Full.Location.Y.ToString()+","
											+ (Full.Location.X+CDRipMWin.Width).ToString()+","
											+ (Full.Location.Y+CDRipMWin.Height).ToString() );

				newkey.SetValue(ImportAutoKey, Full.Location.X.ToString()+","
											+ Full.Location.Y.ToString()+","
											+ (Full.Location.X+FileEWin.Width).ToString()+","
											+ (Full.Location.Y+FileEWin.Height).ToString() );

				newkey.SetValue(ImportManualKey, Full.Location.X.ToString()+","
											+ Full.Location.Y.ToString()+","
											+ (Full.Location.X+FileMWin.Width).ToString()+","
											+ (Full.Location.Y+FileMWin.Height).ToString() );

				newkey.SetValue(MusicLibKey, Full.Location.X.ToString()+","
											+ Full.Location.Y.ToString()+","
											+ (Full.Location.X+MLibWin.Width).ToString()+","
											+ (Full.Location.Y+MLibWin.Height).ToString() );

				newkey.SetValue(WebRadioKey, Full.Location.X.ToString()+","
											+ Full.Location.Y.ToString()+","
											+ (Full.Location.X+RadioWin.Width).ToString()+","
											+ (Full.Location.Y+RadioWin.Height).ToString() );

				newkey.Close();
			}
		}

		/// <summary>
		/// The launcher record needs only a non-negative position and a positive size. Every other
		/// record must be at least as large as the current default. The first accepted record,
		/// CD(Easy), sets the large form's location, and later records can only move it left or up,
		/// so the form ends at the smallest X and Y seen.
		/// </summary>
		private void ScreenSizeRead()
		{
			Microsoft.Win32.RegistryKey newkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegKeyWinPos);
			string data ="";

			if(newkey != null)
			{
				data = (string)newkey.GetValue(LauncherKey);
				System.Drawing.Rectangle rect = reg_string_rectangle(data);
				// A record that failed to parse keeps -1 fields, which these checks reject.
				if( (rect.X >= 0) && (rect.Y >= 0) && (rect.Width > 0) && (rect.Height > 0) )
				{
					Small.Location = new Point(rect.X, rect.Y);
				}

				data = (string)newkey.GetValue(CDRipEasyKey);
				rect = reg_string_rectangle(data);
				if( (rect.X >= 0) && (rect.Y >= 0) && (rect.Width >= CDRipEWin.Width) && (rect.Height >= CDRipEWin.Height) )
				{
					Full.Location = new Point(rect.X, rect.Y);
					CDRipEWin.Width = rect.Width;
					CDRipEWin.Height = rect.Height;
				}

				data = (string)newkey.GetValue(CDRipManualKey);
				rect = reg_string_rectangle(data);
				if( (rect.X >= 0) && (rect.Y >= 0) && (rect.Width >= CDRipMWin.Width) && (rect.Height >= CDRipMWin.Height) )
				{
					if(rect.X < Full.Location.X)
					{
						Full.Location = new Point(rect.X, Full.Location.Y);
					}
					if(rect.Y < Full.Location.Y)
					{
						Full.Location = new Point(Full.Location.X, rect.Y);
					}
					
					CDRipMWin.Width = rect.Width;
					CDRipMWin.Height = rect.Height;
				}

				data = (string)newkey.GetValue(ImportAutoKey);
				rect = reg_string_rectangle(data);
				if( (rect.X >= 0) && (rect.Y >= 0) && (rect.Width >= FileEWin.Width) && (rect.Height >= FileEWin.Height) )
				{
					if(rect.X < Full.Location.X)
					{
						Full.Location = new Point(rect.X, Full.Location.Y);
					}
					if(rect.Y < Full.Location.Y)
					{
						Full.Location = new Point(Full.Location.X, rect.Y);
					}

					FileEWin.Width = rect.Width;
					FileEWin.Height = rect.Height;
				}

				data = (string)newkey.GetValue(ImportManualKey);
				rect = reg_string_rectangle(data);
				if( (rect.X >= 0) && (rect.Y >= 0) && (rect.Width >= FileMWin.Width) && (rect.Height >= FileMWin.Height) )
				{
					if(rect.X < Full.Location.X)
					{
						Full.Location = new Point(rect.X, Full.Location.Y);
					}
					if(rect.Y < Full.Location.Y)
					{
						Full.Location = new Point(Full.Location.X, rect.Y);
					}

					FileMWin.Width = rect.Width;
					FileMWin.Height = rect.Height;
				}

				data = (string)newkey.GetValue(MusicLibKey);
				rect = reg_string_rectangle(data);
				if( (rect.X >= 0) && (rect.Y >= 0) && (rect.Width >= MLibWin.Width) && (rect.Height >= MLibWin.Height) )
				{
					if(rect.X < Full.Location.X)
					{
						Full.Location = new Point(rect.X, Full.Location.Y);
					}
					if(rect.Y < Full.Location.Y)
					{
						Full.Location = new Point(Full.Location.X, rect.Y);
					}

					MLibWin.Width = rect.Width;
					MLibWin.Height = rect.Height;
				}

				data = (string)newkey.GetValue(WebRadioKey);
				rect = reg_string_rectangle(data);
				if( (rect.X >= 0) && (rect.Y >= 0) && (rect.Width >= RadioWin.Width) && (rect.Height >= RadioWin.Height) )
				{
					if(rect.X < Full.Location.X)
					{
						Full.Location = new Point(rect.X, Full.Location.Y);
					}
					if(rect.Y < Full.Location.Y)
					{
						Full.Location = new Point(Full.Location.X, rect.Y);
					}

					RadioWin.Width = rect.Width;
					RadioWin.Height = rect.Height;
				}

				newkey.Close();
			}
		}
		/// <summary>
		/// Parses "left,top,right,bottom" into a rectangle whose width is right minus left. On null
		/// input, a missing comma or a non-integer, any field not yet assigned stays -1, and every
		/// caller's check rejects that.
		/// </summary>
		private System.Drawing.Rectangle reg_string_rectangle(string stringPos)
		{
			System.Drawing.Rectangle rect = new Rectangle(-1,-1,-1,-1);

			try
			{
				if(stringPos != null)
				{
					string tmpX="";
					string tmpY="";
					string tmpW="";
					string tmpH="";

					// Removing from the first comma to the end keeps the text before it. With no
					// comma, IndexOf gives -1, Remove throws, and the empty catch below absorbs
					// the exception.
					tmpX = stringPos.Remove(stringPos.IndexOf(","), stringPos.Length-stringPos.IndexOf(","));
					stringPos = stringPos.Remove(0, tmpX.Length+1);

					tmpY = stringPos.Remove(stringPos.IndexOf(","), stringPos.Length-stringPos.IndexOf(","));
					stringPos = stringPos.Remove(0, tmpY.Length+1);

					tmpW = stringPos.Remove(stringPos.IndexOf(","), stringPos.Length-stringPos.IndexOf(","));
					stringPos = stringPos.Remove(0, tmpW.Length+1);

					tmpH = stringPos;

					rect.X = int.Parse(tmpX);
					rect.Y = int.Parse(tmpY);
					// Example: "100,50,900,450" gives X=100, Y=50, Width=800, Height=400.
					rect.Width = int.Parse(tmpW) - rect.X;
					rect.Height = int.Parse(tmpH) - rect.Y;

					if(rect.X < 0)rect.X = 0;
					if(rect.Y < 0)rect.Y = 0;

					// Pulls the rectangle into the working area. Example: with a 1024-wide area,
					// X=500 and Width=800, the right edge 1300 is past 1024, so X becomes 224. A
					// rectangle wider than the area gets a negative X here, so callers reject it.
					Rectangle workingArea = SystemInformation.WorkingArea;
					if(rect.X < workingArea.Width)
					{
						if(rect.X+rect.Width > workingArea.Width)rect.X = workingArea.Width - rect.Width;
					}
					else
					{
						// A left edge past the working area invalidates the horizontal fields.
						rect.X = -1;
						rect.Width = -1;
					}

					if(rect.Y < workingArea.Height)
					{
						if(rect.Y+rect.Height > workingArea.Height)rect.Y = workingArea.Height - rect.Height;
					}
					else
					{
						rect.Y = -1;
						rect.Height = -1;
					}
				}
			}
			catch{}

			return rect;
		}

		/// <summary>
		/// Geometry is saved first, while both forms still exist. The drive watch is then stopped,
		/// both forms are closed, the backend is ended and the proxy password is written.
		/// </summary>
		public void Screen_ApliClose(object sender, BaseScreen.ApliCloseEventArgs e)
		{
			ScreenSizeWrite();
			Full.FileMan.StopDriveWatch();
			Small.Close();
			Full.Close();

			CDRipV.EndVirtual();
			MnEnv Env = new MnEnv();
			Env.WriteProxyPassword();
		}

		public void Screen_PhaseChange(object sender, FuncStatusEventArgs e)
		{
			// Must run before Mode and ScreenFunc change, because it reads the old function and
			// mode to save the size of the screen being left.
			WinSizeReset(e.FuncName, e.ModeName);

			if( (e.ModeName == RegistMode.Easy) || (e.ModeName == RegistMode.Manual) )
				Mode = e.ModeName;

			ScreenFunc = e.FuncName;
		}

		/// <summary>
		/// While the large form is not maximised, records its size for the outgoing function and
		/// mode. It prefers the form's stored pre-maximise size when that is not Empty, otherwise
		/// the current size. It then sizes the form for the new function, raising the height to
		/// that function's LimitHeight minimum while keeping the remembered width.
		/// </summary>
		private void WinSizeReset(Function newFunc, RegistMode newMode)
		{
			if(Full.WindowState != FormWindowState.Maximized)
			{
				switch(ScreenFunc)
				{
					case Function.CDRip:
						if(mode == RegistMode.Easy)
						{
							if(Full.BeforMaxSizeE != System.Drawing.Size.Empty)
								CDRipEWin = Full.BeforMaxSizeE;
							else
								CDRipEWin = Full.Size;
						}
						else
						{
							if(Full.BeforMaxSizeM != System.Drawing.Size.Empty)
								CDRipMWin = Full.BeforMaxSizeM;
							else
								CDRipMWin = Full.Size;
						}
						break;

					case Function.FileImport:
						if(mode == RegistMode.Easy)
						{
							if(Full.BeforMaxSizeE != System.Drawing.Size.Empty)
								FileEWin = Full.BeforMaxSizeE;
							else
								FileEWin = Full.Size;
						}
						else
						{
							if(Full.BeforMaxSizeM != System.Drawing.Size.Empty)
								FileMWin = Full.BeforMaxSizeM;
							else
								FileMWin = Full.Size;
						}
						break;

					case Function.MusicLib:
						if(Full.BeforMaxSize != System.Drawing.Size.Empty)
							MLibWin = Full.BeforMaxSize;
						else
							MLibWin = Full.Size;
						break;

					case Function.WebRadio:
						if(Full.BeforMaxSize != System.Drawing.Size.Empty)
							RadioWin = Full.BeforMaxSize;
						else
							RadioWin = Full.Size;
						break;
				}
			}

			// Cleared on every call; only the WebRadio case sets it again.
			Full.BarImageDouble = false;
			
			switch(newFunc)
			{
				case Function.CDRip:
					// Example: reopening CDRip with NullMode after last using Manual restores
					// Manual into Mode and applies CDRipMWin.
					if(newMode == RegistMode.NullMode)
					{
						newMode = CDMode;
						Mode = CDMode;
					}
					if(newMode == RegistMode.Easy)
					{				
						if(CDRipEWin.Height < Full.LimitHeightCDE)
						{
							Full.Height = Full.LimitHeightCDE;
							Full.Width = CDRipEWin.Width;
						}
						else
							Full.Size = CDRipEWin;
					}
					else
					{
						if(CDRipMWin.Height < Full.LimitHeightCDM)
						{
							Full.Height = Full.LimitHeightCDM;
							Full.Width = CDRipMWin.Width;
						}
						else
							Full.Size = CDRipMWin;
					}
					break;

				case Function.FileImport:
					if(newMode == RegistMode.NullMode)
					{
						newMode = FileMode;
						Mode = FileMode;
					}
					if(newMode == RegistMode.Easy)
					{				
						if(FileEWin.Height < Full.LimitHeightFIE)
						{
							Full.Height = Full.LimitHeightFIE;
							Full.Width = FileEWin.Width;
						}
						else
							Full.Size = FileEWin;
					}
					else
					{
						if(FileMWin.Height < Full.LimitHeightFIM)
						{
							Full.Height = Full.LimitHeightFIM;
							Full.Width = FileMWin.Width;
						}
						else
							Full.Size = FileMWin;
					}
					break;

				case Function.MusicLib:
					// Hidden before resizing when arriving from another function; the ScreenFunc
					// setter shows the form again afterwards.
					if(Function.MusicLib != ScreenFunc)
						Full.Hide();

					if(MLibWin.Height < Full.LimitHeightML)
					{
						Full.Height = Full.LimitHeightML;
						Full.Width = MLibWin.Width;
					}
					else
						Full.Size = MLibWin;
					break;

				case Function.WebRadio:
					Full.BarImageDouble = true;
					if(Function.WebRadio != ScreenFunc)
						Full.Hide();
					if(RadioWin.Height < Full.LimitHeightWR)
					{
						Full.Height = Full.LimitHeightWR;
						Full.Width = RadioWin.Width;
					}
					else
						Full.Size = RadioWin;					
					break;
			}
		}

		public void winChange(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Function values without a case here, LaunCher and Back, return NullPhase.
		/// </summary>
		public Phase GetPhase(Function func)
		{
			Phase phase = Phase.NullPhase;

			switch(func)
			{
				case Function.CDRip:
					phase = Phase.AlbumRegist;
					break;

				case Function.FileImport:
					phase = Phase.AlbumRegist;
					break;

				case Function.MusicLib:
					phase = Phase.MusicLibrary;
					break;

				case Function.WebRadio:
					phase = Phase.MusicLibrary;
					break;

				case Function.NoFunc:
					phase = Phase.Launcher;
					break;
			}

			return phase;
		}

		public System.Windows.Forms.Form MainScreen
		{
			get
			{
				return mainScreen;
			}
		}

		/// <summary>
		/// Reassigning the current function does nothing, except for CDRip or FileImport when Mode
		/// differs from the remembered mode. In that case, switching between Easy and Manual
		/// reopens the screen.
		/// </summary>
		public Function ScreenFunc
		{
			set
			{
				if(this.function == value)
				{
					switch(this.function)
					{
						case Function.CDRip:
							if(CDMode == this.Mode)
								return;
							break;
						case Function.FileImport:
							if(FileMode == this.Mode)
								return;
							break;
						default:
							return;
					}
				}

				// Reset to 800 on every change so that only the WebRadio case below runs with the
				// lower 430 limit.
				Full.LimitWidth = WinWidth;
				function = value;

				switch(function)
				{
					case Function.CDRip:
						CDMode = Mode;

						// The loading dialog appears only when coming from the launcher, whereas
						// the library and radio cases always show it.
						if(Small.Visible)exedlg.ShowAnimetionDlg();
						Small.Hide();
						// Enforces the minimum width on the current size and on the pre-maximise
						// size when one is stored, so restoring from maximised cannot go narrower.
						if(Full.Width <= Full.LimitWidth)Full.Width = Full.LimitWidth;
						if( (Full.BeforMaxSize.Width <= Full.LimitWidth) && Full.BeforMaxSize != System.Drawing.Size.Empty)
							Full.BeforMaxSize = new System.Drawing.Size(Full.LimitWidth, Full.BeforMaxSize.Height);
						Full.Function = Function.CDRip;
						Full.Show();
						exedlg.CloseAnimetionDlg();
						break;

					case Function.FileImport:
					{
						FileMode = Mode;

						if(Small.Visible)exedlg.ShowAnimetionDlg();
						Small.Hide();
						if(Full.Width <= Full.LimitWidth)Full.Width = Full.LimitWidth;
						if( (Full.BeforMaxSize.Width <= Full.LimitWidth) && Full.BeforMaxSize != System.Drawing.Size.Empty)
							Full.BeforMaxSize = new System.Drawing.Size(Full.LimitWidth, Full.BeforMaxSize.Height);
						Full.Function = Function.FileImport;
						Full.Show();
						exedlg.CloseAnimetionDlg();
						break;
					}

					case Function.MusicLib:
					{				
						exedlg.ShowAnimetionDlg();
						Small.Hide();
						if(Full.Width <= Full.LimitWidth)Full.Width = Full.LimitWidth;
						if( (Full.BeforMaxSize.Width <= Full.LimitWidth) && Full.BeforMaxSize != System.Drawing.Size.Empty)
							Full.BeforMaxSize = new System.Drawing.Size(Full.LimitWidth, Full.BeforMaxSize.Height);
						Full.Function = Function.MusicLib;
						Full.Show();
						exedlg.CloseAnimetionDlg();
						break;
					}

					case Function.WebRadio:
					{				
						Full.LimitWidth = 430;
						exedlg.ShowAnimetionDlg();
						Small.Hide();
						if(Full.Width <= Full.LimitWidth)Full.Width = Full.LimitWidth;
						if( (Full.BeforMaxSize.Width <= Full.LimitWidth) && Full.BeforMaxSize != System.Drawing.Size.Empty)
							Full.BeforMaxSize = new System.Drawing.Size(Full.LimitWidth, Full.BeforMaxSize.Height);
						Full.Function = Function.WebRadio;
						Full.Show();
						exedlg.CloseAnimetionDlg();
						break;
					}

					case Function.LaunCher:
						// Tells the backend to stop before the large form is hidden and the
						// launcher is shown again.
						CDRipV.StopClick();
						Full.Hide();
						Small.Show();
						break;
				}
			}
			get
			{
				return function;
			}
		}

		/// <summary>
		/// Needs the large form to exist, because its window handle (created on demand by Handle)
		/// is passed as an int before drive initialisation. Do not call it when InitError is true.
		/// </summary>
		public void InitCddb()
		{
			this.CDRipV.InitCddb(Full.Handle.ToInt32());

			this.CDRipV.InitDrive();
		}
		/// <summary>
		/// Written at startup (Easy), by Screen_PhaseChange (Easy or Manual only) and by
		/// WinSizeReset (from CDMode or FileMode).
		/// </summary>
		public RegistMode Mode
		{
			set
			{
				mode = value;
			}
			get
			{
				return mode;
			}
		}

	}
}
