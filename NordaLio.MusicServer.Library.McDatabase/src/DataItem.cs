/*
 * Wraps one row of the object table as a typed music-library item and links it to the
 * DataItemCollection it came from. The property accessors read and write row columns through a
 * PropertyCollection keyed by PropertyID. Child lists, containment order, id and date, and
 * deletion are all passed back to the owning collection, using this item's ObjectID as the parent
 * or child key. ChildCount, TotalDuration and TotalFileSize are not columns of the row. The
 * collection fills them in when it hands the item out, and they stay 0 for an item made by
 * AddItem.
 */
using System;
using System.Data;

namespace NordaLio.MusicServer.Library.McDatabase
{
	/// <summary>
	/// DataItem の概要の説明です。
	/// </summary>
	public class DataItem
	{
		/// <summary>
		/// Owning collection, which supplies the connection and the parent context for the
		/// containment lookups; it is null only when the protected constructor is used, and then
		/// the child accessors return an empty collection.
		/// </summary>
		protected DataItemCollection	_Items;
		protected PropertyCollection	_Properties;
        /// <summary>
        /// Totals over this item's children, set by DataItemCollection.SetChildItemTotalDuration
        /// from a grouped query; they live only on this object and are never written back to the
        /// row.
        /// </summary>
        protected int                   _ChildCount;
        protected int                   _TotalDuration; 
        protected long                  _TotalFileSize;

		/// <summary>
		/// Item with no owning collection, backed by a PropertyCollection built over a null row.
		/// </summary>
		protected DataItem()
		{
			_Items	= null;
			SetRow( null );
		}
		public DataItem( DataItemCollection items, DataRow row )
		{
			_Items	= items;
			SetRow( row );
		}
		/// <summary>
		/// Children are the objects linked under this item's ObjectID. The objects are ordered by
		/// the given sort, while the containment rows keep the ascending Orders sort.
		/// </summary>
		public DataItemCollection GetChildItems( SortCondition sort )
		{
			if( _Items == null )
				return new DataItemCollection();
			return new DataItemCollection( _Items, ObjectID, sort );
		}
		/// <summary>
		/// Children in ascending containment Orders; each call builds a new collection, and with it
		/// a new reader-writer over the same connection.
		/// </summary>
		public DataItemCollection ChildItems
		{
			get
			{
				if( _Items == null )
					return new DataItemCollection();
				return new DataItemCollection( _Items, ObjectID );
			}
		}
		/// <summary>
		/// Same children as ChildItems, but both object and containment views are sorted by Orders
		/// descending.
		/// </summary>
		public DataItemCollection ChildItemsReverse
		{
			get
			{
				if( _Items == null )
					return new DataItemCollection();
				return new DataItemCollection( _Items, ObjectID, false );
			}
		}
		/// <summary>
		/// Deletes recursively through the owning collection: first the children, then every
		/// containment link naming this ObjectID as parent or child, then this row.
		/// </summary>
		public void Delete()
		{
			_Items.DeleteItemFromObjectID( ObjectID );
		}
		/// <summary>
		/// Every property access goes through this PropertyCollection, so replacing it re-targets
		/// all accessors to the new row.
		/// </summary>
		protected void SetRow( DataRow row )
		{
			_Properties	= new PropertyCollection( row );
		}
		public DataRow Row
		{
			get
			{
				return _Properties.Row;
			}
		}
		public PropertyCollection Properties
		{
			get
			{
				return _Properties;
			}
		}
		/// <summary>
		/// Untyped access by PropertyID; unlike the typed properties below, it does no cast, so a
		/// caller can read a null or DBNull value here or test it with IsNull first.
		/// </summary>
		public object this[PropertyID propertyID]
		{
			get
			{
				return _Properties[propertyID];
			}
			set
			{
				_Properties[propertyID] = value;
			}
		}
		public bool IsNull( PropertyID propertyID )
		{
			return _Properties.IsNull( propertyID );
		}
		/// <summary>
		/// Reports whether the row is Added, Modified, Deleted and so on, which shows what the next
		/// Update of the owning collection will write.
		/// </summary>
		public DataRowState RowState
		{
			get
			{
				return Row.RowState;
			}
		}
        public DataItemCollection Items
        {
            get
            {
                return _Items;
            }
        }
        public int ChildCount
        {
            get
            {
                return _ChildCount;
            }
            set
            {
                _ChildCount = value;
            } 
        }
        public int TotalDuration
        {
            get 
            { 
                return _TotalDuration; 
            }
            set 
            { 
                _TotalDuration = value; 
            }
        }
        public long TotalFileSize
        {
            get
            {
                return _TotalFileSize;
            }
            set
            {
                _TotalFileSize = value;
            }
        }
        /// <summary>
        /// Id of the containment link from the owning collection's ParentID to this object; it
        /// throws InvalidOperationException unless the collection was built for a parent.
        /// </summary>
        public int ContainmentID
        {
            get
            {
                return _Items.GetContainmentID( ObjectID );
            }
        }
        public DateTime ContainmentDate
        {
            get
            {
                return _Items.GetContainmentDate( ObjectID );
            }
        }
        /// <summary>
        /// Parent of the collection this item was read from, not a column of the item; it throws if
        /// the collection has no ParentID.
        /// </summary>
        public int ParentID
        {
            get
            {
                return Items.ParentID;
            }
        }
        /// <summary>
        /// 1-based position of this item under the collection's parent, read from the containment
        /// row rather than the object row.
        /// </summary>
        public int Orders
        {
            get
            {
                return _Items.GetContainmentOrder( ObjectID );
            }
        }
		//Common
		public int ObjectID
		{
			// Read-only key that the containment and child lookups in this file go through; the
			// setter-less form means rows get their ObjectID from the table, not from callers.
			get {return (int)Properties[PropertyID.ObjectID];}
		}
		public string Title1
		{
			get {return (string)Properties[PropertyID.Title1];}
			set {Properties[PropertyID.Title1] = value;}
		}
		public string Artist1
		{
			get {return (string)Properties[PropertyID.Artist1];}
			set {Properties[PropertyID.Artist1] = value;}
		}
		public string Genre
		{
			get {return (string)Properties[PropertyID.Genre];}
			set {Properties[PropertyID.Genre] = value;}
		}
		public int Codec
		{
			get {return (int)Properties[PropertyID.Codec];}
			set {Properties[PropertyID.Codec] = value;}
		}
		public int Format
		{
			get {return (int)Properties[PropertyID.Format];}
			set {Properties[PropertyID.Format] = value;}
		}
		public int Bitrate
		{
			get {return (int)Properties[PropertyID.Bitrate];}
			set {Properties[PropertyID.Bitrate] = value;}
		}
		public int Duration
		{
			get {return (int)Properties[PropertyID.Duration];}
			set {Properties[PropertyID.Duration] = value;}
		}
		public int SamplingRate
		{
			get {return (int)Properties[PropertyID.SamplingRate];}
			set {Properties[PropertyID.SamplingRate] = value;}
		}
		public int SamplingBit
		{
			get {return (int)Properties[PropertyID.SamplingBit];}
			set {Properties[PropertyID.SamplingBit] = value;}
		}
		public int PCMSize
		{
			get {return (int)Properties[PropertyID.PCMSize];}
			set {Properties[PropertyID.PCMSize] = value;}
		}
		public DateTime ReleaseDate
		{
			get {return (DateTime)Properties[PropertyID.ReleaseDate];}
			set {Properties[PropertyID.ReleaseDate] = value;}
		}
		public string Composer
		{
			get {return (string)Properties[PropertyID.Composer];}
			set {Properties[PropertyID.Composer] = value;}
		}
		public string Copyright
		{
			get {return (string)Properties[PropertyID.Copyright];}
			set {Properties[PropertyID.Copyright] = value;}
		}
		public string URL
		{
			get {return (string)Properties[PropertyID.URL];}
			set {Properties[PropertyID.URL] = value;}
		}
		public int OriginalTrackNo
		{
			get {return (int)Properties[PropertyID.OriginalTrackNo];}
			set {Properties[PropertyID.OriginalTrackNo] = value;}
		}
		public string DiscName
		{
			get {return (string)Properties[PropertyID.DiscName];}
			set {Properties[PropertyID.DiscName] = value;}
		}
		public int ObjectClassID
		{
			get {return (int)Properties[PropertyID.ObjectClassID];}
			set {Properties[PropertyID.ObjectClassID] = value;}
		}
		public string Title2
		{
			get {return (string)Properties[PropertyID.Title2];}
			set {Properties[PropertyID.Title2] = value;}
		}
		public DateTime CreateDate
		{
			get {return (DateTime)Properties[PropertyID.CreateDate];}
			set {Properties[PropertyID.CreateDate] = value;}
		}
		public string Artist2
		{
			get {return (string)Properties[PropertyID.Artist2];}
			set {Properties[PropertyID.Artist2] = value;}
		}
		public string FilePath
		{
			get {return (string)Properties[PropertyID.FilePath];}
			set {Properties[PropertyID.FilePath] = value;}
		}
		public int Existance
		{
			get {return (int)Properties[PropertyID.Existance];}
			set {Properties[PropertyID.Existance] = value;}
		}
		public int PlayCount
		{
			get {return (int)Properties[PropertyID.PlayCount];}
			set {Properties[PropertyID.PlayCount] = value;}
		}
		public DateTime GarbageDate
		{
			get {return (DateTime)Properties[PropertyID.GarbageDate];}
			set {Properties[PropertyID.GarbageDate] = value;}
		}
		public DateTime LastPlayDate
		{
			get {return (DateTime)Properties[PropertyID.LastPlayDate];}
			set {Properties[PropertyID.LastPlayDate] = value;}
		}
		public DateTime ModifiedDate
		{
			get {return (DateTime)Properties[PropertyID.ModifiedDate];}
			set {Properties[PropertyID.ModifiedDate] = value;}
		}
		public string CDDBInfo
		{
			get {return (string)Properties[PropertyID.CDDBInfo];}
			set {Properties[PropertyID.CDDBInfo] = value;}
		}
		public string TagID
		{
			get {return (string)Properties[PropertyID.TagID];}
			set {Properties[PropertyID.TagID] = value;}
		}
		public int StartTrackNo
		{
			get {return (int)Properties[PropertyID.StartTrackNo];}
			set {Properties[PropertyID.StartTrackNo] = value;}
		}
		public int EndTrackNo
		{
			get {return (int)Properties[PropertyID.EndTrackNo];}
			set {Properties[PropertyID.EndTrackNo] = value;}
		}
		public int RippingState
		{
			get {return (int)Properties[PropertyID.RippingState];}
			set {Properties[PropertyID.RippingState] = value;}
		}
		public string SearchCondition
		{
			get {return (string)Properties[PropertyID.SearchCondition];}
			set {Properties[PropertyID.SearchCondition] = value;}
		}
		public string TextEncode
		{
			get {return (string)Properties[PropertyID.TextEncode];}
			set {Properties[PropertyID.TextEncode] = value;}
		}
		public string BackupInfo
		{
			get {return (string)Properties[PropertyID.BackupInfo];}
			set {Properties[PropertyID.BackupInfo] = value;}
		}
		public int RegistMeans
		{
			get {return (int)Properties[PropertyID.RegistMeans];}
			set {Properties[PropertyID.RegistMeans] = value;}
		}
		public string ClientInfo
		{
			get {return (string)Properties[PropertyID.ClientInfo];}
			set {Properties[PropertyID.ClientInfo] = value;}
		}
		public long FileSize
		{
			get {return (int)Properties[PropertyID.FileSize];}
			set {Properties[PropertyID.FileSize] = value;}
		}
		public int GenericID
		{
			get {return (int)Properties[PropertyID.GenericID];}
			set {Properties[PropertyID.GenericID] = value;}
		}
		public string CDText
		{
			get {return (string)Properties[PropertyID.CDText];}
			set {Properties[PropertyID.CDText] = value;}
		}
		public int TitleLimit
		{
			get {return (int)Properties[PropertyID.TitleLimit];}
			set {Properties[PropertyID.TitleLimit] = value;}
		}
		public int ProfileCount
		{
			get {return (int)Properties[PropertyID.ProfileCount];}
			set {Properties[PropertyID.ProfileCount] = value;}
		}
		public int TitleReadOnly
		{
			get 
			{
				 // Unlike the other int accessors, this one returns 0 when the stored value is
				 // null or equals an empty string, so a missing flag reads as 0 rather than being
				 // cast.
				 if( (Properties[PropertyID.TitleReadOnly]==null) || Properties[PropertyID.TitleReadOnly].Equals(""))
					return 0;
				 else
					return (int)Properties[PropertyID.TitleReadOnly];
			}
			set {Properties[PropertyID.TitleReadOnly] = value;}
		}
		public string ModelName
		{
			get {return (string)Properties[PropertyID.ModelName];}
			set {Properties[PropertyID.ModelName] = value;}
		}

	} // class DataItem
}
