/*
 * A hidden form that keeps the music library in step with the folders listed in the registry. Each
 * folder gets a FileSystemWatcher whose callbacks only queue events, and the low-priority
 * WatcherProc thread hands them to import, delete and rename code. New files go into
 * ChangePathQueue, where the import thread waits until they are unlocked and then adds them.
 * DatabaseAccessWait lets one thread at a time write to the library, and ImportProcTerminateF lets
 * Stop end that work. Folder add and remove requests come in over a local remoting channel and
 * from a drive watcher. Init must succeed before Start, and Stop comes before Exit.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Net;
using System.Net.Sockets;

using NordaLio.MusicServer.Library;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Service.McFolderWatcher
{
	/// <summary>
	/// FolderWatcher の概要の説明です。
	// ・フォルダーインポートの実装
	//	CreateWatcherで、監視対象フォルダを生成。
	//  FileChangedEvent(ファイルの生成、変化イベント)、Super（フォルダのインポート）。
	//	まず、フォルダが生成され、その後ファイルが生成又は変われた場合、監視イベントが発生しファイルが登録される。
	/// </summary>
	public class FolderWatcher : System.Windows.Forms.Form
	{
		/// <summary>
		/// Key under HKEY_LOCAL_MACHINE that gives the install path, the content path and the
		/// Import subkey; WriteRegisterPort also writes the chosen port under it.
		/// </summary>
		private const string RegKeyName  = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
		private const string PathValue   = "InstallPath";
		private const string ContentValue   = "ContentPath";
		/// <summary>
		/// Added straight onto the install path, so it starts with a separator; an install path
		/// "C:\X" gives "C:\X\DB\McServer.mdb".
		/// </summary>
		private const string DatabaseName   = @"\DB\McServer.mdb";

		/// <summary>
		/// Watcher errors are compared with this code after an unchecked cast to int; errors with
		/// any other code are dropped.
		/// </summary>
		private const uint AccessError   = 0x80004005;

		private const string ImportKey   = "Import";

		/// <summary>
		/// Value name in the Import key that is not a folder path, so GetImportPathes skips it.
		/// </summary>
		private const string IndexValue       = "index";
		// The directory separator the paths below are split and joined at ("\" on Windows, "/" under Mono on Linux);
		// folders read from the registry or the library are turned to it, paths given to the library back to "\".
		private static readonly string DirSep = System.IO.Path.DirectorySeparatorChar.ToString();

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Parallel to FolderHandles: the handle at index i belongs to the watcher at index i, so
		/// add and remove must change both lists at the same index.
		/// </summary>
		private ArrayList Watchers;
		private ArrayList FolderHandles;
		/// <summary>
		/// Watcher callbacks fill this queue on their own threads and WatcherProc empties it; both
		/// sides lock on the queue itself.
		/// </summary>
		private Queue WatcherEventQueue = new Queue();
		private VirtualPCManager PCMan;
		private VirtualMusicLibrary MusicLib;
		private LocalFile GeneralFile;
		private Thread WatcherProcThread;
		/// <summary>
		/// Each enqueue sets it to wake WatcherProc. It is auto-reset, so one Set releases one
		/// WaitOne.
		/// </summary>
		private AutoResetEvent ProcWaitEvent;
		private bool WatcherTerminate;
		/// <summary>
		/// Lower-cased paths whose import failed. A later Changed event for a path in this list
		/// sends it back to the import thread; the path leaves the list once it imports or is ruled
		/// out.
		/// </summary>
		private LimitArrayList ImportErrorArray = new LimitArrayList();
		/// <summary>
		/// WatcherProc adds paths and ImportExcute takes them, so the queue is the synchronized
		/// wrapper. Import checks a copy of it to avoid adding a path twice.
		/// </summary>
		private Queue ChangePathQueue = Queue.Synchronized(new Queue());
		/// <summary>
		/// Used as a lock around every library change. It starts signalled so the first WaitOne
		/// passes. Each WaitOne is paired with a Set, either in finally or on the early return
		/// taken while stopping.
		/// </summary>
		private AutoResetEvent DatabaseAccessWait = new AutoResetEvent(true);

		private System.Runtime.Remoting.Channels.Tcp.TcpChannel Channel;
		private RemoteEvent RmtEvent;
		private System.Runtime.Remoting.ObjRef Objref;
		private DriveWatcher DriveChangeWatcher;
		private Thread ImportThread;
		/// <summary>
		/// Manual-reset, so it stays signalled until ImportExcute resets it;
		/// FileChangedEvent_iTunesFolder tests it with WaitOne(0) to see whether imports are
		/// pending.
		/// </summary>
		private ManualResetEvent ImportExcuteEvent;
		/// <summary>
		/// The import thread and the library-writing methods check this after they wake or take
		/// DatabaseAccessWait, so Stop can end work in progress.
		/// </summary>
		private bool ImportProcTerminateF;

		/// <summary>
		/// Set in Init with a separator on the end; paths are checked for containing it.
		/// </summary>
		private string iTunesDestPath = "";
		private FileSystemWatcher iTunesXmlWatcher;
		/// <summary>
		/// AAC tracks imported under iTunesDestPath, waiting for their metadata update when the
		/// watched XML file changes.
		/// </summary>
		private Queue M4APathQueue = Queue.Synchronized(new Queue());

		//外部プロセスで保持したままとなるリソースハンドラの解放の為にWin32APIを使用する
		[DllImport("kernel32")]
		extern static IntPtr CreateFile(
			[MarshalAs(UnmanagedType.LPWStr)]
			string lpFileName,
			uint dwDesiredAccess,
			uint dwShareMode,
			IntPtr lpSecurityAttributes,
			uint dwCreationDisposition,
			uint dwFlagsAndAttributes,
			IntPtr hTemplateFile
			);

		[DllImport("kernel32")]
		extern static bool CloseHandle(
		    IntPtr hHandle
		    );

		public FolderWatcher()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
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
			// 
			// FolderWatcher
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(0, 0);
			this.ClientSize = new System.Drawing.Size(0, 0);
			this.Name = "FolderWatcher";
			this.Text = "FolderWatcher";
		}
		#endregion

		/// <summary>
		/// Returns false at the first failure: no database file, or any failing PCMan setup call.
		/// Remoting starts only after MusicLib is set, so a remote folder request cannot arrive
		/// before the library exists.
		/// </summary>
		public bool Init()
		{
			string Path = GetDatabasePath();
			if (Path == null || Path == "" || File.Exists(Path) == false)
			{
				return false;
			}

			PCMan = new VirtualPCManager();
			if (PCMan.Init(Path) == false)
			{
				return false;
			}
			if (PCMan.AppliGS() == false)
			{
				return false;
			}
			if (PCMan.AppliOmgNoPlugin() == false)
			{
				return false;
			}

//  StringTable読み込み
			ResourceManager Rm = new ResourceManager("NordaLio.MusicServer.Service.McFolderWatcher.Resource.Strings", Assembly.GetEntryAssembly());
			// Reads the resource table from the entry assembly, so the host executable must embed
			// it.
			PCMan.SetDefaultTitle(Rm.GetString("String_NoTitle"), Rm.GetString("String_Unknown"));

			MusicLib = (VirtualMusicLibrary)PCMan.GetObject(ObjectType.MusicLibrary);
			GeneralFile = MusicLib.GeneralFile;

			// リモート設定
			RemoteStart();
			// The separator on the end keeps the substring tests in AddSuperviseFolder and
			// ImportExcute from matching a folder whose name only starts the same.
			iTunesDestPath = VirtualMusicLibrary.GetiTuneDestAudioPath() + DirSep;

			return true;
		}
		//========================================================================
        
        public bool Exit()
        {
            // Stays true when PCMan was never created, for example after Init failed early.
            bool Complete = true;

            if (PCMan != null)
            {
                Complete = PCMan.Exit();
            }
			// Runs even if PCMan.Exit reports failure.
			RemoteStop();
            return Complete;
        }
       
		#region リモート関連
		/// <summary>
		/// Probes for a free port and stores it in the registry. Any channel that already owns that
		/// localhost URL is unregistered, for example one left by an earlier RemoteStart in the
		/// same process. Then a TcpChannel is registered on that port.
		/// </summary>
		private void RemoteStart()
		{
			int Port;
			Port = WriteRegisterPort();
			if (Port != -1)
			{
				IChannel[] channels = null;

				// 既に指定されたチャンネルが登録されていたら、一旦削除する
				String chUrl = "tcp://localhost:" + Port;
				String ownedUri;
				String objUri;

				channels = ChannelServices.RegisteredChannels;
				// Channels that cannot parse a tcp URL throw; the exception is swallowed so the
				// rest are still checked.
				for (var i = 0; i < channels.Length; i++) {
					try{
						// Parse gives the channel URL part for a URL this channel understands; a
						// match means the channel already serves this port.
						ownedUri = channels[i].Parse(chUrl + "/mainuri", out objUri);
						if (ownedUri != null && ownedUri.Equals(chUrl)) {
							// 削除
							ChannelServices.UnregisterChannel(channels[i]);
						}
					}catch(Exception){
						// do nothing
					}
				}

				IDictionary ChannelProps = new Hashtable();
				ChannelProps["port"] = Port;
				// The channel refuses connections from other machines, so only local processes can
				// send folder changes.
				ChannelProps["rejectRemoteRequests"] = true;
				Channel = new TcpChannel(ChannelProps, null, null);
				ChannelServices.RegisterChannel(Channel, false);

				RmtEvent = new RemoteEvent();
				Objref = System.Runtime.Remoting.RemotingServices.Marshal(RmtEvent, "mainuri");

				RmtEvent.FolderChangeEvent += new FolderChangeEventHandler(WatcherFolderChange);
			}
		}


		private void RemoteStop()
		{
			if (RmtEvent != null)
			{
				System.Runtime.Remoting.RemotingServices.Disconnect(RmtEvent);
			}

			if (Channel != null)
			{
				System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(Channel);
			}
		}
		#endregion

		#region ファイルウォッチャー
		/// <summary>
		/// Stop runs first, so Start can also restart. Watchers and FolderHandles must exist before
		/// AddSuperviseFolder runs for each registry folder.
		/// </summary>
		public void Start()
		{
			Stop();
			// What Stop ended is cleared, so a restart can run its import thread again.
			ImportThread = null;
			ImportProcTerminateF = false;
			DriveChangeWatcher = new DriveWatcher();
			DriveChangeWatcher.DriveChange += new FolderChangeEventHandler(DriveChange);
			DriveChangeWatcher.Start();

			Watchers = new ArrayList();
			FolderHandles = new ArrayList();
			WatcherTerminate = false;
			// Stop sets WatcherProcThread back to null, so a new thread and wait event are made on
			// every Start.
			if (WatcherProcThread == null)
			{
				ProcWaitEvent = new AutoResetEvent(false);
				WatcherProcThread = new Thread(new ThreadStart(WatcherProc));
				WatcherProcThread.Priority = ThreadPriority.Lowest;
				WatcherProcThread.Start();
			}

			string[] pathes;
			int num;

			// Gives 0 when the Import key is missing, and then no folder is watched until a remote
			// or drive event adds one.
			num = GetImportPathes(out pathes);
			for (int i = 0; i < num; i++)
			{
				AddSuperviseFolder(pathes[i]);
			}
		}

		/// <summary>
		/// Shutdown order: first the import thread, woken from both of its possible waits, then the
		/// watchers and folder handles, then WatcherProc, the drive watcher and the XML watcher.
		/// Each step checks for null, so Stop can run when nothing was started.
		/// </summary>
		public void Stop()
		{
#region import thread stop
			// inport thread stop
			if (ImportThread != null && ImportThread.ThreadState != ThreadState.Stopped)
			{
				// The flag is set before the Sets so the woken thread sees it at once.
				ImportProcTerminateF = true;

				if (this.DatabaseAccessWait != null)
				{
					// Releases a thread blocked on the library lock; it then sees the flag and
					// returns.
					DatabaseAccessWait.Set();
				}

				if (ImportExcuteEvent != null)
				{
					ImportExcuteEvent.Set();
				}

				// Blocks until the import thread returns, so an import already running delays
				// Stop.
				ImportThread.Join();
			}
#endregion

			if (Watchers != null)
			{
				FileSystemWatcher Watcher = null;
				for (int i = 0; i < Watchers.Count; i++)
				{
					Watcher = (FileSystemWatcher)Watchers[i];
					if (Watcher.EnableRaisingEvents == true)
					{
						try
						{
							// Turning a watcher off can throw, for example when its folder is
							// gone; this is ignored so the rest still stop.
							Watcher.EnableRaisingEvents = false;
						}
						catch (Exception)
						{
						}
					}
				}

				Watchers.Clear();
				Watchers = null;
			}

			if (FolderHandles != null)
			{
				for (int i = 0; i < FolderHandles.Count; i++)
				{
					ReleaseReadOnlyFolder((IntPtr)FolderHandles[i]);
				}
				FolderHandles.Clear();
				FolderHandles = null;
			}

			// The flag comes before the Set because WatcherProc reads it at the top of its loop.
			// Events still in WatcherEventQueue are not handled and stay queued.
			WatcherTerminate = true;
			if (WatcherProcThread != null)
			{
				ProcWaitEvent.Set();
				WatcherProcThread.Join();
				WatcherProcThread = null;
				ProcWaitEvent = null;
			}

			if (DriveChangeWatcher != null)
			{
				// The stopped watcher is kept here; Start replaces it with a new one.
				DriveChangeWatcher.Stop();
			}

			if (iTunesXmlWatcher != null)
			{
				if (iTunesXmlWatcher.EnableRaisingEvents == true)
				{
					try
					{
						iTunesXmlWatcher.EnableRaisingEvents = false;
					}
					catch (Exception)
					{
					}
				}
				iTunesXmlWatcher = null;
			}
		}
//-------

		/// <summary>
		/// 指定のフォルダに対する監視
		/// </summary>
		/// <param name="path">監視対象folder path</param>
		/// <returns></returns>
		private FileSystemWatcher CreateWatcher(string path)
		{
			// Returns null when the folder is missing or setup throws; AddSuperviseFolder then
			// adds nothing.
			FileSystemWatcher Watcher = null;

			if (Directory.Exists(path) == true)
			{
				try
				{
					Watcher = new FileSystemWatcher();
					// Not set: this form never gets a window handle, so Windows calls the handlers directly,
					// while Mono would BeginInvoke them on the form and drop every event.
					// Watcher.SynchronizingObject = this;
					//すべてのイベントをリンク
					Watcher.Changed += new FileSystemEventHandler(FileChangedEvent);
					Watcher.Created += new FileSystemEventHandler(FileChangedEvent);
					Watcher.Deleted += new FileSystemEventHandler(FileChangedEvent);
					Watcher.Renamed += new RenamedEventHandler(FileRenamedEvent);
					Watcher.Error += new ErrorEventHandler(FileWatcherErrorEvent);
					//監視対象フォルダを指定
					Watcher.Path = path;
					// Subfolders are watched too, so one watcher covers a whole import tree.
					Watcher.IncludeSubdirectories = true;
					//通知フィルタを設定
					Watcher.NotifyFilter = (NotifyFilters)0;
					Watcher.NotifyFilter |= NotifyFilters.FileName;
					Watcher.NotifyFilter |= NotifyFilters.DirectoryName;
					Watcher.NotifyFilter |= NotifyFilters.LastWrite;
					Watcher.NotifyFilter |= NotifyFilters.CreationTime;
					//監視を開始
					Watcher.EnableRaisingEvents = true;
				}
				catch (Exception)
				{
					Watcher = null;
				}
			}
			return Watcher;
		}
		//=========================================================

		private FileSystemWatcher CreateiTunesWatcher()
		{
			// Made only when metadata comes from the XML file. It watches that folder alone,
			// without subfolders, for creation-time changes.
			FileSystemWatcher Watcher = null;

			if (M4AInfo.Metod != GetM4AMetaMethod.XML)
			{
				return Watcher;
			}

			string iTunesPath;
			iTunesPath = VirtualMusicLibrary.GetMyMusicPath() + @"\iTunes";
			if (Directory.Exists(iTunesPath) == true)
			{
				try
				{
					Watcher = new FileSystemWatcher();
					// Not set: this form never gets a window handle, so Windows calls the handlers directly,
					// while Mono would BeginInvoke them on the form and drop every event.
					// Watcher.SynchronizingObject = this;

					//すべてのイベントをリンク
					Watcher.Changed += new FileSystemEventHandler(FileChangedEvent_iTunesFolder);

					//監視対象フォルダを指定
					Watcher.Path = iTunesPath;
					Watcher.IncludeSubdirectories = false;

					//通知フィルタを設定
					Watcher.NotifyFilter = (NotifyFilters)0;
					Watcher.NotifyFilter |= NotifyFilters.CreationTime;

					//監視を開始
					Watcher.EnableRaisingEvents = true;
				}
				catch (Exception)
				{
					Watcher = null;
				}
			}
			return Watcher;
		}


		/// <summary>
		/// フォルダに対し、Read Only属性を付ける
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private IntPtr SetReadOnlyFolder(string path)
		{
			// Opens and holds a handle on the folder for as long as it is watched. Stop and
			// DeleteSuperviseFolder close it through ReleaseReadOnlyFolder.
			IntPtr Folder = IntPtr.Zero;

            Folder = CreateFile(path, 0x40000000, 0x00000001 | 0x00000002, IntPtr.Zero, 3, 0x02000000, IntPtr.Zero);
			// The failure value -1 is turned into IntPtr.Zero, which ReleaseReadOnlyFolder skips.
			if ((int)Folder == -1)
			{
				Folder = IntPtr.Zero;
			}

			return Folder;
		}

		private void ReleaseReadOnlyFolder(IntPtr handle)
		{
			// Skipping zero means a failed open stored in FolderHandles does no harm on release.
			if (handle != IntPtr.Zero)
			{
				CloseHandle(handle);
			}
		}

		//=========================================================
		// リモート追加削除
		private void WatcherFolderChange(object sender, FolderChangeEventArgs args)
		{
			// Doubled backslashes are collapsed before the swap to DirSep; "D:\\Music" becomes
			// "D:\Music", and "D:/Music" under Mono.
			string Path = args.Path.Replace(@"\\", @"\").Replace(@"\", DirSep);
			if (args.Type == FolderChangeType.Add)
			{
				AddSuperviseFolder(Path);
			}
			else
			{
				DeleteSuperviseFolder(Path);
			}
		}

		/// <summary>
		/// Does nothing when the folder is already watched or no watcher can be made. Otherwise the
		/// watcher and its folder handle are added at the same index.
		/// </summary>
		private bool AddSuperviseFolder(string path)
		{
			bool ret = false;
			FileSystemWatcher NewWatcher = null;

			int index = SearchSuperviseFolder(path);
			if (index == -1)
			{
				NewWatcher = CreateWatcher(path);
				if (NewWatcher != null)
				{
					Watchers.Add(NewWatcher);
					FolderHandles.Add(SetReadOnlyFolder(path));
					ret = true;
					if (M4AInfo.Metod == GetM4AMetaMethod.XML ) {
						// With the separator added, "D:\Mus" cannot match a destination under
						// "D:\Music\". The test is contains, not starts-with.
						path = path + DirSep;
						if (iTunesDestPath.ToLower().IndexOf(path.ToLower()) != -1) {
							iTunesXmlWatcher = CreateiTunesWatcher();
						}
					}
				}
			}
            
			return ret;
		}

		/// <summary>
		/// Removes the watcher and its handle only; tracks already in the library stay.
		/// </summary>
		private bool DeleteSuperviseFolder(string path)
		{
			bool ret = false;

			int index = SearchSuperviseFolder(path);
			if (index != -1)
			{
				FileSystemWatcher Watcher;
				Watcher = (FileSystemWatcher)Watchers[index];
				Watcher.EnableRaisingEvents = false;
				Watchers.RemoveAt(index);
				ReleaseReadOnlyFolder((IntPtr)FolderHandles[index]);
				FolderHandles.RemoveAt(index);
				ret = true;
				if (iTunesXmlWatcher != null) {
					path = path + DirSep;
					if (iTunesDestPath.ToLower().IndexOf(path.ToLower()) != -1) {
						iTunesXmlWatcher.EnableRaisingEvents = false;
						iTunesXmlWatcher = null;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Compares whole paths without regard to case. A trailing separator counts, so "D:\Music\"
		/// and "D:\Music" differ.
		/// </summary>
		private int SearchSuperviseFolder(string path)
		{
			int result = -1;
			FileSystemWatcher Watcher = null;

			if (Watchers != null)
			{
				int num = Watchers.Count;
				for (int i = 0; i < num; i++)
				{
					Watcher = (FileSystemWatcher)Watchers[i];
					if (path.ToLower().Equals(Watcher.Path.ToLower()))
					{
						result = i;
						break;
					}
				}
			}
			return result;
		}
        
		//=========================================================
		private void FileChangedEvent(object sender, FileSystemEventArgs e)
		{
			FileWatcherProcEvent data;

			lock (WatcherEventQueue)
			{
				data = new FileWatcherProcEvent(sender, e);
				WatcherEventQueue.Enqueue(data);
				ProcWaitEvent.Set();
			}
		}

		/// <summary>
		/// Acts only while no import is pending (the event is unsignalled) and only when the
		/// changed file is the XML path. Queued AAC paths are then drained under the library lock.
		/// </summary>
		private void FileChangedEvent_iTunesFolder(object sender, FileSystemEventArgs e)
		{
			// WaitOne(0) tests without blocking, and on a manual-reset event it does not clear the
			// signal.
			if (ImportExcuteEvent != null && !ImportExcuteEvent.WaitOne(0, false)) 
			{
				if (ImportProcTerminateF) return ;
				// ATLの設定がiTunesXMLの場合

				if (M4AInfo.Get_iTunesXmlPath().ToLower().Equals(e.FullPath.ToLower()))
				{
					DatabaseAccessWait.WaitOne();
					try
					{
						while (M4APathQueue.Count>0)
						{
							// A throw ends the drain; the path that failed is already dequeued,
							// and the rest stay for the next XML change.
							MusicLib.AllTracks.UpdateM4AMetadata((string)M4APathQueue.Dequeue());
						}
					}
					catch (Exception)
					{
					}
					finally
					{
						DatabaseAccessWait.Set();
					}
				}
			}
		}

		private void FileRenamedEvent(object sender, RenamedEventArgs e)
		{
			FileWatcherProcEvent data;
			lock (WatcherEventQueue)
			{
				data = new FileWatcherProcEvent(sender, e);
				WatcherEventQueue.Enqueue(data);
				ProcWaitEvent.Set();
			}
		}

		private void FileWatcherErrorEvent(object sender, ErrorEventArgs e) 
		{
			try
			{
				// Any other exception type fails the cast and lands in the catch below, so it is
				// dropped.
				Int32 ErrorCode = ((System.ComponentModel.Win32Exception)e.GetException()).ErrorCode;

				if (ErrorCode == unchecked((int)AccessError))
				{
					FileWatcherProcEvent data;

					lock (WatcherEventQueue)
					{
						data = new FileWatcherProcEvent(sender, e);
						WatcherEventQueue.Enqueue(data);
						ProcWaitEvent.Set();
					}
				}
			}
			catch (Exception)
			{
			}

		}

		//===================================
		private string GetDatabasePath()
		{
			// Uses the InstallPath value when the key and the value exist; otherwise the folder of
			// the entry executable.
			RegistryKey Key;
			Key = Registry.LocalMachine.OpenSubKey(FolderWatcher.RegKeyName);
			string EntryFilePath = Assembly.GetEntryAssembly().Location;

			string InstallPath;
			if (Key == null)
			{
				InstallPath = Directory.GetParent(EntryFilePath).FullName;
			}
			else
			{
				string Value = (string)Key.GetValue(FolderWatcher.PathValue);
				if (Value == null)
				{
					InstallPath = Directory.GetParent(EntryFilePath).FullName;
				}
				else
				{
					InstallPath = Value;
				}
				Key.Close();
			}


			return InstallPath + MusicServer.Service.McFolderWatcher.FolderWatcher.DatabaseName;
		}



		/// <summary>
		/// Every value in the Import key except "index" is taken as a folder path. With values
		/// "index", "a" and "b", the array has 2 entries; a key holding only one value gives 0 and
		/// pathes stays null.
		/// </summary>
		private int GetImportPathes(out string[] pathes)
		{
			int Count = 0;
			pathes = null;

			RegistryKey Key;
			Key = Registry.LocalMachine.OpenSubKey(FolderWatcher.RegKeyName + @"\" + FolderWatcher.ImportKey, false);
			if (Key != null)
			{
				int i = 0;
				string[] Values = Key.GetValueNames();
				if ((Values.Length - 1) > 0)	// indexは除く
				{
					pathes = new string[Values.Length-1];
					for (int j=0;j<Values.Length;j++) {
						if (!Values[j].Equals(FolderWatcher.IndexValue)) {
							pathes[i] = ((string)Key.GetValue(Values[j])).Replace(@"\", DirSep);
							i++;
						}
					}
					Count = pathes.Length;
				}
				Key.Close();
			}

			return Count;
		}

		/// <summary>
		/// Handles one event at a time with a 100 ms pause after each, and blocks on ProcWaitEvent
		/// when the queue is empty. Count is read outside the lock because only this thread
		/// dequeues.
		/// </summary>
		private void WatcherProc()
		{
			FileWatcherProcEvent Data;
			for (;;)
			{
				if (WatcherTerminate == true)
				{
					return;
				}

				if (WatcherEventQueue.Count > 0)
				{
					lock (WatcherEventQueue)
					{
						Data = (FileWatcherProcEvent)WatcherEventQueue.Dequeue();
					}
					if (Data.ErrorEvent == true)
					{
						ErrorEventArgs Args;
						Win32Exception er;
						Args = Data.ErrorEventArgs;
						er = (Win32Exception)Args.GetException();
						if ((unchecked((int)AccessError)) == er.ErrorCode)
						{
							// Access errors stop the watcher that raised them and remove the
							// library tracks under its folder.
							DeleteSuperviseFolderByError((FileSystemWatcher)Data.Sender);
						}
					}
					else
					{
						FileSystemEventArgs Args;
						Args = Data.EventArgs;
						// Changed and Created both go to Import, which checks Changed first when a
						// change type has both flags.
						if ((Args.ChangeType & WatcherChangeTypes.Changed) != 0)
						{
							//変更時、リネーム時、ファイル作成イベント
							Import(Args.FullPath, (FileSystemWatcher)Data.Sender, Args.ChangeType);
						}
						if ((Args.ChangeType & WatcherChangeTypes.Created) != 0)
						{
							Import(Args.FullPath, (FileSystemWatcher)Data.Sender, Args.ChangeType);
						}

						if ((Args.ChangeType & WatcherChangeTypes.Deleted) != 0)
						{
							// The whole path is passed, so DeleteFile removes that file or every
							// track below that folder.
							Delete(Args.FullPath);
						}
						if ((Args.ChangeType & WatcherChangeTypes.Renamed) != 0)
						{
							RenamedEventArgs Renamed;
							Renamed = (RenamedEventArgs)Args;
							Rename((FileSystemWatcher)Data.Sender, Renamed.FullPath, Renamed.OldFullPath);
						}
					}
					GC.Collect();
					Thread.Sleep(100);
				}
				else
				{
					GC.Collect();
					ProcWaitEvent.WaitOne();
				}
			}
		}

		/// <summary>
		/// One queued event; ErrorEvent says which args field is set, and the other is null.
		/// </summary>
		private struct FileWatcherProcEvent
		{
			public bool ErrorEvent;
			public object Sender;
			public FileSystemEventArgs EventArgs;
			public ErrorEventArgs ErrorEventArgs;

			public FileWatcherProcEvent(object sender, FileSystemEventArgs args)
			{
				ErrorEvent = false;
				Sender = sender;
				EventArgs = args;
				ErrorEventArgs = null;
			}

			public FileWatcherProcEvent(object sender, ErrorEventArgs args)
			{
				ErrorEvent = true;
				Sender = sender;
				EventArgs = null;
				ErrorEventArgs = args;
			}
		}

		/// <summary>
		/// 対策用
		/// フォルダー生成でWATCHER_CHANGE_TYPE_CREATEDが飛んでくる
        /// ミスプレーの為の対策
		/// </summary>
		/// <param name="path"></param>
		/// <param name="watcher"></param>
		/// <param name="type"></param>
		private void Import(string path, FileSystemWatcher watcher, WatcherChangeTypes type)
		{
            string[] tmpArray;
            ArrayList tmpList = new ArrayList();
			try
			{
				// A Changed event only retries a path that failed before; changes to files already
				// imported are ignored.
				if ((type & WatcherChangeTypes.Changed) != 0)
				{
					// The list holds lower-cased paths, so the lookup lower-cases too.
					if (ImportErrorArray.IndexOf(path.ToLower()) != -1)   //ミスだったか・・・・
					{
						// Gives the path with the case used on disk, measured from the watcher
						// root, so queued paths can be compared exactly.
						path = GetRealPath(path, watcher.Path);

						if (ChangePathQueue.Count > 0)
						{
							// Scans a copy of the queue, because the ImportExcute thread may
							// dequeue while this runs; the path compare is case-sensitive.
							tmpArray = new String[ChangePathQueue.Count];
							ChangePathQueue.CopyTo(tmpArray, 0);

							tmpList.AddRange(tmpArray);

							if (tmpList.IndexOf(path) == -1)
							{
								ChangePathQueue.Enqueue(path);
							}
						}
						else
						{
							ChangePathQueue.Enqueue(path);
						}
						// Stays null until the first Created event starts the import thread; until
						// then retried paths just wait in the queue.
						if (ImportExcuteEvent != null)
						{
							ImportExcuteEvent.Set();
						}
					}
				}
				else if ((type & WatcherChangeTypes.Created) != 0)
				{
					// The import thread is started on the first Created event and not again; Start
					// sets ImportThread back to null.
					if (this.ImportThread == null)
					{
						this.ImportExcuteEvent = new ManualResetEvent(false);
						this.ImportThread = new Thread(new ThreadStart(ImportExcute));
						this.ImportThread.Name = "Import Thread"; // ATLログ識別用
						ImportThread.Start();
					}

					DirectoryInfo DirInfo = new System.IO.DirectoryInfo(path);
					// DirectoryInfo also reads a file's attributes; the Directory flag picks the
					// file branch or the folder branch.
					if ((DirInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
					{
						//ファイルだった
						FileInfo FileInfo = new System.IO.FileInfo(path);
						if (FileInfo.Exists)
						{
							string ext;
							ext = FileInfo.Extension.ToLower();
							// The supported extensions are compared with the lower-cased
							// extension, dot included, such as ".mp3".
							ArrayList list = new ArrayList(MusicLib.GetSupportedFileExtensions());
							if (list.IndexOf(ext) != -1)
							{
								path = GetRealPath(path, watcher.Path);

								if (ChangePathQueue.Count > 0)
								{
									tmpArray = new String[ChangePathQueue.Count];
									ChangePathQueue.CopyTo(tmpArray, 0);

									tmpList.AddRange(tmpArray);

									if (tmpList.IndexOf(path) == -1)
									{
										ChangePathQueue.Enqueue(path);
									}
								}
								else
								{
									ChangePathQueue.Enqueue(path);
								}
								if (ImportExcuteEvent != null)
								{
									ImportExcuteEvent.Set();
								}
							}
						}
					}
					else if (DirInfo.Exists)
					{
						path = GetRealPath(path, watcher.Path);
						// A new folder is imported right here on the WatcherProc thread, not
						// queued.
						ImportFolder(path);
					}
				}
			}
			catch (Exception)
			{
			}
		}

#region インポート処理ハンドラ
		/// <summary>
		/// Delays each import until the file stops changing. It waits for a signal, then sleeps 4
		/// s; the head file is imported only when it can be opened for writing. After the first
		/// signal later waits time out every 4 s, so locked files are retried without new events.
		/// Example: one file copied in raises Created, the thread wakes, sleeps 4 s, sees no new
		/// signal and imports it if the copy has finished.
		/// </summary>
		private void ImportExcute()
		{
			Track Info = null;
			int EventWaitTime = -1;
			string path;

			bool ret;
			FileStream stream = null;

			int Cnt;
			bool IsChangeF = true;

			for (;;)
			{
				ret = ImportExcuteEvent.WaitOne(EventWaitTime, false);

				// スレッド終了処理
				if (ImportProcTerminateF)
				{
					return;
				}

				// WaitOneが帰ってきた理由が処理キューのインサート
				// ＝＞ ファイル転送中
				if (ret)
				{
					EventWaitTime = 4000;  // 次の処理まで4秒待ち
					ImportExcuteEvent.Reset();
					System.Threading.Thread.Sleep(4000);

					// With two or more paths queued it goes on even if new signals came during the
					// sleep.
					if (ChangePathQueue.Count <= 1)
					{
						// これ以上キューデータの追加が無ければ
						// 先に進む
						if (ImportExcuteEvent.WaitOne(0, false))
						{
							// 新規追加で待機中、もう少し待つ
							continue;
						}
					}

					IsChangeF = true;
           			// Peek, not Dequeue: the head stays until it is imported or found gone. This
           			// branch tries only the head on each wake.
           			path = (string)ChangePathQueue.Peek();
					if (!path.Equals(""))
					{
						// 変更イベントは立て続けに起こる
						// 簡易的にストリーム取得による排他判断とその待ちのみのチェック
						stream = null;
						try 
						{
							// Opening for write and closing at once is only a probe; it throws
							// IOException while another process holds the file.
							stream = File.Open(path, FileMode.Open, FileAccess.Write);
							stream.Close();
						}
						catch (IOException)
						{
							// 排他中. A file that is gone by now is taken off the queue.
							IsChangeF = !File.Exists(path);
						}
						catch (Exception)
						{
						
						}
						if (IsChangeF)
						{
							ChangePathQueue.Dequeue();
							Info = ImportFile(path);
							// iTunesで追加された場合の処理
							if (M4AInfo.Metod == GetM4AMetaMethod.XML) {
								if (Info != null)
								{
									if (Info.Codec == (int)Codec.AACMP4)
									{
										// Only files under iTunesDestPath wait for the XML
										// metadata update.
										if (path.ToLower().IndexOf(iTunesDestPath.ToLower()) != -1)
										{
											M4APathQueue.Enqueue(path);
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// 監視数以下の個数でタイムアウトしたら処理データ（ファイル数）がある分を処理
					Cnt = ChangePathQueue.Count;
					// Cnt is fixed before the loop. A locked head stays in place and is peeked
					// again on each pass, so the entries behind it wait for the next timeout.
					for (int i = 0; i < Cnt; i++)
					{
						IsChangeF = true;
						path = (string)ChangePathQueue.Peek();
						if (!path.Equals(""))
						{
							stream = null;
							try 
							{
								stream = File.Open(path, FileMode.Open, FileAccess.Write);
								stream.Close();
							}
							catch (IOException)
							{
								IsChangeF = !File.Exists(path);
							}
							catch (Exception)
							{
							
							}
						}
						if (IsChangeF)
						{
							ChangePathQueue.Dequeue();
							Info = ImportFile(path);
							if (Info != null) {
								if (M4AInfo.Metod == GetM4AMetaMethod.XML) {
									if (Info.Codec == (int)Codec.AACMP4)
									{
										if (path.ToLower().IndexOf(iTunesDestPath.ToLower()) != -1)
										{
											M4APathQueue.Enqueue(path);
										}
									}
								}
							}
						}
					}
					// Once empty, the thread waits with no timeout until Import signals again.
					if (ChangePathQueue.Count == 0)
					{
						//データなくなったから無限待ち
						EventWaitTime = -1;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the file is skipped or fails. Paths over 255 characters and files in
		/// the content folder are dropped from the retry list, so later Changed events leave them
		/// alone. The library may hold at most MAX_ALBUM * MAX_TRACK tracks.
		/// </summary>
		private Track ImportFile(string path)
		{
			Track Info = null;
            int Index;

			// 長すぎるパスは取り込まない
			if (path.Length > 255) {
				if ((Index = ImportErrorArray.IndexOf(path.ToLower())) != -1)
				{
					ImportErrorArray.RemoveAt(Index);
				}
				return Info;
			}
			// コンテンツフォルダ以下は取り込みしない
			if (CheckMcrewContentPathFile(path))
			{
				if ((Index = ImportErrorArray.IndexOf(path.ToLower())) != -1)
				{
					ImportErrorArray.RemoveAt(Index);
				}
				return Info;
			}

			int Count = MusicLib.GetGenericItemCount(ObjectClass.Track);
			if (		!IsAlreadyExistFile(path)
					&&	Count < (VirtualMusicLibrary.MAX_ALBUM * VirtualMusicLibrary.MAX_TRACK))
			{
				Disc Disc = null;
				Info = ImportCore(path, out Disc);
			}
			return Info;
		}

// コンテンツフォルダ以下のファイルか否かのチェック
		private bool CheckMcrewContentPathFile(string path)
		{
			// Only the file's own folder is compared, so files in subfolders of the content path
			// still import. With ContentPath "C:\C\", "C:\C\a.mp3" gives "c:\c" on both sides and
			// is skipped, while "C:\C\sub\a.mp3" is not.
			bool ret = false;

			RegistryKey Key;
			string Value = "";
			string filePath = "";

			Key = Registry.LocalMachine.OpenSubKey(FolderWatcher.RegKeyName);
			if (Key != null)
			{
				Value = (string)Key.GetValue(FolderWatcher.ContentValue);
				Key.Close();
			}

			if (Value != null && Value != "")
			{
				if (Value.Substring(Value.Length - 1, 1) == DirSep)
				{
					Value = Value.Substring(0, Value.Length - 1);
				}
				filePath = (new System.IO.FileInfo(path)).DirectoryName;
				if (filePath.Substring(filePath.Length - 1, 1) == DirSep)
				{
					filePath = filePath.Substring(0, filePath.Length - 1);
				}
				
				// フォルダパスは大文字小文字を無視して比較する
				if (Value.ToLower().Equals(filePath.ToLower())) {
					ret = true;
				}
			}

			return ret;
		}

		private void ImportFolder(string folderPath)
		{
			ArrayList FilePathArray = new ArrayList();
			int Index;
			int fileCount;
			string filePath;

			Format[] formats;

			// Each extension is mapped to a Format; GetFilepaths searches by those values.
			string[] tmpExts = MusicLib.GetSupportedFileExtensions();
			formats = new Format[tmpExts.Length];
			for (int i = 0; i < tmpExts.Length; i++)
			{
				switch (tmpExts[i])
				{
					case ".mp3":
						formats[i] = Format.MP3;
						break;

					case ".wav":
						formats[i] = Format.WAV;
						break;

					case ".omg":
						formats[i] = Format.OpenMG;
						break;

					case ".oma":
						formats[i] = Format.OMA;
						break;

					case ".wma":
						formats[i] = Format.WindowsMedia;
						break;

					case ".m4a":
						formats[i] = Format.MPEG4Audio;
						break;

					default:
						break;
				}
			}

			// The import runs on the caller's thread. Each file not yet in the library goes
			// through ImportCore, which takes the library lock per file.
			if (GetFilepaths(ref FilePathArray, folderPath, formats))
			{
				fileCount = MusicLib.GetGenericItemCount(ObjectClass.Track);
				for (int j = 0; j < FilePathArray.Count; j++)
				{
					filePath = (string)FilePathArray[j];
					if (filePath.Length > 255)
					{
						if ((Index = ImportErrorArray.IndexOf(filePath.ToLower())) != -1)
						{
							ImportErrorArray.RemoveAt(Index);
						}
					}
					else
					{
						// The cap uses the count read before the loop plus the list position j,
						// which counts every file looked at, including ones already present.
						if (fileCount + j >= (VirtualMusicLibrary.MAX_ALBUM * VirtualMusicLibrary.MAX_TRACK))
						{
							break;
						}

						if (!IsAlreadyExistFile(filePath))
						{
							Disc Disc = null;
							ImportCore(filePath, out Disc);   
						}
						// The entry is cleared and a collection run after each file, so memory
						// from one import is freed before the next.
						FilePathArray[j] = null;			// <--perf
						GC.Collect();						// <--perf
					}
				}
			}
			FilePathArray.Clear();
			FilePathArray = null;
		}


		/// <summary>
		/// Runs under the library lock. The file must lie under a watched folder and open through
		/// GeneralFile.OpenPlay before it is added. A failure puts the path on the retry list;
		/// success or a path outside all watchers takes it off.
		/// </summary>
		private Track ImportCore(string path, out Disc disc)
		{
			int Index;

			Track Info = null;
			disc = null;

			FileSystemWatcher Watcher = null;
			bool HitF = false;

			// Blocks until the library is free. If stopping, it releases the lock and returns
			// null.
			DatabaseAccessWait.WaitOne();
// スレッド終了命令
			if (ImportProcTerminateF)
			{
				DatabaseAccessWait.Set();
				return Info;
			}
			try
			{
				for (int i = 0; i < Watchers.Count; i++)
				{
					Watcher = (FileSystemWatcher)Watchers[i];
					string CheckPath = Watcher.Path;
					if (CheckPath.Substring(CheckPath.Length - 1, 1) != DirSep)
					{
						CheckPath = CheckPath + DirSep;
					}
					// Contains, not starts-with, with a separator added to the root so "D:\Mus"
					// does not cover "D:\Music\x.mp3".
					if (path.ToLower().IndexOf(CheckPath.ToLower()) != -1)
					{
						HitF = true;
						break;
					}
				}
				if (HitF)
				{
					bool ret = GeneralFile.OpenPlay(path);
					if (ret)
					{
						GeneralFile.Close();
						// The library keeps backslash paths, so DirSep is turned back before the
						// add.
						Info = MusicLib.AllTracks.AddItemByWatcher(path.Replace(DirSep, @"\"), RegistType.AutoImport, out disc);
						if (Info != null)
						{
							if ((Index = ImportErrorArray.IndexOf(path.ToLower())) != -1)
							{
								ImportErrorArray.RemoveAt(Index);
							}
						}
						else
						{
							if (ImportErrorArray.IndexOf(path.ToLower()) == -1)
							{
								ImportErrorArray.Add(path.ToLower());
							}
						}
					}
					else
					{
						if (ImportErrorArray.IndexOf(path.ToLower()) == -1)
						{
							ImportErrorArray.Add(path.ToLower());
						}
					}
				}
				else
				{
					if ((Index = ImportErrorArray.IndexOf(path.ToLower())) != -1)
					{
						ImportErrorArray.RemoveAt(Index);
					}
				}
			}
			finally
			{
				DatabaseAccessWait.Set();
			}
			return Info;
		}

		/// <summary>
		/// 既にストアされているかどうかを検索する
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private bool IsAlreadyExistFile(string path)
		{
			bool ret = false;
			// Doubled backslashes are collapsed and DirSep turned back into backslashes to match
			// the form the library stores.
			path = path.Replace(@"\\", @"\").Replace(DirSep, @"\");
			FilterOperation Filter = new FilterOperation(Property.FilePath, Operator.Equal, path);
			TrackCollection TrackList = MusicLib.GetTracksDirect(Filter, null);
			if (TrackList.Count != 0)
			{
				ret = true;
			}
			return ret;
		}
		
		/// <summary>
		/// Goes depth-first, so files of subfolders come before the folder's own files. A folder
		/// that cannot be listed is skipped and true returned; a throw from GetFiles goes to the
		/// caller.
		/// </summary>
		private bool GetFilepaths(ref ArrayList fileArray, string directoryPath, Format[] formats)
		{
			int i, j;
			string[] SubDirs;
			string[] FilePaths = null;

			SubDirs = null;
			try
			{
				SubDirs = Directory.GetDirectories(directoryPath);
			}
			catch (Exception)
			{
				// アクセスできないフォルダは無視する
				return true;
			}

			// The recursive result is not checked; a subfolder that cannot be read only adds
			// nothing.
			for (i = 0; i < SubDirs.GetLength(0); i++)
			{
				GetFilepaths(ref fileArray, SubDirs[i], formats);
			}

			for (i = 0; i < formats.GetLength(0); i++)
			{
				switch (formats[i])
				{
					case Format.OpenMG:
						FilePaths = Directory.GetFiles(directoryPath, "*.omg");
						for (j = 0; j < FilePaths.GetLength(0); j++)
						{
							fileArray.Add(FilePaths[j].Replace(@"\\", @"\"));
						}
						break;

					case Format.OMA:
						FilePaths = Directory.GetFiles(directoryPath, "*.oma");
						for (j = 0; j < FilePaths.GetLength(0); j++)
						{
							fileArray.Add(FilePaths[j].Replace(@"\\", @"\"));
						}
						break;

					case Format.WAV:
						FilePaths = Directory.GetFiles(directoryPath, "*.wav");
						for (j = 0; j < FilePaths.GetLength(0); j++)
						{
							fileArray.Add(FilePaths[j].Replace(@"\\", @"\"));
						}
						break;

					case Format.MP3:
						FilePaths = Directory.GetFiles(directoryPath, "*.mp3");
						for (j = 0; j < FilePaths.GetLength(0); j++)
						{
							fileArray.Add(FilePaths[j].Replace(@"\\", @"\"));
						}
						break;

					case Format.WindowsMedia:
						FilePaths = Directory.GetFiles(directoryPath, "*.wma");
						for (j = 0; j < FilePaths.GetLength(0); j++)
						{
							fileArray.Add(FilePaths[j].Replace(@"\\", @"\"));
						}
						break;

					case Format.MPEG4Audio:
						FilePaths = Directory.GetFiles(directoryPath, "*.m4a");   
						for (j = 0; j < FilePaths.GetLength(0); j++)
						{
							fileArray.Add(FilePaths[j].Replace(@"\\", @"\"));
						}
						break;

					default:
						break;
				}
			}
			return true;
		}
#endregion

		/// <summary>
		/// Finds the watcher by reference, turns it off, takes it out of Watchers and removes the
		/// library tracks under its folder.
		/// </summary>
		private void DeleteSuperviseFolderByError(FileSystemWatcher sender)
		{
			FileSystemWatcher Watcher = null;
			string foldername = "";

			if (Watchers != null)
			{
				int num = Watchers.Count;
				for (int i = 0; i < num; i++)
				{
					Watcher = (FileSystemWatcher)Watchers[i];
					if (Watcher.Equals(sender))
					{
						foldername = Watcher.Path;
						Watcher.EnableRaisingEvents = false;
						Watchers.RemoveAt(i);
						break;
					}
				}
			}
			if (!foldername.Equals(""))
			{
				Delete(foldername);
			}
		}

		/// <summary>
		/// Matches the path exactly, case included. Delete still runs for any non-empty path even
		/// when no watcher matched.
		/// </summary>
		private void DeleteSuperviseFolderByError(string path)
		{
			FileSystemWatcher Watcher = null;

			if (Watchers != null)
			{
				int num = Watchers.Count;
				for (int i = 0; i < num; i++)
				{
					Watcher = (FileSystemWatcher)Watchers[i];
					if (Watcher.Path.Equals(path))
					{
						Watcher.EnableRaisingEvents = false;
						Watchers.RemoveAt(i);
						break;
					}
				}
			}
			if (!path.Equals(""))
			{
				Delete(path);
			}
		}

		/// <summary>
		/// Any exception from DeleteFile is swallowed so WatcherProc keeps going.
		/// </summary>
		private void Delete(string path)
		{
			try
			{
				DeleteFile(path);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Runs under the library lock. It finds tracks by a no-case like match on the path,
		/// removes those at or below it, then removes each disc left with no tracks. Tracks are
		/// walked from the end so DeleteItem(i) does not shift the ones not yet visited.
		/// </summary>
		private void DeleteFile(string path)
		{
			FilterOperation DiscFilter;
			FilterOperation TrackFilter;
			SortOperation Sort;
			TrackCollection Tracks;
			string discName;
			ArrayList deleteDiscNames = new ArrayList();

			FileSystemWatcher Watcher;
			string CheckPath;
			bool HitF = false;

			DatabaseAccessWait.WaitOne();
			// スレッド終了命令
			if (ImportProcTerminateF)
			{
				DatabaseAccessWait.Set();
				return;
			}

			try
			{
				Track Track = null;

				TrackFilter = new FilterOperation(Property.FilePath, Operator.LikeNoCase, path.Replace(DirSep, @"\"));
				Sort = new SortOperation(Property.FileSize, true);
				Tracks = MusicLib.GetTracksDirect(TrackFilter, Sort);
				int num;
				num = Tracks.Count;
				// フォルダに\が付いている時の対策
				path = path.ToLower();
				// The trailing separator is dropped so the boundary test below lines up.
				if (path.Substring(path.Length-1,1) == DirSep)
				{
					path = path.Substring(0,path.Length-1);
				}
				path = path.Replace(@"\\", @"\");
				for (int i = (num - 1); i >= 0; i--)
				{
					HitF = false;
					for (int j = 0; j < Watchers.Count; j++)
					{
						Watcher = (FileSystemWatcher)Watchers[j];
						CheckPath = Watcher.Path;
						if (CheckPath.Substring(CheckPath.Length - 1, 1) != DirSep)
						{
							CheckPath = CheckPath + DirSep;
						}
						if (path.ToLower().IndexOf(CheckPath.ToLower()) != -1)
						{
							HitF = true;
							break;
						}
					}
					// The test uses only path, which does not change in the loop, so it either
					// passes for every track or ends the loop at once.
					if (!HitF)
					{
						break;  // 削除処理外監視フォルダ
					}

					Track = (Track)Tracks[i];
					// 「C:\aaa」を指定すると「C:\aaabbb」も検索される為、その対処
					String fPath;
					fPath = Track.FilePath.ToLower();
					fPath = fPath.Replace(@"\\", @"\").Replace(@"\", DirSep);
					// With path "d:\music\a" (10 characters), "d:\music\ab\x.mp3" has 'b' at index
					// 10 and is kept, while "d:\music\a\x.mp3" has the separator there and is
					// deleted.
					if (fPath.Equals(path) || fPath.Substring(path.Length, 1).Equals(DirSep))
					{
						Track.RegistMeans = RegistType.Unknown;
						discName = Track.DiscName;
						if (deleteDiscNames.IndexOf(discName) == -1)
						{
							deleteDiscNames.Add(discName);
						}
						Tracks.DeleteItem(i);
					}
				}

				// 曲が無くなったディスクを削除する
				if (deleteDiscNames.Count > 0)
				{
					Disc pickDisc = null;
					ObjectCollection DiscColl = null;
					MusicLib.Reading(ObjectClass.Disc);
					for (int i = 0; i < deleteDiscNames.Count; i++)
					{
						TrackFilter = new FilterOperation(Property.DiscName, Operator.Equal, (string)deleteDiscNames[i]);
						Tracks = MusicLib.GetTracksDirect(TrackFilter, Sort);
						// A disc is deleted only when no track with its name is left; the first
						// disc whose Title1 matches is removed.
						if (Tracks != null && Tracks.Count == 0)
						{
							DiscFilter = new FilterOperation(Property.Title1, Operator.Equal, (string)deleteDiscNames[i]);
							DiscColl = MusicLib.AllDiscs.GetFilterCollection(DiscFilter, null);
							if (DiscColl.Count > 0)
							{
								pickDisc = (Disc)DiscColl[0];
								if (pickDisc != null)
								{
									MusicLib.AllDiscs.
										DeleteItemFromObjectID(pickDisc.ObjectID);
								}
							}
						}
					}
				}
			}
			finally
			{
				DatabaseAccessWait.Set();
			}
		}

		private void Rename(FileSystemWatcher watcher, string newPath, string oldPath)
		{
			try
			{
				// Exceptions are swallowed here too; DatabaseAccessWait is released in
				// RenameFile's finally.
				RenameFile(watcher, newPath, oldPath);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Runs under the library lock. A file is handled only if its old extension is supported.
		/// For a folder, both paths get a trailing separator so the replace hits only a whole
		/// folder name. Every matched track gets its path rewritten, and Update saves all changes
		/// at once.
		/// </summary>
		private void RenameFile(FileSystemWatcher watcher, string newPath, string oldPath)
		{
			int Count;
			Track Track = null;
			FilterOperation Filter = null;
			TrackCollection TrackCollection = null;

			int Index;

			DatabaseAccessWait.WaitOne();
			// スレッド終了命令
			if (ImportProcTerminateF)
			{
				DatabaseAccessWait.Set();
				return;
			}
			try
			{
				ArrayList list;
				string ext;
				int DotIndex;
            	DirectoryInfo DirInfo = new System.IO.DirectoryInfo(newPath);
            	if ((DirInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
            	{
					// ファイルだった

					// ファイルの拡張子を判別。リストにないファイルはインポートしない
					ext = "";
					// The old name decides: renaming "a.tmp" to "a.mp3" gets ".tmp" and returns
					// here.
					DotIndex = oldPath.LastIndexOf(".");
					if (DotIndex != -1) 
					{
						ext = oldPath.Substring(DotIndex,oldPath.Length - DotIndex).ToLower();
					}
					list = new System.Collections.ArrayList(MusicLib.GetSupportedFileExtensions());
					if (list.IndexOf(ext) == -1)
					{
						// The return goes through finally, so the lock is still released.
						return;
					}
				} 
				else
				{
                    newPath = newPath.Replace(@"\\", @"\");
					// フォルダに\が付いてない時は末尾に\追加
					if (newPath.Substring(newPath.Length - 1, 1) != DirSep)
					{
						newPath = newPath + DirSep;
					}
                    oldPath = oldPath.Replace(@"\\", @"\");
					// フォルダに\が付いてない時は末尾に\追加
					if (oldPath.Substring(oldPath.Length - 1, 1) != DirSep)
					{
						oldPath = oldPath + DirSep;
					}
				}

				// 監視オブジェクトパス以下のファイルのみを対象とする。
				bool HitF = false;
				Filter = new FilterOperation(Property.FilePath, Operator.LikeNoCase, oldPath.Replace(DirSep, @"\"));
				TrackCollection = MusicLib.GetTracksDirect(Filter, null);
				Count = TrackCollection.Count;
				if (Count > 0)
				{
					FileSystemWatcher CheckWatcher;
					for (Index = 0; Index < Count; Index++)
					{
						// 各パスが監視対象パスに一致しているか？
						HitF = false;
						for (int i = 0; i < Watchers.Count; i++)
						{
							CheckWatcher = (FileSystemWatcher)Watchers[i];
							string CheckPath = CheckWatcher.Path;
							if (CheckPath.Substring(CheckPath.Length - 1, 1) != DirSep)
							{
								CheckPath = CheckPath + DirSep;
							}
							if (oldPath.ToLower().IndexOf(CheckPath.ToLower()) != -1)
							{
								HitF = true;
								break;
							}
						}
						if (!HitF)
						{
							break;  // 変更処理外監視フォルダ
						}
						Track = (Track)TrackCollection[Index];
						string tmpPath = Track.FilePath.Replace(@"\", DirSep);
						// case kept: on Linux GetRealPath finds no file by a lowered path
						tmpPath = tmpPath.Replace(oldPath, newPath);
						Track.FilePath = GetRealPath(tmpPath, watcher.Path).Replace(DirSep, @"\");
					}
					TrackCollection.Update();
				}
			}
			finally
			{
				DatabaseAccessWait.Set();
			}
		}

		/// <summary>
		/// Rebuilds path with the case used on disk. It starts at serachpath, the watcher root, and
		/// looks up one part at a time with GetDirectories or GetFiles, using the part as the
		/// search pattern. Path must start with the root plus one separator. With root "D:\Music",
		/// "D:\music\pop\a.MP3" finds "Pop", then "a.mp3". If a part is not found the path found so
		/// far is returned; on an exception the input comes back unchanged.
		/// </summary>
		private string GetRealPath(string path, string serachpath)
		{
            string returnPath = "";
			try
            {
				DirectoryInfo DirInfo = new System.IO.DirectoryInfo(path);
                DirectoryInfo[] Directories = null;
                int SearchPathIndex = serachpath.Length + 1;

                // Whether path is a folder decides if its last part is looked up among folders or
                // among files.
                if ((DirInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    while (!serachpath.ToLower().Equals(path.ToLower()))
                    {
                        DirInfo = new DirectoryInfo(serachpath);
		                int IndexPos = path.IndexOf(DirSep, SearchPathIndex);
                        if (IndexPos != -1)
                        {
							string serach = path.Substring(SearchPathIndex, IndexPos - SearchPathIndex);
							Directories = DirInfo.GetDirectories(serach);
							if (Directories == null || Directories.Length <= 0)
	                        {
		                        break;
							}
							// The first match is taken when the pattern matches more than one
							// entry.
							serachpath = Directories[0].FullName;
							SearchPathIndex = IndexPos + 1;
                        }
						else
						{
							string serach = path.Substring(SearchPathIndex, path.Length - SearchPathIndex);
							Directories = DirInfo.GetDirectories(serach);
							if (Directories == null || Directories.Length <= 0)
	                        {
		                        break;
							}
							serachpath = Directories[0].FullName;
		                    break;
						}
					}
				}
                else
                {
					FileInfo[] Files;
                    while (!serachpath.ToLower().Equals(path.ToLower()))
                    {
                        DirInfo = new DirectoryInfo(serachpath);
		                int IndexPos = path.IndexOf(DirSep, SearchPathIndex);
                        if (IndexPos != -1)
                        {
							string serach = path.Substring(SearchPathIndex, IndexPos - SearchPathIndex);
							Directories = DirInfo.GetDirectories(serach);
							if (Directories == null || Directories.Length <= 0)
	                        {
		                        break;
							}
							serachpath = Directories[0].FullName;
							SearchPathIndex = IndexPos + 1;
                        }
						else
						{
							string serach = path.Substring(SearchPathIndex, path.Length - SearchPathIndex);
							Files = DirInfo.GetFiles(serach);
							if (Files == null || Files.Length <= 0)
	                        {
		                        break;
							}
							serachpath = Files[0].FullName;
		                    break;
						}
					}
                }
                returnPath = serachpath;
			}
			catch (Exception)
			{
				returnPath = path;
			}
			return returnPath;
		}

		/// <summary>
		/// When a fixed drive arrives, watchers come back for registry folders on it. When any
		/// drive leaves, its watchers are removed and their tracks deleted. Exceptions are
		/// swallowed so the drive watcher keeps running.
		/// </summary>
		private void DriveChange(object sender, FolderChangeEventArgs args)
		{
			string[] pathes = null;
			string drivePath = args.Path;

			try
			{
				if (args.Type == FolderChangeType.Add)
				{
					// USBメモリの挿抜をしてもカタログから消されないための対策
					if (DriveWatcher.GetDriveTypeEx(drivePath) != NordaLio.MusicServer.Library.McVirtualMan.DriveType.Removable)
                    {
                        // 追加は仮想BDでも発生してしまうから、USBドライブ以外
						DirectoryInfo DirInfo = new System.IO.DirectoryInfo(drivePath);
						// Attributes equal to -1 are taken as a drive that cannot be read, so
						// nothing is added.
						if (DirInfo.Attributes != (FileAttributes)(-1))
						{
							int num;

							// "E:\" becomes "E:", which is looked for anywhere in each registry
							// path, so "E:\Music" matches.
							drivePath = drivePath.Replace(@"\", "");
							num = GetImportPathes(out pathes);
							for (int i = 0; i < num; i++)
							{
								if (pathes[i].ToLower().IndexOf(drivePath.ToLower()) != -1)
								{
									AddSuperviseFolder(pathes[i]);
								}
							}
						}
					}
				}
				else
				{
					int num;
					drivePath = drivePath.Replace(@"\", "");
					num = GetImportPathes(out pathes);
					for (int i = 0; i < num; i++)
					{
						if (pathes[i].ToLower().IndexOf(drivePath.ToLower()) != -1)
						{
							DeleteSuperviseFolderByError(pathes[i]);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Tries ports 55000 to 55009 on one socket and keeps the first that binds. The socket is
		/// closed right away, so the port is only probed before TcpChannel takes it. The port is
		/// stored as "$port-fw" under RegKeyName for clients; -1 means none bound and nothing is
		/// written.
		/// </summary>
		private int WriteRegisterPort()
		{
			int port = 55000;
			int tryCountMax  = 10;		//試行数

			int regPort = -1;
			try
			{
				Socket bindSocket = new Socket(AddressFamily.InterNetwork, 
												SocketType.Stream, 
												ProtocolType.Tcp);
				if (bindSocket == null)
				{
					return regPort;
				}
				for (int i = 0; i < tryCountMax; i++)
				{
					IPEndPoint ep = new IPEndPoint(IPAddress.Any,port);
					try
					{
						bindSocket.Bind(ep);
						regPort = ((IPEndPoint)bindSocket.LocalEndPoint).Port;	//bind後のPort値取得
						break;
					}
					catch
					{
						// A failed Bind moves on to the next port; after 10 failures regPort stays
						// -1.
						port++;
					}
				}
				bindSocket.Close();
			}
			catch
			{
			}
			
			if (regPort != -1)
			{
				try
				{
					RegistryKey Key;
					Key = Registry.LocalMachine.OpenSubKey(FolderWatcher.RegKeyName, true);
					if (Key != null)
					{
						try
						{
							// A failed registry write is ignored, and the port is still returned
							// and used.
							Key.SetValue("$port-fw", regPort);
						}
						catch
						{
						}
						Key.Close();
					}
				}
				catch
				{
				}
			}
			return regPort;
		}
		#endregion
	}
}
