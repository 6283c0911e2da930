/*
 * Provides a read-only list of tracks taken from a separate database. Set with a class and an
 * ObjectID looks up that parent object and takes its search condition. It then builds a SELECT
 * statement for that condition, fills a DataTable through an OleDb adapter and keeps the rows as a
 * DataView. Count, the indexer and NextItem all read from that view, and each item they return is
 * the same SimpleTrack refilled with one row. The Set overload with a flag only re-sorts a view
 * that is already loaded, while the overload taking a DataView adopts an existing view, which is
 * how Clone shares results.
 */
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Text;
using Microsoft.Win32;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// 検索結果のトラックのコレクションクラス
	/// </summary>
	public class SimpleTrackCollection : TrackCollection
	{
		//=================================
		// private フィールド
		//=================================
		/// <summary>大量のObjectList取得用に GenericDB本体から取得したView の格納用DataTable</summary>
		private DataView ResultView = null;

		/// <summary>最後に取得した検索条件 </summary>
		private CollectCondition Condition;

		/// <summary>next処理用インデックス </summary>
		private int Index = 0;

		/// <summary>クリアしたジェネリックIDを一時格納するArrayList </summary>
		private ArrayList GenericIDs = new ArrayList();


		//=================================
		// コンストラクタ
		//=================================
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		/// <param name="ppvMusicLib">MusicLibraryのReference</param>
		internal SimpleTrackCollection(VirtualMusicLibrary ppvMusicLib): base(ppvMusicLib)
		{
            this.PCollectionID = ObjectClass.SimpleTrack;
		}

		/// <summary>
		/// ジャンル・検索検索対応プロパティ設定メソッド
		/// </summary>
		internal void Set(ObjectClass parentClass,int parentObjectID)
		{
			//初期化
			this.Index = 0;


			//検索条件のObjectIDを引数に検索文字列の作成
			this.PParentObjectID = parentObjectID;
			this.PParentClass = parentClass;

			// 返されるView
			string sqlStr = "";
			// The parent object is fetched directly by its ObjectID; Index was reset above so that
			// NextItem starts again from the first row.
			FilterOperation filter = new FilterOperation(Property.ObjectID,Operator.Equal,parentObjectID);
			ObjectCollection targetObject = this.MusicLib.GetCollectionDirect(filter, null);

			// If the parent is not found, ResultView and Condition keep their previous values,
			// which are null and the enum's default value for a new instance.
			if((targetObject != null) && (targetObject.Count > 0))
			{
				ObjectItem objRef = targetObject[0];
                SmartCondition condition = objRef.SearchCondition;
				// Condition is kept because Count uses it to decide whether the result is capped
				// at 30.
				this.Condition = condition.Condition;


				string GDBconnectString = "";
				DataTable dtResult = new DataTable();

				//■2006.2.3 GenericDB対応　データベースアクセス （１）	
				//OleDbConnectionの作成
				OleDbConnection conResult = null;
				OleDbDataAdapter custCMD = null;
		
				//GDBレジストリの取得
				string genericDatabase = GetGenericDatabase();

				// An empty location from GetGenericDatabase skips the query and leaves ResultView
				// as it was.
				if(!"".Equals(genericDatabase))
				{
					//OleDbConnection文接続文字列 (GenericDB MDB接続用)
					GDBconnectString = "Provider=Microsoft.JET.OLEDB.4.0;data source=" + genericDatabase;
					
					// GetSelectCommand returns an empty string for conditions it does not handle;
					// filling with that command fails inside ExecuteSelectCommand, which prints
					// the error instead of throwing.
					sqlStr = this.GetSelectCommand(condition);
					// 検索条件が存在する場合のみ、検索を実施する
					conResult = new OleDbConnection( GDBconnectString );
					custCMD = new OleDbDataAdapter(sqlStr,conResult);			
					ExecuteSelectCommand(custCMD, dtResult);
				
					// The view wraps the new table with no sort and no row filter, so the rows
					// stay in the ORDER BY order of the statement.
					this.ResultView = new DataView(dtResult);
				}
			}
		}
	
		internal void Set(ObjectClass parentClass,int parentObjectID,bool titleSort)
		{
			//検索条件のオブジェクト取得
			this.PParentObjectID = parentObjectID;
			this.PParentClass = parentClass;

            // ParentName is cleared here; UpdateCurrent later passes it to SetCurrentInfo.
            this.ParentName = "";

            // No new query is run; only the sort of the view already loaded changes, so the other
            // Set must have loaded a view first. Setting Sort reorders the DataView in place for
            // every holder of that view.
            if (null != ResultView)
            {
                try
                {
                    if (titleSort)
                    {
                        // The column name contains a colon, so it is enclosed in brackets in the
                        // DataView sort expression.
                        ResultView.Sort = "[dc:title] ASC";
                    }
                    else
                    {
                        ResultView.Sort = "[dc:title] DESC";
                    }
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    // ViewのSortが変更できなかった場合はそのまま返して終了
                }
            }
		}
	
		internal void Set(ObjectClass parentClass, int parentObjectID, DataView resultView)
		{
			//検索条件のオブジェクト取得
			this.PParentObjectID = parentObjectID;
			this.PParentClass = parentClass;

            this.ParentName = "";
			// The view is taken by reference, not copied, so sorting through either collection
			// reorders both.
			this.ResultView	= resultView;

		}

		//=================================
		// private メソッド
		//=================================
		/// <summary>
		/// generic DBの格納ファイル位置を取得
		/// 取得できないばあいは空白文字を返す
		/// </summary>
		/// <returns></returns>
		private string GetGenericDatabase()
		{
			string genericDatabase="";

			RegistryKey rMain=null;
			RegistryKey rGDB=null;
			string sTreeMain = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
			string sTreeGDB = "DB";
			string sTreeValue = "ConnectString";

			// Opens the server's key under HKEY_LOCAL_MACHINE for reading and returns the
			// ConnectString value of its DB subkey; if either key is missing, the result stays an
			// empty string.
			rMain=Registry.LocalMachine.OpenSubKey(sTreeMain);
			if (null != rMain)
			{
				rGDB=rMain.OpenSubKey(sTreeGDB);
				if (null != rGDB)
				{
					string wstr=(string)rGDB.GetValue(sTreeValue);
					genericDatabase = wstr;
					rGDB.Close();
				}
			}
			return genericDatabase;
		}
        
		/// <summary>
		/// DBから取得するメソッド
		/// 接続を排他制御する
		/// </summary>
		/// <param name="selectAdapter"></param>
		/// <param name="dataTable"></param>
		private static void ExecuteSelectCommand(OleDbDataAdapter selectAdapter, DataTable dataTable)
		{
			OleDbConnection cn = selectAdapter.SelectCommand.Connection;
			// The lock is taken on the connection object, so fills that share one connection run
			// one at a time; finally releases the lock even when Fill fails.
			System.Threading.Monitor.Enter(cn);
			try
			{
				// Fill opens the connection if it is closed and closes it again afterwards, so no
				// explicit Open or Close is needed.
				selectAdapter.Fill(dataTable);
			}
			catch(System.Exception e)
			{
				// Errors are printed and swallowed, so the caller carries on with whatever the
				// table holds, possibly no rows.
				System.Console.WriteLine(e.ToString());
			}
			finally
			{
				System.Threading.Monitor.Exit(cn);
			}
		}

		/// <summary>
		/// 検索しているコレクションのSELECTステートメントを返す
		/// </summary>
		/// <param name="searchCondition">検索に使われる条件 </param>
		/// <returns>selectステートメントの文字列オブジェクト</returns>
		private string GetSelectCommand(SmartCondition searchCondition)
		{
			//最新更新とベストとノンとStringで処理を変えている
			string  sqlStr = 
				"SELECT * FROM audioInfo_table " +
				"WHERE ([upnp:class] = 'object.item.audioItem.musicTrack.avMusicTrack') ";

			// Every statement starts with the class restriction to music track rows, and each case
			// appends its own filter and ORDER BY.
			CollectCondition condition = searchCondition.Condition;
			string op = searchCondition.Param;

			switch(condition)
			{
				case CollectCondition.Genre:
					// Single quotes are doubled so the value stays inside the SQL string literal;
					// for example, Rock'n becomes Rock''n.
					op = op.Replace("'", "''");
					sqlStr += "AND ([upnp:genre] = '" + op + "') " + "ORDER BY [upnp:album], [upnp:originalTrackNumber];";
					break;

				case CollectCondition.WhatsNewSongs:
					// Newest first: there is no extra filter, and rows are sorted by registration
					// time and then track number, both descending.
					sqlStr += "" + "ORDER BY [av:registeredDateTime] DESC, [upnp:originalTrackNumber] DESC;";
					break;

				case CollectCondition.RecentlyListenSongs:
					// Only tracks played at least once are kept, with the latest play first.
					sqlStr += "AND ([av:playingCount] > 0) " + "ORDER BY [av:lastPlayDateTime] DESC;";
					break;

				case CollectCondition.BestListenSongs:
					// Only tracks played at least once are kept, the most played first, then in
					// album and track order.
					sqlStr += "AND ([av:playingCount] > 0) " + "ORDER BY [av:playingCount] DESC, [upnp:album], [upnp:originalTrackNumber];"; 
					break;

				case CollectCondition.NonListenSongs:
					sqlStr += "AND ([av:playingCount] = 0) "	+ "ORDER BY [upnp:album], [upnp:originalTrackNumber];"; 
					break;
			
				case CollectCondition.Text:
				{
					// Besides doubling single quotes, each LIKE wildcard and bracket character is
					// wrapped in brackets so it matches literally; for example, 50%_off becomes
					// 50[%][_]off, which is then searched for anywhere in the title, album, artist
					// or genre.
					StringBuilder sb = new StringBuilder(op.Length);
					for(int i = 0; i < op.Length; i++)
					{
						char c = op[i];
						switch(c)
						{
							case '\'':
								sb.Append("''");
								break;
							case '%':
							case '_':
							case '[':
							case ']':
								sb.Append("[");
								sb.Append(c);
								sb.Append("]");
								break;
							default:
								sb.Append(c);
								break;
						}
					}
					op = sb.ToString();
					sqlStr += "AND (([dc:title] LIKE '%" + op + "%') OR ";
					sqlStr += "([upnp:album] LIKE '%" + op +"%') OR ";
					sqlStr += "([upnp:artist] LIKE '%" + op + "%') OR ";
					sqlStr += "([upnp:genre] LIKE '%" + op + "%')) " + "ORDER BY [upnp:album], [upnp:originalTrackNumber];";
					break;
				}

				default:
					// An unknown condition gives an empty statement, which the caller still
					// executes.
					sqlStr = "";
					break;
			}

			return sqlStr;
		}


		//=================================
		// public メソッド
		//=================================
        /// <summary>
        /// クローンメソッド
        /// </summary>
        /// <returns>複製されたインスタンスのReference</returns>
		public override ObjectCollection Clone()
		{
			this.Error = ErrorCode.NoError;

			// The clone gets the same parent and the same DataView reference instead of running a
			// new query, and its Index starts at 0.
			SimpleTrackCollection clone = new SimpleTrackCollection(this.MusicLib);
			clone.Set(this.PParentClass,this.PParentObjectID,this.ResultView);
		    
			return clone;
		}	
	
		/// <summary>
		/// セッション切断(不使用)
		/// </summary>
		public void CloseSession()
		{
		}

		/// <summary>
		/// 引数で渡されたフィルタ、ソート情報をもとにプロパティを更新する
		/// </summary>
		/// <param name="filter">フィルタ条件</param>
		/// <param name="sort">ソート条件</param>
		/// <returns>引数の条件に合ったコレクション</returns>
		public override ObjectCollection  GetFilterCollection(FilterOperation filter, SortOperation sort)
		{
			this.Error = ErrorCode.NoError;

			SimpleTrackCollection updateCollection = null;

			//フィルタ指示はない。(非対応)
			if((filter == null) && (sort != null))
			{
				//ソート指示
				string sortStr = sort.ToSortCondition().ToString();
				// The sort is recognized only by comparing its text exactly with these two
				// strings; any other sort, and any non-null filter, returns null.
				if(sortStr.Equals("t_object.Title1 ASC"))
				{
					//Title1 半角昇順
					updateCollection = new SimpleTrackCollection(this.MusicLib);
					// A fresh query for the parent runs first, and the new view is then sorted by
					// title.
					updateCollection.Set(this.PParentClass,this.ParentObjectID);
					updateCollection.Set(this.PParentClass,this.ParentObjectID,true);
				}
				else if(sortStr.Equals("t_object.Title1 DESC"))
				{
					//Title1 半角降順
					updateCollection = new SimpleTrackCollection(this.MusicLib);
					updateCollection.Set(this.PParentClass,this.ParentObjectID);
					updateCollection.Set(this.PParentClass,this.ParentObjectID,false);
				}
			}
			else if((filter == null) && (sort == null))
			{
				//指示が何もないので自分を返す
				updateCollection = new SimpleTrackCollection(this.MusicLib);
				// With neither a filter nor a sort, a new collection with a fresh query is
				// returned rather than this instance.
				updateCollection.Set(this.PParentClass,this.ParentObjectID);
			}
			return updateCollection;
		}

		public override bool Update()
		{
			this.Error = ErrorCode.NoError;

			//更新が必要な物はない。（削除追加などは行わない）

			return true;
		}

		/// <summary>
		/// 現在位置を更新する
		/// </summary>
		/// <param name="currentIndex">カレントIndex</param>
		protected override void UpdateCurrent(int currentIndex)
		{
			// Passes the current position, the parent and the shared view to the library.
			MusicLib.SetCurrentInfo(currentIndex,this.ParentName,ParentClass,ParentObjectID,this.ResultView);
		}


		//=================================
		// プロパティ
		//=================================
		/// <summary>
		/// 親チャイルド情報を取得する（非対応）
		/// </summary>
		public override ChildListCollection ChildList
		{
			get{ return null;}
		}
	
		/// <summary>
		/// 親チャイルド情報のCollection（非対応）
		/// </summary>
		public override ParentChildCollection ParentChildList
		{
			get{ return null;}
		}
	
		/// <summary>
		/// 子オブジェクトの主要情報を取得する（非対応）
		/// </summary>
		public override ChildListCollection ObjectList
		{
			get{ return null;}
		}
	
        /// <summary>
        /// 該当トラックが参照する親オブジェクトのIDを取得する
        /// </summary>
		public override int ParentObjectID
		{
			get
			{ 
				return this.PParentObjectID;
			}
		}

        /// <summary>
        /// コレクション要素数取得プロパティ
        /// </summary>
		public override int Count
		{
			get
			{
				// Genre, unplayed and text results report their full size, and every other
				// condition reports at most 30. Example: a recently-played search that returns 45
				// rows gives a Count of 30.
				int retValue = 0;
				//ライブラリのCollectionとしてだけ使われていることを前提に処理している。
				if(this.ResultView != null)
				{
					//ジャンル・未再生・文字列検索以外は
					//リストのNo =30までは取得できるようにしている

					switch(this.Condition)
					{
						case CollectCondition.Genre:
						case CollectCondition.NonListenSongs:
						case CollectCondition.Text:
						{
							retValue = this.ResultView.Count;
							break;
						}

						default:
						{
							if(this.ResultView.Count > 30)
							{
								retValue = 30;
							}
							else
							{
								retValue = this.ResultView.Count;
							}
							break;
						}
					}
				}
				return retValue;
			}
		}
		
		/// <summary>
		/// 次のトラックを取得する
		/// </summary>
		public ObjectItem NextItem
		{
			get
			{
				ObjectItem item = null;

				if(this.ResultView != null)
				{
					// The check is against the view's own row count, not the capped Count, so
					// NextItem can go past the first 30 rows; at the end it returns null without
					// resetting Index.
					if(this.Index < this.ResultView.Count)
					{
						//Index<ResultView.Countなら条件に合っている

						//存在しない場合はItemがnullになる
						item = this[this.Index];
						this.Index++;
					}
				}

				return item;
			}
		}
		
		/// <summary>
		/// トラック情報を取得する
		/// </summary>
		/// <param name="index">要素番号</param>
		/// <returns>要素に対応する情報（存在しないときはnull）</returns>
		public override ObjectItem this[int index]
		{
			get
			{	
                // One SimpleTrack is created on first use and refilled on every access, so an item
                // returned earlier changes when another index is read. The view must be loaded and
                // the index must lie within its rows, or the access throws.
                if (null == this.TrackItem)
                {
                    this.TrackItem = new SimpleTrack(this.MusicLib);
                }
				((SimpleTrack)TrackItem).Set(this.ResultView[index],ParentObjectID);

				return this.TrackItem;
			}
	
		}


	}
}
