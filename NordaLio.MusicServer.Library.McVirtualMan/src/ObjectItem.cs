using System;
using System.Threading;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// Wraps one DataItem. Most setters here do nothing and several getters return fixed defaults;
	/// subclasses override the ones that apply.
	/// </summary>
	public class ObjectItem
	{
		#region メンバ
		/// <summary>
		/// 親MusicLibrary参照
		/// </summary>
		protected	VirtualMusicLibrary					MusicLib;
		/// <summary>
		/// 本体Data取得
		/// </summary>
		protected	McDatabase.DataItem					ItemData;
		/// <summary>
		/// ObjectCollection保持
		/// </summary>
		protected	ObjectCollection					ObjectCollect;
		/// <summary>
		/// DataItemCollection保持
		/// </summary>
		protected	McDatabase.DataItemCollection		ChildCollection;
		/// <summary>
		/// エラーコード
		/// </summary>
		protected	ErrorCode							Error;
		/// <summary>
		/// 非同期プロセス用スレッド
		/// </summary>
		protected	Thread								AsyncProcThread;
		/// <summary>
		/// 非同期取得時に渡すObject
		/// </summary>
		protected	object								AsyncEventSendObject;
		/// <summary>
		/// 非同期処理終了時のイベント
		/// </summary>
		protected	event AsyncProcEventHandler			PAsyncProcEvent;

		#endregion

		#region コンストラクタ
		/// <summary>
		/// ObjectItem
		/// </summary>
		/// <param name="ppvMusicLib">TargetとなるMusicLibraryの参照</param>
		internal ObjectItem(VirtualMusicLibrary ppvMusicLib)
		{
			MusicLib		= ppvMusicLib;
		}

		/// <summary>
		/// MusicLib stays null with this constructor, so RippingCandidate and the collections built
		/// here get no library.
		/// </summary>
		internal ObjectItem()
		{
		}

		#endregion

		#region ライブラリのエラーコード取得
		/// <summary>
		/// ライブラリから戻ってくるコードを独自のエラーコードに変換する
		/// </summary>
		/// <returns>戻り値</returns>
		public ErrorCode GetLastError()
		{
			// Error keeps the raw code; callers see OpenMGError and GenericError both folded into
			// Failed.
			ErrorCode ReturnData = Error;
			if(Error == ErrorCode.OpenMGError ||
				Error == ErrorCode.GenericError)
			{
				ReturnData = ErrorCode.Failed;
			}
			return ReturnData;
		}
		#endregion

		#region プロパティの空白チェック

		/// <summary>
		/// プロパティが空白かどうか調べる
		/// </summary>
		/// <param name="property">プロパティ</param>
		/// <returns>空白なら true 空白以外なら false</returns>
		public virtual bool IsNull(Property property)
		{
			// エラーコードリセット
			Error = ErrorCode.NoError;

			// The Property value is used as an integer ID to find the database property. ItemData
			// must have been given by Set first.
			McDatabase.PropertyID pID
				= McDatabase.PropertyID.GetPropertyID_FromOmgID((int)property);
			return ItemData.IsNull(pID);
			
		}

		#endregion

		#region イベント
		/// <summary>
		/// 非同期処理ハンドリングイベントの追加
		/// </summary>
		public event	AsyncProcEventHandler AsyncProcEvent
		{
			add
			{
				// A delegate equal to one already in the list is dropped, so a handler runs once
				// per completion. Equality compares target and method, so the same method on
				// another instance is still added.
				if(PAsyncProcEvent != null)
				{
					// 同じメソッドが登録されていたら何もしない。
					Delegate[] Del=PAsyncProcEvent.GetInvocationList();
					for(int i=0;i<Del.GetLength(0);i++)
					{
						if (Del[i]==(Delegate)value)
						{
							return;
						}
					}
				}
				PAsyncProcEvent += value;
			}
			remove
			{
				PAsyncProcEvent -=value;
			}
		}
		#endregion

		#region ローカル関数

		/// <summary>
		/// 非同期イベント取得メソッド（各々オーバーライドして使用のこと）
		/// </summary>
		/// <param name="sender">非同期処理終了時に返すObject（拡張用）</param>
		/// <returns>戻り値</returns>
		public virtual bool GetAsyncChildItems(object sender)
		{
			return false;
		}

		/// <summary>
		/// 本体Dataからライブラリのオブジェクトを生成する
		/// </summary>
		/// <param name="ppvDBItem">本体Dataオブジェクト</param>
		internal virtual void Set(McDatabase.DataItem ppvDBItem)
		{
			// A null item leaves all earlier state unchanged. Tracks and items with no ObjectID
			// get no child list, and ChildCollection keeps whatever it held before.
			if((ppvDBItem != null))
			{
				ItemData = ppvDBItem;
				if(!ItemData.IsNull(McDatabase.PropertyID.ObjectID) && ItemData.ObjectClassID != (int)ObjectClass.Track)
				{
					try
					{
						// Smart playlists and favourites (newest at index 0, as TrackCollection
						// expects) list children in reverse, albums and generic albums by
						// OriginalTrackNo, and everything else in stored order.
						if(ItemData.ObjectClassID == (int)ObjectClass.SmartPlayList || ItemData.ObjectClassID == (int)ObjectClass.FavoritePlayList)	//スマートPLのみ逆順
						{
							ChildCollection = ItemData.ChildItemsReverse;
						}
						else if(ItemData.ObjectClassID == (int)ObjectClass.CDDisc ||
							    ItemData.ObjectClassID == (int)ObjectClass.ImportDisc)//「アルバム」「汎用アルバム」のみトラック番号順
						{
							ChildCollection = ItemData.GetChildItems(
								new McDatabase.SortCondition(McDatabase.PropertyID.OriginalTrackNo,true));
						}
						else
						{
							ChildCollection = ItemData.ChildItems;
						}
					}
					catch(Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// ObjectCollectionの生成
		/// </summary>
		protected virtual ObjectCollection CreateObjectCollection(McDatabase.DataItemCollection collection)
		{
			// A new collection is built on every call and replaces the cached ObjectCollect.
			ObjectCollection ReturnObj = null;
			ObjectCollect = new ObjectCollection(MusicLib);
			ObjectCollect.Set(collection);
			ReturnObj = ObjectCollect;
			return ReturnObj;
		}

		/// <summary>
		/// 非同期プロセス
		/// </summary>
		protected virtual void AsyncProc()
		{
			// A failure while building is swallowed, so Finished is still sent and listeners
			// cannot tell it apart from success.
			try
			{
				//コレクション生成
				CreateObjectCollection(ChildCollection);
			}
			catch(Exception)
			{ 
			}
			//終了通知
			SendAsyncEvent( AsyncProcCode.Finished );
		}

		/// <summary>
		/// 非同期イベント通知メソッド
		/// </summary>
		/// <param name="code">終了理由</param>
		protected virtual void SendAsyncEvent( AsyncProcCode code )
		{
			if( PAsyncProcEvent != null )
			{
				// The error code is always NoError here; the sender passed is
				// AsyncEventSendObject, not this item.
				AsyncProcEventArgs	args = new AsyncProcEventArgs(code , ErrorCode.NoError);
				PAsyncProcEvent( AsyncEventSendObject , args );
			}
		}		

		/// <summary>
		/// 文字列末尾の空文字を削除する
		/// </summary>
		/// <param name="source">ソースとなる文字列</param>
		/// <returns>空文字削除後の文字列</returns>
		internal static string CutEndSpace(string source)
		{
			//文字列を“末尾の１文字”を切り出す方法にて
			//空白文字列が無くなるまで削除する
			string	EndOfStr		= "";	//末尾文字

			// Only the ASCII space is stripped, not tabs or other whitespace: "abc  " gives "abc",
			// "   " gives "". source must not be null.
			while(true)
			{
				if(source.Length == 0)
					break;				//全ての文字が空白

				EndOfStr = source.Substring(source.Length - 1 , 1);

				if(!EndOfStr.Equals(" "))
					break;					//空白文字列無し
				
				//切り出し実行
				source = source.Substring(0 , source.Length - 1);
			}

			return source;

		}
		#endregion

		#region 以下. ObjectItem.プロパティ
        /// <summary>
		/// 子アイテムのCollection ※子アイテムが無い場合 NULLを返す


		/// </summary>
		public virtual ObjectCollection ChildItems
		{
			get
			{
				// Each read rebuilds the collection and overwrites the cache used by
				// LastChildItems.
				return CreateObjectCollection(ChildCollection);
			}
		}

		/// <summary>
		/// 子アイテムのCollection（キャッシュ：オブジェクトが空の場合は生成する）
		/// </summary>
		public virtual	ObjectCollection LastChildItems
		{
			get
			{
				// Returns the collection from the last build, even if the data has changed since.
				if(ObjectCollect != null)
				{
					return ObjectCollect;
				}
				return ChildItems;
			}
		}

		/// <summary>
		/// インデックスから子アイテムを返す ※子アイテムが無い場合 NULLを返す
		/// </summary>
		public virtual	ObjectItem this[int index]
		{
			// Every index lookup rebuilds the whole child collection before taking one element.
			get {return ChildItems[index];} 
		}

		/// <summary>
		/// 変更状態
		/// </summary>
		public virtual	ItemState	ChangeState
		{
			get { return (ItemState)ItemData.RowState;} 
		}
		
		/// <summary>
		/// オブジェクトID
		/// </summary>
		public virtual	int	ObjectID
		{
			get { return ItemData.ObjectID;}
		}

		/// <summary>
		/// [項目1]
		/// </summary>
		public virtual	string	Title1
		{
			get
			{
				if(IsNull(Property.Title1))
				{
					return "";
				}
				else
				{
					return ItemData.Title1;
				}
			}

			set
			{
				// An empty string is ignored, so this setter cannot clear the title; null throws
				// here.
				if(!value.Equals(""))
				{
					// 参考値
					string wTitle = value;
					// Cut to 255 characters before control-code conversion, e.g. a 300-character
					// value keeps its first 255.
					if(value.Length > 255)
					{
						wTitle = value.Substring(0,255);
					}
					ItemData.Title1 = VirtualMusicLibrary.ConvertControlCode(wTitle);
				}
			}
		}

		/// <summary>
		/// [項目2]
		/// </summary>
		public virtual	string		Title2
		{
			get
			{
				return "";
			}
			set {}
		}

		/// <summary>
		/// 親オブジェクトID
		/// </summary>
		public virtual	int		ParentID
		{
			get 
			{
				// -1 is returned if the parent cannot be read.
				int	ReturnData = -1;
				try
				{
					ReturnData = ItemData.ParentID;
				}
				catch(Exception)
				{
				}
				return ReturnData;
			}
		}

		/// <summary>
		/// オブジェクトクラスID
		/// </summary>
		public virtual	ObjectClass	ClassID
		{
			get { return (ObjectClass)ItemData.ObjectClassID;}
			set {ItemData.ObjectClassID = (int)value;}
		}

		/// <summary>
		/// オブジェクト順
		/// </summary>
		public virtual	int		Order
		{
			get 
			{
				int	ReturnData = -1;
				try
				{
					ReturnData = ItemData.Orders;
				}
				catch(Exception)
				{
				}
				return ReturnData;
			}
		}

		/// <summary>
		/// 追加日時
		/// </summary>
		public virtual	DateTime	ContainmentDate
		{
			get
			{
				// The stored time is converted to local time; DateTime(0) is returned if it cannot
				// be read.
				DateTime	ReturnData = new DateTime(0);
				try
				{
					ReturnData = ItemData.ContainmentDate.ToLocalTime();
				}
				catch(Exception)
				{
				}
				return ReturnData;
			}
		}

		/// <summary>
		/// 作成日
		/// </summary>
		public virtual	DateTime	CreateDate
		{
			get
			{
				DateTime	ReturnData = new DateTime(0);
				if(!ItemData.IsNull(McDatabase.PropertyID.CreateDate))
				{
					ReturnData = ItemData.CreateDate.ToLocalTime();
				}
				return ReturnData;
			}
			// Stored as UTC; a value whose Kind is Unspecified is treated as local time by
			// ToUniversalTime.
			set { ItemData.CreateDate = value.ToUniversalTime(); }
		}

		/// <summary>
		/// ファイルパス
		/// </summary>
		public virtual	string	FilePath { get {return ItemData.FilePath;} set {} }

		/// <summary>
		/// CDDBInfo
		/// </summary>
		public virtual	string	CDDBInfo { get {return ItemData.CDDBInfo;} set {} }

		/// <summary>
		/// テープID
		/// </summary>
		public virtual	string	TagID { get {return ItemData.TagID;} set {} }
	
		/// <summary>
		/// 開始トラック番号
		/// </summary>
		public virtual	int		StartTrackNo { get {return ItemData.StartTrackNo;} set {} }

		/// <summary>
		/// 終了トラック番号
		/// </summary>
		public virtual	int		EndTrackNo { get {return ItemData.EndTrackNo;} set {} }
		/// <summary>
		/// 元ディスク名
		/// </summary>
		public virtual	string	DiscName { get {return ItemData.DiscName;} set {} }
	
		/// <summary>
		/// 再生時間
		/// </summary>
		public virtual	int		Duration { get {return ItemData.Duration;} set {}}

		/// <summary>
		/// サンプリング周波数
		/// </summary>
		public virtual	int		SamplingRate { get {return 0;} set {} }
	
		/// <summary>
		/// サンプリングビット数
		/// </summary>
		public virtual	int		SamplingBit { get {return 0;} set {} }

		/// <summary>
		/// 実在区分
		/// </summary>
		public virtual	int		Existance
		{
			get { return ItemData.Existance;} 
			set {}
		}

		/// <summary>
		/// [アーティスト1]
		/// </summary>
		public virtual	string	Artist1 { get {return ItemData.Artist1;} set {} }
	
		/// <summary>
		/// [アーティスト2]
		/// </summary>
		public virtual	string	Artist2 
		{
			get
			{
				return "";
			}
			set {}
		}

		/// <summary>
		/// ジャンル
		/// </summary>
		public virtual	string	Genre { get {return ItemData.Genre;} set {} }

		/// <summary>
		/// コーデックID
		/// </summary>
		public virtual	int Codec { get {return ItemData.Codec;} set {} }
	
		/// <summary>
		/// フォーマットID
		/// </summary>
		public virtual	int Format { get {return ItemData.Format;} set {} }

		/// <summary>
		/// ビットレート
		/// </summary>
		public virtual	int Bitrate { get {return ItemData.Bitrate;} set {} }
	
		/// <summary>
		/// 非圧縮データのサイズ
		/// </summary>
		public virtual	int	PCMSize { get {return ItemData.PCMSize;} set {} }

		/// <summary>
		/// 作曲者
		/// </summary>
		public virtual	string	Composer { get{return "";} set {} }
	
		/// <summary>
		/// 著作権情報
		/// </summary>
		public virtual	string	Copyright 
		{
			get 
			{
				// An empty string is returned if the value cannot be read.
				string	ReturnData = "";
				try
				{
					ReturnData = ItemData.Copyright;
				}
				catch(Exception)
				{
				}
				return ReturnData;
			}
			set {}
		}



		/// <summary>
		/// URL
		/// </summary>
		public virtual	string	URL { get {return ItemData.URL;} set {} }
	
		/// <summary>
		/// 更新日時
		/// </summary>
		public virtual	DateTime	ModifiedDate { get {return new DateTime(0);} set {} }

		/// <summary>
		/// ゴミ箱最終移動日時
		/// </summary>
		public virtual	DateTime	GarbageDate { get {return new DateTime(0);} set{} }

		/// <summary>
		/// 再生回数
		/// </summary>
		public virtual	int		PlayCount { get {return ItemData.PlayCount;} set {} }
	
		/// <summary>
		/// 最終再生日時
		/// </summary>
		public virtual	DateTime	LastPlayDate { get {return ItemData.LastPlayDate;} set {} }

		/// <summary>
		/// 再生回数（現在）
		/// </summary>
		public virtual	int		PlayCountNow { get {return this.PlayCount;} set {} }
	
		/// <summary>
		/// 最終再生日（現在）
		/// </summary>
		public virtual	DateTime	LastPlayDateNow { get {return this.LastPlayDate;} set {} }

		/// <summary>
		/// 発表年
		/// </summary>
		public virtual	DateTime	ReleaseDate { get {return new DateTime(0);} set {} }

		/// <summary>
		/// 音楽データ項目トラック番号
		/// </summary>
		public virtual	int		OriginalTrackNo { get {return ItemData.OriginalTrackNo;} set {} }

		/// <summary>
		/// リッピング区分（楽曲項目：音楽データソース）
		/// </summary>
		public virtual	Storage	RippingState
		{
			get { return (Storage)ItemData.RippingState;} 
			set{} 
		}
			
		/// <summary>
		/// リッピング対象候補かどうかを返す
		/// </summary>
		public	bool	RippingCandidate
		{
			// Needs a MusicLib from the first constructor.
			get {return MusicLib.IsRippingCandidate(ObjectID);} 
		}

		/// <summary>
		/// バックアップ情報
		/// </summary>
		public virtual	string		BackupInfo { get {return ItemData.BackupInfo;} set {} }

		/// <summary>
		/// 検索条件
		/// </summary>
		public virtual	SmartCondition		SearchCondition { get {return new SmartCondition(ItemData.SearchCondition);} set {} }

		/// <summary>
		/// 文字コード
		/// </summary>
		public virtual	AsxEncoding		TextEncode
		{
			get { return VirtualWebRadio.ConvertTextEncode(ItemData.TextEncode);}
			set {}
		}

		/// <summary>
		/// 登録方法
		/// </summary>
		public virtual	RegistType	RegistMeans{ get { return (RegistType)ItemData.RegistMeans;} set {} }

		/// <summary>
		/// リンク先が存在するか
		/// </summary>
		public	bool		LinkStatus
		{
			get
			{
				// No path counts as linked, so false means only that a recorded path was not
				// found; File.Exists also gives false for paths it cannot access.
				bool	ReturnData = true;
				if(IsNull(Property.FilePath))
				{
					ReturnData = true;
				}
				else
				{
					ReturnData = System.IO.File.Exists(this.FilePath);
				}
				return ReturnData;
			}
		}

		/// <summary>
		/// 切り取り対象かどうか
		/// </summary>
		public virtual	bool	CutStatus
		{
			get {return false;}
		}

		/// <summary>
		/// クライアント情報
		/// </summary>
		public virtual	string		ClientInfo { get {return ItemData.ClientInfo;} set {} }

		/// <summary>
		/// 現在演奏中かどうか
		/// </summary>
		public virtual	bool		IsCurrent { get {return false;} }

		/// <summary>
		/// ファイルサイズ
		/// </summary>
		public virtual	long		FileSize { get {return ItemData.FileSize;} set {} }
	
		/// <summary>
		/// 再生ステータス
		/// </summary>
		public virtual	PlayStatus	Status { get {PlayStatus _Return = PlayStatus.Stopped;return _Return;} set {} }

		/// <summary>
		/// 本体Dataにアクセスするための関数
		/// </summary>
		internal	McDatabase.DataItem TrueItem
		{get { return ItemData;} }

		/// <summary>
		/// 汎用ID
		/// </summary>
		public virtual	int	GenericID { get {return ItemData.GenericID;} set {} }
	
		/// <summary>
		/// CD-TEXT情報
		/// </summary>
		public virtual	string	CDText { get {return ItemData.CDText;} set {} }
	
		/// <summary>
		/// 親ディスク（オブジェクト）
		/// </summary>
		public virtual	ObjectItem ParentDisc
		{ 
			get {return null;}
		}

		/// <summary>
		/// 子アイテム数
		/// </summary>
		public virtual	int ChildCount
		{ 
			get {return ItemData.ChildCount;}
		}
				
		/// <summary>
		/// タイトル上限値
		/// </summary>
		public virtual	int	TitleLimit
		{
			get { return ItemData.TitleLimit;}
			set { }
		}

		/// <summary>
		/// プロファイルボタンの有無
		/// </summary>
		public virtual bool HasProfileBtn
		{
			get{ return false; }
		}

		/// <summary>
		///  プロファイル数
		/// </summary>
		public virtual	int	ProfileCount
		{
			get{return ItemData.ProfileCount;}
			set { }
		}

		/// <summary>
		///  プロファイル情報
		/// </summary>
		public virtual	ProfileInfo	UserProfileInfo
		{
			get{return new ProfileInfo(ProfileType.Free);}
		} 

		/// <summary>
		/// クライアント機器の有無
		/// </summary>
		public virtual bool	IsEquipment
		{
			get{return false;}
		}

		/// <summary>
		///  読み込み専用オブジェクトかどうか
		/// </summary>
		public virtual	bool	TitleReadOnly
		{
			get{
				// Read-only only when the stored flag equals TitleEditLocking.On; any other value
				// allows editing.
				if(ItemData.TitleReadOnly == (int)TitleEditLocking.On)
				{
					return true;
				}
				return false;
			}
			set{}
		}

		/// <summary>
		/// コンテナ固有の「機器名」または「機器型番」
		/// </summary>
		public	virtual	string	ModelName{get{return ItemData.ModelName;} set { }}

		/// <summary>
		/// コンテナ固有の「機器名」※ClientDispName
		/// </summary>
		public	virtual	string	ClientDispName{get{return ItemData.Title1;} set { }}
		#endregion

	}

}
