using System;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// Proxy Param 構造体 継承: ICloneable
	/// </summary>
	public struct ProxyParam : ICloneable
	{
		/// <summary>
		/// Proxy サーバ名
		/// </summary>
		public string	ProxyServer;
		/// <summary>
		/// Proxy ポート番号
		/// </summary>
		public int		ProxyPort;

		/// <summary>
		/// Fields are copied as given; the proxy default elsewhere is a null server with port 0.
		/// </summary>
		public ProxyParam(string proxyserver,int proxyport)
		{
			ProxyServer	= proxyserver;
			ProxyPort	= proxyport;
		}

		#region ICloneable メンバ

		public object Clone()
		{
			// Returning this boxes a copy of the struct, so the clone carries its own field values
			// and later edits to either side do not reach the other.
			return this;
		}

		#endregion
	}

	/// <summary>
	/// StationParam 構造体 継承: ICloneable
	/// </summary>
	public struct StationParam : ICloneable
	{
		/// <summary>
		/// 表示名（１行目）
		/// </summary>
		public string		Title1;
		/// <summary>
		/// 表示名（２行目）
		/// </summary>
		public string		Title2;
		/// <summary>
		///	URL
		/// </summary>
		public string		URL;
		/// <summary>
		///テキスト文字コード
		/// </summary>
		public AsxEncoding	TextEncode;

		public StationParam(string title1,string title2,string url,AsxEncoding textencode)
		{
			Title1		= title1;
			Title2		= title2;
			URL			= url;
			TextEncode	= textencode;
		}

		#region ICloneable メンバ

		public object Clone()
		{
			// Boxing copies the four fields; the strings are shared, but strings cannot be changed
			// in place.
			return this;
		}
		#endregion
	}

	/// <summary>
	/// WebRadio SubClass Station & Program 
	/// </summary>
	public class VirtualWebRadio
	{
		// DataItemSetインスタンス
		private	McDatabase.DataItemSet		ItemSet;
		// 全 Station コレクション
		private	StationCollection	PAllStation;
		// 全 Item コレクション
		private	ObjectCollection	PAllItem;
		// テキスト文字コード 一覧
		private	AsxEncoding[]		PTextEncoding = new AsxEncoding[PTextEncoding_Count];
		// WebRadioリピートモード
		private RepeatMode			PRepeatMode = RepeatMode.Normal;
		// WebRadioプレイモード
		private PlayMode			PPlayMode;
		// Proxy Server 名 及び Port 番号
		private ProxyParam			PProxy = new ProxyParam(null,0);

		/// <summary>
		/// -1 means no station has been chosen yet; SetCurrentStationID replaces it.
		/// </summary>
		private int						PCurrentStationID;								// 現在のステーションのオブジェクトID
		private ProgramCollection		PCurrentPrograms;								// 現在のプログラムのコレクション
		public	bool					ProxySettingChangedF;							// プロキシ指定変更フラグ

		#region コンストラクタ
		/// <summary>
		/// WebRadio ライブラリオブジェクト
		/// </summary>
		/// <param name="ppvItemSet">DataItemSetインスタンス</param>
		internal VirtualWebRadio(McDatabase.DataItemSet ppvItemSet)
		{
			// DataItemSetインスタンス コピー
			ItemSet		= ppvItemSet;
			// The array is already sized here because the static count is set before any instance
			// is built.
			PCurrentStationID = -1;
			// 文字コード一覧設定
			TextEncodeSet();
		}
		#endregion

		#region テキスト文字コード
		/// <summary>
		/// テキスト文字コード 制限数
		/// </summary>
		private	static readonly int	PTextEncoding_Count = 6;
		/// <summary>
		/// テキスト文字コード一覧設定
		/// </summary>
		public void TextEncodeSet()
		{
			// Exactly PTextEncoding_Count (6) slots are filled; adding an encoding means raising
			// that count as well, or the seventh write throws IndexOutOfRangeException.
			PTextEncoding[0] = AsxEncoding.Default;
			PTextEncoding[1] = AsxEncoding.ASCII;
			PTextEncoding[2] = AsxEncoding.Unicode;
			PTextEncoding[3] = AsxEncoding.UTF7;
			PTextEncoding[4] = AsxEncoding.UTF8;
			PTextEncoding[5] = AsxEncoding.Windows1252;
		}

		/// <summary>
		/// ライブラリで利用しているテキストコードをC#用に変換する
		/// </summary>
		/// <param name="encode">変換前エンコード番号</param>
		/// <returns>変換後テキストコード文字列</returns>
		internal static string ConvertTextEncode(AsxEncoding encode)
		{
			// Values without a case fall back to "Default". This table must stay the exact inverse
			// of the string overload below, or a round trip changes the encoding.
			string wEncode = "Default";
			switch(encode)
			{
				case AsxEncoding.Default:
					wEncode = "Default";
					break;
				case AsxEncoding.Unicode:
					wEncode = "Unicode";
					break;
				case AsxEncoding.UTF7:
					wEncode = "UTF7";
					break;
				case AsxEncoding.UTF8:
					wEncode = "UTF8";
					break;
				case AsxEncoding.Windows1252:
					wEncode = "windows-1252";
					break;
				case AsxEncoding.ASCII:
					wEncode = "us-ascii";
					break;
			}
			return wEncode;
		}

		/// <summary>
		/// C#用テキストコードをMC用のテキストコードで呼ぶ
		/// </summary>
		/// <param name="encode"></param>
		/// <returns></returns>
		internal static AsxEncoding ConvertTextEncode(string encode)
		{
			// Matching is case-sensitive; null or any unlisted name, e.g. "utf-8", gives
			// AsxEncoding.Default.
			AsxEncoding wEncode = AsxEncoding.Default;
			switch(encode)
			{
				case "Default":
					wEncode = AsxEncoding.Default;
					break;
				case "Unicode":
					wEncode = AsxEncoding.Unicode;
					break;
				case "UTF7":
					wEncode = AsxEncoding.UTF7;
					break;
				case "UTF8":
					wEncode = AsxEncoding.UTF8;
					break;
				case "windows-1252":
					wEncode = AsxEncoding.Windows1252;
					break;
				case "us-ascii":
					wEncode = AsxEncoding.ASCII;
					break;
			}
			return wEncode;
		}

		#endregion

		#region オブジェクトからステーション コレクションを取得する

		/// <summary>
		/// オブジェクトからステーションのコレクションを取得する
		/// </summary>
		public void Reading()
		{
			// Only refreshes a list that AllStation has already built; before that first read,
			// loading is left to AllStation.
			if(PAllStation != null)
			{
				PAllStation.Set(ItemSet.WebRadio);
			}
		}

		/// <summary>
		/// プログラムコレクターにオブジェクトIDを設定する
		/// </summary>
		/// <param name="stationID">ステーションのオブジェクトID</param>
		internal void SetCurrentStationID(int stationID, ProgramCollection collection)
		{
			// The station ID and its programme list are stored together so the two stay paired.
			PCurrentStationID = stationID;
			PCurrentPrograms = collection;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 現在のステーションのオブジェクトID
		/// </summary>
		public int CurrentStationID
		{
			get {return PCurrentStationID;}
		}
		/// <summary>
		/// 現在のステーションに属するプログラムのコレクション
		/// </summary>
		public ProgramCollection CurrentProgramCollection
		{
			get 
			{
				if(PCurrentPrograms != null)
				{
					// The current station ID is pushed into the collection on every read, so it
					// always matches the latest SetCurrentStationID call.
					PCurrentPrograms.SetParentStationID(CurrentStationID);
				}
				return PCurrentPrograms;
			}
		}
		/// <summary>
		/// 全 Station 取得
		/// </summary>
		public StationCollection AllStation
		{
			get
			{
				if(PAllStation == null)
				{
					// Built and loaded once on first read; later refreshes come only from Reading.
					PAllStation = new StationCollection(this);
					PAllStation.Set(ItemSet.WebRadio);
				}
				return PAllStation;
			}
		}
		/// <summary>
		/// 全 Item 取得
		/// </summary>
		public ObjectCollection AllItem
		{
			get
			{
				if(PAllItem == null){PAllItem	= new ObjectCollection(this);}	
				// Reloaded on every read, and the same instance is returned, so earlier references
				// also see the new contents.
				PAllItem.Set(ItemSet.AllItems);
				return PAllItem;
			}
		}

		/// <summary>
		/// テキスト文字コード 制限数取得
		/// </summary>
		public int TextEncoding_Count
		{
			get {return PTextEncoding_Count;}
		}

		/// <summary>
		/// テキスト文字コード 一覧取得
		/// </summary>
		public AsxEncoding[] TextEncoding
		{
			// The internal array itself is returned, so a write by a caller changes the list until
			// TextEncodeSet runs again.
			get {return PTextEncoding;}
		}

		/// <summary>
		/// WebRadioリピートモード取得設定
		/// </summary>
		public	RepeatMode WebRadioRepeatMode
		{
			get{return PRepeatMode;}
			set{PRepeatMode = value;}
		}

		/// <summary>
		/// WebRadioプレイモード取得設定
		/// </summary>
		public	PlayMode WebRadioPlayMode
		{
			get{return PPlayMode;}
			set{PPlayMode = value;}
		}

		/// <summary>
		/// Proxy Server Name 及び Port Number 取得設定
		/// </summary>
		public	ProxyParam WebProxyServer
		{
			// ProxyParam is a struct, so this returns a copy; changing a field of it has no effect
			// until the whole value is assigned back. The setter does not touch
			// ProxySettingChangedF.
			get{return PProxy;}
			set{PProxy = value;}
		}

		#endregion

		#region 共有定数
		/// <summary>
		/// Programの最大個数
		/// </summary>
		public	static readonly int		MaxmumProgram	= 999;
		/// <summary>
		/// Stationの最大個数
		/// </summary>
		public	static readonly int		MaxmumStation	= 99;
		/// <summary>
		/// 操作後ライブラリ更新までのインターバル
		/// </summary>
		public  static readonly long	RevTime			= 2000;
		#endregion

	}
}
