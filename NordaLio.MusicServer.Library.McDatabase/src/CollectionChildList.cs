/*
 * Loads a list of library objects together with per-container child totals, and exposes each
 * result column as a parallel array indexed by row. The static constructor builds the SQL text
 * once: a grouped view that totals children per parent, and select templates that outer-join that
 * view to t_object. The constructor stores the connection and the caller's WHERE and ORDER BY
 * text, then runs GetChildList or GetObjectList. Each of those drops the view, recreates it, runs
 * the select and drops it again. ReadDataTable then converts each row into the arrays. Count caps
 * the visible length at maxCount, but the arrays keep every row.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Diagnostics;

namespace NordaLio.MusicServer.Library.McDatabase {
	/// <summary>
	/// 子要素一覧クラスです。
	/// </summary>
	public class CollectionChildList {

		//
		// table と view の名前です。
		//
		public const string TableNameObject       = "t_object";
		/// <summary>
		/// GetChildList searches the caller's WHERE and ORDER BY text for this exact substring to
		/// decide whether t_containment must be joined into the query.
		/// </summary>
		public const string TableNameContainment  = "t_containment";
		/// <summary>
		/// The view is created and dropped on every query under this one fixed name, so there is
		/// only one view_childlist in the database at any time.
		/// </summary>
		protected const string ViewNameChildList    = "view_childlist";

		//
		// view_childlist の値の名前です。
		//
		protected const string ValueNameContainerID    = "ContainerID";
		/// <summary>
		/// These aliases name the view's columns, the select list and the lookups in ReadDataTable,
		/// so all three places must use the same strings.
		/// </summary>
		protected const string ValueNameChildCount     = "ChildCount";
		protected const string ValueNameTotalDuration  = "TotalDuration";
		protected const string ValueNameTotalFileSize  = "TotalFileSize";

		//
		// view_childlist を作成・削除する SQL 文です。
		//
		protected static readonly string SqlCreateViewChildList;
		/// <summary>
		/// Runs before every create as well as after each query, so a view left over from a failed
		/// query does not block the next one.
		/// </summary>
		protected static readonly string SqlDropViewChildList;

		//
		// view_childlist から子の一覧を取得する SQL 文のひな形です。
		// 実際のひな形の後ろに where や order by を追加します。
		//
		protected static readonly string BaseSqlSelectChildList;
		/// <summary>
		/// Same columns as BaseSqlSelectChildList, plus a LEFT OUTER JOIN on t_containment so the
		/// caller's conditions can refer to its columns.
		/// </summary>
		protected static readonly string BaseSqlSelectChildListWithContainment;

		//
		// オブジェクトの一覧を取得する SQL 文のひな形です。
		// 実際のひな形の後ろに where や order by を追加します。
		//
		protected static readonly string BaseSqlSelectObjectList;


		//
		// 静的メンバの初期化
		//
		static CollectionChildList() {
			// Runs once, before the class is first used. Every template depends only on constants
			// and on PropertyID column names.
			SqlCreateViewChildList = GetSqlStringCreateViewChildList();
			SqlDropViewChildList   = GetSqlStringDropViewChildList();
			BaseSqlSelectChildList = GetBaseSqlStringSelectChildList();
			BaseSqlSelectChildListWithContainment = GetBaseSqlStringSelectChildListWithContainment();
			BaseSqlSelectObjectList = GetBaseSqlStringSelectObjectList();
		}

		//
		// view_childlist を作成する SQL 文を取得する
		//
		protected static string GetSqlStringCreateViewChildList() {

		        StringBuilder sb = new StringBuilder(256);
					
		        // The result reads CREATE VIEW view_childlist AS SELECT t_containment.ParentID AS
		        // ContainerID, COUNT(*), SUM(Duration), SUM(FileSize) FROM t_containment, t_object
		        // WHERE ChildID = ObjectID GROUP BY ParentID. For example, parent 5 with children
		        // of duration 100 and 200 gives ChildCount 2 and TotalDuration 300.
		        sb.Append("CREATE VIEW ");
		        sb.Append(ViewNameChildList);
		        sb.Append(" AS SELECT ");
		        sb.Append(TableNameContainment);
		        sb.Append(".");
		        sb.Append(PropertyID.ParentID.ColumnName);
		        sb.Append(" AS ");
		        sb.Append(ValueNameContainerID);
		        sb.Append(", ");

		        sb.Append("COUNT(*) AS ");
		        sb.Append(ValueNameChildCount);
		        sb.Append(", ");
		        
		        sb.Append("SUM(");
		        sb.Append(TableNameObject);
		        sb.Append(".");
		        sb.Append(PropertyID.Duration.ColumnName);
		        sb.Append(") AS ");
		        sb.Append(ValueNameTotalDuration);
		        sb.Append(", ");

		        sb.Append("SUM(");
		        sb.Append(TableNameObject);
		        sb.Append(".");
		        sb.Append(PropertyID.FileSize.ColumnName);
		        sb.Append(") AS ");
		        sb.Append(ValueNameTotalFileSize);
		        // The trailing space keeps the alias apart from the FROM that follows.
		        sb.Append(" ");

		        sb.Append("FROM ");
		        sb.Append(TableNameContainment);
		        // A comma join filtered by the WHERE below acts as an inner join, so containment
		        // rows whose child has no t_object row are not counted.
		        sb.Append(", ");
		        sb.Append(TableNameObject);

		        sb.Append(" WHERE ");
		        sb.Append(TableNameContainment);
		        sb.Append(".");
			sb.Append(PropertyID.ChildID.ColumnName);
			sb.Append(" = ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.ObjectID.ColumnName);
			sb.Append(" ");

			// Grouping by parent gives exactly one view row per container that has at least one
			// matched child.
			sb.Append("GROUP BY ");
			sb.Append(TableNameContainment);
			sb.Append(".");
			sb.Append(PropertyID.ParentID.ColumnName);

			return sb.ToString();
		}


		//
		// view_childlist を削除する SQL 文を取得する
		//
		protected static string GetSqlStringDropViewChildList() {
			return "DROP VIEW " + ViewNameChildList;
		}


		//
		// view_childlist からデータを取得する SQL 文のひな形を作成する
		//
		protected static string GetBaseSqlStringSelectChildList() {

			// Builds eight columns, whose names must match the lookups in ReadDataTable.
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
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameChildCount);
			sb.Append(", ");
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameTotalDuration);
			sb.Append(", ");
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameTotalFileSize);
			sb.Append(", ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.TitleReadOnly.ColumnName);
 			
			//
			// from 部分を作る
			//
			sb.Append(" FROM (");
			sb.Append(ViewNameChildList);
			// The RIGHT OUTER JOIN keeps every t_object row. Objects that contain nothing get NULL
			// for ChildCount and both totals, and the ConvertTo methods turn those NULLs into 0.
			sb.Append(" RIGHT OUTER JOIN ");
			sb.Append(TableNameObject);
			sb.Append(" ON ");
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameContainerID);
			sb.Append(" = ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.ObjectID.ColumnName);
			// Nothing follows the closing parenthesis, so GetChildList can append WHERE or ORDER
			// BY directly.
			sb.Append(")");

			//
			// where 部分は GetChildList で付加します
			//

			return sb.ToString();
		}


		//
		// view_childlist からデータを取得する SQL 文のひな形を作成する
		// 
		//
		protected static string GetBaseSqlStringSelectChildListWithContainment() {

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
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameChildCount);
			sb.Append(", ");
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameTotalDuration);
			sb.Append(", ");
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameTotalFileSize);
			sb.Append(", ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.TitleReadOnly.ColumnName);
 			
			//
			// from 部分を作る
			//
			sb.Append(" FROM ((");
			sb.Append(ViewNameChildList);
			sb.Append(" RIGHT OUTER JOIN ");
			sb.Append(TableNameObject);
			sb.Append(" ON ");
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameContainerID);
			sb.Append(" = ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.ObjectID.ColumnName);
			// The first join is grouped in parentheses so this second join applies to its result.
			// An object with several t_containment rows appears once per row, and an object with
			// none still appears, with NULL containment columns.
			sb.Append(") LEFT OUTER JOIN ");
			sb.Append(TableNameContainment);
			sb.Append(" ON ");
			sb.Append(TableNameContainment);
			sb.Append(".");
			sb.Append(PropertyID.ChildID.ColumnName);
			
			sb.Append(" = ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.ObjectID.ColumnName);
			sb.Append(")");

			//
			// where, order 部分は GetChildList で付加します
			//

			return sb.ToString();
		}


		/// <summary>
		/// Produces the same text as GetBaseSqlStringSelectChildList, with no t_containment join.
		/// </summary>
		protected static string GetBaseSqlStringSelectObjectList() {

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
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameChildCount);
			sb.Append(", ");
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameTotalDuration);
			sb.Append(", ");
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameTotalFileSize);
			sb.Append(", ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.TitleReadOnly.ColumnName);
 			
			//
			// from 部分を作る
			//
			sb.Append(" FROM (");
			sb.Append(ViewNameChildList);
			sb.Append(" RIGHT OUTER JOIN ");
			sb.Append(TableNameObject);
			sb.Append(" ON ");
			sb.Append(ViewNameChildList);
			sb.Append(".");
			sb.Append(ValueNameContainerID);
			sb.Append(" = ");
			sb.Append(TableNameObject);
			sb.Append(".");
			sb.Append(PropertyID.ObjectID.ColumnName);
			sb.Append(")");

			//
			// where, order 部分は GetObjectList で付加します
			//

			return sb.ToString();
		}


		/// <summary>
		/// ユーザによる where の条件を格納します。
		/// </summary>
		protected string _Where = "";

		/// <summary>
		/// ユーザによるソートの条件を格納します。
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

		//
		// 取得した DataTable です。
		//
		protected DataTable        _Table;

		/// <summary>
		/// 取得したアイテム数です。
		/// </summary>
		protected int              _Count;

		/// <summary>
		/// 各子コンテナのＩＤの配列です。
		/// </summary>
		protected int [] _ArrayContainerID;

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

		//
		// 以下は、子要素がコンテナの場合のみ有効です。
		//

		/// <summary>
		/// 各子要素の子要素数の配列です。
		/// </summary>
		protected int [] _ArrayChildCount;

		/// <summary>
		/// 各子要素の子要素の総演奏時間の配列です。
		/// </summary>
		protected long [] _ArrayTotalDuration;

		/// <summary>
		/// 各子要素の子要素の総ファイルサイズの配列です。
		/// </summary>
		protected long [] _ArrayTotalFileSize;

		/// <summary>
		/// 各子要素のタイトル１読み方の配列です
		/// </summary>
		protected int [] _ArrayTitleReadOnly;


		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="connection">データベースへの接続です。</param>
		/// <param name="where">検索条件です。空の文字列なら条件を付けません。</param>
		/// <param name="order">ソート条件です。空の文字列ならソートしません。</param>
		/// <param name="maxCount">最大アイテム数をします。</param>
		/// <param name="isNeedParentID">
		/// 取得する DataTable に ParentID を含むかどうかを指定します。
		/// True なら含み、False なら含みません。
		/// </param>
		public CollectionChildList(OleDbConnection connection, string where, string order, int maxCount, bool isNeedParentID) {

			// where and order must not be null: GetChildList and GetObjectList read their Length
			// without checking.
			_DbConnection = connection;
			_Where        = where;
			_Order        = order;
			// Only Count uses this limit. The query itself and the arrays are not limited.
			_MaxCount     = maxCount;

			// true selects GetChildList, which may switch to the template that joins
			// t_containment. false selects GetObjectList, which never switches.
			if (isNeedParentID) {
				_Table = GetChildList();
			} else {
				_Table = GetObjectList();
			}

			// Runs only after the query has finished, so the arrays always reflect the table kept
			// in _Table.
			this.ReadDataTable(_Table);
		}
	
		/// <summary>
		/// SQL文を実行して view_childlist を作成する
		/// </summary>
		protected void SqlExecCreateViewChildList() {

			// The table is thrown away. It is passed only because ExecuteSelectCommand takes one,
			// even though the statement here is DDL.
			DataTable table = new DataTable();
			DbReaderWriter.ExecuteSelectCommand(SqlCreateViewChildList, _DbConnection, table);
		}

		/// <summary>
		/// SQL文を実行して view_childlist を削除する
		/// </summary>
		protected void SqlExecDropViewChildList() {

			DataTable table = new DataTable();
			DbReaderWriter.ExecuteSelectCommand(SqlDropViewChildList, _DbConnection, table);
		}

		/// <summary>
		/// table_object, table_containment からコンテナフラットテーブル
		/// を取得します。
		/// </summary>
		protected DataTable GetChildList() {

			DataTable table = new DataTable();

			// SQLストリングを完成させる
			string sqlString = BaseSqlSelectChildList;

			// The match is plain, case-sensitive IndexOf. For example, "t_containment.ParentID =
			// 3" matches, but "T_CONTAINMENT.ParentID = 3" keeps the base template.
			if ((_Where != null) && (_Where.Length > 0)) {
				if (_Where.IndexOf(TableNameContainment) >= 0) {
					sqlString = BaseSqlSelectChildListWithContainment;
				}
			}
			// Either the WHERE text or the ORDER BY text containing the table name is enough to
			// switch templates. Neither can switch back.
			if ((_Order != null) && (_Order.Length > 0)) {
				if (_Order.IndexOf(TableNameContainment) >= 0) {
					sqlString = BaseSqlSelectChildListWithContainment;
				}
			}

			StringBuilder sb = new StringBuilder(sqlString, 256);

			// Appending gives, for example, "... WHERE (x = 1) ORDER BY y" when where is "x = 1"
			// and order is "y".
			if (_Where.Length > 0) {
				sb.Append(" WHERE (");
				sb.Append(_Where);
				sb.Append(")");	
			}
			if (_Order.Length > 0) {
				sb.Append(" ORDER BY ");
				sb.Append(_Order);
			}

			// An OleDbException here is swallowed so that a view which does not exist yet does not
			// stop the query. Any other exception is traced and the query still goes ahead.
			try {
				SqlExecDropViewChildList();
			} 
			catch (OleDbException) {
				// do nothing
			}
			catch (Exception ex) {
				Trace.WriteLine(ex.ToString());
			}
			// The view must exist before the select runs, because the select joins it by name.
			SqlExecCreateViewChildList();
				
			DbReaderWriter.ExecuteSelectCommand(sb.ToString(), _DbConnection, table);
				
			// This drop runs only if the select returned normally. If the select throws, the view
			// remains until the leading drop of the next call removes it.
			SqlExecDropViewChildList();
				
			return table;
		}


		/// <summary>
		/// table_object, table_containment からオブジェクトテーブルを取得します。
		/// </summary>
		protected DataTable GetObjectList() {

			// Always uses the template without t_containment, so where and order may refer only to
			// t_object and view_childlist columns.
			DataTable table = new DataTable();

			// SQLストリングを完成させる
			StringBuilder sb = new StringBuilder(BaseSqlSelectObjectList, 256);
			if (_Where.Length > 0) {
				sb.Append(" WHERE (");
				sb.Append(_Where);
				sb.Append(")");
			}
			if (_Order.Length > 0) {
				sb.Append(" ORDER BY ");
				sb.Append(_Order);
			}

			try {
				SqlExecDropViewChildList();
			} 
			catch (OleDbException) {
				// do nothing
			}
			catch (Exception ex) {
				Trace.WriteLine(ex.ToString());
			}
			SqlExecCreateViewChildList();
				
			DbReaderWriter.ExecuteSelectCommand(sb.ToString(), _DbConnection, table);

			SqlExecDropViewChildList();

			return table;
		}

		/// <summary>
		/// オブジェクトを long に変換します。
		/// </summary>
		/// <param name="obj">null　またはデータベースから得たオブジェクトが入ります。</param>
		/// <returns>値を返します。</returns>
		protected long ConvertToLong(object obj) {

			// DBNull, including a SUM over an object with no children, becomes 0, as does null or
			// any type not tested below.
			if (obj is System.DBNull) {
				return 0;
			}

			if (obj is Int64) {
				return (Int64)obj;
			}
			// Casting a double truncates toward zero, so 12.9 becomes 12 and -12.9 becomes -12.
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
					
			// DBNull and untested types give 0, and a double is truncated as in ConvertToLong.
			if (obj is System.DBNull) {
				return 0;
			}

			if (obj is int) {
				return (int)obj;
			}
			if (obj is double) {
				return (int)((double)obj);
			}
			// In an unchecked context an out-of-range long keeps only its low 32 bits, so
			// 4294967297 becomes 1.
			if (obj is System.Int64) {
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
		
			// Only an actual string is returned. DBNull, null and every other type yield an empty
			// string, never null.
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
		/// 　_ArrayContainerID        
		///   _ArrayObjectClassID      
		///   _ArrayTitle1             
		///   _ArrayClientInfo         
		///   _ArrayChildCount         
		///   _ArrayTotalDuration      
		///   _ArrayTotalFileSize
		///   _ArrayTitleReadOnly
		/// </summary>
		/// <param name="table">テーブルを指定します。
		/// テーブルは下記の列名を持っていなければなりません。
		/// "ObjectID", "ObjectClassID", "Title1", "ClientInfo",
		/// "ChildCount", "TotalDuration", "TotalFileSize", "TitleReadOnly"</param>
		protected void ReadDataTable(DataTable table) {

			DataRow row;
			// Every array is sized to the full row count, not to _MaxCount.
			int length = table.Rows.Count;

			_Count                = length;
			_ArrayContainerID     = new int   [ length ];
			_ArrayObjectClassID   = new int   [ length ];
			_ArrayTitle1          = new string[ length ];
			_ArrayClientInfo      = new string[ length ];
			_ArrayChildCount      = new int   [ length ];
			_ArrayTotalDuration   = new long  [ length ];
			_ArrayTotalFileSize   = new long  [ length ];
			_ArrayTitleReadOnly   = new int   [ length ];

			for (int i = 0; i < length; i++) {
				row = table.Rows[i];
				// Reads the ObjectID column of each row, container or not. The DataRow indexer
				// throws if a named column is missing from the table.
				_ArrayContainerID[i]   = ConvertToInt(   row[PropertyID.ObjectID.ColumnName]);
				_ArrayObjectClassID[i] = ConvertToInt(   row[PropertyID.ObjectClassID.ColumnName]);
				_ArrayTitle1[i]        = ConvertToString(row[PropertyID.Title1.ColumnName]);
				_ArrayClientInfo[i]    = ConvertToString(row[PropertyID.ClientInfo.ColumnName]);
				// Rows whose object is not in the view, that is, objects with no children, get 0
				// here and in both totals.
				_ArrayChildCount[i]    = ConvertToInt(   row[ValueNameChildCount]);
				_ArrayTotalDuration[i] = ConvertToLong(  row[ValueNameTotalDuration]);
				_ArrayTotalFileSize[i] = ConvertToLong(  row[ValueNameTotalFileSize]);
				_ArrayTitleReadOnly[i] = ConvertToInt(   row[PropertyID.TitleReadOnly.ColumnName]);	
			}
		}

		/// <summary>
		/// アイテム数を返します。
		/// </summary>
		public int Count {
			get { 
				// Returns the smaller of the row count and the limit. For example, 50 rows with
				// maxCount 20 give 20, while the arrays still hold 50 entries.
				if (_Count < _MaxCount) {
					return _Count;
				}

				return _MaxCount;
			}
		}

		/// <summary>
		/// 各子コンテナのＩＤの配列です。
		/// </summary>
		public int[] ContainerID {
			// Returns the array itself rather than a copy, so a caller's writes change this
			// instance's data. The same applies to every array property below.
			get { return _ArrayContainerID; }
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

		//
		// 以下は、子要素がコンテナの場合のみ有効です。
		//

		/// <summary>
		/// 各子要素の子要素数の配列です。
		/// </summary>
		public int[] ChildCount {
			// 0 for any row whose object has no matched children in t_containment.
			get { return _ArrayChildCount; }
		}

		/// <summary>
		/// 各子要素の子要素の総演奏時間の配列です。
		/// </summary>
		public long[] TotalDuration {
			get { return _ArrayTotalDuration; }
		}

		/// <summary>
		/// 各子要素の子要素の総ファイルサイズの配列です。
		/// </summary>
		public long[] TotalFileSize {
			get { return _ArrayTotalFileSize; }
		}

		/// <summary>
		/// 各子要素のタイトル１読み方の配列です
		/// </summary>
		public int[] TitleReadOnly {
			get { return _ArrayTitleReadOnly; }
		}
	}	
}
