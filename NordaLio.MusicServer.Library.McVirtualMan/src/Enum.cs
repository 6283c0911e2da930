/*
 * Defines the library's shared numeric vocabulary as plain enums: result codes, notification and
 * playback states, property ids, object classes and formats. No member has behaviour, so each
 * value's meaning is carried entirely by its integer. Renumbering a member changes what existing
 * integers decode to. Several enums reuse the same numbers with different meanings, and a few are
 * laid out as separate bits, so a raw integer has to be read with the enum it came from.
 */
using System;
namespace NordaLio.MusicServer.Library.McVirtualMan
{
	#region ユーザエラーコード

	/// <summary>
	/// ユーザエラーコード
	/// </summary>
	public enum ErrorCode
	{
		/// <summary>
		/// Zero is success, and the library-level failures count down one step at a time from -1 to
		/// -33.
		/// </summary>
		NoError				= 0,			/// 正常終了.
		Failed				= -1,			/// 内部エラー.
		AlreadyExist		= -2,			/// すでに登録されている.
		MaxOver				= -3,			/// 最大登録件数をオーバー.
		NowPlaying			= -4,			/// 再生中
		InvalidArg			= -5,			/// 引数が不正.
		DatabaseError		= -6,			/// データベースエラー.
		GenericError		= -7,			/// MSDN内部エラー.
		OpenMGError			= -8,			/// OpenMG内部エラー.
		CDDBError			= -9,			/// CDDB内部エラー.
		NowRipping			= -10,			/// リッピング中.
		NotSupported		= -11,			/// コピー禁止またはサポートされていないファイル
		NoDisc				= -12,			/// ディスクなし
		InvalidFunc			= -13,			/// 不適正な関数の呼び出し.
		PassLimitOver		= -14,			/// パスワード入力回数オーバー.
		FileNoExist			= -15,			/// ファイルが存在しない
		NowReading			= -16,			/// リーディング中.
		WMFError			= -17,			/// WMFの再生に失敗した。
		ASXError			= -18,			/// ASXファイルの再生に失敗した.
		TrackMaxOver		= -19,			/// トラック最大登録件数をオーバー.
		AlbumMaxOver		= -20,			/// アルバム最大登録件数をオーバー.
		ProfileMaxOver		= -21,			/// プロファイル最大登録件数をオーバー.
		StationMaxOver		= -22,			/// ステーションの最大登録数をオーバー
		FolderNoExist		= -23,			/// フォルダの存在なし
		NowConnecting		= -24,			/// 接続処理中
		NotDeleteTrackOfAutoImport	= -25,	/// 自動取込み分のトラックは削除できない
		NotDeleteDiscOfAutoImport	= -26,	/// 自動取込み分のアルバムは削除できない
		NotFoundCDDBInfo			= -27,  /// CDDB情報がみつからない
		NotFoundCDTextInfo			= -28,  /// CD-TEXT情報がみつからない

		NotEditPlaylistOfFavorite	= -29,  /// お気に入りプレイリストは編集できない
		NotDeleteProfileOfClient	= -30,	/// 端末用のプロファイル情報は削除できない

		NoProcessObject		= -31,	/// 実行中の処理がない
		NotConvertedFormat	= -32,	/// コンバート対象トラックではない

		StringLimitOver		= -33,	/// 登録可能文字数オーバー.

		/// <summary>
		/// ConvertError, Aborted and DiskFull are positive (500, 1801, 609) and are not listed in
		/// numeric order. A failure check by sign alone (&lt; 0) reads them as non-failures, while
		/// a comparison against NoError catches them.
		/// </summary>
		ConvertError		= 500,			/// ConverterがエラーON.
		Aborted				= 1801,			/// 強制中止.
		DiskFull			= 609,			/// ディスクに空きがない.
	}

	#endregion

	#region 通知関連列挙子

	/// <summary>
	/// 通知の種類.
	/// </summary>
	public enum NotifyConvert{
		/// <summary>
		/// Codes start at 0x1001 and skip 0x1002. Begin, Succeeded, Failed, Aborted and Finished
		/// carry the same numbers in NotifyImport and NotifySuperviseProc. 0x1005 and 0x1006
		/// differ, though: Progress and TargetCreated here, NoFile and Searching in NotifyImport. A
		/// raw status therefore has to be cast to the enum of the notification it came with.
		/// </summary>
		Begin			= 0x1001,	/// 処理開始.
		Succeeded		= 0x1003,	/// 処理終了（成功）.
		Failed			= 0x1004,	/// 処理終了（失敗）.
		Progress		= 0x1005,
		TargetCreated	= 0x1006,
		Aborted			= 0x1007,	/// 強制切断.
		Finished		= 0x1008,	/// WorkerThrdの終了.
		OMBFinished		= 0x1009,
		OMAFailed		= 0x100A,
	}
	/// <summary>
	/// 通知の種類.
	/// </summary>
	public enum NotifyImport{
		/// <summary>
		/// Shares NotifyConvert's numbers up to 0x1004; from 0x1005 the meanings diverge, and there
		/// is nothing at 0x1009 or 0x100A.
		/// </summary>
		Begin			= 0x1001,	
		Succeeded		= 0x1003,	
		Failed			= 0x1004,
		NoFile			= 0x1005,
		Searching		= 0x1006,	
		Aborted			= 0x1007,	
		Finished		= 0x1008,	
	};
	/// <summary>
	/// 通知に渡されるステータスの値。
	/// </summary>
	public enum NotifySuperviseProc{
		/// <summary>
		/// Uses NotifyImport's numbers except 0x1005, which has no member here.
		/// </summary>
		Begin			= 0x1001,	/// 処理開始.
		Succeeded		= 0x1003,	/// 処理終了（正常）.
		Failed			= 0x1004,	/// 処理終了（異常）.
		Searching		= 0x1006,	/// 探索中.
		Aborted			= 0x1007,	/// 強制切断.
		Finished		= 0x1008,	/// WorkerThrdの終了.
	}
	#endregion
	#region DriveType
	/// <summary>
	/// The values 0 to 6 match both the Win32 GetDriveType codes and System.IO.DriveType. A file
	/// importing System.IO as well as this namespace has to qualify the name.
	/// </summary>
	public enum DriveType {
		Unknown		= 0,
		NoRootDir	= 1,
		Removable	= 2,			/// フロッピー等
		Fixed		= 3,			/// ハードディスク等.
		Remote		= 4,			/// ネットワークドライブ.
		CDROM		= 5,			/// CD-ROMドライブ
		RAMDisk		= 6,			/// RAMディスク.
	}
	#endregion
	#region FileOpenMode
	/// <summary>
	/// ファイルオープンモード
	/// </summary>
	public enum FileOpenMode{
		/// <summary>
		/// BothOpen is 0, so an unassigned FileOpenMode reads as opening from both paths; NoOpen
		/// must be set explicitly.
		/// </summary>
		BothOpen	= 0,		/// 再生用と外周用の両方のパスからオープンする.
		FringeOpen	= 1,		/// 外周用のパスからオープンする.
		PlayOpen	= 2,		/// 再生用のパスからオープンする.
		NoOpen		= 3,		/// オープンしない.
	}
	#endregion
	#region RepeatMode
	/// <summary>
	/// リピートモード
	/// </summary>
	public enum RepeatMode{
		/// <summary>
		/// Values are 1, 2 and 4 with no zero member and no Flags attribute, so an unassigned field
		/// holds 0, which matches no mode.
		/// </summary>
		Normal			= 1,		/// トラックが終点に達すると停止する.
		RepeatTrack		= 2,		/// トラックが終点に達すると最初のトラックに戻って繰り返し再生する.
		RepeatAll		= 4,		/// リストの終点に達すると先頭のトラックに戻り繰り返し再生する.
	}
	#endregion
	#region PlayStatus
	/// <summary>
	/// 再生ステータス
	/// </summary>
	public enum PlayStatus{
		/// <summary>
		/// Values run without gaps from 1 to 39 and none is 0, so default(PlayStatus) is not a
		/// named state and ToString prints it as "0".
		/// </summary>
		Error			= 1,			/// なにかエラーが発生した.
		Playing			= 2,			/// 再生中.
		Stopped			= 3,			/// 停止中.
		Paused			= 4,			/// 休止中.
		FastForward		= 5,			/// 早送り中.
		Rewind			= 6,			/// 巻き戻し中.
		Seeking			= 7,			/// リーディング中.
		EndOfTrack		= 8,			/// 最後まで再生した.
		EndOfTrackList	= 9,			/// プレイリストの最後まで再生した.
		Aborted			= 10,			/// 中断した.
		Intermediate	= 11,			/// トランジットを呼んだことを使用される.
		BeginOfTrack	= 12,			/// 先頭からスタートさせる。
		Recording		= 13,			/// 録音中.
		RecPaused		= 14,			/// 録音ポーズ.
		PmNotInserted	= 15,			/// メモステが入っていない。
		PowerOff		= 16,			/// まだ未使用.
		TocReading		= 17,			/// 未使用.
		TocWriting		= 18,			/// 未使用.
		SongOver		= 19,			/// 未使用.
		SongCompletion	= 20,			/// 未使用.
		TrackChange		= 21,			/// 再生中にトラックが変更された。
		Buffering		= 22,			/// Buffring中
		Opening			= 23,			/// 連続再生でファイルオープン
		Disconnect		= 24,			/// 接続切れ
		Reconnect		= 25,			/// 再接続中
		BufferingEnd	= 26,			/// Bufferingが終了した。
		ASXReadingStart	= 27,			/// ASXファイルからURLを取得開始
		ASXReadingEnd	= 28,			/// ASXファイルからURLを取得終了
		Closed			= 29,			/// ストリームが閉じた
		AMSStop			= 30,
		ASXError		= 31,			/// ASXファイルからのURL取得に失敗した
		WmfError		= 32,			/// WMFの処理に失敗した
		/// <summary>
		/// These four pair a direction with playing or paused, and are separate values from the
		/// plain FastForward (5) and Rewind (6).
		/// </summary>
		FastForwardPlaying	= 33,		/// 早送り再生中
		FastForwardPaused	= 34,		/// 早送り一時停止中
		RewindPlaying		= 35,		/// 巻き戻し再生中
		RewindPaused		= 36,		/// 巻き戻し一時停止中
		ServerCannotPlay	= 37,		/// サーバー側で曲が再生できない
		TrackChangeStopped	= 38,		/// トラック変更後再生状態(停止中)
		TrackChangePlaying	= 39,		/// トラック変更後再生状態(再生中)
	}
	#endregion
	#region PlayMode
	/// <summary>
	/// プレイモード
	/// </summary>
	public enum PlayMode{
		/// <summary>
		/// One is 0, so an unassigned PlayMode reads as One.
		/// </summary>
		One		= 0,						/// ひとつだけ再生する
		All		= 1,						/// リストを全て再生する
	}
	#endregion
	#region PlayModeFlg
	/// <summary>
	/// プレイモードフラグ
	/// </summary>
	public enum PlayModeFlg{
		/// <summary>
		/// Despite the name, the values are consecutive from 1 to 5, not separate bits, so they are
		/// alternatives that cannot be combined with |. Only their names tell 3 and 5 apart from 2
		/// and 4.
		/// </summary>
		StationNoChange		= 1,		/// 現在再生中のステーションはそのまま、新しいステーションを再生する
		StationNextChange	= 2,		/// 現在再生中のステーションの後に新しいステーションを再生する
		StationNextChangeOfPlay		= 3,	/// 現在再生中のステーションの後に新しいステーションを再生する
		StationBackChange			= 4,	/// 現在再生中のステーションの前に新しいステーションを再生する
		StationBackChangeOfPlay		= 5,	/// 現在再生中のステーションの前に新しいステーションを再生する
	}
	#endregion
	#region Storage
	/// <summary>
	/// 記憶状態
	/// </summary>
	public enum Storage{
		Empty		= 0,		/// 空き.
		Odd			= 1,		/// 端数のキロバイト.
		All			= 2,		/// すべて.
	}
	#endregion
	#region Server error code
	/// <summary>
	/// サーバーエラーコード
	/// </summary>
	public enum ServerErrorCode {
		/// <summary>
		/// Codes fall in multiples of 10 from -10 down to -580, then run one at a time from -600 to
		/// -616 and from -700 to -708. The same integers mean other things in ErrorCode: -10 is
		/// NowRipping there but ERROR_ALREADY_CONNECTED here.
		/// </summary>
		NOERROR									= 0,
		ERROR_ALREADY_CONNECTED					= -10,
		ERROR_ATTRIBUTE_NOT_VALID				= -20,
		ERROR_CANNOT_CREATE_DATABASE_OBJECT		= -30,
		ERROR_CANNOT_CREATE_SERVER_OBJECT		= -40,
		ERROR_CONTAINER_NOT_FOUND				= -50,
		ERROR_DIRECTORY_NOT_FOUND				= -60,
		ERROR_DIRECTORY_NOT_IN_DATABASE			= -70,
		ERROR_FAILED							= -80,
		ERROR_FILE_ALREADY_EXISTS				= -90,
		ERROR_FILE_NOT_FOUND					= -100,
		ERROR_FILE_NOT_IN_DATABASE				= -110,
		ERROR_INSUFFICIENT_MEMORY				= -120,
		ERROR_INTERNAL_ERROR					= -130,
		ERROR_INVALID_HANDLE					= -140,
		ERROR_INVALID_OUT_PARAMETER				= -150,
		ERROR_INVALID_PARAM						= -160,
		ERROR_NOROWSARFFECTED					= -170,
		ERROR_NOROWSRETURNED					= -180,
		ERROR_NOT_IMPLEMENTED					= -190,
		ERROR_NO_MORE_PROPERTIES				= -200,
		ERROR_OBJECT_NOT_FOUND					= -210,
		ERROR_ON_CLOSE_CONNECTION				= -220,
		ERROR_ON_OPEN_SESSION					= -230,
		ERROR_PROPERTY_NOT_FOUND				= -240,
		ERROR_SERVER_START_FAILED				= -250,
		ERROR_SERVER_STOP_FAILED				= -260,
		ERROR_TYPE_NOT_VALID					= -270,
		ERROR_UNSUPPORTED_CONTENT_FROMAT		= -280,
		ERROR_UNSUPPORTED_FILETYPE				= -290,
		ERROR_VALUE_NOT_FOUND					= -300,
		ERROR_RESTRICED_ACCESS					= -310,
		ERROR_INVALID_MEDIATYPE					= -320,
		ERROR_INVALID_PROPERTY					= -330,
		ERROR_CANNOT_LOCATE_SUPERCONTAINER		= -340,
		ERROR_NOTIFICATION_PORT_NOT_FOUND		= -350,
		ERROR_CLIENT_NOT_REGISTERED				= -360,
		ERROR_CLIENT_NOT_REGISTERED_FOR_NOTIFICATION	= -370,
		ERROR_INVALID_NOTIFICATION				= -380,
		ERROR_INVALID_NOTICIATION_PORT			= -390,
		ERROR_KEYNOTFOUND						= -400,
		ERROR_ABSOLUTE_PATH_REQUIRED			= -410,
		ERROR_SEARCHCRITERIA_NOT_SUPPORTED		= -420,
		ERROR_INVALID_SEARCH_CRITERIA			= -430,
		ERROR_DATABASE_FILE_NOT_FOUND			= -440,
		ERROR_DATABASE_IS_READ_ONLY				= -450,
		ERROR_TO_MANY_EVENT_CLIENTS				= -460,
		ERROR_FILE_NOT_REMOVED					= -470,
		ERROR_INVALID_SORT_CRITERIA				= -480,
		ERROR_SERVICE_NOT_FOUND					= -490,
		ERROR_START_SERVICE_FAILED				= -500,
		ERROR_SEARCH_VALUE_INVALID				= -510,
		ERROR_PLAYLIST_ALREADY_EXISTS			= -520,
		ERROR_INVALID_OBJECT_TYPE				= -530,
		ERROR_PLAYLIST_NOT_FOUND				= -540,
		ERROR_UPDATE_NOT_ALLOWED				= -550,
		ERROR_PLAYLIST_EMPTY					= -560,
		ERROR_UNSUPPORTED_PLAYLIST_FORMAT		= -570,
		ERROR_PLAYLIST_READ_ERROR				= -580,
		ERROR_ON_FILE_DATA						= -560,
		ERROR_CANNOT_GET_VNAC_LIST				= -600,
		ERROR_EMPTY_MAC_LIST					= -601,
		ERROR_FULL_MAC_LIST						= -602,
		ERROR_INVALID_MAC_ADDRESS				= -603,
		ERROR_INVALID_MAC_LIST					= -604,
		ERROR_VNAC_CLIENT_ALREADY_REGISTERED	= -605,
		ERROR_VNAC_CLIENT_REGN_FAILED			= -606,
		ERROR_VNAC_CLIENT_CANCELLED_REGN		= -607,
		ERROR_VNAC_INIT_FAILED					= -608,
		ERROR_VNAC_MULTI_CLIENTS				= -609,
		ERROR_VNAC_INVALID_CLIENT				= -610,
		ERROR_VNAC_CLIENT_PWD_TIMEOUT			= -611,
		ERROR_OMG_MODULE_NOT_AVAILABLE			= -612,
		ERROR_CANNOT_GET_VNAC_PENDING_LIST		= -613,
		ERROR_INVALID_VNAC_PENDING_LIST			= -614,
		ERROR_EMPTY_PENDING_LIST				= -615,
		ERROR_FULL_PENDING_LIST					= -616,
		ERROR_MEDIAINFO_UNSUPPORTED_PROPERTY	= -700,
		ERROR_MEDIAINFO_WRITE_ERROR				= -701,
		ERROR_NULL_POINTER						= -702,
		ERROR_NO_FRINGE							= -703,
		ERROR_FRINGE_ERROR						= -704,
		ERROR_OUT_OF_MEMORY						= -705,
		ERROR_CREATE_METADATA_ERROR				= -706,
		ERROR_GET_METADATA_ERROR				= -707,
		ERROR_METADATA_ALREADY_REGISTERED	= -708,
	}
	#endregion
	#region DeviceChange
	/// <summary>
	/// デバイス状態変化種別
	/// </summary>
	public enum DeviceChange {
		Media_Insert		= 0,
		Media_Ejected		= 1,
	}
	#endregion
	#region Import SuperviseProc
	/// <summary>
	/// 取込みかんしMediaType
	/// </summary>
	[Serializable]
	public enum SuperviseFlag{
		/// <summary>
		/// On is 0, so an unassigned SuperviseFlag reads as being watched, not as Off.
		/// </summary>
		On					= 0,		/// 監視中
		Off					= 1,		/// 監視されていない.
		OnGray				= 2,		/// 監視中だが、取り込みに行かない
	}
	#endregion
	#region 処理スレッドの状態
	/// <summary>
	/// 処理スレッドの状態.
	/// </summary>
	public enum ThreadStatus{
		/// <summary>
		/// Starts at 1, so a zero-initialised field is none of still, progress or end.
		/// </summary>
		still				= 1,		/// 開始待機状態.
		progress			= 2,		/// 実行中.
		end					= 3,		/// 終了.
	}
	#endregion
	#region
	/// <summary>
	/// 登録種別.
	/// </summary>
	public enum RegistType {
		Unknown		= 0,	/// 登録方法不明
		CDRip		= 1,	/// CDリッピング.
		ManualImport = 2,   /// 手動取り込み.
		AutoImport	= 3,	/// 自動取り込み.
	}
	#endregion
	#region DiscTextInfo
	/// <summary>
	/// アルバム名、トラック名として用いる値の由来.
	/// </summary>
	public enum DiscTextInfo {
		/// <summary>
		/// Each value is a separate bit (0x10, 0x20, 0x40), so a value can be tested with &amp;
		/// against each source.
		/// </summary>
		Default		= 0x0010,	/// 不明.
		CDText		= 0x0020,	/// CDTEXTより.
		CDDB		= 0x0040,	/// CDDBより.
	}
	#endregion
	#region RegisterMode
	/// <summary>
	/// アルバム登録方法
	/// </summary>
	public enum RegisterMode {
		/// <summary>
		/// Undef is -1, not 0, so default(RegisterMode) is Auto; an undecided state has to be set
		/// to Undef explicitly.
		/// </summary>
		Undef				= -1,	/// 未定義
		Auto				= 0,	/// 自動登録
		AutoReject			= 1,	/// 自動登録(拒否)
		Manual				= 2,	/// 手動登録
	};
	#endregion
	#region CollectCondition
	/// <summary>
	/// 音楽サーバ用コレクトコンディション。
	/// </summary>
	public enum CollectCondition{
		/// <summary>
		/// The numbers in the trailing comments are one higher than the values: item 7, Text, has
		/// value 6.
		/// </summary>
		Genre					= 0,         ///  1.ジャンル
		Artist					= 1,		 ///  2.アーティスト
		BestListenSongs			= 2,		 ///  3.ベストリッスン
		RecentlyListenSongs		= 3,		 ///  4.最近聴いた曲
		NonListenSongs			= 4,		 ///  5.まだ聴いてない曲
		WhatsNewSongs			= 5,		 ///  6.新着材料
		Text					= 6,		 ///  7.テキスト
		Unknown					= 7,         ///  8.不明
	};
	#endregion
	#region SeekOrigin
	/// <summary>
	/// Seek用引数.
	/// </summary>
	public enum SeekOrigin{
		/// <summary>
		/// System.IO.SeekOrigin is Begin 0, Current 1, End 2, while these start at 1 and put End
		/// before Current. Converting between the two therefore needs a mapping rather than a cast,
		/// and with System.IO imported the name needs qualifying.
		/// </summary>
		Seek_Begin			= 1,	
		Seek_End			= 2,	
		Seek_Current		= 3,	
	}
	#endregion
	#region StatusProprety
	/// <summary>
	/// プロパティの種類
	/// </summary>
	public enum Property {
		/// <summary>
		/// Each id is a group base plus an offset, both hexadecimal: Title1 is 0x1201 + 0x0006 =
		/// 0x1207, and Starttime is 0x1630 + 0x0012 = 0x1642, not base plus twelve. Artist1 comes
		/// to 0x1210 and Genre to 0x1208, the same numbers as ObjectClass.Artist and
		/// ObjectClass.Genre.
		/// </summary>
		Title1						= 0x1201 + 0x0006,	// アルバム曲名
		Artist1						= 0x1201 + 0x000F, /// アーティスト(1)
		Genre						= 0x1201 + 0x0007, /// ジャンル
		Codec						= 0x1100 + 0x0002, /// コーデック
		Format						= 0x1100 + 0x0001, /// フォーマット

		Bitrate						= 0x1100 + 0x0003, /// ビットレート(Kbps)
		/// <summary>
		/// Duration is the 0x1100 base itself, offset 0, so it sits below Format (0x1101).
		/// </summary>
		Duration					= 0x1100 + 0x0000, /// 再生時間(msec)
		SamplingRate				= 0x1100 + 0x0010, /// サンプリングレート(Hz)
		SamplingBit					= 0x1100 + 0x0012, /// サンプルビット(bit)
		PCMSize						= 0x1100 + 0x000D, /// PCM時のサイズ(Byte)
		ReleaseDate					= 0x1400 + 0x0000, /// 録音日付(YYYYMMDD)
		Channel						= 0x1400 + 0x0001, /// チャンネル数
		Composer					= 0x1201 + 0x0012, /// 作曲者
		Copyright					= 0x1201 + 0x0008, /// 著作権表示(NetMD互換)
		URL							= 0x1500 + 0x000B, /// URL

		OriginalTrackNo				= 0x1201 + 0x000B, /// オリジナルトラック番号
		DiscName					= 0x1201 + 0x000C, /// CDPLAYER用のCD名

		ObjectID					= 0x2000 + 0x0001,
		ObjectClassID				= 0x2000 + 0x0002,
		ContainmentID				= 0x2000 + 0x0003,
		ParentID					= 0x2000 + 0x0004,
		ChildID						= 0x2000 + 0x0005,
		Orders						= 0x2000 + 0x0006,
		ContainmentDate				= 0x2000 + 0x0007, /// 子に登録された日時
		Title2						= 0x2000 + 0x0008, /// android用の曲名プロパティ
		CreateDate					= 0x2100 + 0x0001, /// 登録日時
		Artist2						= 0x2100 + 0x0002, /// android用のアーティストプロパティ
		FilePath					= 0x2100 + 0x0003,
		Existance					= 0x2100 + 0x0004,
		PlayCount					= 0x2100 + 0x0005, /// 再生回数
		GarbageDate					= 0x2100 + 0x0006,
		LastPlayDate				= 0x2100 + 0x0007, /// 再生日時
		ModifiedDate				= 0x2100 + 0x0008,
		CDDBInfo					= 0x2200 + 0x0001,
		StartTrackNo				= 0x2200 + 0x0002,
		EndTrackNo					= 0x2200 + 0x0003,
		RippingState				= 0x2200 + 0x0004,
		SearchCondition				= 0x2600 + 0x0001, /// サーバー検索条件
		TextEncode					= 0x2700 + 0x0001, /// テキスト情報用エンコード種別
		BackupInfo					= 0x2800 + 0x0001, /// 管理ファイル用バックアップ状態
		RegistMeans					= 0x2900 + 0x0001, /// 登録種別
		ClientInfo					= 0x2900 + 0x0002, /// リモートDB登録元端末のMACアドレス
		FileSize					= 0x2900 + 0x0003, /// ファイルサイズ
		GenericID					= 0x2900 + 0x0004, /// MCK情報
		CDText						= 0x2900 + 0x0005, /// CD-TEXT情報有無
		TagID						= 0x2900 + 0x0006, /// TagID
		TitleLimit					= 0x2900 + 0x0007, ///  Title文字数オーバー情報
		ProfileCount				= 0x2900 + 0x0008, ///  プロファイルデータ追加個数制限数
		/// <summary>
		/// The 0x1630 group is listed here but lies numerically between the 0x1500 and 0x2000
		/// groups; its offsets 0x0008 to 0x0013 give 0x1638 to 0x1643.
		/// </summary>
		CDDBLanguage				= 0x1630 + 0x0008,
		Author						= 0x1630 + 0x0009,
		REF							= 0x1630 + 0x0010,
		REF2						= 0x1630 + 0x0011,
		Starttime					= 0x1630 + 0x0012,
		ProgramNo					= 0x1630 + 0x0013,

		/// <summary>
		/// These continue the 0x2900 group after ProfileCount (0x2908) but jump to offset 0x0010,
		/// leaving 0x2909 to 0x290F without a member.
		/// </summary>
		TitleReadOnly				= 0x2900 + 0x0010, ///  アルバム名・曲名読み取り専用属性
		ModelName					= 0x2900 + 0x0011, ///  機種名
	}
	#endregion
	#region ItemState
	/// <summary>
	/// プロパティの状態を意味する
	/// </summary>
	public enum ItemState {
		/// <summary>
		/// Each state is a distinct power of two, listed out of order; the numbers match
		/// System.Data.DataRowState (Detached 1, Unchanged 2, Added 4, Deleted 8, Modified 16).
		/// </summary>
		Added						= 4,		/// 追加済み
		Deleted						= 8,		/// 削除済み
		Detached					= 1,
		Modified					= 16,		/// 修正された
		Unchanged					= 2,		/// 変更なし
	}
	#endregion
	#region Operator
	/// <summary>
	/// オペレーター
	/// </summary>
	public enum Operator {
		Equal				= 0,
		NotEqual			= 1,
		GreaterThan			= 2,
		GreaterEqual		= 3,
		LessThan			= 4,
		LessEqual			= 5,
		Like				= 6,
		EqualNoCase			= 7,
		NotEqualNoCase		= 8,
		LikeNoCase			= 9,
		IsNull				= 10,
		NotIsNull			= 11,
	}
	#endregion
	#region ManualDeviceRegisterStatus
	/// <summary>
	/// 手動取込みの進行ステータス
	/// </summary>
	public enum ManualDeviceRegisterStatus {
		NotStarted	= 0,
		InProcess	= 1,
		Failed		= 2,
		Complete	= 3,
		Cancelled	= 4,
		PasswordLimit = 5
	}
	#endregion
	#region UpdateType
	/// <summary>
	/// 端末側の自動更新区分
	/// </summary>
	public enum UpdateType {
		AllModified			= 0,			/// データ全体が変更された
		RecommendModified	= 1,			/// 推奨楽曲が変更された
	}
	#endregion
	#region ProfileType
	/// <summary>
	/// 端末側PlayList種別
	/// </summary>
	public enum ProfileType {
		Assign			= 0,	/// プロファイル
		ProfileBtn		= 1,	/// プロファイルボタン
		Free			= 2,	/// フリープレイリスト
	}
	#endregion
	#region Codec
	/// <summary>
	/// Codec
	/// </summary>
	public enum Codec {
		None				= 0,
		PCM					= 1,
		AACLC				= 2,
		AAC					= 3,
		AACSSR				= 4,
		AACMP4				= 5,
		AC3					= 6,
		MPEG1L12			= 7,
		MPEG1L3				= 8,
		MPEG2L12HR			= 9,
		MPEG2L3HR			= 10,
		TwinVQ				= 11,
		RealG2				= 12,
		ATRAC				= 13,
		WMF					= 14,
		Installable			= 15,
		ATRAC3				= 16,
		ADPCM_G726			= 17,
		ATRAC3plus			= 18,
		WMALossless			= 19,
		WMA_DRM				= 20,
		AdvancedLossless	= 21,
		AdvancedLosslessAT3	= 22,
		AdvancedLosslessAT3plus	= 23,
		ALAC				= 24
	}
	#endregion
	#region Format
	/// <summary>
	/// Format
	/// </summary>
	public enum Format {
		/// <summary>
		/// The low values run 0 to 6 and then jump to 9, leaving 7 and 8 unused; MP3 and WAV sit at
		/// 0x1001 and 0x1002, and the rest start at 0x2001.
		/// </summary>
		Raw							= 0,
		OpenMG						= 1,
		MemoryStickAudio			= 2,
		MemoryStickVoice			= 3,
		ATP							= 4,
		MQT							= 5,
		OMA							= 6,
		UnprotectedOMA				= 9,
		MP3 = 0x1001,
		WAV							= 0x1002,
		WindowsMedia				= 0x2001,
		MediaDirect					= 0x2002,
		LiquidAudio					= 0x2003,
		Real						= 0x2004,
		MPEG4Audio					= 0x2005,		
		PortableAlacSdk				= 0x2006,
		AAC							= 0x2007
	}
	#endregion
	#region ObjectType
	/// <summary>
	/// オブジェクトタイプ
	/// </summary>
	public enum ObjectType
	{
		MusicLibrary		= 0, 	// 音楽用データベースにアクセスする
		PCCD				= 1,	// PCCD用データベースにアクセスする
		ServerControl		= 2,	// サーバーを制御する
		WebRadio			= 3,	// WbRadio用データベースにアクセスする
	}
	#endregion
	#region ObjectClass
	/// <summary>
	/// オブジェクトクラス（データベースオブジェクトクラス）
	/// </summary>
	public enum ObjectClass {
		/// <summary>
		/// Numbers mix schemes. Disc and PlayList are 0 and 1, and most classes are multiples of
		/// 100 from 100 to 900. Artist and Genre reuse the hexadecimal Property ids 0x1210 and
		/// 0x1208, and the WebRadio classes are negative.
		/// </summary>
		Disc				= 0, 	// ディスク
		PlayList			= 1,	// プレイリスト
		Track				= 100,	// トラック

		Artist				= 0x1210,	// アーティスト
		Genre				= 0x1208,	// ジャンル

		CDDisc				= 200,  // 音楽CD
		ImportDisc			= 300,	// ライブラリ作成対象

		NormalPlayList		= 400,	// 一般プレイリスト
		FavoritePlayList	= 500,	// お気に入り
		SmartPlayList		= 600,	// スマートプレイリスト

		Station				= 700,	// ステーション
		Profile				= 800,	// プロファイル
		Client				= 900,	// 連携端末

		Program				= -100,	// WebRadioプログラム
		SimpleTrack			= -200,	// WebRadio用のダミートラック

		/// <summary>
		/// Unknown is -1 rather than 0, so default(ObjectClass) is Disc.
		/// </summary>
		Unknown				= -1,
	}
	#endregion
	#region RelationType
	/// <summary>
	/// なんちゃってボリーン演算のための構造体
	/// EqualOrParentは同じか子供のとき存在していると判断する
	/// </summary>
	internal enum RelationType{
		Any				= 0,
		Equal			= 1,
		Parent			= 2,
		Child			= 3,
		EqualOrParent	= 4,
	}
	#endregion
	#region NotifyContent
	/// <summary>
	/// 通知のコンテント値
	/// </summary>
	internal enum GenericAcceptMode {
		/// <summary>
		/// Added, Deleted and Modified have the ItemState numbers 4, 8 and 16. From 0x0011 the
		/// values count up by one, so the later members are plain codes rather than bits to
		/// combine.
		/// </summary>
		Added = 0x0004,
		Deleted = 0x0008,
		Modified = 0x0010,
		AddPlayList = 0x0011,
		AddPlayListContinue = 0x0012,
		RemovePlayList = 0x0013,
		ModifiedPlayList = 0x0014,
		AddKeyword = 0x0015,
		RemoveKeyword = 0x0016,
		CompleteKeyword = 0x0017,
		SetPlaylistOrder = 0x0018,
		SetPlaylistOfTrackOrder = 0x0019,
		FileConvert = 0x001a,
		SetOriginalTrackNo = 0x001b
	}
	#endregion
	#region SongSevice ステーション再生用パラメータ
	/// <summary>
	/// 楽曲サーバ用フォルダ変更通知種別.
	/// </summary>
	public enum FolderChangeType{
		Add							= 0,
		Delete						= 1,
	}
	#endregion
	#region Program_Type
	/// <summary>
	/// None is 0, so an unassigned value selects no method.
	/// </summary>
	public enum GetM4AMetaMethod{
		None			= 0,
		Metadata		= 1,
		Folder			= 2,
		XML				= 3,
		XML_ESCAPE		= 4,
	}
	#endregion
	#region 楽曲検索文字列トランケート制限超過通知用情報
	/// <summary>
	/// 楽曲検索文字列トランケート制限超過通知用情報
	/// </summary>
	public enum StringLimitOverProperty {
		/// <summary>
		/// Each property is its own bit with NoError as 0, so one value can report several
		/// overruns, for example Title | Artist = 0x0005. There is no Flags attribute, so ToString
		/// of such a combination prints "5" rather than the names.
		/// </summary>
		NoError				= 0x0000,
		Title				= 0x0001,		// タイトル
		Album				= 0x0002,		// アルバム名
		Artist				= 0x0004,		// アーティスト
		Genre				= 0x0008,		// ジャンル
	}
	#endregion
	public enum ContainerProperty {
		/// <summary>
		/// 0x1301 and 0x1302 fall outside every group used by Property, so these ids do not collide
		/// with it.
		/// </summary>
		ContainerStartOffset	= 0x1300 + 0x0001,	/// トラック開始アドレス(フレーム)
		ContainerEndOffset		= 0x1300 + 0x0002,	/// トラック終了アドレス(フレーム)
	}
	public enum ConvertCommand {
		/// <summary>
		/// These are the same numbers as NotifyConvert's Failed (0x1004), TargetCreated (0x1006)
		/// and Aborted (0x1007).
		/// </summary>
		ConvertErr	= 0x1004,	/// 変換失敗
		OMCreateRet	= 0x1006,	/// 変換ファイル作成
		OMCancelRet	= 0x1007,	/// 変換中止
	}
	public enum TitleEditLocking {
		Off	= 0,
		On	= 1,
	}
	public enum ExistCode {
		NotExist	= 0,	/// 実体なし
		Exist		= 1,	/// 実体あり
	}
}
