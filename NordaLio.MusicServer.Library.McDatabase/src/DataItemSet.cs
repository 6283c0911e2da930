/*
 * Hands out DataItemCollection objects over one shared OleDbConnection, each built from a Filter
 * and a SortCondition turned into SQL text by their string conversions. Connection must be set
 * before any member is used, because every member passes _Connection straight into a new
 * collection. Nothing is cached: each property read or method call builds a fresh collection. The
 * group properties at the end go through AllItems, so they too start from a new unfiltered
 * collection on every read.
 */
using System.Data.OleDb;

namespace NordaLio.MusicServer.Library.McDatabase
{
	#region class DataItemSet

	/// <summary>
	/// DataItemの集合。
	/// </summary>
	public class DataItemSet
	{
		#region Members

		/// <summary>
		/// Shared by every collection this set creates; reassigning it only affects collections
		/// built afterwards, since each earlier one already holds the old reference.
		/// </summary>
		protected OleDbConnection _Connection;
		
		#endregion

		#region Propeties

		public OleDbConnection Connection
		{
			get
			{
				return _Connection;
			}
			set
			{
				_Connection = value;
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Default Constructor. 
		/// </summary>
		public DataItemSet()
		{
		}

		#endregion

		#region Public

		/// <summary>
		/// A null sort falls back to the text of SortCondition.Empty. filter must not be null,
		/// because the string conversion calls filter.ToString().
		/// </summary>
		public DataItemCollection GetCollectionByFilter(Filter filter, SortCondition sort)
		{
			if (sort == null)
			{
				return new DataItemCollection(_Connection, (string)filter, (string)SortCondition.Empty);
			}
			else
			{
				return new DataItemCollection(_Connection, (string)filter, (string)sort);
			}
		}

		/// <summary>
		/// Builds the collection the same way as the two-argument overload, then passes maxCount to
		/// its SetMaxCount before returning it.
		/// </summary>
		public DataItemCollection GetCollectionByFilter(Filter filter, SortCondition sort, int maxCount)
		{
			DataItemCollection collection = null;

			if (sort == null)
			{
				collection = new DataItemCollection(_Connection, (string)filter, (string)SortCondition.Empty);
			}
			else
			{
				collection = new DataItemCollection(_Connection, (string)filter, (string)sort);
			}
			collection.SetMaxCount(maxCount);

			return collection;
		}
			
		#endregion

		#region Iterator

		public DataItemCollection AllItems
		{
			get
			{
				return new DataItemCollection(_Connection);
			}
		}

		public DataItemCollection AllTracks
		{
			get
			{
				// Title1 ascending comes first and GenericID ascending breaks ties; Add joins the
				// two column terms with a comma.
				SortCondition sort = new SortCondition(PropertyID.Title1, true);
				sort.Add(new SortCondition(PropertyID.GenericID, true)); //order by Title1 asc, GenericID asc

				return new DataItemCollection(_Connection, (string)Filter.GetObjectClassIDFilter(ObjectClassID.Track), (string)sort);
			}
		}

		public DataItemCollection DiscItems
		{
			get
			{
				return new DataItemCollection(_Connection, (string)Filter.GetObjectClassIDFilter(ObjectClassID.CDDisc, ObjectClassID.ImportDisc), (string)SortCondition.Title1Sort);
			}
		}

		public DataItemCollection CDDiscItems
		{
			get
			{
				return new DataItemCollection(_Connection, (string)Filter.GetObjectClassIDFilter(ObjectClassID.CDDisc), (string)SortCondition.Title1Sort);
			}
		}

		public DataItemCollection ImportDiscItems
		{
			get
			{
				return new DataItemCollection(_Connection, (string)Filter.GetObjectClassIDFilter(ObjectClassID.ImportDisc), (string)SortCondition.Title1Sort);
			}
		}

		public DataItemCollection PlaylistItems
		{
			get
			{
				// The three object classes are ORed together; no sort text is given, so row order
				// is left to the query.
				return new DataItemCollection(_Connection, (string)Filter.GetObjectClassIDFilter(ObjectClassID.NormalPlayList, ObjectClassID.FavoritePlayList, ObjectClassID.SmartPlayList), (string)SortCondition.Empty);
			}
		}

		public DataItemCollection ProfileItems
		{
			get
			{
				return new DataItemCollection(_Connection, (string)Filter.GetObjectClassIDFilter(ObjectClassID.Profile), (string)SortCondition.Empty);
			}
		}

		public DataItemCollection ClientItems
		{
			get
			{
				return new DataItemCollection(_Connection, (string)Filter.GetObjectClassIDFilter(ObjectClassID.Client), (string)SortCondition.Title1Sort);
			}
		}

		public GroupCollection AllArtists1
		{
			get
			{
				return AllItems.AllArtists1;
			}
		}

		public GroupCollection AllArtists2
		{
			get
			{
				return AllItems.AllArtists2;
			}
		}

		public GroupCollection AllGenres
		{
			get
			{
				return AllItems.AllGenres;
			}
		}

		public GroupCollection AllDiscs
		{
			get
			{
				return AllItems.AllDiscs;
			}
		}

		public DataItemCollection WebRadio
		{
			get
			{
				// Stations are ordered by the Orders column rather than by title.
				return new DataItemCollection(this._Connection, (string)Filter.GetObjectClassIDFilter(ObjectClassID.Station), (string)SortCondition.OrdersSort);
			}
		}
		#endregion
	}

	#endregion
}
