/*
 * Builds one Group for each distinct string value of a chosen object column by running a grouped
 * query over t_object, with optional filter and sort text. Each group carries its row count and
 * summed Duration. The constructor first loads the object and containment tables through a
 * DbReaderWriter using the same filter and sort, then runs the grouping query. Every Group
 * receives those two shared tables. Update has each group accept its changes and then writes
 * through the same DbReaderWriter, so that reader stays in use for the life of the collection.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Text;

namespace NordaLio.MusicServer.Library.McDatabase {
    /// <summary>
    /// データベースをグループ化したGorupの集まりを管理するクラスです。
    /// </summary>
    public class GroupCollection {
        /// <summary>
        /// These names appear in the generated SQL, and CreateGroupList also searches the filter
        /// and sort text for the containment name to decide whether to join that table.
        /// </summary>
        protected const string TableNameObject = "t_object";
        protected const string TableNameContainment = "t_containment";

        protected PropertyID _GroupPropertyID;
        protected OleDbConnection _Connection;
        protected DataTable _TableObject;
        protected DataTable _TableContainment;
        protected DbReaderWriter _DbReaderWriter;
        /// <summary>
        /// Holds Group instances in the row order the query returned, which follows the sort text
        /// when one is given.
        /// </summary>
        protected ArrayList _GroupArray;

        /// <summary>
        /// 指定したプロパティーで指定したフィルターとソートが施された
        /// GroupCollectionのインスタンスを作成します。
        /// </summary>
        /// <param name="groupPropertyID">コレクションに含ませるプロパティー</param>
        /// <param name="connection">データベースへの接続</param>
        /// <param name="filter">フィルター</param>
        /// <param name="sort">ソート</param>
        public GroupCollection( PropertyID groupPropertyID, OleDbConnection connection
            , string filter, string sort ) {
            this._GroupPropertyID = groupPropertyID;
            this._Connection = connection;
            // ReadDatabase must run first, because CreateGroupList passes _TableObject and
            // _TableContainment to every Group and they are still null before it.
            ReadDatabase( connection, filter, sort );
            CreateGroupList( connection, filter, sort );
        }

        protected void ReadDatabase( OleDbConnection connection, string filter
            , string sort ) {
            _DbReaderWriter = new DbReaderWriter( connection );
            _DbReaderWriter.SetObjectFilterAndSort( filter, sort );
            _TableObject = _DbReaderWriter.TableObject;
            _TableContainment = _DbReaderWriter.TableContainment;
        }

        protected void CreateGroupList( OleDbConnection connection
            , string filter, string sort ) {
            string tableNameObject = TableNameObject;
            string tableNameContainment = TableNameContainment;

            StringBuilder queryBuilder = new StringBuilder();
            bool joinTable = false;
            // The containment table is added to FROM only when its name occurs in the filter or
            // sort text; filter and sort are read with Length, so neither may be null.
            if ( filter.Length > 0 && filter.IndexOf( tableNameContainment ) >= 0 ) {
                joinTable = true;
            }
            if ( sort.Length > 0 && sort.IndexOf( tableNameContainment ) >= 0 ) {
                joinTable = true;
            }
            string columnFullName = tableNameObject + "." + _GroupPropertyID.ColumnName ;
            queryBuilder.Append( "SELECT " );
            queryBuilder.Append( columnFullName );
            // With Genre and an empty filter and sort this builds "SELECT t_object.Genre,COUNT(*)
            // AS ItemCount,SUM(t_object.Duration) AS TotalDuration FROM t_object GROUP BY
            // t_object.Genre".
            queryBuilder.Append( ",COUNT(*) AS ItemCount,SUM(" );
            queryBuilder.Append( TableNameObject );
            queryBuilder.Append( "." );
            queryBuilder.Append( PropertyID.Duration.ColumnName );
            queryBuilder.Append( ") AS TotalDuration FROM " );
            queryBuilder.Append( tableNameObject );
            if ( joinTable ) {
                queryBuilder.Append( "," + tableNameContainment );
            }
            // Filter and sort are appended verbatim, so each must already be a valid SQL fragment
            // for the OLE DB provider.
            if ( filter.Length > 0 ) {
                queryBuilder.Append( " WHERE " );
                queryBuilder.Append( filter );
            }
            queryBuilder.Append( " GROUP BY " );
            queryBuilder.Append( columnFullName );
            if ( sort.Length > 0 ) {
                queryBuilder.Append( " ORDER BY " );
                queryBuilder.Append( sort );
            }

            DataTable table = new DataTable();
            DbReaderWriter.ExecuteSelectCommand( queryBuilder.ToString(), connection, table );

            int groupCount = table.Rows.Count;
            _GroupArray = new ArrayList();
            for ( int i = 0; i < groupCount; i++ ) {
                DataRow currentRow = table.Rows[i];
                object property = currentRow[_GroupPropertyID.ColumnName];
                // Only string group values become groups; a NULL value comes back as DBNull and is
                // skipped, as are numeric properties, so Count can be smaller than the number of
                // rows returned.
                if ( property != null && property.GetType() == typeof( string ) ) {
                    int count = 0;
                    int duration = 0;
                    object arg;
                    object duraArg;
                    try {
                        arg = currentRow["ItemCount"];
                        duraArg = currentRow["TotalDuration"];
                        // A count or total of any other runtime type leaves the default 0; a
                        // double total is truncated toward zero, so 245.7 becomes 245.
                        if ( arg != null && arg.GetType() == typeof( int ) ) {
                            count = (int)arg;
                        }
                        if ( duraArg != null && duraArg.GetType() == typeof( double ) ) {
                            duration = (int)( double )duraArg;
                        }
                  
                    } catch ( Exception e ) {
                        // A failure while reading the aggregate columns is only traced; the group
                        // is still added with whatever count and duration were set before the
                        // failure.
                        Trace.WriteLine( e.ToString() );
                    }
                    Group group = new Group( this._TableObject, this._TableContainment, _GroupPropertyID
                        , ( string )property, count, duration );
                    _GroupArray.Add( group );
                }
            }
        }
        /// <summary>
        /// このコレクションのグループ化する元となるプロパティーを返します。
        /// </summary>
        /// <value>
        /// このコレクションのグループ化する元となるプロパティーを返します。
        /// </value>
        public PropertyID GroupPropertyID {
            get { return _GroupPropertyID; }
        }

        /// <summary>
        /// このコレクションに格納されているグループの個数を返します。
        /// </summary>
        /// <value>
        /// このコレクションに格納されているグループの個数を返します。
        /// </value>
        public int Count {
            get {
                // An unbuilt list is reported as empty instead of throwing.
                if ( _GroupArray == null ) {
                    return 0;
                }
                return _GroupArray.Count;
            }
        }

        /// <summary>
        /// 指定したインデックスにあるグループを返します。
        /// </summary>
        /// <param name="index">指定するインデックス</param>
        /// <returns>指定したインデックスにあるグループ</returns>
        public Group this[int index] {
            get {
                // Valid indexes run from 0 to Count-1; anything else, including any index while
                // the list is unbuilt, throws ArgumentOutOfRangeException.
                if ( _GroupArray == null || index < 0 || _GroupArray.Count <= index ) {
                    throw new ArgumentOutOfRangeException( "index" );
                }
                return ( Group )_GroupArray[index];
            }
        }

        /// <summary>
        /// このグループが保持しているデータベースに
        /// 変更があった場合、変更前の状態に戻します。
        /// </summary>
        public void RejectChanges() {
            // Only each group is told to reject its changes; the DbReaderWriter itself is not
            // called here.
            if ( _GroupArray != null ) {
                for ( int i = 0; i < _GroupArray.Count; i++ ) {
                    ( ( Group )_GroupArray[i] ).RejectChanges();
                }
            }
        }

        /// <summary>
        /// 個々のグループで変更された状態を保存します。
        /// </summary>
        protected void AcceptChanges() {
            if ( _GroupArray != null ) {
                for ( int i = 0; i < _GroupArray.Count; i++ ) {
                    ( ( Group )_GroupArray[i] ).AcceptChanges();
                }
            }
        }

        /// <summary>
        /// 今までの変更を確定しデータベースへ反映させます。
        /// </summary>
        public void Update() {
            // Every group accepts its changes before the DbReaderWriter writes the tables to the
            // database.
            AcceptChanges();
            this._DbReaderWriter.Update();
        }
    }
}
