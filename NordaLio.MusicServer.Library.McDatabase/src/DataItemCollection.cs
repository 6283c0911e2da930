/*
 * Loads and edits the object table and the containment table through one DbReaderWriter, with
 * separate filter and sort strings for each. A collection is either unbound or bound to a
 * ParentID; the bound ones come from DataItem.ChildItems and accept index-based containment edits.
 * The Add, Move and Delete containment methods keep a parent's Orders values a dense 1..n sequence
 * by renumbering through a DataView sorted by Orders. Items handed out by the indexer or
 * GetItemFromObjectID get child count, duration and file-size totals from one grouped SQL query,
 * run on first use and cached. Edits stay in the in-memory tables until Update or UpdateObject is
 * called.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Diagnostics;

namespace NordaLio.MusicServer.Library.McDatabase
{
	/// <summary>
	/// DataItemCollection の概要の説明です。
	/// </summary>
	public class DataItemCollection
	{
		/// <summary>
		/// Table names pasted straight into the SQL that GetChildTotalDurationsTable builds.
		/// </summary>
		public const string TableNameObject = "t_object";
		public const string TableNameContainment = "t_containment";

		protected OleDbConnection		_DbConnection;
		protected DbReaderWriter		_DbReaderWriter;
		protected DataTable				_TableObject;
		protected DataTable				_TableContainment;
        /// <summary>
        /// Cache of per-parent totals, built lazily by SetChildItemTotalDuration and cleared only
        /// by Initialize. Refresh and Update leave it in place, so totals reflect the tables as
        /// they were at first use.
        /// </summary>
        protected DataTable             _TableChildTotalDuration;
		protected DataView				_ObjectView;

		protected string				_ObjectWhere;
		protected string				_ObjectOrderBy;
		protected string				_ContainmentWhere;
		protected string				_ContainmentOrderBy;
		/// <summary>
		/// Set only by the parent-ID constructors. Each overload that takes no explicit parent
		/// throws InvalidOperationException while this is false.
		/// </summary>
		protected bool					_HasParentID = false;
		protected int					_ParentID = 0;

		/// <summary>
		/// Cap on what Count reports and what the list properties receive; it does not limit the
		/// indexer or the rows that are loaded.
		/// </summary>
		protected int					_MaxCount = int.MaxValue;
		/// <summary>
		/// Unbound collection with a null connection and empty filters; DataItem uses it as the
		/// empty child list.
		/// </summary>
		public DataItemCollection()
		{
			Initialize( null, "", "", "", "" );
		}
		public DataItemCollection( OleDbConnection connection )
		{
			Initialize( connection, "", "", "", "" );
		}
		/// <summary>
		/// Filters both tables by the parent-ID filter and sorts both by containment Orders
		/// ascending. The parent collection is used only for its connection, so its own filters are
		/// not inherited.
		/// </summary>
		public DataItemCollection( DataItemCollection items, int parentID )
		{
			Initialize( 
				items._DbConnection, 
				Filter.GetParentIDFilter(parentID), 
				SortCondition.OrdersSort,
				Filter.GetParentIDFilter(parentID), 
				SortCondition.OrdersSort );
			_HasParentID = true;
			_ParentID = parentID;
		}
		/// <summary>
		/// ascend=false builds an Orders sort with the descending flag and uses it for both tables;
		/// true is the same as the two-argument constructor.
		/// </summary>
		public DataItemCollection( DataItemCollection items, int parentID, bool ascend )
		{
			if( ascend )
			{
				Initialize( 
					items._DbConnection, 
					Filter.GetParentIDFilter(parentID), 
					SortCondition.OrdersSort,
					Filter.GetParentIDFilter(parentID), 
					SortCondition.OrdersSort );
			}
			else // 降順
			{
				SortCondition sortDesc = new SortCondition( PropertyID.Orders, false );
				Initialize( 
					items._DbConnection,
					Filter.GetParentIDFilter(parentID),
					sortDesc,
					Filter.GetParentIDFilter(parentID), 
					sortDesc );
			}
			_HasParentID = true;
			_ParentID = parentID;
		}
		/// <summary>
		/// The custom sort applies only to the object rows; containment rows stay in Orders order
		/// so the index-based containment edits keep working.
		/// </summary>
		public DataItemCollection( DataItemCollection items, int parentID, SortCondition sort )
		{
			Initialize( 
				items._DbConnection, 
				Filter.GetParentIDFilter(parentID),
				sort, 
				Filter.GetParentIDFilter(parentID), 
				SortCondition.OrdersSort);
			_HasParentID = true;
			_ParentID = parentID;
		}
		/// <summary>
		/// Narrows an existing collection: the new where is ANDed onto the parent's filters for
		/// both tables. A blank or whitespace orderBy keeps the parent's sorts. The result has no
		/// ParentID even if the source had one.
		/// </summary>
		public DataItemCollection( DataItemCollection items, string where, string orderBy )
		{
			Initialize(
				items._DbConnection,
				(new Filter( items._ObjectWhere ) & new Filter( where )),
				((orderBy.Trim().Length>0)?orderBy:items._ObjectOrderBy),
				(new Filter( items._ContainmentWhere ) & new Filter( where )),
				((orderBy.Trim().Length>0)?orderBy:items._ContainmentOrderBy) );
		}
		/// <summary>
		/// Like the three-argument form, but the object and containment tables each get their own
		/// added filter and sort, with the same blank-sort fallback.
		/// </summary>
		public DataItemCollection( DataItemCollection items, string objectWhere, string objectOrderBy, string containmentWhere, string containmentOrderBy )
		{
			Initialize(
				items._DbConnection,
				(new Filter( items._ObjectWhere ) & new Filter( objectWhere )),
				((objectOrderBy.Trim().Length>0)?objectOrderBy:items._ObjectOrderBy),
				(new Filter( items._ContainmentWhere ) & new Filter( containmentWhere )),
				((containmentOrderBy.Trim().Length>0)?containmentOrderBy:items._ContainmentOrderBy) );
		}
		public DataItemCollection( OleDbConnection connection, string where, string orderBy )
		{
			Initialize( connection, where, orderBy, where, orderBy );
		}
		public DataItemCollection( OleDbConnection connection, string objectWhere, string objectOrderBy, string containmentWhere, string containmentOrderBy )
		{
			Initialize( connection, objectWhere, objectOrderBy, containmentWhere, containmentOrderBy );
		}
		/// <summary>
		/// Every constructor ends here. The filters must be set on the reader-writer before its
		/// tables are read, and the object view is created over the loaded table with no filter of
		/// its own, so it shows every current row.
		/// </summary>
		protected void Initialize( OleDbConnection connection, string objectWhere, string objectOrderBy, string containmentWhere, string containmentOrderBy )
		{
			_DbConnection			= connection;
			_ObjectWhere			= objectWhere;
			_ObjectOrderBy			= objectOrderBy;
			_ContainmentWhere		= containmentWhere;
			_ContainmentOrderBy		= containmentOrderBy;
			_DbReaderWriter			= new DbReaderWriter( _DbConnection );
			_DbReaderWriter.SetObjectFilterAndSort( _ObjectWhere, _ObjectOrderBy );
			_DbReaderWriter.SetContainmentFilterAndSort( _ContainmentWhere, _ContainmentOrderBy );
			_TableObject			= _DbReaderWriter.TableObject;
			_TableContainment		= _DbReaderWriter.TableContainment;
			_ObjectView				= new DataView( _TableObject );
            _TableChildTotalDuration= null;
		}
		/// <summary>
		/// Edits made through this collection, such as AddItem, the containment methods and
		/// property setters, stay in the in-memory tables until they are passed on here.
		/// </summary>
		public void Update()
		{
			_DbReaderWriter.Update();
		}
		public void UpdateObject()
		{
			_DbReaderWriter.UpdateObject();
		}
		public DataItemCollection GetConditionalCollection( string filter, string sort )
		{
			return new DataItemCollection( this, filter, sort );
		}
		/// <summary>
		/// Same as the two-argument form, plus a cap on Count; a negative cap throws, while 0 makes
		/// Count report 0.
		/// </summary>
		public DataItemCollection GetConditionalCollection( string filter, string sort, int maxCount )
		{
			if( maxCount < 0 )
				throw new ArgumentOutOfRangeException( "maxCount" );
			DataItemCollection dataItem = GetConditionalCollection( filter, sort );
			dataItem._MaxCount = maxCount;
			return dataItem;
		}
		public void SetMaxCount( int maxCount )
		{
			if( maxCount < 0 )
				throw new ArgumentOutOfRangeException( "maxCount" );
			_MaxCount = maxCount;
		}
		public void Refresh()
		{
			_DbReaderWriter.Refresh();
		}
		/// <summary>
		/// Builds a fresh view sorted by ObjectID so that Find can look up the key. Find returns -1
		/// when nothing matches, and the method then returns null. A found item gets its child
		/// totals filled in.
		/// </summary>
		public DataItem GetItemFromObjectID( int objectID )
		{
			DataView dataView = new DataView( 
				_TableObject, 
				"", 
				PropertyID.ObjectID.ColumnName,
				DataViewRowState.CurrentRows );
			int n = dataView.Find( objectID );
			if( 0 <= n && n < dataView.Count )
            {
                DataItem ret = new DataItem( this, dataView[n].Row );
                SetChildItemTotalDuration( ref ret );
                return ret;
            }
			return null;
		}
		/// <summary>
		/// AddNew with EndEdit commits the row to the object table, with only CreateDate set here,
		/// in UTC. Other columns are left to the table's defaults, and the row reaches the database
		/// only through Update.
		/// </summary>
		public DataItem AddItem()
		{
			DataRowView row = _ObjectView.AddNew();
			row[PropertyID.CreateDate.ColumnName] = DateTime.UtcNow;
			row.EndEdit();
			return new DataItem( this, row.Row );
		}
		/// <summary>
		/// The value's runtime type must equal the property's ValueType exactly; a long passed for
		/// an int property throws InvalidCastException. Only the first Count rows are touched, so a
		/// _MaxCount cap leaves later rows unchanged.
		/// </summary>
		public void SetAllItemProperty( PropertyID property, object value )
		{
			if( !property.IsObjectProperty )
				throw new ArgumentException( "This property is not in ObjectTable." );
			if( property.ValueType != value.GetType() )
				throw new InvalidCastException();
			int count = Count;
			for( int i=0; i<count; i++ )
			{
				this[i][property] = value;
			}
		}
		/// <summary>
		/// Uses its own reader-writer so it can load every link where objectID is the parent or the
		/// child, not just the links matching this collection's filter. Its object side is narrowed
		/// to the one object. Rows are deleted from the last index down, and the private
		/// reader-writer's Update writes the deletions at once.
		/// </summary>
		protected void DeleteAllContainmentFromObjectID( int objectID )
		{
			DbReaderWriter dbRW = new DbReaderWriter( _DbConnection );
			Filter filter = 
				new Filter( 
				PropertyID.ParentID, 
				FilterOp.Equal, 
				objectID ) 
				| new Filter( 
				PropertyID.ChildID, 
				FilterOp.Equal, 
				objectID );
			Filter filter2 = new Filter( PropertyID.ObjectID, FilterOp.Equal, objectID );
			SortCondition sortNone = SortCondition.Empty;
			dbRW.SetContainmentFilterAndSort( filter, sortNone );
			dbRW.SetObjectFilterAndSort( filter2, sortNone );
			DataTable tableContainment = dbRW.TableContainment;
			int rowCount = tableContainment.Rows.Count;
			for( int i=rowCount-1; i>=0; i-- )
			{
				tableContainment.Rows[i].Delete();
			}
			dbRW.Update();
		}
		/// <summary>
		/// objectID must match a row in this collection's object table, because GetItemFromObjectID
		/// returns null otherwise. Children are deleted from the last index down, each one
		/// recursing through its own child collection. Then all links to or from the object are
		/// removed, and finally its row is marked deleted, to be written by a later Update.
		/// </summary>
		public void DeleteItemFromObjectID( int objectID )
		{
			DataItem item = GetItemFromObjectID( objectID );
			DataItemCollection items = item.ChildItems;
			int count = items.Count;
			for( int i=count-1; i>=0; i-- )
			{
				items[i].Delete();
			}
			DeleteAllContainmentFromObjectID( objectID );
			item.Row.Delete();
		}
		/// <summary>
		/// Shifts every Orders value in the view by the same amount so that the smallest becomes 1;
		/// for example -2, 0, 5 becomes 1, 3, 8. The shift keeps the relative order, so the view's
		/// sort stays stable while it is applied.
		/// </summary>
		protected void NormalizeContainmentOrders( DataView ordersView )
		{
			string colName = PropertyID.Orders.ColumnName;
			int count = ordersView.Count;
			if( count > 0 )
			{
				int min = (int)ordersView[0][colName];
				if( min < 1 )
				{
					int delta = 1 - min;
					for( int i=0; i<count; i++ )
					{
						if( ordersView[i][colName].GetType() == typeof(int) )
						{
							int orders = (int)ordersView[i][colName];
							ordersView[i][colName] = orders + delta;
						}
						else
						{
							Trace.WriteLine( ToString() + ".NormalizeContainmentOrders: Orders type is not integer." );
						}
					}
				}
			}
		}
		/// <summary>
		/// Rewrites Orders to 1..n in current sort order, skipping reservedOrdersNumber if it is 0
		/// or more. Rows are first copied to an array, because changing Orders re-sorts the live
		/// view and would shift indexes during the loop. For example, four rows with reserved 3 get
		/// 1, 2, 4, 5.
		/// </summary>
		protected void RenumberContainmentOrders( DataView ordersView, int reservedOrdersNumber )
		{
			NormalizeContainmentOrders( ordersView );
			string colName = PropertyID.Orders.ColumnName;
			int count = ordersView.Count;
			DataRowView[] rows = new DataRowView[count];
			ordersView.CopyTo( rows, 0 );
			for( int i=0; i<count; i++ )
			{
				if( rows[i].Row[colName].GetType() == typeof(int) )
				{
					int oldOrders = (int)rows[i].Row[colName];
					int newOrders = i+1;
					if( reservedOrdersNumber >= 0 &&
						newOrders >= reservedOrdersNumber )
					{
						newOrders++;
					}
					if( oldOrders != newOrders )
					{
						rows[i].Row[colName] = newOrders;
					}
				}
				else
				{
					Trace.WriteLine( ToString() + ".RenumberContainmentOrders: Orders type is not integer." );
				}
			}
		}
		/// <summary>
		/// index is a 0-based position in the parent's Orders sequence, not an Orders value. An
		/// out-of-range index is ignored without error.
		/// </summary>
		public void DeleteContainment( int index )
		{
			if( !_HasParentID )
				throw new InvalidOperationException( "DataItemCollection don't have ParentID." );
			DeleteContainment( _ParentID, index );
		}
		public void DeleteContainment( int parentObjectID, int index )
		{
			string filter = PropertyID.ParentID.ColumnName + "=" + parentObjectID.ToString();
			string sort = PropertyID.Orders.ColumnName + " ASC";
			// Only links of this parent that are still current, ascending by Orders; position i in
			// this view is the child at index i.
			DataView ordersView = new DataView( _TableContainment, filter, sort, DataViewRowState.CurrentRows );
			
			NormalizeContainmentOrders( ordersView );
			if( index < 0 || index >= ordersView.Count )
				return;
			// A deleted row leaves the CurrentRows view, so the renumber that follows closes the
			// gap; for example orders 1, 2, 3 with index 0 removed become 1, 2.
			ordersView[index].Row.Delete();
			RenumberContainmentOrders( ordersView, -1 );
		}
		public void AddContainment( int index, int childObjectID )
		{
			if( !_HasParentID )
				throw new InvalidOperationException( "DataItemCollection don't have ParentID." );
			AddContainment( _ParentID, index, childObjectID );
		}
		/// <summary>
		/// Opens a gap at orders = index + 1, then adds the new link there. For example, with
		/// orders 1, 2, 3 and index 1, the existing rows become 1, 3, 4 and the new link gets 2. An
		/// index past the end leaves no gap and gets a number above the rest.
		/// </summary>
		public void AddContainment( int parentObjectID, int index, int childObjectID )
		{
			string filter = PropertyID.ParentID.ColumnName + "=" + parentObjectID.ToString();
			string sort = PropertyID.Orders.ColumnName + " ASC";
			DataView ordersView = new DataView( _TableContainment, filter, sort, DataViewRowState.CurrentRows );
			
			int orders = index + 1;
			RenumberContainmentOrders( ordersView, orders );
			DataRow row = _TableContainment.NewRow();
			row.BeginEdit();
			row[PropertyID.ParentID.ColumnName] = parentObjectID;
			row[PropertyID.Orders.ColumnName] = orders;
			row[PropertyID.ChildID.ColumnName] = childObjectID;
			row[PropertyID.ContainmentDate.ColumnName] = DateTime.UtcNow;
			row.EndEdit();
			_TableContainment.Rows.Add( row );
		}
		/// <summary>
		/// Moves the child at oldIndex to newIndex; an out-of-range oldIndex is ignored without
		/// error.
		/// </summary>
		public void MoveContainment( int oldIndex, int newIndex )
		{
			if( !_HasParentID )
				throw new InvalidOperationException( "DataItemCollection don't have ParentID." );
			MoveContainment( _ParentID, oldIndex, newIndex );
		}
		public void MoveContainment( int parentObjectID, int oldIndex, int newIndex )
		{
			string filter = PropertyID.ParentID.ColumnName + "=" + parentObjectID.ToString();
			string sort = PropertyID.Orders.ColumnName + " ASC";
			DataView ordersView = new DataView( _TableContainment, filter, sort, DataViewRowState.CurrentRows );
			
			if( oldIndex < 0 || oldIndex >= ordersView.Count )
				return;
			string ordersColumn = PropertyID.Orders.ColumnName;
			int count = ordersView.Count;
			int maxOrders = (int)ordersView[count-1][ordersColumn];
			// Giving the moved row max+1 sorts it to the last position in the view. The renumber
			// then reserves newIndex+1, and the last row is set to that number. For example,
			// moving index 0 of A1 B2 C3 D4 to index 2 gives B1 C2 A3 D4.
			ordersView[oldIndex][ordersColumn] = maxOrders + 1;
			int orders = newIndex + 1;
			RenumberContainmentOrders( ordersView, orders );
			ordersView[count-1][ordersColumn] = orders;
		}
		/// <summary>
		/// Looks up the single link between parent and child. More than one match throws, while no
		/// match returns null; each public lookup below turns null into an ArgumentException.
		/// </summary>
		protected PropertyCollection GetContainment( int parentID, int childID )
		{
			string filter = PropertyID.ParentID.ColumnName + "=" + parentID.ToString()
							+ " AND " + PropertyID.ChildID.ColumnName + "=" + childID.ToString();
			string sort = PropertyID.Orders.ColumnName + " ASC";
			DataView ordersView = new DataView( _TableContainment, filter, sort, DataViewRowState.CurrentRows );
			if( ordersView.Count > 1 )
				throw new InvalidOperationException( "Containment table is illegal." );
			if( ordersView.Count < 1 )
				return null;
			return new PropertyCollection( ordersView[0].Row );
		}
		public int GetContainmentOrder( int objectID )
		{
			if( !_HasParentID )
				throw new InvalidOperationException( "DataItemCollection don't have ParentID." );
			return GetContainmentOrder( _ParentID, objectID );
		}
		/// <summary>
		/// Returns the stored Orders value, which is 1-based when the sequence has been renumbered,
		/// not the 0-based index used by the Add, Move and Delete methods.
		/// </summary>
		public int GetContainmentOrder( int parentObjectID, int childObjectID )
		{
			PropertyCollection order = GetContainment( parentObjectID, childObjectID );
			if( order == null || order.IsNull( PropertyID.Orders ) )
				throw new ArgumentException( "Orders is not found." );
			return (int)(order[PropertyID.Orders]);
		}
		public int GetContainmentID( int objectID )
		{
			if( !_HasParentID )
				throw new InvalidOperationException( "DataItemCollection don't have ParentID." );
			return GetContainmentID( _ParentID, objectID );
		}
		public int GetContainmentID( int parentObjectID, int childObjectID )
		{
			PropertyCollection order = GetContainment( parentObjectID, childObjectID );
			if( order == null || order.IsNull( PropertyID.ContainmentID ) )
				throw new ArgumentException( "Orders is not found." );
			return (int)(order[PropertyID.ContainmentID ]);
		}
		public DateTime GetContainmentDate( int objectID )
		{
			if( !_HasParentID )
				throw new InvalidOperationException( "DataItemCollection don't have ParentID." );
			return GetContainmentDate( _ParentID, objectID );
		}
		public DateTime GetContainmentDate( int parentObjectID, int childObjectID )
		{
			PropertyCollection order = GetContainment( parentObjectID, childObjectID );
			if( order == null || order.IsNull( PropertyID.ContainmentDate ) )
				throw new ArgumentException( "ContainmentDate is not found." );
			return (DateTime)(order[PropertyID.ContainmentDate ]);
		}
        /// <summary>
        /// Both sums accept only int-typed properties. The long variant differs only in asking the
        /// reader-writer for a long result.
        /// </summary>
        public int GetSumOfProperty( PropertyID propertyID )
        {
            if( propertyID.ValueType != typeof(int) )
                throw new ArgumentException( "Type missmatch", "propertyID" );

            return _DbReaderWriter.GetSumOfIntColumn( propertyID.ColumnName );
        }
        public long GetSumOfPropertyLong( PropertyID propertyID )
        {
            if( propertyID.ValueType != typeof(int) )
                throw new ArgumentException( "Type missmatch", "propertyID" );

            return _DbReaderWriter.GetSumOfLongColumn( propertyID.ColumnName );
        }

        //子要素のTotalDurationを得る。
        protected DataTable GetChildTotalDurationsTable( string where ) 
        {
            DataTable dataTable = new DataTable();

            StringBuilder sbrSQL = new StringBuilder( 256 );
            //SQL文作成	
            sbrSQL.Append( "SELECT " );
            sbrSQL.Append( PropertyID.ParentID.ColumnName );
            sbrSQL.Append( ",COUNT(*) AS ChildCount," );
            sbrSQL.Append( "SUM(" );
            sbrSQL.Append( PropertyID.Duration.ColumnName );
            sbrSQL.Append( ") AS TotalDuration," );
            sbrSQL.Append( "SUM(" );
            sbrSQL.Append( PropertyID.FileSize.ColumnName );
            sbrSQL.Append( ") AS TotalFileSize" );
            sbrSQL.Append( " FROM (" );
            sbrSQL.Append( TableNameObject );
            sbrSQL.Append( " INNER JOIN " );
            sbrSQL.Append( TableNameContainment );
            sbrSQL.Append( " ON " );
            sbrSQL.Append( TableNameContainment );
            sbrSQL.Append( "." );
            sbrSQL.Append( PropertyID.ChildID.ColumnName );
            sbrSQL.Append( "=" );
            sbrSQL.Append( TableNameObject );
            sbrSQL.Append( "." );
            sbrSQL.Append( PropertyID.ObjectID.ColumnName );
            sbrSQL.Append( ")" );
            if( where.Length > 0 )
            {
                sbrSQL.Append( " WHERE " );
                sbrSQL.Append( where );
            }
            sbrSQL.Append( " GROUP BY " );
            sbrSQL.Append( PropertyID.ParentID.ColumnName );
            sbrSQL.Append( " ORDER BY " );
            sbrSQL.Append( PropertyID.ParentID.ColumnName );

            DbReaderWriter.ExecuteSelectCommand( sbrSQL.ToString(), _DbConnection, dataTable );
            return dataTable;
        }
        //子要素のTotalDurationをセットする。
        protected void SetChildItemTotalDuration( ref DataItem childItem )
        {
            childItem.ChildCount = 0;
            childItem.TotalDuration = 0;
            childItem.TotalFileSize = 0;

            try
            {
                if( _TableChildTotalDuration == null )
                    _TableChildTotalDuration = GetChildTotalDurationsTable( "" );
                if( _TableChildTotalDuration != null &&
                    _TableChildTotalDuration.Rows.Count > 0 && 
                    !childItem.IsNull( PropertyID.ObjectID ) )
                {
                    DataView viewChild = new DataView(
                        _TableChildTotalDuration,
                        PropertyID.ParentID.ColumnName + "=" + childItem.ObjectID,
                        "",
                        DataViewRowState.CurrentRows );
                    if( viewChild != null && viewChild.Count > 0 )
                    {
                        object objChildCount = viewChild[0]["ChildCount"];
                        object objTotalDuration = viewChild[0]["TotalDuration"];
                        object objTotalFileSize = viewChild[0]["TotalFileSize"];
                        // The types must match exactly: ChildCount as int, and the sums as double,
                        // which are then truncated. A value of any other type, or DBNull, leaves
                        // that total at 0. For example, two children of 200 and 300 give
                        // ChildCount 2 and TotalDuration 500.
                        if( objChildCount != null &&
                            objChildCount.GetType() == typeof(int) )
                            childItem.ChildCount = (int)objChildCount;
                        if( objTotalDuration != null &&
                            objTotalDuration.GetType() == typeof(double) )
                            childItem.TotalDuration = (int)(double)objTotalDuration;
                        if( objTotalFileSize != null &&
                            objTotalFileSize.GetType() == typeof(double) )
                            childItem.TotalFileSize = (long)(double)objTotalFileSize;
                    }
                }
            }
            catch( Exception e )
            {
                Trace.WriteLine( e.ToString() );
            }
        }


        /// <summary>
        /// The range check uses the view's full count, not Count, so it does not apply _MaxCount.
        /// Each call wraps the row in a new DataItem and fills its child totals.
        /// </summary>
        public DataItem this[int index]
		{
			get 
			{
				if( _ObjectView == null )
					throw new ArgumentOutOfRangeException( "index" );
				if( index < 0 || _ObjectView.Count <= index )
					throw new ArgumentOutOfRangeException( "index" );
				DataItem ret = new DataItem( this, _ObjectView[index].Row );
                SetChildItemTotalDuration( ref ret );
                return ret;
			}
		}
		/// <summary>
		/// Smaller of the visible row count and _MaxCount; for example, 120 rows with a cap of 50
		/// gives 50.
		/// </summary>
		public int Count
		{
			get
			{
				if( _ObjectView != null )
				{
					if( _ObjectView.Count < _MaxCount )
						return _ObjectView.Count;
					else
						return _MaxCount;
				}
				return 0;
			}
		}
		public bool HasParentID
		{
			get
			{
				return _HasParentID;
			}
		}
		/// <summary>
		/// Throws unless the collection was built with a parent ID, rather than returning a default
		/// value.
		/// </summary>
		public int ParentID
		{
			get
			{
				if( !_HasParentID )
					throw new InvalidOperationException( "DataItemCollection don't have ParentID." );
				return _ParentID;
			}
		}
		/// <summary>
		/// Each group list reads with this collection's object filter over the shared connection
		/// and applies its own fixed sort.
		/// </summary>
		public GroupCollection AllArtists1
		{
			get
			{
				return new GroupCollection( PropertyID.Artist1, _DbConnection, _ObjectWhere, SortCondition.Artist1Sort );
			}
		}
		public GroupCollection AllArtists2
		{
			get
			{
				return new GroupCollection( PropertyID.Artist2, _DbConnection, _ObjectWhere, SortCondition.Artist2Sort );
			}
		}
		public GroupCollection AllGenres
		{
			get
			{
				return new GroupCollection( PropertyID.Genre, _DbConnection, _ObjectWhere, SortCondition.GenreSort );
			}
		}
		public GroupCollection AllDiscs
		{
			get
			{
				return new GroupCollection( PropertyID.DiscName, _DbConnection, _ObjectWhere, SortCondition.DiscsSort );
			}
		}
		/// <summary>
		/// Both lists pass on the object filter, sort and cap; they differ only in the final flag
		/// passed to CollectionChildList.
		/// </summary>
		public CollectionChildList CollectionChildList
		{
			get
			{
				return new CollectionChildList( _DbConnection, _ObjectWhere, _ObjectOrderBy, _MaxCount, true );
			}
		}
		public CollectionChildList CollectionObjectList
		{
			get
			{
				return new CollectionChildList( _DbConnection, _ObjectWhere, _ObjectOrderBy, _MaxCount, false );
			}
		}
		public ParentChildList ParentChildList
		{
			get
			{
				return new ParentChildList(_DbConnection, _ObjectWhere, _ObjectOrderBy, _MaxCount);
			}
		}

	} // class DataItemCollection
}
