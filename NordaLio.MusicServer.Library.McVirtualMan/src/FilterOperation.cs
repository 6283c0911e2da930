/*
 * Builds database query conditions as FilterOperation objects that wrap a McDatabase Filter. It
 * translates Property and Operator values into PropertyID and FilterOp, and the & and | operators
 * combine conditions into new wrappers. Static helpers assemble common conditions such as class
 * matches, parent links and a four-field text search. ChildListCollection exposes the parallel
 * arrays of a CollectionChildList. It either passes them through or, in search mode, copies them
 * after removing neighbouring repeated object IDs, so every array stays aligned by index.
 */
using System;

using System.Runtime.InteropServices;		// for DllImport
using NordaLio.MusicServer.Library.McDatabase;


namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// データベース検索条件。
	/// </summary>
	public class FilterOperation : ICloneable
	{
		/// <summary>
		/// Built once in the static constructor from the parameterless constructor, so every caller
		/// shares this one instance and its Filter comes from the parameterless Filter constructor.
		/// </summary>
		public static readonly FilterOperation Empty;

		static FilterOperation()
		{
			Empty = new FilterOperation();
		}

		public static FilterOperation GetObjectClassFilter(ObjectClass objectClass)
		{
			return new FilterOperation(Property.ObjectClassID, Operator.Equal, (int)objectClass);
		}

		/// <summary>
		/// The class matches are joined with OR, so an object of either class passes: (class =
		/// first) | (class = second); the three- and four-class overloads extend the same chain.
		/// </summary>
		public static FilterOperation GetObjectClassFilter(ObjectClass objectClass1, ObjectClass objectClass2)
		{
			return (GetObjectClassFilter(objectClass1) | GetObjectClassFilter(objectClass2));
		}

		public static FilterOperation GetObjectClassFilter(ObjectClass objectClass1, ObjectClass objectClass2,
															   ObjectClass objectClass3)
		{
			return (GetObjectClassFilter(objectClass1) | GetObjectClassFilter(objectClass2)
				  | GetObjectClassFilter(objectClass3));
		}

		public static FilterOperation GetObjectClassFilter(ObjectClass objectClass1, ObjectClass objectClass2,
															   ObjectClass objectClass3, ObjectClass objectClass4)
		{
			return (GetObjectClassFilter(objectClass1) | GetObjectClassFilter(objectClass2)
				  | GetObjectClassFilter(objectClass3) | GetObjectClassFilter(objectClass4));
		}

		public static FilterOperation GetParentIDFilter(int parentID)
		{
			// The second term compares two columns rather than a column with a value, so a row
			// must have ChildID equal to its own ObjectID in addition to the ParentID match.
			return (new FilterOperation(Property.ParentID, Operator.Equal, parentID)
				  & new FilterOperation(Property.ChildID, Operator.Equal, Property.ObjectID));
		}

		public static FilterOperation GetChildIDContainmentFilter()
		{
			return new FilterOperation(Property.ObjectID, Operator.Equal, Property.ChildID);
		}

		/// <summary>
		/// Each of the four fields is tested with Like against the same text and the tests are
		/// ORed, so a row matching in any one field passes; the text is passed unchanged, so any
		/// wildcard pattern must come from the caller.
		/// </summary>
		public static FilterOperation GetSearchFilterString(string StrSerch)
		{
			FilterOperation FilterOpe;
			FilterOpe = new FilterOperation(Property.Title1, Operator.Like, StrSerch);
			FilterOpe |= new FilterOperation(Property.Artist1, Operator.Like, StrSerch);
			FilterOpe |= new FilterOperation(Property.Genre, Operator.Like, StrSerch);
			FilterOpe |= new FilterOperation(Property.DiscName, Operator.Like, StrSerch);
			return FilterOpe;
		}

		/// <summary>
		/// Set by every constructor; ConvertNullOp always assigns it because it is reached only
		/// with IsNull or NotIsNull.
		/// </summary>
		private Filter	FilterCondition;

		public FilterOperation()
		{
			FilterCondition = new Filter();
		}

		public FilterOperation(Property property, Operator compare, int value)
		{
			// IsNull and NotIsNull take no operand, so value is ignored and the condition is built
			// as text by ConvertNullOp.
			if (compare == Operator.IsNull || compare == Operator.NotIsNull)
			{
				ConvertNullOp(property, compare);
				return;
			}
			// Property reaches McDatabase through its integer value and Operator is cast straight
			// to FilterOp, so both enums must keep numbers that line up with the McDatabase ones.
			PropertyID CondProp1 = PropertyID.GetPropertyID_FromOmgID((int)property);
			FilterCondition = new Filter(CondProp1, (FilterOp)compare, value);
		}

	    public FilterOperation(Property property, Operator compare, string value)
		{
			if (compare == Operator.IsNull || compare == Operator.NotIsNull)
			{
				ConvertNullOp(property, compare);
				return;
			}
		    string cond2 = value;
		    PropertyID CondProp1 = PropertyID.GetPropertyID_FromOmgID((int)property);
			FilterCondition = new Filter(CondProp1, (FilterOp)compare, cond2);
		}

		public FilterOperation(Property property, Operator compare, DateTime value)
		{
			if (compare == Operator.IsNull || compare == Operator.NotIsNull)
			{
				ConvertNullOp(property, compare);
				return;
			}
			PropertyID CondProp1 = PropertyID.GetPropertyID_FromOmgID((int)property);
			FilterCondition = new Filter(CondProp1, (FilterOp)compare, value);
		}

		/// <summary>
		/// Compares two columns of the same row; unlike the value constructors it has no IsNull or
		/// NotIsNull branch, so those operators are cast to FilterOp like any other.
		/// </summary>
		public FilterOperation(Property property1, Operator compare, Property property2)
		{
			PropertyID CondProp1 = PropertyID.GetPropertyID_FromOmgID((int)property1);
			PropertyID CondProp2 = PropertyID.GetPropertyID_FromOmgID((int)property2);
			FilterCondition = new Filter(CondProp1, (FilterOp)compare, CondProp2);
		}

		/// <summary>
		/// Builds the condition as text from the enum member's name, e.g. Property.Genre with
		/// IsNull gives "IsNull( Genre )"; CDDBInfo is written as SerialID instead of its own name.
		/// </summary>
		private void ConvertNullOp(Property property, Operator compare)
		{
			string strProp;
			if (property == Property.CDDBInfo)
			{
				strProp = "SerialID";
			}
			else
			{
				strProp = property.ToString();
			}
			if (compare == Operator.IsNull)
			{
				FilterCondition = new Filter("IsNull( " + strProp + " )");
			}
			else if (compare == Operator.NotIsNull)
			{
				FilterCondition = new Filter("Not IsNull( " + strProp + " )");
			}
		}

		/// <summary>
		/// Takes raw condition text, as SearchCollection does with "Not IsNull( FilePath )".
		/// </summary>
		internal FilterOperation(string filter)
		{
			FilterCondition = new Filter(filter);
		}

		private FilterOperation(Filter filter)
		{
			FilterCondition = filter;
		}

		internal Filter ToFilter()
		{
			return FilterCondition;
		}

		#region ICloneable メンバ

		public object Clone()
		{
			// The copy wraps the same Filter object rather than a duplicate, so it is a new
			// wrapper around shared state.
			return new FilterOperation(FilterCondition);
		}

		#endregion
	
		/// <summary>
		/// Returns a new wrapper around the Filter produced by Filter's own &amp;; a compound
		/// assignment such as filter &amp;= x rebinds the variable to that new wrapper.
		/// </summary>
		public static FilterOperation operator &(FilterOperation left, FilterOperation right)
		{
			return new FilterOperation(left.ToFilter() & right.ToFilter());
		}

		public static FilterOperation operator |(FilterOperation left, FilterOperation right)
		{
			return new FilterOperation(left.ToFilter() | right.ToFilter());
		}

		public bool IsEmpty
		{
			get { return FilterCondition.IsEmpty; }
		}
	}

	/// <summary>
	/// ArrayList型の子リスト。
	/// </summary>
	public class ChildListCollection
	{
		/// <summary>
		/// True only when the second constructor got search = true and a non-null list; it decides
		/// whether the getters read ChildList directly or the Real arrays built there.
		/// </summary>
		private bool SearchCollection;
		private CollectionChildList ChildList;
		/// <summary>
		/// What Count reports: the smaller of the requested count and the available entries, and 0
		/// when no list was given. The arrays returned by the getters are not cut to this length.
		/// </summary>
		private int RealCount;

		/// <summary>
		/// Filled only in search mode, each holding one column of the list after repeats are
		/// removed, so index k in every array describes the same object.
		/// </summary>
		private int[]	RealObjectID;
		private int[]	RealClassID;
		private string[]	RealTitle1;
		private string[]	RealClientInfo;
		private int[]	RealChildCount;
		private long[]	RealDuration;
		private long[]	RealFileSize;
		private int[]	RealTitleReadOnly;

		/// <summary>
		/// Count becomes the smaller of realCount and list.Count, e.g. 50 requested from a 30-entry
		/// list gives 30.
		/// </summary>
		internal ChildListCollection(int realCount, CollectionChildList list)
		{
			if (list != null)
			{
				ChildList = list;
				RealCount = realCount;
				if (list.Count < RealCount)
				{
					RealCount = list.Count;
				}
			}
			else
			{
				RealCount = 0;
			}
			SearchCollection = false;
		}

		internal ChildListCollection(bool search, int realCount, CollectionChildList list)
		{
			if (list != null)
			{
				ChildList = list;
				SearchCollection = search;
				if (SearchCollection == true)
				{
					int i, j;
					int prevObjectID = -1;
					// Records each removal as its index at that moment in the shrinking list, so
					// replaying the same indices in the same order on every other column removes
					// the same rows.
					System.Collections.ArrayList deleteIndex = new System.Collections.ArrayList();
					System.Collections.ArrayList resultList = new System.Collections.ArrayList(list.ContainerID);
					// Only neighbouring repeats are removed, so equal IDs must already sit
					// together. Example: IDs 5,5,7,7,7,9 record indices 1,2,2 and leave 5,7,9;
					// replaying 1,2,2 on a six-item column keeps its items 0, 2 and 5.
					for (i = 0; i < resultList.Count; i++)
					{
						j = (int)resultList[i];
						if (j == prevObjectID)
						{
							deleteIndex.Add(i);
							resultList.RemoveAt(i);
							// Steps back so the element that slid into position i is checked on
							// the next pass.
							i--;
						}
						prevObjectID = j;
					}
					// Count is capped as in the other modes, but against the length after repeats
					// are removed.
					if (resultList.Count > realCount)
					{
						RealCount = realCount;
					}
					else
					{
						RealCount = resultList.Count;
					}
					RealObjectID = new int[resultList.Count];
					resultList.CopyTo(0, RealObjectID, 0, resultList.Count);
					
					// Each remaining column gets its own ArrayList copy and the same replay of
					// deleteIndex.
					resultList = new System.Collections.ArrayList(list.ObjectClassID);
					for (i = 0; i < deleteIndex.Count; i++)
					{
						resultList.RemoveAt((int)deleteIndex[i]);
					}
					RealClassID = new int[resultList.Count];
					resultList.CopyTo(0, RealClassID, 0, resultList.Count);

					resultList = new System.Collections.ArrayList(list.Title1);
					for (i = 0; i < deleteIndex.Count; i++)
					{
						resultList.RemoveAt((int)deleteIndex[i]);
					}
					RealTitle1 = new string[resultList.Count];
					resultList.CopyTo(0, RealTitle1, 0, resultList.Count);

					resultList = new System.Collections.ArrayList(list.ClientInfo);
					for (i = 0; i < deleteIndex.Count; i++)
					{
						resultList.RemoveAt((int)deleteIndex[i]);
					}
					RealClientInfo = new string[resultList.Count];
					resultList.CopyTo(0, RealClientInfo, 0, resultList.Count);

					resultList = new System.Collections.ArrayList(list.ChildCount);
					for (i = 0; i < deleteIndex.Count; i++)
					{
						resultList.RemoveAt((int)deleteIndex[i]);
					}
					RealChildCount = new int[resultList.Count];
					resultList.CopyTo(0, RealChildCount, 0, resultList.Count);

					resultList = new System.Collections.ArrayList(list.TotalDuration);
					for (i = 0; i < deleteIndex.Count; i++)
					{
						resultList.RemoveAt((int)deleteIndex[i]);
					}
					RealDuration = new long[resultList.Count];
					resultList.CopyTo(0, RealDuration, 0, resultList.Count);

					resultList = new System.Collections.ArrayList(list.TotalFileSize);
					for (i = 0; i < deleteIndex.Count; i++)
					{
						resultList.RemoveAt((int)deleteIndex[i]);
					}
					RealFileSize = new long[resultList.Count];
					resultList.CopyTo(0, RealFileSize, 0, resultList.Count);

					resultList = new System.Collections.ArrayList(list.TitleReadOnly);
					for (i = 0; i < deleteIndex.Count; i++)
					{
						resultList.RemoveAt((int)deleteIndex[i]);
					}
					RealTitleReadOnly = new int[resultList.Count];
					resultList.CopyTo(0, RealTitleReadOnly, 0, resultList.Count);
				}
				else
				{
					RealCount = realCount;
					if (list.Count < RealCount)
					{
						RealCount = list.Count;
					}
				}
			}
			else
			{
				RealCount = 0;
			}
		}

		#region ChildListCollection メンバ

		public virtual int Count
		{
			get { return RealCount; }
		}

		/// <summary>
		/// In pass-through mode this returns the underlying list's own array, and in search mode
		/// the internal copy, so a caller writing into it changes what later reads see.
		/// </summary>
		public virtual int[] ObjectID
		{
			get
			{
				if (SearchCollection == false)
				{
					if (ChildList != null)
					{
						return ChildList.ContainerID;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return RealObjectID;
				}
			}
		}

		public virtual ObjectClass[] ClassID
		{
			get
			{
				int i;
				ObjectClass[] retValue;
				if (SearchCollection == false)
				{
					if (ChildList != null)
					{
						// Each integer class ID is cast to ObjectClass into a new array on every
						// read.
						retValue = new ObjectClass[ChildList.ObjectClassID.Length];
						for (i = 0; i < ChildList.ObjectClassID.Length; i++)
						{
							retValue[i] = (ObjectClass)(ChildList.ObjectClassID[i]);
						}
						return retValue;
					}
					else
					{
						return null;
					}
				}
				else
				{
					retValue = new ObjectClass[RealClassID.Length];
					for (i = 0; i < RealClassID.Length; i++)
					{
						retValue[i] = (ObjectClass)(RealClassID[i]);
					}
					return retValue;
				}
			}
		}

		public virtual string[] Title1
		{
			get
			{
				if (SearchCollection == false)
				{
					if (ChildList != null)
					{
						return ChildList.Title1;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return RealTitle1;
				}
			}
		}

		public virtual string[] ClientInfo
		{
			get
			{
				if (SearchCollection == false)
				{
					if (ChildList != null)
					{
						return ChildList.ClientInfo;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return RealClientInfo;
				}
			}
		}

		public virtual int[] ChildCount
		{
			get
			{
				if (SearchCollection == false)
				{
					if (ChildList != null)
					{
						return ChildList.ChildCount;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return RealChildCount;
				}
			}
		}
	
		public virtual int[] Duration
		{
			get
			{
				int i;
				int[] retValue;
				if (SearchCollection == false)
				{
					if (ChildList != null)
					{
						// Each total is divided by 1000 with integer division and narrowed to int
						// into a new array on every read, e.g. 245999 becomes 245.
						retValue = new int[ChildList.TotalDuration.Length];
						for (i = 0; i < ChildList.TotalDuration.Length; i++)
						{
							retValue[i] = (int)(ChildList.TotalDuration[i] / 1000);
						}
						return retValue;
					}
					else
					{
						return null;
					}
				}
				else
				{
					retValue = new int[RealDuration.Length];
					for (i = 0; i < RealDuration.Length; i++)
					{
						retValue[i] = (int)(RealDuration[i] / 1000);
					}
					return retValue;
				}
			}
		}

		public virtual long[] FileSize
		{
			get
			{
				if (SearchCollection == false)
				{
					if (ChildList != null)
					{
						return ChildList.TotalFileSize;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return RealFileSize;
				}
			}
		}

		public virtual int[] TitleReadOnly
		{
			get
			{
				if (SearchCollection == false)
				{
					if (ChildList != null)
					{
						return ChildList.TitleReadOnly;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return RealTitleReadOnly;
				}
			}
		}

		#endregion
	}
}
