using System;
using System.Data;
using System.Data.OleDb;
using System.Text;

namespace NordaLio.MusicServer.Library.McDatabase {

	/// <summary>
	/// 親子関係一覧クラスです。
	/// </summary>
	public class ParentChildList {

		//
		// table と view の名前です。
		//
		public const string TableNameObject       = "t_object";
		public const string TableNameContainment  = "t_containment";


		//
		// 子の一覧を取得する SQL 文のひな形です。
		// 実際のひな形の後ろに where や order by を追加します。
		//
		protected static readonly string BaseSqlSelectList;


		//
		// 静的メンバの初期化
		//
		static ParentChildList() {
			BaseSqlSelectList = GetBaseSqlStringSelectList();
		}

		//
		// 子の一覧を取得する SQL 文のひな形を作成する
		//
		protected static string GetBaseSqlStringSelectList() {

			StringBuilder sb = new StringBuilder(256);

			//
			// select 部分を作る
			//
			sb.Append("SELECT ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.ObjectID.ColumnName);
			sb.Append(", ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.ObjectClassID.ColumnName);
			sb.Append(", ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.Title1.ColumnName);
			sb.Append(", ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.ClientInfo.ColumnName);
			sb.Append(", ");
			sb.Append(TableNameContainment);
			sb.Append(".");
			sb.Append(PropertyID.ParentID.ColumnName);

			//
			// from 部分を作る
			//
			sb.Append(" FROM ");
			sb.Append(TableNameObject);
			sb.Append(" LEFT OUTER JOIN ");
			sb.Append(TableNameContainment);
			sb.Append(" ON ");
			sb.Append(TableNameContainment);
			sb.Append(".");
			sb.Append(PropertyID.ChildID.ColumnName);
			sb.Append(" = ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.ObjectID.ColumnName);

			//
			// where 部分は GetList で付加します
			//

			return sb.ToString();
		}


		/// <summary>
		/// ユーザによる where の条件を格納します。
		/// </summary>
		protected string _Where = "";

		/// <summary>
		/// ユーザによる order by の条件を格納します。
		/// </summary>
		protected string _Order = "";

		/// <summary>
		/// 最大アイテム数を格納します。
		/// </summary>
		protected int _MaxCount = int.MaxValue;

		/// <summary>
		/// データベースへの接続です。
		/// </summary>
		protected OleDbConnection _DbConnection;
		
		/// <summary>
		/// 取得したアイテム数です。
		/// </summary>
		protected int              _Count;
		
		/// <summary>
		/// 各子要素のＩＤの配列です。
		/// </summary>
		protected int [] _ArrayObjectID;

		/// <summary>
		/// 各子要素の親要素のＩＤの配列です。
		/// </summary>
		protected int [] _ArrayParentID;

		/// <summary>
		/// 各子要素のオブジェクトクラスの配列です。
		/// </summary>
		protected int [] _ArrayObjectClassID;
        
		/// <summary>
		/// 各子要素のタイトル１の配列です。
		/// </summary>
		protected string [] _ArrayTitle1;

		/// <summary>
		/// 各子要素のクライアント情報の配列です。
		/// </summary>
		protected string [] _ArrayClientInfo;
	
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="connection">データベースへの接続</param>
		/// <param name="where">検索条件を指定します。空の文字列なら条件を付けません。</param>
		/// <param name="order">ソート条件を指定します。空の文字列ならソートしません。</param>
		/// <param name="maxCount">最大アイテム数を指定します。</param>
		public ParentChildList(OleDbConnection connection, string where, string order, int maxCount) {

			_DbConnection     = connection;
			_Where = where;
			// where and order must not be null, because GetList reads their Length directly. An
			// empty string adds no clause.
			_Order = order;
			_MaxCount = maxCount;

			DataTable table = GetList();
			ReadDataTable(table);
		}

		/// <summary>
		/// コピーコンストラクタです。
		/// すべての子要素から、指定されたＩＤを持つ親を持つ子要素
		/// だけを抜き出したリストを作成します。
		/// </summary>
		/// <param name="baselist">もとになるパレントチャイルドリスト</param>
		/// <param name="parentID">親ＩＤ</param>
		public ParentChildList(ParentChildList baselist, int parentID) {
			_DbConnection = baselist._DbConnection;
			// where, order and maxCount are copied but no query runs. The sublist's Count is
			// capped by the same maxCount.
			_Where        = baselist._Where;
			_Order        = baselist._Order;
			_MaxCount     = baselist._MaxCount;

			//
			// まず、子要素の数を数えます。
			//
			int n = 0;
			// The scan stops at baselist.Count, which is capped by maxCount, so rows beyond the
			// cap are never searched. Example: 500 rows with maxCount 100 search only the first
			// 100.
			for( int i=0; i<baselist.Count; i++ ) {
				// A parentID of 0 also matches rows whose ParentID was NULL, that is, objects
				// without a parent.
				if( baselist._ArrayParentID[i] == parentID ) {
					n ++;
				}
			}

			// With no match the arrays stay null and Count is 0. Callers must check Count before
			// touching the arrays.
			if( n <= 0 ) {
				_Count = 0;
				return;	
			}					

			_Count = n;

			_ArrayObjectID      = new int   [ n ];
			_ArrayParentID      = new int   [ n ];
			_ArrayObjectClassID = new int   [ n ];
			_ArrayTitle1        = new string[ n ];
			_ArrayClientInfo    = new string[ n ];

			// Rows are copied in base order, so the base list's ORDER BY carries over.
			int index = 0;
			for( int i=0; i<baselist.Count; i++ ) {
				if( baselist._ArrayParentID[i] == parentID ) {
					_ArrayObjectID[index]      = baselist._ArrayObjectID[i];
					_ArrayParentID[index]      = baselist._ArrayParentID[i];
					_ArrayObjectClassID[index] = baselist._ArrayObjectClassID[i];
					_ArrayTitle1[index]        = baselist._ArrayTitle1[i];
					_ArrayClientInfo[index]    = baselist._ArrayClientInfo[i];
					index ++;
				}
			}
		}

		/// <summary>
		/// ParentChildList から指定された親を持つ子要素だけを抜き出したリスト
		/// を返します。
		/// </summary>
		/// <param name="parentID">親ＩＤを指定します。</param>
		public ParentChildList GetChildList(int parentID) {
			return new ParentChildList(this, parentID);
		}
							
		/// <summary>
		/// 親子リストを取得します。
		/// </summary>
		protected DataTable GetList() {
			
			DataTable table = new DataTable();
			
			// SQLストリングを完成させる
			StringBuilder sb = new StringBuilder(BaseSqlSelectList, 256);
			if (_Where.Length > 0) {
				sb.Append(" WHERE (");
				sb.Append(_Where);
				sb.Append(")");
			}
			if (_Order.Length > 0) {
				sb.Append(" ORDER BY ");
				sb.Append(_Order);
			}
			

			// No view is created here; the query runs directly on the two tables.
			DbReaderWriter.ExecuteSelectCommand(sb.ToString(), _DbConnection, table);
					
			return table;
		}


		/// <summary>
		/// オブジェクトを long に変換します。
		/// </summary>
		/// <param name="obj">null　またはデータベースから得たオブジェクトが入ります。</param>
		/// <returns>値を返します。</returns>
		protected long ConvertToLong(object obj) {

			if (obj is System.DBNull) {
				return 0;
			}

			if (obj is Int64) {
				return (Int64)obj;
			}
			if (obj is double) {
				return (long)((double)obj);
			}
			if (obj is int) {
				return (int)obj;
			}
		
			return 0;
		}

	
		/// <summary>
		/// オブジェクトを int に変換します。
		/// </summary>
		/// <param name="obj">null　またはデータベースから得たオブジェクトが入ります。</param>
		/// <returns>値を返します。</returns>
		protected int ConvertToInt(object obj) {
					
			if (obj is System.DBNull) {
				return 0;
			}

			if (obj is int) {
				return (int)obj;
			}
			if (obj is double) {
				return (int)((double)obj);
			}
			if (obj is System.Int64) {
				// In an unchecked context an out-of-range long wraps rather than failing, e.g.
				// 4294967297 gives 1.
				return (int)((long)obj);
			}
		
			return 0;
		}


		/// <summary>
		/// オブジェクトを string に変換します。
		/// </summary>
		/// <param name="obj">null　またはデータベースから得たオブジェクトが入ります。</param>
		/// <returns>値を返します。</returns>
		protected string ConvertToString(object obj) {
		
			if (obj is System.DBNull) {
				return "";
			}

			if (obj is System.String) {
				return (string)obj;
			}
			return "";

		}
		
		/// <summary>
		/// DataTable から配列にデータをコピーします。
		/// 　_ArrayObjectID        
		///   _ArrayParentID
		///   _ArrayObjectClassID      
		///   _ArrayTitle1             
		///   _ArrayClientInfo         
		/// </summary>
		/// <param name="table">テーブルを指定します。
		/// テーブルは下記の列名を持っていなければなりません。
		/// "ObjectID", "ParentID", "ObjectClassID", "Title1", "ClientInfo" </param>
		protected void ReadDataTable(DataTable table) {

			DataRow row;
			int length = table.Rows.Count;

			_Count                = length;
			_ArrayObjectID      = new int   [ length ];
			_ArrayParentID      = new int   [ length ];
			_ArrayObjectClassID = new int   [ length ];
			_ArrayTitle1        = new string[ length ];
			_ArrayClientInfo    = new string[ length ];
 
			for (int i = 0; i < length; i++) {
				row = table.Rows[i];
				_ArrayObjectID[i]      = ConvertToInt(   row[PropertyID.ObjectID.ColumnName]);
				// DBNull from the outer join becomes 0, the same as a real parent ID of 0.
				_ArrayParentID[i]      = ConvertToInt(   row[PropertyID.ParentID.ColumnName]);
				_ArrayObjectClassID[i] = ConvertToInt(   row[PropertyID.ObjectClassID.ColumnName]);
				_ArrayTitle1[i]        = ConvertToString(row[PropertyID.Title1.ColumnName]);
				_ArrayClientInfo[i]    = ConvertToString(row[PropertyID.ClientInfo.ColumnName]);
			}
		}

		/// <summary>
		/// アイテム数を返します。
		/// </summary>
		public int Count {
			get { 
				if (_Count < _MaxCount) {
					return _Count;
				}

				return _MaxCount;
			}
		}

		/// <summary>
		/// 各子要素のＩＤの配列です。
		/// </summary>
		public int[] ObjectID { 
			// The internal arrays are returned, so a caller writing to them changes this list.
			get { return _ArrayObjectID; }
		}

		/// <summary>
		/// 各子要素の親要素のＩＤの配列です。
		/// </summary>
		public int[] ParentID { 
			get { return _ArrayParentID; }
		}

		/// <summary>
		/// 各子要素のオブジェクトクラスの配列です。
		/// </summary>
		public int[] ObjectClassID {
			get { return _ArrayObjectClassID; }
		}

		/// <summary>
		/// 各子要素のタイトル１の配列です。
		/// </summary>
		public string[] Title1 {
			get { return _ArrayTitle1; }
		}

		/// <summary>
		/// 各子要素のクライアント情報の配列です。
		/// </summary>
		public string[] ClientInfo {
			get { return _ArrayClientInfo; }
		}
	}	

}
