/*
 * Turns one error element of an EMD error log, read through the MSXML DOM, into a read-only object
 * and sorts its codes into broad categories. The constructor reads the File, Context and Client
 * attributes and the HResult, OMGError, Date, OpcResult and SeekTime child elements into private
 * fields, and the getters expose them. OMGErrorCategory derives a category from the OMG error code
 * and uses the context when no code was given. OpcResultCategory derives one from the OPC result
 * alone. ToString joins every value into one line for debug output.
 */
namespace NordaLio.MusicServer.Appli.McLogViewer.Dialog
{
	using System;
	using MSXML2;

	/// <summary>
	/// EMDのエラーログから取れるエラー情報のクラス
	/// </summary>
	public class EMDError
	{
		/// <summary>
		/// エラー要因
		/// </summary>
		public enum Contexts
		{
			/// <summary>
			/// 不明
			/// </summary>
			Unknown,

			/// <summary>
			/// GetPlayer
			/// </summary>
			GetPlayer,
			Open,
			Close,
			Play,
			Stop,
			Pause,
			Unpause,
			Seek,
			PermissionCheck,
			DBAccess
		}

		#region 文字列変換

		/// <summary>
		/// 文字列をErrorContextに変換する
		/// </summary>
		public static Contexts StringToErrorContext( string strContext )
		{
			// Matching is exact and case-sensitive, so text such as "play" or " Play" falls to the
			// default case and yields Unknown.
			switch( strContext )
			{
				case "GetPlayer": return Contexts.GetPlayer;
				case "Open": return Contexts.Open;
				case "Close": return Contexts.Close;
				case "Play": return Contexts.Play;
				case "Stop": return Contexts.Stop;
				case "Pause": return Contexts.Pause;
				case "Unpause": return Contexts.Unpause;
				case "Seek": return Contexts.Seek;
				case "PermissionCheck": return Contexts.PermissionCheck;
				case "DBAccess": return Contexts.DBAccess;
				default: return Contexts.Unknown;
			}
		}

		#endregion

		/// <summary>
		/// エラー大分類
		/// </summary>
		public enum Categories
		{
			/// <summary>
			/// 不明
			/// </summary>
			NotSpecified,

			/// <summary>
			/// システムエラー
			/// </summary>
			System,

			/// <summary>
			/// ファイルなし
			/// </summary>
			FileNotFound,

			/// <summary>
			/// ファイルアクセス失敗
			/// </summary>
			CannotAccessFile,

			/// <summary>
			/// サポート外フォーマット
			/// </summary>
			FormatNotSupported,

			/// <summary>
			/// フォーマットエラー
			/// </summary>
			InvalidFormat,

			/// <summary>
			/// 権利情報アクセスエラー
			/// </summary>
			CannotAccessRights,

			/// <summary>
			/// 権利情報不正
			/// </summary>
			InvalidRights,

			/// <summary>
			/// 再生不可
			/// </summary>
			NoRights,

			/// <summary>
			/// ストリーミング再生不可
			/// </summary>
			StreamingNotPermitted,

			/// <summary>
			/// オブジェクトが見つからない
			/// </summary>
			ObjectNotFound
		}

		/// <summary>
		/// Only the constructor writes these fields. A child element that never appears leaves its
		/// field at the default, so HResult and SeekTime read as 0, OpcResult as the enum's zero
		/// value and Date as DateTime.MinValue.
		/// </summary>
		private string m_strFile;
		private string m_strClient;
		private Contexts m_Context;
		private int m_HResult;
		/// <summary>
		/// Starts as NotSpecified so that an entry without an OMGError child takes the
		/// context-based branch of OMGErrorCategory.
		/// </summary>
		private OMGErrors m_OMGError = OMGErrors.NotSpecified;
		private DateTime m_Date;
		private OpcResults m_OpcResult;
		private int m_nSeekTime;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected internal EMDError( IXMLDOMElement element )
		{
			// 属性値を取得する
			this.m_strFile = element.getAttribute( "File" ) as string;
			// A missing or non-string Context attribute reaches StringToErrorContext as null,
			// matches no case and becomes Contexts.Unknown.
			this.m_Context = EMDError.StringToErrorContext( element.getAttribute( "Context" ) as string );
			this.m_strClient = element.getAttribute( "Client" ) as string;

			// 下位要素を取得する
			foreach( IXMLDOMNode elementChild in element.childNodes )
			{
				// Child names are compared exactly and unlisted children are skipped. If a name
				// repeats, the last occurrence overwrites the earlier value.
				switch( elementChild.nodeName )
				{
					case "HResult":
						// nodeTypedValue returns the value typed by the node's data type, and the
						// unboxing cast requires a boxed int; any other boxed type throws
						// InvalidCastException.
						this.m_HResult = ( int )elementChild.nodeTypedValue;
						break;
					case "OMGError":
						// The value is unboxed as int and then converted to the enum. An integer
						// with no matching OMGErrors member is kept as it is and lands in the
						// System category below.
						this.m_OMGError = ( OMGErrors )( int )elementChild.nodeTypedValue;
						break;
					case "Date":
						// Stored as read; the Date getter converts it to local time on each
						// access.
						this.m_Date = ( DateTime )elementChild.nodeTypedValue;
						break;
					case "OpcResult":
						this.m_OpcResult = ( OpcResults )( int )elementChild.nodeTypedValue;
						break;
					case "SeekTime":
						this.m_nSeekTime = ( int )elementChild.nodeTypedValue;
						break;
				}
			}
		}

		/// <summary>
		/// prpoperty File の取得
		/// </summary>
		public string File
		{
			get{ return this.m_strFile; }
		}

		/// <summary>
		/// property Context の取得
		/// </summary>
		public Contexts Context
		{
			get{ return this.m_Context; }
		}

		/// <summary>
		/// property Client の取得
		/// </summary>
		public string Client
		{
			get{ return this.m_strClient; }
		}

		/// <summary>
		/// property HResult の取得
		/// </summary>
		public int HResult
		{
			get{ return this.m_HResult; }
		}

		/// <summary>
		/// property OMGError の取得
		/// </summary>
		public OMGErrors OMGError
		{
			get{ return this.m_OMGError; }
		}

		/// <summary>
		/// property OMGErrorCategory の取得
		/// </summary>
		public Categories OMGErrorCategory
		{
			get
			{
				// The default case catches every code not listed below, including an integer with
				// no OMGErrors member, and reports it as System.
				switch( this.OMGError )
				{
					// システムエラー
					default:
						return Categories.System;

					// 未指定
					case OMGErrors.NotSpecified:
						// With no OMG code the context decides. For example, Open gives
						// CannotAccessFile and Seek gives System.
						switch( this.Context )
						{
							case Contexts.GetPlayer: return Categories.FormatNotSupported;
							case Contexts.Open: return Categories.CannotAccessFile;
							case Contexts.PermissionCheck: return Categories.StreamingNotPermitted;
							case Contexts.Unknown:
							case Contexts.Close:
							case Contexts.Play:
							case Contexts.Stop:
							case Contexts.Pause:
							case Contexts.Unpause:
							case Contexts.Seek:
								return Categories.System;
							// Of the defined contexts only DBAccess reaches this case, so a DB
							// access failure without an OMG code stays NotSpecified.
							default: return Categories.NotSpecified;
						}

					// ファイルが存在しない
					case OMGErrors.InvalidDrive:
					case OMGErrors.InvalidDevice:
					case OMGErrors.DriveNotFound:
					case OMGErrors.PathNotFound:
					case OMGErrors.FileNotFound:
						// The same drive and path codes mean a missing database object when the
						// failure happened during DB access, and a missing file in every other
						// context.
						if( this.Context == Contexts.DBAccess )
							return Categories.ObjectNotFound;
						else
							return Categories.FileNotFound;

					// ファイルアクセスエラー
					case OMGErrors.InvalidFile:
					case OMGErrors.CannotRead:
					case OMGErrors.CannotSeek:
					case OMGErrors.CannotOpen:
					case OMGErrors.CannotClose:
					case OMGErrors.PermissionDenied:
						return Categories.CannotAccessFile;

					// フォーマット異常
					case OMGErrors.CorruptOpenMG:
					case OMGErrors.UnmatchOMGVersion:
					case OMGErrors.InvalidWAVHeader:
					case OMGErrors.InvalidMP3Header:
					case OMGErrors.InvalidAT3Header:
					case OMGErrors.UnmatchModeDivideCombine:
					case OMGErrors.UnmatchStereoTypeDivideCombine:
					case OMGErrors.UnmatchEmphasisTypeDivideCombine:
					case OMGErrors.UnmatchContentTypeDivideCombine:
					case OMGErrors.UnmatchMAC:
					case OMGErrors.InvalidContentID:
					case OMGErrors.VerifyMAC:
					case OMGErrors.BadICV:
					case OMGErrors.BadProcessFileMAC:
						return Categories.InvalidFormat;

					// フォーマット未サポート
					case OMGErrors.InvalidFormatID:
					case OMGErrors.InvalidCodecID:
					case OMGErrors.NoSupportWAVFormat:
					case OMGErrors.NoSupportMultiPartMSA:
					case OMGErrors.OpcNotSupportFormat:
						return Categories.FormatNotSupported;

					// 権利情報へのアクセス失敗
					case OMGErrors.ProcessFileAlreadyInUse:
					case OMGErrors.ProcessFileAlreadyExists:
					case OMGErrors.ProcessFileCreateFailed:
					case OMGErrors.ProcessFileOpenFailed:
					case OMGErrors.ProcessFileQueryFailed:
					case OMGErrors.ProcessFileNoMoreAlive:
					case OMGErrors.ProcessFilePermissionDenied:
					case OMGErrors.OpenProcessFile:
						return Categories.CannotAccessRights;

					// 権利専有情報領域異常
					case OMGErrors.InvalidProcessFile:
					case OMGErrors.TentativeProcessFile:
					case OMGErrors.MismatchCID:
						return Categories.InvalidRights;

					// 再生不可
					case OMGErrors.NoMorePlay:
					case OMGErrors.ExpiredData:
					case OMGErrors.ContentsExpired:
					case OMGErrors.NoRights:
					case OMGErrors.AuthenticationFailed:
					case OMGErrors.CannotAuthenticate:
					case OMGErrors.CannotKeyExchange:
					case OMGErrors.FoundRevokedID:
					case OMGErrors.InvalidResponse:
					case OMGErrors.NewKeyRequired:
						return Categories.NoRights;
				}
			}
		}

		/// <summary>
		/// property Date の取得
		/// </summary>
		public DateTime Date
		{
			// DateTime.ToLocalTime treats a Kind of Unspecified as UTC and leaves a value already
			// marked Local unchanged, so the result depends on the Kind of the parsed XML value.
			get{ return this.m_Date.ToLocalTime(); }
		}

		/// <summary>
		/// property OpcResult の取得
		/// </summary>
		public OpcResults OpcResult
		{
			get{ return this.m_OpcResult; }
		}

		/// <summary>
		/// property OpcResultCategory の取得
		/// </summary>
		public Categories OpcResultCategory
		{
			get
			{
				// Unlike OMGErrorCategory, this mapping ignores Context. Only Unknown yields
				// NotSpecified, and any unlisted result, including an integer with no OpcResults
				// member, counts as System.
				switch( this.OpcResult )
				{
					// システムエラー
					default:
						return Categories.System;

					// 未指定
					case OpcResults.Unknown:
						return Categories.NotSpecified;

					// ファイルアクセスエラー
					case OpcResults.FatalFileAccess:
					case OpcResults.FatalTimeout:
						return Categories.CannotAccessFile;

					// フォーマット未サポート
					case OpcResults.ErrNotAudioOnly:
					case OpcResults.FatalNotAudioOnly:
					case OpcResults.FatalNotSupportFormat:
						return Categories.FormatNotSupported;

					// フォーマット異常
					case OpcResults.ErrFileFormat:
					case OpcResults.FatalFileFormat:
					case OpcResults.ErrDuplicate:
					case OpcResults.FatalDuplicate:
						return Categories.InvalidFormat;

					// 再生権利異常
					case OpcResults.ErrPlaybackOnly:
					case OpcResults.ErrRights:
					case OpcResults.FatalPlaybackOnly:
					case OpcResults.FatalRights:
						return Categories.NoRights;
				}
			}
		}

		/// <summary>
		/// property SeekTime の取得
		/// </summary>
		public int SeekTime
		{
			get{ return this.m_nSeekTime; }
		}

		/// <summary>
		/// デバッグ出力用文字列に変換する
		/// </summary>
		public override string ToString()
		{
			// HResult is written as eight uppercase hex digits, so -2147467259 appears as
			// 80004005. Both category properties are evaluated here, and enum values print by
			// member name.
			return "[EMDError: File=" + this.File + " Context=" + this.Context + " Client=" + this.Client
				+ " Category=" + this.OMGErrorCategory + " OpcResultCategory=" + this.OpcResultCategory
				+ " HResult=" + this.HResult.ToString( "X8" ) + " OMGError=" + this.OMGError
				+ " Date=" + this.Date + " OpcResult=" + this.OpcResult + " SeekTime=" + this.SeekTime + "]";
		}
	}
}
