/*
 * Builds the text of an SQL WHERE condition from a property, an operator and a value, and combines
 * such conditions with & and |. Each constructor checks the value against PropertyID.ValueType,
 * qualifies the column through GetColumnNameWithTableName and stores one expression in _Filter.
 * String values are quoted through Escape. The operators read _PreviousLogic to decide whether an
 * operand needs parentheses, so chains of one operator stay flat while mixed ones are grouped.
 * Queries receive the result through the implicit string conversion, which returns _Filter
 * unchanged.
 */
using System;
using System.Data.OleDb;
using System.Globalization;
using System.Text;

namespace NordaLio.MusicServer.Library.McDatabase
{
	#region class Filter

	/// <summary>
	/// Filter Condition。
	/// </summary>
	public class Filter : ICloneable
	{
		#region Filter enum

		/// <summary>
		/// Logic that joins filter expressions.
		/// </summary>
		protected enum LogicOp
		{
			/// <summary>
			/// None marks a single condition or raw text; And and Or record the last join, which
			/// the operators use to skip redundant parentheses.
			/// </summary>
			None = 0,
			And = 1,
			Or = 2,
		}

		#endregion

		#region Members

		/// <summary>
		/// ﾃｰﾌﾞﾙ名(t_object)。
		/// </summary>
		protected const string TableNameObject = "t_object";
		/// <summary>
		/// ﾃｰﾌﾞﾙ名(t_containment)。
		/// </summary>
		protected const string TableNameContainment = "t_containment";

		/// <summary>
		/// Filter is none.
		/// </summary>
		public static readonly Filter Empty = new Filter();

		/// <summary>
		/// Saves WHERE sentence.
		/// </summary>
		protected string _Filter = "";

		/// <summary>
		/// Saves branch logic.
		/// </summary>
		protected LogicOp _PreviousLogic = LogicOp.None;
	
		#endregion

		#region Static

		/// <summary>
		/// 指定したObjectClass指定のﾌｨﾙﾀを取得する。
		/// </summary>
		public static Filter GetObjectClassIDFilter(ObjectClassID objectClassID)
		{
			// Compares the ObjectClassID column with the enum's integer value; the int constructor
			// rejects this if the property's ValueType is not int.
			return new Filter(PropertyID.ObjectClassID, FilterOp.Equal, (int)objectClassID);
		}

		/// <summary>
		/// 指定したObjectClass指定のﾌｨﾙﾀを取得する。
		/// </summary>
		public static Filter GetObjectClassIDFilter(ObjectClassID objectClassID1, ObjectClassID objectClassID2)
		{
			// Gives (a) OR (b), because | wraps each single condition, whose logic is None.
			return GetObjectClassIDFilter(objectClassID1) | GetObjectClassIDFilter(objectClassID2);
		}

		/// <summary>
		/// 指定したObjectClass指定のﾌｨﾙﾀを取得する。
		/// </summary>
		public static Filter GetObjectClassIDFilter(ObjectClassID objectClassID1, ObjectClassID objectClassID2, ObjectClassID objectClassID3)
		{
			// The first | marks its result as Or, so the next | appends without wrapping again:
			// (a) OR (b) OR (c).
			return GetObjectClassIDFilter(objectClassID1) | GetObjectClassIDFilter(objectClassID2)
				| GetObjectClassIDFilter(objectClassID3);
		}

		/// <summary>
		/// 指定したObjectClass指定のﾌｨﾙﾀを取得する。
		/// </summary>
		public static Filter GetObjectClassIDFilter(ObjectClassID objectClassID1, ObjectClassID objectClassID2, ObjectClassID objectClassID3, ObjectClassID objectClassID4)
		{
			return GetObjectClassIDFilter(objectClassID1) | GetObjectClassIDFilter(objectClassID2)
				| GetObjectClassIDFilter(objectClassID3) | GetObjectClassIDFilter(objectClassID4);
		}

		/// <summary>
		/// 指定したParentID指定のﾌｨﾙﾀを取得する。
		/// </summary>
		public static Filter GetParentIDFilter(int parentID)
		{
			Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, parentID);
			// ChildID is compared with the ObjectID column, column to column, so the filter also
			// works as a join condition between the tables those columns belong to; & yields
			// (parent test) AND (child test).
			filter &= new Filter(PropertyID.ChildID, FilterOp.Equal, PropertyID.ObjectID);
			return filter;
		}


		/// <summary>
		/// 指定したParentID=ChildID指定のﾌｨﾙﾀを取得する。
		/// </summary>
		public static Filter GetChildIDContainmentFilter()
		{
			return new Filter(PropertyID.ObjectID, FilterOp.Equal, PropertyID.ChildID);
		}


		/// <summary>
		/// ﾌｨﾙﾀを検索文字列から取得する。検索対象は、Title1、Title2、Artist1、Artist2
		/// ｼﾞｬﾝﾙ、CD名とする
		/// </summary>
		public static Filter GetSearchFilterString(string StrSerch)
		{

			// Each term is a substring test through the Like case of the string constructor. The
			// |= chain stays flat as (a) OR (b) OR ... across six columns. StrSerch must not be
			// null, because the constructor calls GetType() on it.
			Filter filter = new Filter(PropertyID.Title1, FilterOp.Like, StrSerch);
			filter |= new Filter(PropertyID.Title2, FilterOp.Like, StrSerch);
			filter |= new Filter(PropertyID.Artist1, FilterOp.Like, StrSerch);
			filter |= new Filter(PropertyID.Artist2, FilterOp.Like, StrSerch);
			filter |= new Filter(PropertyID.Genre, FilterOp.Like, StrSerch);
			filter |= new Filter(PropertyID.DiscName, FilterOp.Like, StrSerch);

			return filter;

		}


		/// <summary>
		/// ﾌｨﾙﾀを作成日から取得する。(日は入力必須とする)
		/// </summary>
		/// <param name="datetime">選択日付</param>
		/// <param name="filterop">比較演算子(＞、＜、＞＝、＜＝、＝)</param>
		public static Filter GetSearchFilterCreateDate(DateTime datetime, FilterOp filterop)
		{
			// Date filters compare whole days: the DateTime constructor drops the time of day and
			// widens each operator to the day's first or last second.
			return new Filter(PropertyID.CreateDate, filterop, datetime);
		}


		/// <summary>
		/// ﾌｨﾙﾀを最終再生日から取得する。(日は入力必須とする)
		/// </summary>
		/// <param name="datetime">選択日付</param>
		/// <param name="filterop">比較演算子(＞、＜、＞＝、＜＝、＝)</param>
		public static Filter GetSearchFilterLastPlayDate(DateTime datetime, FilterOp filterop)
		{
			return new Filter(PropertyID.LastPlayDate, filterop, datetime);
		}

		/// <summary>
		/// ﾌｨﾙﾀを発売日から取得する。(日は入力必須とする)
		/// </summary>
		/// <param name="datetime">選択日付</param>
		/// <param name="filterop">比較演算子(＞、＜、＞＝、＜＝、＝)</param>
		public static Filter GetSearchFilterReleaseDate(DateTime datetime, FilterOp filterop)
		{
			return new Filter(PropertyID.ReleaseDate, filterop, datetime);
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a '...' literal. With like set, it
		/// also wraps _, %, [ and ] in brackets so they match literally in a LIKE pattern; for
		/// example, 50%_off becomes 50[%][_]off. value must not be null.
		/// </summary>
		public static string Escape(string value, bool like)
		{
			StringBuilder buff = new StringBuilder(value.Length);

			int count = value.Length;
			for (int i = 0; i < count; ++i)
			{
				char c = value[i];
				
				if (like)
				{
					switch (c)
					{
						case '\'':
							buff.Append("''");
							break;
						case '_':
						case '%':
						case '[':
						case ']':
							buff.Append('[');
							buff.Append(c);
							buff.Append(']');
							break;
						default:
							buff.Append(c);
							break;
					}
				}
				else
				{
					if (c == '\'')
					{
						buff.Append("''");
					}
					else
					{
						buff.Append(c);
					}
				}
			}

			return buff.ToString();
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Generates instance with initial values.
		/// </summary>
		public Filter()
		{
			_Filter = "";
			_PreviousLogic = LogicOp.None;
		}

		/// <summary>
		/// Generates instance that has attribute value.
		/// </summary>
		/// <param name="property">Filter Condition.</param>
		/// <param name="compare">Compare of Filter.</param>
		/// <param name="value">Compare Number.</param>
		public Filter(PropertyID property, FilterOp compare, int value)
		{
			_Filter = "";
			_PreviousLogic = LogicOp.None;

			// value.GetType() is always typeof(int) here, so only properties whose ValueType is
			// int are accepted.
			if (!property.ValueType.Equals(value.GetType()))
			{
				throw new ArgumentException("Value type is not match.");
			}

			string columnName = GetColumnNameWithTableName(property);

			switch (compare)
			{
				case FilterOp.Equal:
				case FilterOp.NotEqual:
				case FilterOp.GreaterThan:
				case FilterOp.GreaterEqual:
				case FilterOp.LessThan:
				case FilterOp.LessEqual:
					// The int is appended in its default text form, so a value of 5 with Equal
					// gives column=5.
					_Filter = columnName + GetFilterOpString(compare) + value;
					break;
				default:
					// Like and the NoCase operators have no numeric form and are rejected.
					throw new ArgumentException("FilterOp is invalid.");
			}
		}

		/// <summary>
		/// Generates instance that has attribute value (DATETIME遍).
		/// </summary>
		/// <param name="property">Filter Condition.</param>
		/// <param name="compare">Compare of Filter.</param>
		/// <param name="value">Compare Number.</param>
		public Filter(PropertyID property, FilterOp compare, DateTime value)
		{
			_Filter = "";
			_PreviousLogic = LogicOp.None;

			if (!property.ValueType.Equals(value.GetType()))
			{
				throw new ArgumentException("Value type is not match.");
			}

			string columnName = GetColumnNameWithTableName(property);

			switch (compare)
			{
				case FilterOp.Equal:
					// Equal becomes an inclusive range over the whole day, from 00:00:00 to
					// 23:59:59. The invariant culture keeps the MM/dd/yyyy layout inside the #
					// delimiters the same whatever the server's locale.
					this._Filter = "(" + columnName + GetFilterOpString(FilterOp.GreaterEqual)
						+ "#" + value.Date.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#)AND(" + columnName + GetFilterOpString(FilterOp.LessEqual)
						+ "#" + value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#)";
					break;
				case FilterOp.NotEqual:
					// Either after the day or before it, so every other day matches.
					this._Filter = "(" + columnName + GetFilterOpString(FilterOp.GreaterThan)
						+ "#" + value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#)OR(" + columnName + GetFilterOpString(FilterOp.LessThan)
						+ "#" + value.Date.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#)";
					break;
				case FilterOp.GreaterThan:
					// After the day means later than its 23:59:59, so times within the day itself
					// do not match.
					this._Filter = columnName + GetFilterOpString(FilterOp.GreaterThan)
						+ "#" + value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
					break;
				case FilterOp.GreaterEqual:
					// On or after the day starts at its 00:00:00, so any time on that day matches.
					this._Filter = columnName + GetFilterOpString(FilterOp.GreaterEqual)
						+ "#" + value.Date.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
					break;
				case FilterOp.LessThan:
					// Before the day means earlier than its 00:00:00.
					this._Filter = columnName + GetFilterOpString(FilterOp.LessThan)
						+ "#" + value.Date.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
					break;
				case FilterOp.LessEqual:
					// On or before the day runs through its 23:59:59.
					this._Filter = columnName + GetFilterOpString(FilterOp.LessEqual)
						+ "#" + value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
					break;
				default:
					throw new ArgumentException("FilterOp is invalid.");
			}
		}


		/// <summary>
		/// Generates instance that has attribute value.
		/// </summary>
		/// <param name="property">Filter Condition.</param>
		/// <param name="compare">Compare of Filter.</param>
		/// <param name="value">Compare string.</param>
		public Filter(PropertyID property, FilterOp compare, string value)
		{
			_Filter = "";
			_PreviousLogic = LogicOp.None;

			// value must not be null, since GetType() is called on it, and the property's
			// ValueType must be string.
			if (!property.ValueType.Equals(value.GetType()))
			{
				throw new ArgumentException("Value type is not match.");
			}

			string columnName = GetColumnNameWithTableName(property);

			switch (compare)
			{
				case FilterOp.Equal:
					// StrComp with compare mode 0 compares binary, so case matters. The NoCase
					// cases below use plain =, <> and LIKE instead.
					this._Filter = "StrComp(" + columnName + ",'" + Escape(value, false) + "',0)=0";
					break;
				case FilterOp.NotEqual:
					this._Filter = "StrComp(" + columnName + ",'" + Escape(value, false) + "',0)<>0";
					break;
				case FilterOp.Like:
					// InStr from position 1 with mode 0 is a case-sensitive substring test. It
					// uses no LIKE wildcards, so Escape only doubles quotes.
					this._Filter = "InStr(1," + columnName + ",'" + Escape(value, false) + "',0)>0";
					break;
				case FilterOp.EqualNoCase:
					_Filter = columnName + "='" + Escape(value, false) + "'";
					break;
				case FilterOp.NotEqualNoCase:
					_Filter = columnName + "<>'" + Escape(value, false) + "'";
					break;
				case FilterOp.LikeNoCase:
					// Wraps the escaped value in % for a contains match. Escape runs in like mode
					// so wildcards in the value match literally; for example, a_b becomes LIKE
					// '%a[_]b%'.
					_Filter = columnName + " LIKE '%" + Escape(value, true) + "%'";
					break;
				default:
					throw new ArgumentException("FilterOp is invalid.");
			}
		}

		/// <summary>
		/// Generates instance that has attribute value.
		/// </summary>
		/// <param name="property1">Filter Condition.</param>
		/// <param name="compare">Compare of Filter.</param>
		/// <param name="property2">Right value.</param>
		public Filter(PropertyID property1, FilterOp compare, PropertyID property2)
		{
			_Filter = "";
			_PreviousLogic = LogicOp.None;

			// Both columns must share a ValueType. The right side is a qualified column name, not
			// a quoted literal, so no escaping applies.
			if (!property1.ValueType.Equals(property2.ValueType))
			{
				throw new ArgumentException("Value type is not match.");
			}

			string columnName = GetColumnNameWithTableName(property1);
			string value = GetColumnNameWithTableName(property2);

			// String columns use StrComp for case-sensitive equality and refuse ordering
			// operators; other types use the plain operator symbols.
			if (property1.ValueType.Equals(typeof(string)))
			{
				switch (compare)
				{
					case FilterOp.Equal:
						this._Filter = "StrComp(" + columnName + "," + value + ",0)=0";
						break;
					case FilterOp.NotEqual:
						this._Filter = "StrComp(" + columnName + "," + value + ",0)<>0";
						break;
					case FilterOp.EqualNoCase:
						_Filter = columnName + "=" + value;
						break;
					case FilterOp.NotEqualNoCase:
						_Filter = columnName + "<>" + value;
						break;
					default:
						throw new ArgumentException("FilterOp is invalid.");
				}
			}
			else
			{
				switch (compare)
				{
					case FilterOp.Equal:
					case FilterOp.NotEqual:
					case FilterOp.GreaterThan:
					case FilterOp.GreaterEqual:
					case FilterOp.LessThan:
					case FilterOp.LessEqual:
						_Filter = columnName + GetFilterOpString(compare) + value;
						break;
					default:
						throw new ArgumentException("FilterOp is invalid.");
				}
			}
		}


		/// <summary>
		/// Generates instance matching with SQL "WHERE" statement.
		/// </summary>
		/// <param name="filter">A sentence after "WHERE"</param>
		public Filter(string filter)
		{
			_Filter = filter;
			_PreviousLogic = LogicOp.None;
		}

		/// <summary>
		/// Generates instance matching with SQL "WHERE" statement.
		/// </summary>
		/// <param name="filter">A sentence after "WHERE"</param>
		/// <param name="previousLogic">最後に足す接続ロジック</param>
		protected Filter(string filter, LogicOp previousLogic)
		{
			_Filter = filter;
			_PreviousLogic = previousLogic;
		}


		#endregion

		#region Protected

		protected string GetColumnNameWithTableName(PropertyID property)
		{
			string columnName;
			// Prefixes t_object when the property is flagged as object-only and t_containment when
			// it is containment-only. When both or neither flag is set, the bare column name is
			// used.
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
			return columnName;
		}

		/// <summary>
		/// The character string which is contained in <see cref="Filter"/> from <see cref="FilterOp"/> is returned. 
		/// </summary>
		/// <param name="filterOp"><see cref="FilterOp"/>.</param>
		/// <returns>The character string which is contained in <see cref="Filter"/>.</returns>
		protected string GetFilterOpString(FilterOp filterOp)
		{
			// Only operators with a direct SQL symbol are mapped; the NoCase operators throw
			// InvalidCastException, so the constructors write those expressions themselves.
			switch (filterOp)
			{
				case FilterOp.Equal:
					return "=";
				case FilterOp.NotEqual:
					return "<>";
				case FilterOp.GreaterThan:
					return ">";
				case FilterOp.GreaterEqual:
					return ">=";
				case FilterOp.LessThan:
					return "<";
				case FilterOp.LessEqual:
					return "<=";
				case FilterOp.Like:
					return " LIKE ";
				default:
					throw new InvalidCastException();
			}
		}


		#endregion

		#region Public

		/// <summary>
		/// Obtains a new Filter instance with same filter.
		/// Implement interface IClonable.
		/// </summary>
		/// <returns>Objects with same value.</returns>
		public object Clone()
		{
			// Keeps _PreviousLogic so a cloned chain is still joined without extra parentheses.
			return new Filter(_Filter, _PreviousLogic);
		}

		/// <summary>
		/// Gets the value whether this instance is none.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return ((this == null) || ((_Filter == null) || (_Filter.Length <= 0)));
			}
		}

		#endregion

		#region Operator

		/// <summary>
		/// Obtains a sentence after SQL "WHERE".
		/// </summary>
		/// <returns>A sentence matching with the string SQL "WHERE".</returns>
		public override string ToString()
		{
			return this._Filter.ToString();
		}

		/// <summary>
		/// Plus of Filters.
		/// </summary>
		public static Filter operator &(Filter left, Filter right)
		{
			Filter filter = new Filter();
			// An empty side is dropped and a copy of the other side is returned, so Empty works as
			// a neutral start for &= chains and is never changed.
			if (left.IsEmpty)
			{
				filter = (Filter)right.Clone();
			}
			else if (right.IsEmpty)
			{
				filter = (Filter)left.Clone();
			}
			else
			{
				string leftExpression;
				string rightExpression;

				// An operand already joined by AND is inserted as it is; anything else is
				// parenthesised so its ORs stay grouped. For example, a & b gives (a) AND (b); & c
				// then gives (a) AND (b) AND (c); and | d gives ((a) AND (b) AND (c)) OR (d).
				if (left._PreviousLogic == LogicOp.And)
				{
					leftExpression = left._Filter;
				}
				else
				{
					leftExpression = "(" + left._Filter + ")";
				}

				if (right._PreviousLogic == LogicOp.And)
				{
					rightExpression = right._Filter;
				}
				else
				{
					rightExpression = "(" + right._Filter + ")";
				}

				filter._Filter = leftExpression + " AND " + rightExpression;
				filter._PreviousLogic = LogicOp.And;
			}

			return filter;
		}

		public static Filter operator |(Filter left, Filter right)
		{
			Filter filter = new Filter();
			// Unlike &, an empty operand on either side gives an empty result rather than the
			// other side, so |= chains must start from a non-empty filter, as
			// GetSearchFilterString does.
			if (!left.IsEmpty && !right.IsEmpty)
			{
				string leftExpression;
				string rightExpression;

				// Uses the same flattening rule as &, keyed on Or: ((a) OR (b)) | c gives (a) OR
				// (b) OR (c).
				if (left._PreviousLogic == LogicOp.Or)
				{
					leftExpression = left._Filter;
				}
				else
				{
					leftExpression = "(" + left._Filter + ")";
				}

				if (right._PreviousLogic == LogicOp.Or)
				{
					rightExpression = right._Filter;
				}
				else
				{
					rightExpression = "(" + right._Filter + ")";
				}

				filter._Filter = leftExpression + " OR " + rightExpression;
				filter._PreviousLogic = LogicOp.Or;
			}

			return filter;
		}

		public static implicit operator string(Filter filter)
		{
			// Lets a Filter stand wherever SQL text is expected, as in DataItemSet's (string)
			// casts; a null Filter throws here.
			return filter.ToString();
		}

		public static implicit operator Filter(string filter)
		{
			// The text is stored as it is with logic None, so any later & or | wraps it in
			// parentheses.
			Filter _filter = new Filter();
			_filter._Filter = filter;
			_filter._PreviousLogic = LogicOp.None;
			return _filter;
		}

		#endregion
	}

	#endregion
}
