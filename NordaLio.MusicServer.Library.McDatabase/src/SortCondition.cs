using System;
using System.Data.OleDb;

namespace NordaLio.MusicServer.Library.McDatabase
{
	#region class SortCondition

	/// <summary>
	/// Class for SortCondition.
	/// </summary>
	public class SortCondition : ICloneable
	{
		#region Members

		/// <summary>
		/// t_object table name.
		/// </summary>
		protected const string TableNameObject = "t_object";
		/// <summary>
		/// t_containment table name.
		/// </summary>
		protected const string TableNameContainment = "t_containment";

		/// <summary>
		/// SortCondition is none.
		/// </summary>
		public static readonly SortCondition Empty = new SortCondition();
		/// <summary>
		/// Sorts condition by user defined order.
		/// </summary>
		public static readonly SortCondition OrdersSort = new SortCondition(PropertyID.Orders, true);
		/// <summary>
		/// Sorts condition by item title1.
		/// </summary>
		public static readonly SortCondition Title1Sort = new SortCondition(PropertyID.Title1, true);
		/// <summary>
		/// Sorts condition by item title2.
		/// </summary>
		public static readonly SortCondition Title2Sort = new SortCondition(PropertyID.Title2, true);
		/// <summary>
		/// Sorts condition by item artist1.
		/// </summary>
		public static readonly SortCondition Artist1Sort = new SortCondition(PropertyID.Artist1, true);
		/// <summary>
		/// Sorts condition by item artist2.
		/// </summary>
		public static readonly SortCondition Artist2Sort = new SortCondition(PropertyID.Artist2, true);
		/// <summary>
		/// Sorts condition by item genre.
		/// </summary>
		public static readonly SortCondition GenreSort = new SortCondition(PropertyID.Genre, true);
		/// <summary>
		/// Sorts condition by item disc.
		/// </summary>
		public static readonly SortCondition DiscsSort = new SortCondition(PropertyID.DiscName, true);

		/// <summary>
		/// Saves the 'order by' statement implemented by this class.
		/// </summary>
		protected string _Sort = "";

		#endregion

		#region Constructor

		/// <summary>
		/// Generates instance with initial values.
		/// </summary>
		public SortCondition()
		{
		}

		/// <summary>
		/// Generates instance matching with SQL "ORDER BY" statement.
		/// </summary>
		/// <param name="property">Sorts items by this condition.</param>
		/// <param name="ascend">Sorts orders are ascending when true.(or descending for false)</param>
		public SortCondition(PropertyID property, bool ascend)
		{
			// A property flagged for both tables or for neither is emitted unqualified, leaving
			// the column resolution to the query's own FROM clause.
			string columnName;
			if (property.IsObjectProperty && !property.IsContainmentProperty)
			{
				columnName = TableNameObject + "." + property.ColumnName;
			}
			else if(!property.IsObjectProperty && property.IsContainmentProperty)
			{
				columnName = TableNameContainment + "." + property.ColumnName;
			}
			else
			{
				columnName = property.ColumnName;
			}
			string order;
			if (ascend)
			{
				order = " ASC";
			}
			else
			{
				order = " DESC";
			}
			// Yields e.g. "t_object.Title1 ASC"; the leading space in order keeps the column and
			// direction apart.
			_Sort = columnName + order;
		}

		/// <summary>
		/// Generates instance matching with SQL "ORDER BY" statement (string遍).
		/// </summary>
		/// <param name="sort">string expression matching with the string after SQL "ORDER BY".</param>
		protected SortCondition(string sort)
		{
			// The text is taken as is, so only code in this class that already holds a valid ORDER
			// BY fragment should call this.
			_Sort = sort;
		}

		#endregion

		#region Public

		/// <summary>
		/// Obtains a new SortCondition instance with same sort.
		/// Implement interface IClonable.
		/// </summary>
		/// <returns>Objects with same value.</returns>
		public object Clone()
		{
			// Only the text is copied, so later Add calls on the clone leave this instance and the
			// shared static conditions untouched.
			return new SortCondition(_Sort);
		}

		/// <summary>
		/// Gets the value whether this instance is none.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// Both a null and a zero-length _Sort count as no sort, so an empty condition adds
				// nothing to a query.
				return ((this == null) || ((_Sort == null) || (_Sort.Length <= 0)));
			}
		}

		#endregion

		#region Operator

		/// <summary>
		/// Obtains the sort condition to the string of SQL "ORDER BY".
		/// </summary>
		/// <returns>string expression matching with the string after SQL "ORDER BY".</returns>
		public override string ToString()
		{
			return this._Sort;
		}

		/// <summary>
		/// Add a sort condition.
		/// </summary>
		/// <param name="sort">A sort condition.</param>
		public void Add(SortCondition sort)
		{
			// Empty conditions are skipped so the result never gains a stray leading or trailing
			// comma.
			if (!sort.IsEmpty)
			{
				if (!IsEmpty)
				{
					// Conditions are joined in call order, so the left one is the primary key:
					// "t_object.Title1 ASC,GenericID ASC".
					_Sort = _Sort + "," + sort._Sort;
				}
				else
				{
					_Sort = sort._Sort;
				}
			}
		}

		/// <summary>
		/// Plus of SortConditions.
		/// </summary>
		public static SortCondition operator +(SortCondition left, SortCondition right)
		{
			// The left operand is cloned first because Add mutates; adding straight to a static
			// such as Title1Sort would change it for every later caller.
			SortCondition result = (SortCondition)left.Clone();
			result.Add(right);
			return result;
		}

		/// <summary>
		/// Sets values from a sort condition.
		/// </summary>
		public static implicit operator string(SortCondition sort) 
		{
			// A null condition throws here rather than converting to an empty string.
			return sort.ToString();
		}

		#endregion
	}

	#endregion
}
