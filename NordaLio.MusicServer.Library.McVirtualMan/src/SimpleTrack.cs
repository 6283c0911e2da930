using System;
using System.Data;
using System.Runtime.InteropServices;

using McDatabase = NordaLio.MusicServer.Library.McDatabase ;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// Library最小限の情報のみ保持するための派生クラス
	/// </summary>
	public class SimpleTrack : Track
	{
		/// <summary>
		/// Backs GenericID, whose setter discards values, so the ID can only change through Set.
		/// </summary>
		private int PGenericID;

		/// <summary>
		/// Null after Set(int, int); every row-backed property then returns its default value.
		/// </summary>
		private DataRowView RowView;

		/// <summary>
		/// Trackのコンストラクタ
		/// </summary>
		/// <param name="ppvMusicLib">ライブラリ管理クラス</param>
		public SimpleTrack(VirtualMusicLibrary ppvMusicLib) : base(ppvMusicLib) {}

		/// <summary>
		/// レコードセット
		/// </summary>
		/// <param name="genreicID">検索結果で対象となっているメディアの総称id</param>
		/// <param name="parentObjectID">親フォルダのＩＤ</param>
		internal void Set(int genreicID, int parentObjectID)
		{
			// Clearing both caches makes ReadProperty fetch the record for the new ID instead of
			// keeping the one from an earlier Set call.
			this.ItemData		= null;
			this.RowView		= null;
			PGenericID			= genreicID;
			PParentObjectID		= parentObjectID;
		}
		/// <summary>
		/// レコード設定
		/// </summary>
		/// <param name="row">検索結果で戻ってきた行情報</param>
		/// <param name="parentObjectID">親フォルダのＩＤ</param>
		internal void Set(DataRowView row, int parentObjectID)
		{
			this.ItemData		= null;
			this.RowView		= row;
			// The ID is taken from the row's "@id" column, so GenericID and the row's other
			// columns describe the same item.
			this.PGenericID		= (Int32)(RowView["@id"]);
			this.PParentObjectID	= parentObjectID;
		}
#region オーバーライドメソッド

		/// <summary>
		///  総称IDをDBから読み出す
		/// </summary>
		private void ReadProperty()
		{
			//マルチスレッドではないので、挙動に問題はないだろう
			if (ItemData == null)
			{
				// Looks the record up by an equality filter on GenericID; when several records
				// match only the first is kept, and when none match ItemData stays null, which
				// IsNull then reports.
				McDatabase.Filter tmpFilt = new McDatabase.Filter(McDatabase.PropertyID.GenericID, McDatabase.FilterOp.Equal, GenericID);
				McDatabase.DataItemCollection tmpColl = MusicLib.GetCollectionDirect(tmpFilt, null);	// テーブル全体を１つずつ見ていくと凄く遅い対策
				if (tmpColl.Count > 0) ItemData = tmpColl[0] ;
			}
		}

		/// <summary>
		/// プロパティが保持されていないかチェックする
		/// </summary>
		/// <param name="property">調査対象となるプロパティ</param>
		/// <returns>持っていないならtrue</returns>
		public override bool IsNull(Property property)
		{
			// Error is reset on every call, so a code left over from an earlier call is cleared
			// even for properties handled without a lookup.
			Error = ErrorCode.NoError;
			bool isNull = false;

			// Properties this class never stores always report null; record-backed ones report
			// null when no record was found and otherwise defer to the base class; all others,
			// LastPlayDate included, report not null.
			switch (property)
			{
				case Property.Composer:
				case Property.URL:
				case Property.ReleaseDate:
				case Property.GarbageDate:
				case Property.ModifiedDate:		// 不要
					isNull = true;
					break;
				case Property.PCMSize:
				case Property.Codec:
				case Property.RegistMeans:
				case Property.Format:
				case Property.Copyright:		// こいつらはItemDataをひっかけて値を引っ張っているから、
					ReadProperty();
					if (ItemData == null)
					{
						isNull = true;
					}
					else
					{
						isNull =   base.IsNull(property) ;
					}
					break;
				case Property.LastPlayDate:
					break;
			}
			return isNull;

		}
		/// <summary>
		/// object id (searchで参照される) 
		/// </summary>
		public override int GenericID
		{ 
			get{return( PGenericID );}
			// Writes are discarded; the value can only change through Set.
			set{}
		}
		/// <summary>
		/// 親の仮想ObjectIDを返す。（ここでは内部で管理している仮想ObjectID=GenericID) 
		/// </summary>
		public override int ObjectID
		{
			// This class keeps no separate object ID, so ObjectID is the same value as GenericID.
			get { return this.GenericID; }
		}
		/// <summary>
		///  トラック名１ 
		/// </summary>
		public override string Title1
		{ 
			get{
				string text = "";
				if (RowView != null)
				{
					try
					{
						text = (String)(RowView["dc:title"]);
					}
					catch(COMException e)
					{}
				}
				return(text);
			}
			set {}
		}
		/// <summary>
		///  トラック名２ 
		/// </summary>
		public override string Title2
		{ 
			get{
				return("");
			}
			set{}
		}
		/// <summary>
		///  親ID、便宜上rootNoneの時には総称IDの値を返す
		/// </summary>
		public override int ParentID
		{ 
			get{return( PParentObjectID );}
		}
		/// <summary>
		///  クラスID
		/// </summary>
		public override ObjectClass ClassID
		{
			get{ return( ObjectClass.Track ); }
			set{}
		}
		/// <summary>
		/// トラックオーダー（連番）
		/// </summary>
		public override int Order
		{
			get{
				return(-1);
			}
		}
		/// <summary>
		///  親フォルダへの関連付け日 
		/// </summary>
		public override DateTime ContainmentDate
		{ 
			get{
				return(new DateTime(0));
			}
		}

		/// <summary>
		///  作成日 
		/// </summary>
		public override DateTime CreateDate
		{ 
			get{
				DateTime tim = new DateTime(0);
				if (RowView != null)
				{
					try
					{
						tim = (DateTime)(RowView["av:registeredDateTime"]);
					}
					catch(COMException e)
					{}
				}
				return(tim);
			}
			set{}
		}
		/// <summary>
		///  編集状態 
		/// </summary>
		public override ItemState ChangeState
		{ 
			get{
				return( ItemState.Unchanged );
			}
		}
		/// <summary>
		///  オリジナルファイルのパス 
		/// </summary>
		public override string FilePath
		{ 
			get{
				string text = "";
				if (RowView != null)
				{
					try
					{
						text = (String)(RowView["dbsp:fileLocation"]);
					}
					catch(COMException e)
					{}
				}
				return(text);
			}
			set {}
		}
		/// <summary>
		///  属しているDiscの名称（クロスヘッドアクセス用）
		/// </summary>
		public override string DiscName
		{ 
			get{
				string text = "";
				if (RowView != null)
				{
					try
					{
						text = (String)(RowView["upnp:album"]);
					}
					catch(COMException e)
					{}
				}
				return(text);
			}
			set{}
		}
		/// <summary>
		///  曲の長さ 
		/// </summary>
		public override int Duration
		{ 
			get{
				int du = 0;
				if (RowView != null)
				{
					try
					{
						du = (int)(RowView["res@duration"]);
					}
					catch(COMException e)
					{}
				}
				// Integer division drops the remainder, e.g. a column value of 215400 becomes 215;
				// OriginalDuration returns the undivided column value.
				return(du / 1000);
			}
			set{}
		}
		internal override int OriginalDuration
		{ 
			get{
				int du = 0;
				if (RowView != null)
				{
					try
					{
						du = (int)(RowView["res@duration"]);
					}
					catch(COMException e)
					{}
				}
				return(du);
			}
		}

		/// <summary>
		///  サンプリングレート 
		/// </summary>
		public override int SamplingRate
		{ 
			get{
				return(0);
			}
			set{}
		}
		/// <summary>
		///  サンプリングビット数 
		/// </summary>
		public override int SamplingBit
		{ 
			get{
				return(0);
			}
			set{}
		}
		/// <summary>
		///  実体の有無（Existance)
		/// </summary>
		public override int Existance
		{ 
			get{
				return( 1 );
			}
			set{}
		}
		/// <summary>
		///  アーティスト１ 
		/// </summary>
		public override string Artist1
		{ 
			get{
				string text = "";
				if (RowView != null)
				{
					try
					{
						text = (String)(RowView["upnp:artist"]);
					}
					catch(COMException e)
					{}
				}
				return(text);
			}
			set{}
		}
		/// <summary>
		///  アーティスト２ 
		/// </summary>
		public override string Artist2
		{ 
			get{
				return( "" );
			}
			set{}
		}
		/// <summary>
		///  ジャンル 
		/// </summary>
		public override string Genre
		{ 
			get{
				string text = "";
				if (RowView != null)
				{
					try
					{
						text = (String)(RowView["upnp:genre"]);
					}
					catch(COMException e)
					{}
				}
				return(text);
			}
			set{}
		}
        /// <summary>
		///  Codec
        /// </summary>
		public override int Codec
		{
			get{
				int intdata = 0;
				if (ItemData == null)
				{
					// IsNull calls ReadProperty again, but that call does nothing once ItemData is
					// loaded, so the lookup runs at most once until the next Set.
					ReadProperty();
				}
				// When no record exists Codec stays at 0.
				if (IsNull(Property.Codec) == false)
				{
					intdata = base.Codec;
				}
				return( intdata );
			}
			set{}
		}
		/// <summary>
		///  転送元のフォーマット
		/// </summary>
		public override int Format
		{
			get{
				// Format starts at -1 rather than 0, so a missing record reads as -1.
				int intdata = -1;
				if (ItemData == null)
				{
					ReadProperty();
				}
				if (IsNull(Property.Format) == false)
				{
					intdata = base.Format;
				}
				return( intdata );
			}
			set{}
		}
        /// <summary>
		///  ビットレート
        /// </summary>
		public override int Bitrate
		{
			get{
				int bitrate = 0;
				if (RowView != null)
				{
					try
					{
						// The column value is multiplied by 8, e.g. 16000 becomes 128000.
						bitrate = (Int32)(RowView["res@bitrate"]) * 8;		//DIDLには byte/secで出るのでbit/secに変換
					}
					catch(COMException e)
					{}
				}
				return(bitrate);
			}
			set{}
		}
		/// <summary>
		///  PCMサイズ
		/// </summary>
		public override int PCMSize
		{
			get{
				if (ItemData == null)
				{
					ReadProperty();
				}
				if (IsNull(Property.PCMSize) == false)
				{
					// Reached only when IsNull found a record, so ItemData is loaded at this
					// point.
					return( ItemData.PCMSize );
				}
				return 0;
			}
			set{}
		}
		/// <summary>
		///  登録方法 
		/// </summary>
		public override RegistType RegistMeans
		{ 
			get{
				if (ItemData == null)
				{
					ReadProperty();
				}
				if (IsNull(Property.RegistMeans) == false)
				{
					// A missing record yields RegistType.Unknown instead of a cast value.
					return( (RegistType)ItemData.RegistMeans );
				}
				return RegistType.Unknown;
			}
			set{}
		}

		/// <summary>
		///  売り上げURL 
		/// </summary>
		public override string URL
		{ 
			get{
				// Like the other record-backed properties, this loads ItemData first.
				ReadProperty();
				return( ItemData.URL );
			}
			set	{
				// An empty string leaves the stored URL unchanged; a longer value is cut to its
				// first 255 characters, e.g. 300 characters become 255.
				if (!value.Equals(""))
				{
                    string tmp = value;
					if (value.Length > 255)
					{
						tmp = value.Substring(0,255);
					}
					// Loads the record before the assignment, so the new URL is written into the
					// record for the current GenericID.
					ReadProperty();
					ItemData.URL = tmp;
				}
			}
		}
		/// <summary>
		///  更新日 
		/// </summary>
		public override DateTime ModifiedDate
		{ 
			get{ return( new DateTime(0) );}
			set{}
		}
		/// <summary>
		///  削除直前のObjectのコンテナー 
		/// </summary>
		public override DateTime GarbageDate
		{ 
			get{ return( new DateTime(0) );}
			set{}
		}
		/// <summary>
		///  現在再生してる回数 
		/// </summary>
		public override int PlayCountNow
		{ 
			get{
				int num = 0;
				if (RowView != null)
				{
					try
					{
						// Read from the search row, while PlayCount below asks the media manager
						// each time it is read.
						num = (Int32)(RowView["av:playingCount"]);
					}
					catch(COMException e)
					{}
				}
				return(num);
			}
			set{}
		}
		/// <summary>
		///  再生した回数 
		/// </summary>
		public override int PlayCount
		{ 
			get{
				int num = 0;
				// Any exception from the media manager is swallowed, so PlayCount returns 0 in
				// that case, just as it does when no media manager exists.
				MCGSWRAPPERLib.MediaManager temp = MusicLib.MediaMan;
				if ( temp != null )
				{
					try
					{
						MediaMan.ResetObjectList();
						// The count comes from the media manager by GenericID, so it does not
						// depend on whether a row was supplied to Set.
						num = temp.GetAudioObjectPlayingCount(this.GenericID);
					}
					catch (Exception){}
				}
				return(num);
			}
			set{}
		}
		/// <summary>
		///  最後に再生した時刻 
		/// </summary>
		public override DateTime LastPlayDateNow
		{ 
			get{
				DateTime tim = new DateTime(0);
				if (RowView != null)
				{
					try
					{
						tim = (DateTime)(RowView["av:lastPlayDateTime"]);
					}
					catch(COMException e)
					{}
				}
				return(tim);
			}
			set{}
		}

		/// <summary>
		///  最後に再生した時刻 
		/// </summary>
		public override DateTime LastPlayDate
		{
			get{
				DateTime tim = new DateTime(0);
				
				MCGSWRAPPERLib.MediaManager temp = MusicLib.MediaMan;
				if ( temp != null )
				{
					try
					{
						MediaMan.ResetObjectList();
						string	S_Date = temp.GetAudioObjectLastPlayDateTime(this.GenericID);
						// An empty reply leaves DateTime(0); a reply DateTime.Parse rejects throws
						// inside the try and also ends as DateTime(0).
						if(!S_Date.Equals(""))
						{
							tim = DateTime.Parse(S_Date);
						}
					}
					catch (Exception){}
				}

				return(tim);
			}
			set{}
		}
		/// <summary>
		///  計算したリリース日 
		/// </summary>
		public override DateTime ReleaseDate
		{ 
			get{
				return( new DateTime(0) );
			}
			set{}
		}
		/// <summary>
		///  CDから取得したカウント数 
		/// </summary>
		public override int OriginalTrackNo
		{ 
			get{
				int num = 0;
				if (RowView != null)
				{
					try
					{
						num = (Int32)(RowView["upnp:originalTrackNumber"]);
					}
					catch(COMException e)
					{}
				}
				return(num);
			}
			set{}
		}
		/// <summary>
		///  サイズ 
		/// </summary>
		public override long FileSize
		{ 
			get{ 
				Int64 num = 0;
				if (RowView != null)
				{
					try
					{
						// The column value is unboxed as Int64 to match the long return type; if
						// the read throws COMException the size stays 0.
						num = (Int64)(RowView["res@size"]);
					}
					catch(COMException e)
					{}
				}
				return( num );
			}
			set{}
		}
		/// <summary>
		///  著作権表示（アルバム単位）
		/// </summary>
		public override string Copyright
		{ 
			get{
				string text = "";
				if (ItemData == null)
				{
					ReadProperty();
				}
				if (IsNull(Property.Copyright) == false)
				{
					text = base.Copyright;
				}
				return(text);
			}
			set{}
		}

#endregion
	}
}
