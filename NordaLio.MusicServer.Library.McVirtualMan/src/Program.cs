using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan

{
	// Macro Program.
	public class	Program : ObjectItem
	{
		/// <summary>
		/// One playlist entry read from a playlist file; it has no database row, so most inherited
		/// properties return fixed values and ignore writes.
		/// </summary>
		private	long		ASXDuration;
		private	long		ASXStarttime;
		/// <summary>
		/// -1 means no program number; IsNull treats a negative ProgramNo as unset.
		/// </summary>
		private	int			PProgramNo		= -1;
		private	bool		ASXClientskip	= true;
		private	String		ASXTitle		= "";
		private	String		ASXREF			= "";
		private	String		ASXREF2			= "";
		private	String		ASXAuthor		= "";
		private	String		ASXCopyright	= "";
		private	String		PWMFTitle		= "";
		/// <summary>
		/// -1 marks WMF values that were never read; IsNull reports a negative rate, bit depth or
		/// bitrate as unset.
		/// </summary>
		private	long		PWMFDuration	= -1;
		private int			WMFSamplingrate	= -1;
		private	int			WMFSamplingbits	= -1;
		private	int			WMFBitRate		= -1;
		private	int			WMFPCMsize		= -1;
		internal Program()
		{
		}
		protected override ObjectCollection		CreateObjectCollection(DataItemCollection collection)
		{
			return null;
		}

		// IsNull.
		// Return		true	Property は設定されていない.
		//				false	Property は設定されている.
		// Description	指定したプロパティが null かどうかを返す.
		//				null != 空文字列
		public override bool	IsNull(Property property)
		{
			bool	isNull	= true;

			switch (property)
			{
				// Duration has no field of its own here, so it counts as set whenever URL, which
				// is REF, is not null.
				case Property.Duration:
				case Property.URL:
					if (URL != null)			isNull = false;
					break;
				case Property.Title1:
					if (Title1 != null)			isNull = false;
					break;
				case Property.Title2:
					if (Title2 != null)			isNull = false;
					break;
				case Property.REF:
					if (REF != null)			isNull = false;
					break;
				case Property.REF2:
					if (REF2 != null)			isNull = false;
					break;
				case Property.Author:
					if (Author != null)			isNull = false;
					break;
				case Property.Starttime:
					// Starttime defaults to 0, so it counts as set even when never assigned.
					if (Starttime >= 0)			isNull = false;
					break;
				case Property.Orders:
					if (Order >= 0)				isNull = false;
					break;
				case Property.ProgramNo:
					if (ProgramNo >= 0)			isNull = false;
					break;
				case Property.Artist1:
					if (Artist1 != null)		isNull = false;
					break;
				case Property.Artist2:
					if (Artist2 != null)		isNull = false;
					break;
				case Property.SamplingRate:
					if (SamplingRate >= 0)		isNull = false;
					break;
				case Property.SamplingBit:
					if (SamplingBit >= 0)		isNull = false;
					break;
				case Property.Bitrate:
					if (Bitrate >= 0)			isNull = false;
					break;
				case Property.Copyright:
					if (Copyright != null)		isNull = false;
					break;
				// Program has no containment date or genre, so these always report null.
				case Property.ContainmentDate:
				case Property.Genre:
					break;
				default:
					break;
			}

			return isNull;
		}

		// ProgramNo.
		// Return		None.
		// Description	PProgramNo プロパティ.
		public int		ProgramNo
		{
			get{return  PProgramNo;}
			set{PProgramNo	= value;}
		}

		// Clientskip.
		// Return		None.
		// Description	ASXClientskip プロパティ.
		public bool		Clientskip
		{
			get{return  ASXClientskip;}
			set{ASXClientskip = value;}
		}

		// Title.
		// Return		None.
		// Description	ASXTitle プロパティ.
		// 				ASXTitleがnullの場合はProgramNoから名前を作る
		public String		Title
		{
			get{
				// 2005/06/14 ASXTitle == Nullの場合は
				//			未知のPlayer Listと判定する
				if( ASXTitle == null || ASXTitle == "")
				{
					 ASXTitle = "Program " + Convert.ToString( ProgramNo + 1 );
				}
				return  ASXTitle;
			}		
			set
			{
				ASXTitle	= value;
			}
		}

		// REF.
		// Return		None.
		// Description	ASXREF プロパティ.
		public String		REF
		{
			get{return  ASXREF;}
			set{ASXREF	= value;}
		}

		// REF2.
		// Return		None.
		// Description	ASXREF2 プロパティ.
		public String		REF2
		{
			get{return  ASXREF2;}
			set{ASXREF2	= value;}
		}

		// Author.
		// Return		None.
		// Description	ASXAuthor プロパティ.
		public String		Author
		{
			get{return  ASXAuthor;}
			set{ASXAuthor	= value;}
		}

		// Copyright.
		// Return		None.
		// Description	ASXCopyright プロパティ.
		public override String		Copyright
		{
			get{return  ASXCopyright;}
			set{ASXCopyright	= value;}
		}

		// Duration.
		// Return		None.
		// Description	ASXDuration プロパティ.
		public long		DurationA
		{
			get{return  ASXDuration;}
			set{ASXDuration	= value;}
		}

		// Starttime.
		// Return		None.
		// Description	ASXStarttime プロパティ.
		public long		Starttime
		{
			get{return  ASXStarttime;}
			set{ASXStarttime	= value;}
		}

		// WMFTitle.
		// Return		None.
		// Description	PWMFTitle プロパティ.
		public String		WMFTitle
		{
			get{
				// A null WMF title reads as empty, so callers need no null check.
				if (PWMFTitle == null)
					return "";
				return  PWMFTitle;
			}
			set{PWMFTitle	= value;}
		}

		// WMFDuration.
		// Return		None.
		// Description	PWMFDuration プロパティ.
		public long		WMFDuration
		{
			get{return  PWMFDuration;}
			set{PWMFDuration	= value;}
		}

		// ChildItems.
		// Return		None.
		// Description	Abstract プロパティ.
		//				サブアイテムは作成しない
		public override ObjectCollection	ChildItems
		{
		    get {return null;}
		}

		// [Index] プロパティ.
		// Return		None.
		// Description	Item プロパティ（[] 演算子のオーバーロード）
		//				デフォルトのプロパティとなる
		//				Item[][][]・・・とすることにより、階層の深さによる
		//				要素へのアクセスが可能.
		//				配列の結果が戻り値となるため、戻り値のメソッド、
		//				プロパティを呼び出して参照することも可能
		public override ObjectItem	this[int index]
		{get{return null;}}

		// ChangeState.
		// Return		None.
		// Description	ChangeState プロパティ.
		//				状態を変化させることができないオブジェクトクラス
		public override ItemState	ChangeState
		{
			get
			{
					// Program is never written back, so it always reports Unchanged and a save
					// skips it.
					return ItemState.Unchanged;	// Nothing To Return
			}			
		}

		// ObjectID.
		// Return		None.
		// Description	ObjectID プロパティ.
		//				オブジェクト ID を覚えておき、返す.
		//				他ユーザのファイル削除・移動に対応するために
		//				ユーザがその情報を取得したときに更新する.（自分の責任）
		public override int		ObjectID
		{
			// -1 here and in ParentID marks an entry with no database row.
			get{return -1;}
		}

		// Title1.
		// Return		None.
		// Description	Title1	プロパティ.
		//				ObjectItem 派生クラスの Title1	プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	Title1
		{
			get
			{
				// Title1 and Title2 both return the generated-if-missing Title, so neither ever
				// returns empty.
				return Title;
			}
			set
			{
				// 未対応
			}			
		}

		// Title2.
		// Return		None.
		// Description	Title2	プロパティ.
		//				ObjectItem 派生クラスの Title2	プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	Title2
		{
			get
			{
				return Title;
			}
			set
			{
				// 未対応
			}			
		}

		// ParentID.
		// Return		None.
		// Description	ParentID プロパティ.
		//				ObjectItem 派生クラスの ParentID プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		ParentID
		{
			get{return -1;}		// 内部的に必要
		}

		// ClassID.
		// Return		None.
		// Description	ClassID プロパティ.
		//				ObjectItem 派生クラスの ClassID プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override ObjectClass	ClassID
		{
			// Reports Program regardless; the empty setter keeps callers from changing the class.
			get{return ObjectClass.Program;}	// 置き換わるのでダミー
			set{}								// 置き換えしない
		}

		// Order.
		// Return		None.
		// Description	Order プロパティ.
		//				ObjectItem 派生クラスの Order プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int Order
		{
		    // Order is the program number, so ordering follows the playlist position and -1 means
		    // unset.
		    get		{return ProgramNo;}
		}

		// ContainmentDate.
		// Return		None.
		// Description	ContainmentDate プロパティ.
		//				ObjectItem 派生クラスの ContainmentDate プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override DateTime	ContainmentDate
		{
		    // Date properties return the current time on every read, so two reads differ and
		    // cannot be compared or stored as real dates.
		    get {return DateTime.Now;}
		}

		// CreateDate.
		// Return		None.
		// Description	CreateDate プロパティ.
		//				ObjectItem 派生クラスの CreateDate プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.

		public override DateTime	CreateDate
		{
		    get	{return DateTime.Now;}
		}

		// FilePath.
		// Return		None.
		// Description	FilePath プロパティ.
		//				ObjectItem 派生クラスの FilePath プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	FilePath
		{
		    get		{return "";}
			set		{}	// セットできない
		}

		// CDDBInfo.
		// Return		None.
		// Description	CDDBInfo プロパティ.
		//				ObjectItem 派生クラスの CDDBInfo プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	CDDBInfo
		{
		    get		{return "";}
			set		{}
		}

		// StartTrackNo.
		// Return		None.
		// Description	StartTrackNo プロパティ.
		//				ObjectItem 派生クラスの StartTrackNo プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		StartTrackNo
		{
		    get		{return 0;}
			set		{}
		}

		// EndTrackNo.
		// Return		None.
		// Description	EndTrackNo プロパティ.
		//				ObjectItem 派生クラスの EndTrackNo プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		EndTrackNo
		{
		    get		{return 0;}
			set		{}
		}

		// DiscName.
		// Return		None.
		// Description	DiscName プロパティ.
		//				ObjectItem 派生クラスの DiscName プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	DiscName
		{
		    get		{return "";}
			set		{}
		}

		// SamplingRate.
		// Return		None.
		// Description	SamplingRate プロパティ.
		//				ObjectItem 派生クラスの SamplingRate プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		SamplingRate
		{
		    get	{return WMFSamplingrate;}
			set	{WMFSamplingrate = value;}
		}

		// SamplingBit.
		// Return		None.
		// Description	SamplingBit プロパティ.
		//				ObjectItem 派生クラスの SamplingBit プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		SamplingBit
		{
		    get	{return WMFSamplingbits;}
			set	{WMFSamplingbits = value;}
		}

		// Existance.
		// Return		None.
		// Description	Existance プロパティ.
		//				ObjectItem 派生クラスの Existance プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int	Existance
		{
		    get	{return 0;}
			set	{}
		}

		// Artist1.
		// Return		None.
		// Description	Artist1 プロパティ.
		//				ObjectItem 派生クラスの Artist1 プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	Artist1
		{
		    // Both artist properties read the playlist Author, and their setters ignore writes.
		    get		{return Author;}
			set		{}
		}

		// Artist2.
		// Return		None.
		// Description	Artist2 プロパティ.
		//				ObjectItem 派生クラスの Artist2 プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	Artist2
		{
		    get	{return Author;}
			set	{}
		}

		// Genre.
		// Return		None.
		// Description	Genre プロパティ.
		//				ObjectItem 派生クラスの Genre プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	Genre
		{
		    get	{return "";}
			set	{}
		}

		// Codec.
		// Return		None.
		// Description	Codec プロパティ.
		//				ObjectItem 派生クラスの Codec プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		Codec
		{
		    get	{return -1;}
			set	{}
		}

		// Format.
		// Return		none.
		// Description	Format プロパティ.
		//				ObjectItem 派生クラスの Format プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		Format
		{
		    get	{return -1;}
			set	{}
		}

		// Bitrate.
		// Return		None.
		// Description	Bitrate プロパティ.
		//				ObjectItem 派生クラスの Bitrate プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		Bitrate
		{
		    get	{return WMFBitRate;}
			set	{WMFBitRate = value;}
		}

		// PCMSize.
		// Return		None.
		// Description	PCMSize プロパティ.
		//				ObjectItem 派生クラスの PCMSize プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		PCMSize
		{
		    get	{return WMFPCMsize;}
			set	{WMFPCMsize = value;}
		}

		// Composer.
		// Return		None.
		// Description	Composer プロパティ.
		//				ObjectItem 派生クラスの Composer プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	Composer
		{
		    get	{return "";}
			set	{}
		}

		// URL.
		// Return		None.
		// Description	URL プロパティ.
		//				ObjectItem 派生クラスの URL プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	URL
		{
		    // URL is the entry's REF; setting URL has no effect, so write REF instead.
		    get	{return REF;}
			set	{}
		}

		// ModifiedDate.
		// Return		None.
		// Description	ModifiedDate プロパティ.
		//				ObjectItem 派生クラスの ModifiedDate プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override DateTime	ModifiedDate
		{
			get	{return DateTime.Now;}
			set	{}
		}

		// GarbageDate.
		// Return		None.
		// Description	GarbageDate プロパティ.
		//				ObjectItem 派生クラスの GarbageDate プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override DateTime	GarbageDate
		{
			get	{return DateTime.Now;}
			set	{}
		}

		// PlayCount.
		// Return		None.
		// Description	PlayCount プロパティ.
		//				ObjectItem 派生クラスの PlayCount プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		PlayCount
		{
			get	{return 0;}
			set	{}
		}

		// LastPlayDate.
		// Return		None.
		// Description	LastPlayDate プロパティ.
		//				ObjectItem 派生クラスの LastPlayDate プロパティ.
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override DateTime	LastPlayDate
		{
			get	{return DateTime.Now;}
			set	{}
		}

		// ReleseDate.
		// Return		None.
		// Description	ReleaseDate プロパティ.
		//				ObjectItem 派生クラスの ReleaseDate プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override DateTime	ReleaseDate
		{
			get	{return DateTime.Now;}
			set	{}
		}

		// OriginalTrackNo.
		// Return		None.
		// Description	OriginalTrackNo プロパティ.
		//				ObjectItem 派生クラスの OriginalTrackNo プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int 	OriginalTrackNo
		{
			get	{return 0;}
			set	{}
		}

		// RippingState.
		// Return		None.
		// Description	RippingState プロパティ.
		//				ObjectItem 派生クラスの RippingState プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override Storage		RippingState
		{
			get	{return Storage.Empty;}
			set	{}
		}

		// BackupInfo.
		// Return		None.
		// Description	BackupInfo プロパティ.
		//				ObjectItem 派生クラスの BackupInfo プロパティを取得する
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string	BackupInfo
		{
			get	{return "";}
			set	{}
		}

		// SearchCondition.
		// Return		None.
		// Description	SearchCondition プロパティ.
		//				ObjectItem 派生クラスの SearchCondition プロパティ.
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override SmartCondition	SearchCondition
		{
			// A new empty condition is built on each read, so Condition is Unknown and changes to
			// it are lost.
			get	{return new SmartCondition("");}
			set	{}
		}

		// TextEncode.
		// Return		None.
		// Description	TextEncode プロパティ.
		//				ObjectItem 派生クラスの TextEncode プロパティ.
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override AsxEncoding		TextEncode
		{
			get	{return AsxEncoding.Default;}
			set	{}
		}

		// RegistType.
		// Return		None.
		// Description	RegistType プロパティ.
		//				ObjectItem 派生クラスの RegistType プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override RegistType		RegistMeans
		{
			get	{return RegistType.Unknown;}
			set	{}
		}

		// ClientInfo.
		// Return		None.
		// Description	ClientInfo プロパティ.
		//				ObjectItem 派生クラスの ClientInfo プロパティ
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override string		ClientInfo
		{
			get	{return "";}
			set	{}
		}

		// FileSize.
		// Return		None.
		// Description	FileSize プロパティ.
		//				ObjectItem 派生クラスの FileSize プロパティ.
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override long			FileSize
		{
			get	{return 0;}
			set	{}
		}

		// GenericID.
		// Return		None.
		// Description	GenericID プロパティ.
		//				ObjectItem 派生クラスの GenericID プロパティ.
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int				GenericID
		{
			get	{return -1;}
			set	{}
		}

		// Duration.
		// Return		None.
		// Description	Duration プロパティ.
		//				ObjectItem 派生クラスの Duration プロパティ.
		//				<周辺情報>
		//				 LastError は更新されない
		//				 オブジェクトがなかったかどうかを LastError
		//				 と IsNull プロパティを判定しても良い.
		public override int		Duration
		{
			// DurationA is a long; the cast drops the high bits when the value exceeds int range.
			get	{return (int)DurationA;}
			set	{}
		}

	}
}
