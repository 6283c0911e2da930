using System;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	// イベントハンドラ用の引数クラス

	/// <summary>
	/// デバイスイベントハンドラ用の引数
	/// </summary>
	public class DeviceChangeEventArgs : EventArgs
	{
		/// <summary>
		/// デバイスの変化
		/// </summary>
		public DeviceChange Change;

		/// <summary>
		/// デバイスイベントハンドラ用の引数
		/// </summary>
		/// <param name="change">デバイスの変化</param>
		public DeviceChangeEventArgs(DeviceChange change)
		{
			Change = change;
		}
	}

	/// <summary>
	/// ストリーム変更イベントハンドラ用の引数
	/// </summary>
	public class StatusChangeEventArgs : EventArgs
	{
		/// <summary>
		/// ストリームの状態
		/// </summary>
		public PlayStatus Status;
		/// <summary>
		/// 現状ではＷＭＦからのStatusChange時にシーク終了ならシーク位置が返る。
		/// </summary>
		public int Param;

		/// <summary>
		/// ストリーム変更イベントハンドラ用の引数
		/// </summary>
		/// <param name="status">ストリームの状態</param>
		/// <param name="param">現状ではＷＭＦからのStatusChange時にシーク終了ならシーク位置が返る。</param>
		public StatusChangeEventArgs(PlayStatus status, int param)
		{
			// Param only has meaning for some statuses, such as the seek position once a seek
			// ends; for other statuses it may carry nothing.
			Status = status;
			Param = param;
		}
	}

	/// <summary>
	/// ストリームタイマ(0.1秒単位)イベントハンドラ用引数
	/// </summary>
	public class PlayTimerEventArgs : EventArgs
	{
		/// <summary>
		/// ストリームの再生位置（秒単位）WMFの秒につき小数点以下切捨て
		/// </summary>
		public int Position;
		/// <summary>
		/// ストリームの総時間（秒単位）WMFの秒につき小数点以下切捨て
		/// </summary>
		public int Duration;
		/// <summary>
		/// 現状ではＷＭＦからタイマーイベント時にバッファリング時間が返る。
		/// </summary>
		public int Param;

		/// <summary>
		/// ストリームタイマ(0.1秒単位)イベントハンドラ用引数
		/// </summary>
		/// <param name="position">再生位置（秒単位）WMFの秒につき小数点以下切捨て</param>
		/// <param name="duration">ストリームの総時間（秒単位）WMFの秒につき小数点以下切捨て</param>
		/// <param name="param">現状ではＷＭＦからタイマーイベント時にバッファリング時間が返る。</param>
		public PlayTimerEventArgs(int position, int duration, int param)
		{
			// Position and Duration are whole seconds, with fractions dropped, even though the
			// event fires every tenth of a second.
			Position = position;
			Duration = duration;
			Param = param;
		}
	}

	/// <summary>
	/// ネットストリームタイマ(0.1秒単位)イベントハンドラ用引数
	/// </summary>
	public class WebPlayTimerEventArgs : EventArgs
	{
		/// <summary>
		/// ストリームの再生位置（0.1秒単位単位）
		/// </summary>
		public long Position;
		/// <summary>
		/// 　小数点以下切捨て
		/// </summary>
		public int Param;

		/// <summary>
		/// ネットストリームタイマイベントハンドラ用引数
		/// </summary>
		/// <param name="position">ストリームの再生位置（0.1秒単位単位）</param>
		/// <param name="param">　小数点以下切捨て</param>
		public WebPlayTimerEventArgs(long position, int param)
		{
			// Unlike PlayTimerEventArgs, this position is in tenths of a second, so 125 means 12.5
			// seconds.
			Position = position;
			Param = param;
		}
	}

	/// <summary>
	/// 局変化イベントハンドラ用の引数
	/// </summary>
	public class StationChangeEventArgs : EventArgs
	{
		/// <summary>
		/// ストリームの状態
		/// </summary>
		public McVirtualMan.PlayModeFlg PmodeFlg;

		/// <summary>
		/// 局変化イベントハンドラ用の引数
		/// </summary>
		/// <param name="pmodeflg">ネクスト/スキップに使われるプレイリスト観点の変化連絡用</param>
		public StationChangeEventArgs(McVirtualMan.PlayModeFlg pmodeflg)
		{
			// Passes on playlist-level changes from next or skip, not the state of the stream.
			this.PmodeFlg = pmodeflg;
		}
	}

	/// <summary>
	/// Mp3エンコード等リアルタイム変換イベントハンドラ用の引数
	/// </summary>
	public class ConvEventArgs : EventArgs
	{
		/// <summary>
		/// 変換プロセス番号
		/// </summary>
		public int  ProgressNo;
		/// <summary>
		/// 変換総数（うまくすれば……）
		/// </summary>
		public int  TotalNum;
		/// <summary>
		/// 変換内容
		/// </summary>
		public NotifyConvert   Code;
		/// <summary>
		/// 実行状態長
		/// </summary>
		public int  StatusLong;
		/// <summary>
		/// track path
		/// </summary>
		public string Path;
		
		/// <summary>
		/// Mp3エンコード等リアルタイム変換イベントハンドラ用の引数
		/// </summary>
		/// <param name="progressNo">変換プロセス番号</param>
		/// <param name="totalNum">変換総数（うまくすれば……）</param>
		/// <param name="code">変換内容</param>
		/// <param name="statuslong">実行状態長</param>
		/// <param name="path">変換ファイルのパス</param>
		public ConvEventArgs(int progressNo, int totalNum, NotifyConvert code, int statuslong, string path)
		{
			this.ProgressNo		= progressNo;
			this.TotalNum		= totalNum;
			this.Code			= code;
			this.StatusLong		= statuslong;
			this.Path			= path;
		}
	}

	/// <summary>
	/// CDDB取得イベントハンドラ用の引数
	/// </summary>
	public class CDDBGetEventArgs : EventArgs
	{
		/// <summary>
		/// CDDB取得状態
		/// </summary>
		public CDDBGetMode  Mode;
		/// <summary>
		/// 検索一致数
		/// </summary>
		public int			MatchedNum;

		/// <summary>
		/// CDDB取得イベントハンドラ用の引数
		/// </summary>
		/// <param name="mode">CDDBGetMode</param>
		/// <param name="matchednum">検索一致数</param>
		public CDDBGetEventArgs(CDDBGetMode mode, int matchednum)
		{
			this.Mode		= mode;
			this.MatchedNum	= matchednum;
		}
	}

	/// <summary>
	/// メディア読込ハンドラ用の引数
	/// </summary>
	public class ImportEventArgs : EventArgs
	{
		/// <summary>
		/// 最初のイベント時だけ使われる、トータル数などのメンバ。
		/// </summary>
		public ImportInfo	BeginInfo;
		/// <summary>
		/// インポート対象となっているファイルのパス
		/// </summary>
		public string		FilePath;
		/// <summary>
		/// インポートプロセスの処理数
		/// </summary>
		public int			ProcCount;
		/// <summary>
		/// インポートプロセスの最大処理総数
		/// </summary>
		public int			MaxCount;
		/// <summary>
		/// インポートプロセス 情報の通知コード
		/// </summary>
		public NotifyImport	Code;
		/// <summary>
		/// 読み込み終えたトラック情報のアクセスメソッド
		/// </summary>
		public Track		TrackItem;
		/// <summary>
		/// 特殊対応：Web拡張用
		/// </summary>
		public Disc			DiscItem;
		/// <summary>
		/// （拡張用：予約）
		/// </summary>
		public string		Artist;
		/// <summary>
		/// エラーコード
		/// </summary>
		public ErrorCode	Error;


		/// <summary>
		/// メディア読込ハンドラ用の引数
		/// </summary>
		/// <param name="path">インポート対象となっているファイルのパス</param>
		/// <param name="proc">インポートプロセスの処理数</param>
		/// <param name="max">インポートプロセスの最大処理総数</param>
		/// <param name="code">インポートプロセス 情報の通知コード</param>
		/// <param name="track">読み込み終えたトラック情報のアクセスメソッド</param>
		/// <param name="disc">Web拡張用の特殊対応</param>
		/// <param name="artist">（拡張用：予約）</param>
		/// <param name="error">エラーコード</param>
		public ImportEventArgs(string path, int proc, int max, NotifyImport code, Track track, Disc disc, string artist, ErrorCode error)
		{
			// BeginInfo is only meaningful on the Begin event, so progress events carry an empty
			// placeholder with a count of zero and null lists.
			this.BeginInfo	= new ImportInfo(0, null, null);
			this.FilePath	= path;
			this.MaxCount	= max;
			this.ProcCount	= proc;
			this.Code		= code;
			this.TrackItem	= track;
			this.DiscItem	= disc;
			this.Artist		= artist;
			this.Error		= error;
		}

		/// <summary>
		/// メディア読込ハンドラ用の引数
		/// </summary>
		/// <param name="beginInfo">インポート前の総数などの情報</param>
		public ImportEventArgs(ImportInfo beginInfo)
		{
			// Used for the first event of an import; Code is fixed to Begin and the totals travel
			// in BeginInfo.
			this.BeginInfo	= beginInfo;
			this.FilePath	= "";
			// ProcCount is left at its default of zero in this constructor and in the
			// parameterless one.
			this.MaxCount	= 0;
			this.Code		= NotifyImport.Begin;
			this.TrackItem	= null;
			this.DiscItem	= null;
			this.Artist		= "";
			this.Error		= ErrorCode.NoError;
		}
		/// <summary>
		/// メディア読込ハンドラ用の引数
		/// </summary>
		public ImportEventArgs()
		{
			this.BeginInfo	= new ImportInfo(0, null, null);
			this.FilePath	= "";
			this.MaxCount	= 0;
			this.Code		= NotifyImport.Begin;
			this.TrackItem	= null;
			this.DiscItem	= null;
			this.Artist		= "";
			this.Error		= ErrorCode.NoError;
		}
		
	}

	/// <summary>
	/// 監視プロセスイベントハンドラ用の引数
	/// </summary>
	public class SuperviseProcEventArgs : EventArgs
	{
		/// <summary>
		/// 監視プロセスの処理数
		/// </summary>
		public int	ProcCount;
		/// <summary>
		/// 監視プロセスの最大処理総数
		/// </summary>
		public int	MaxCount;
		/// <summary>
		/// 監視プロセス 情報の通知コード
		/// </summary>
		public NotifySuperviseProc		Code;
		/// <summary>
		/// エラーコード
		/// </summary>
		public ErrorCode	Error;
		/// <summary>
		/// フォルダに追加したファイルのパス
		/// </summary>
		public string FilePath;

		/// <summary>
		/// 監視プロセスイベントハンドラ用の引数
		/// </summary>
		/// <param name="proc">プロセスの処理数</param>
		/// <param name="max">プロセスの最大処理総数</param>
		/// <param name="code">プロセスの状態</param>
		/// <param name="error">エラーコード</param>
		/// <param name="path">[フォルダに追加したファイルのパス]</param>
		public SuperviseProcEventArgs(int proc, int max, string path, NotifySuperviseProc code, ErrorCode error)
		{
			// The path comes before code and error in the parameter list, which differs from the
			// order of the fields.
			this.ProcCount	= proc;
			this.MaxCount	= max;
			this.Code		= code;
			this.Error		= error;
			this.FilePath	= path;
		}
	}

	/// <summary>
	/// 非同期プロセスイベントハンドラ用の引数
	/// </summary>
	public class AsyncProcEventArgs : EventArgs
	{
		/// <summary>
		/// 状態の通知コード
		/// </summary>
		public AsyncProcCode	Code;
		/// <summary>
		/// エラーコード
		/// </summary>
		public ErrorCode Error;

		/// <summary>
		/// 非同期プロセスイベントハンドラ用の引数
		/// </summary>
		/// <param name="code">プロセスの状態</param>
		/// <param name="error">エラーコード</param>
		public AsyncProcEventArgs(AsyncProcCode code, ErrorCode error)
		{
			this.Code	= code;
			this.Error	= error;
		}
	}

	/// <summary>
	/// バッファりんぐイベントハンドラ用の引数
	/// </summary>
	public class BuffringEventArgs : EventArgs
	{
		public int Position;
		public int Param;
		
		/// <summary>
		/// バッファりんぐイベントハンドラ用の引数
		/// </summary>
		public BuffringEventArgs(int position, int param)
		{
			// The meaning of Position and Param follows the event that raises this; nothing is
			// converted here.
			this.Position	= position;
			this.Param		= param;
		}
	}

	/// <summary>
	/// ＷＭＦ動作不良
	/// </summary>
	public class WMFErrEventArgs : EventArgs
	{
		public PlayStatus	Status;
		public int			Param;
		
		/// <summary>
		/// ＷＭＦ動作不良ハンドラ用の引数
		/// </summary>
		public WMFErrEventArgs(PlayStatus status, int param)
		{
			this.Status	= status;
			this.Param	= param;
		}
	}

	/// <summary>
	/// フォルダ監視（ＦｏｌｄｅｒＳｕｐｅｒｖｉｓｅｒ)パス変更
	/// </summary>
	public class FolderChangeEventArgs : EventArgs
	{
		public FolderChangeType	Type;
		public string Path;

		
		/// <summary>
		/// フォルダ監視（ＦｏｌｄｅｒＳｕｐｅｒｖｉｓｅｒ)パス変更ハンドラ用の引数
		/// </summary>
		/// <param name="type">通知タイプ</param>
		/// <param name="path">変更ファイルのパス</param>
		public FolderChangeEventArgs(FolderChangeType type, string path)
		{
			this.Type	= type;
			this.Path	= path;
		}
	}

	/// <summary>
	/// アップデート（フォルダ監視（ＦｏｌｄｅｒＳｕｐｅｒｖｉｓｅｒ)パス変更）
	/// </summary>
	public class UpdateEventArgs : EventArgs
	{
		/// <summary>
		/// アップデート場所
		/// </summary>
		public UpdateType Type;
		/// <summary>
		/// アップデート場所（SimpleTrack参照のみ返すよ！）
		/// </summary>
		public SuperviseFolderInfo[] FolderInfo;

		
		/// <summary>
		/// アップデートハンドラ用の引数
		/// </summary>
		/// <param name="type">アップデート場所</param>
		/// <param name="folderInfo">アップデート場所の情報の配列</param>
		public UpdateEventArgs(UpdateType type, SuperviseFolderInfo[] folderInfo)
		{
			this.Type	= type;
			if (folderInfo != null)
			{
				// The array is copied so later changes the caller makes to it do not show up in
				// handlers, but the elements themselves are shared.
				this.FolderInfo	= (SuperviseFolderInfo[])folderInfo.Clone();
			}
			else
			{
				// Null is passed through as is, so handlers have to check for a null array.
				this.FolderInfo	= null;
			}
		}
	}
}
