/*
 * Polls the system's logical drive list on a lowest-priority background thread. It raises
 * DriveChange with an Add or Delete FolderChangeEventArgs for each drive root that appears or
 * disappears. Start records the baseline list and creates the thread only once. Stop sets the
 * terminate flag and signals the wait event so the thread leaves its 5-second wait at once, then
 * joins it. DriveArray is the snapshot that Start and the thread share; it is replaced after every
 * poll.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;				// Directory
using System.Collections;		// ArrayList

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	///	ドライブ監視クラス
	/// </summary>
	public class DriveWatcher {
		private Thread			WatcherThread = null;		// スレッドのハンドル
		private bool			TerminateThread = false;	// 監視の終了判定
		private AutoResetEvent	WatcherWaitEvent = null;	// イベントオブジェクトのハンドル
		/// <summary>
		/// Last seen drive roots. Each poll compares against this list and then replaces its
		/// contents.
		/// </summary>
		ArrayList DriveArray = null;

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern int GetDriveType([MarshalAs(UnmanagedType.LPWStr)]string nDrive);

		// ============================================================
		// ドライブ変更イベントのハンドラ
		// ============================================================
		public event FolderChangeEventHandler DriveChange;

		// ============================================================
		// ドライブ種別の取得
		// ============================================================
		public static DriveType GetDriveTypeEx(string drive){
			// アルファベットだけの入力を想定する
			// A Unix root ("/", as Mono's GetDirectoryRoot gives it) is a root already
			if (drive.IndexOf(":\\") == -1 && !drive.StartsWith("/")){
				// Input such as "C" or "C:" keeps only its first character, so both become "C:\".
				// Input already holding ":\" or starting with "/" passes unchanged. An empty
				// string makes Substring throw.
				drive = drive.Substring(0,1) + ":\\";
			}

			// The integer from kernel32 GetDriveType is cast straight to DriveType without any
			// mapping.
			return (DriveType)GetDriveType(drive);
		}

		// ============================================================
		// コンストラクタ
		// ============================================================
		public DriveWatcher(){
		}
		
		// ============================================================
		// デストラクタ
		// ============================================================
		~DriveWatcher(){
			// Ends and joins the watcher thread before the snapshot is emptied.
			Stop();
			// Arrayを解放
			if (DriveArray != null && DriveArray.Count != 0){
				DriveArray.Clear();
			}
		}
		
		// ============================================================
		// 監視開始
		// ============================================================
		public void Start(){
			// 現在ドライブ確認
			DriveArray = new ArrayList();
			// The baseline is retaken on every call, even when the thread is already running. The
			// thread itself is created only once.
			String[] drivelist = System.IO.Directory.GetLogicalDrives();
			DriveArray.AddRange(drivelist);
		
			// まだ開始していない場合
			if (WatcherThread == null){
				// 監視を開始する
				TerminateThread = false;
				WatcherWaitEvent = new AutoResetEvent(false);
				WatcherThread = new Thread(new ThreadStart(this.WatcherProc));
				WatcherThread.Priority = ThreadPriority.Lowest;
				WatcherThread.Name = "Drive Watcher Thread";
				WatcherThread.Start();
			}
		}
		
		// ============================================================
		// 監視終了
		// ============================================================
		public void Stop(){
			// 動いてた場合止める
			if (WatcherThread != null ){
				TerminateThread = true;
				// Signalling the event cuts the current 5-second wait short, so Join does not have
				// to wait for the next poll.
				WatcherWaitEvent.Set();			// スレッド終了
				WatcherThread.Join();			// スレッド終了待ち
				WatcherThread = null;
			}
		}

		// ============================================================
		// 実際の監視処理
		// ============================================================
		private void WatcherProc(){
			while(true){
				// スレッド終了だったら終わり
				if (TerminateThread) {
					return;
				}

				int			nLoop;
				string[]	NowArray;
				FolderChangeEventArgs	FolderChangeEventArg;

				// ---------------------------------
				// 追加／削除のチェック
				// ---------------------------------
				NowArray = System.IO.Directory.GetLogicalDrives();
				// Lists are compared only when the count changes. More roots than before reports
				// each new one as Add, fewer reports each missing one as Delete, and an equal
				// count raises no event.
				if (NowArray.Length > this.DriveArray.Count)
				{
					for (nLoop = 0; nLoop < NowArray.Length ; nLoop++) {
						if (this.DriveArray.IndexOf((object)NowArray[nLoop]) == -1) {
							FolderChangeEventArg = new FolderChangeEventArgs(FolderChangeType.Add, NowArray[nLoop]);
							if (DriveChange != null){
								// Handlers run synchronously on the watcher thread, so the next
								// poll waits until they return.
								DriveChange(this, FolderChangeEventArg);
							}
						}
					}
				} 
				else if (NowArray.Length < this.DriveArray.Count)
				{
					ArrayList	ArrayList = new ArrayList(NowArray);
					for (nLoop = 0; nLoop < this.DriveArray.Count; nLoop++) {
						if (ArrayList.IndexOf((object)(string)this.DriveArray[nLoop]) == -1) {
							FolderChangeEventArg = new FolderChangeEventArgs(FolderChangeType.Delete, (string)this.DriveArray[nLoop]);
							if (DriveChange != null) {
								DriveChange(this, FolderChangeEventArg);
							}
						}
					}
				}

				// 前の情報を解放
				if (this.DriveArray.Count > 0){
					// The snapshot is replaced after every poll, so each change is reported once
					// and the next poll compares against the new list.
					this.DriveArray.Clear();
				}
				// 現在のドライブ情報の更新
				this.DriveArray.AddRange(NowArray);
				
				// 5秒間隔でドライブをチェックする
				WatcherWaitEvent.WaitOne(5000, false);
			}// ループ
		}
	}
}
