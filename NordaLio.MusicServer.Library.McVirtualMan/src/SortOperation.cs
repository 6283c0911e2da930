using System;
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	// Macro SortOperation.
	public class	SortOperation : ICloneable
	{
		/// <summary>
		/// Held by this instance; a clone gets its own copy.
		/// </summary>
		private SortCondition	Sort	;

		// Empty.
		// Return		None.
		// Description	SortOperation型の新しいインスタンスを返す.
		//				<周辺情報>
		//				 Empty ソートを表す値
		//				 (Order / None).
		public static SortOperation	Empty	{ get{return new SortOperation();} }

		/// <summary>
		/// Each read gives a new instance over a copy of the shared condition, so Add on it
		/// changes neither this key nor the database's.
		/// </summary>
		public static SortOperation	OrdersSort	{ get{return
							new SortOperation(SortCondition.OrdersSort);} }

		public static SortOperation	Title1Sort	{ get{return
							new SortOperation(SortCondition.Title1Sort);} }

		public static SortOperation	Title2Sort	{ get{return
							new SortOperation(SortCondition.Title2Sort);} }

		public static SortOperation	Artist1Sort	{ get{return
							new SortOperation(SortCondition.Artist1Sort);} }

		public static SortOperation	Artist2Sort	{ get{return
							new SortOperation(SortCondition.Artist2Sort);} }

		public static SortOperation	GenreSort	{ get{return
							new SortOperation(SortCondition.GenreSort);} }

		// Constructor.
		public	SortOperation(Property property, bool ascend)
		{
			// The Property value is taken as an OpenMG ID to look up the database property.
			PropertyID	pid	= PropertyID.GetPropertyID_FromOmgID((int) property);
			Sort			= new SortCondition(pid, ascend);
		}
		public	SortOperation()
		{
			Sort	= new SortCondition();
		}
		private	SortOperation(SortCondition sort)
		{
			Sort	= (SortCondition)sort.Clone();
		}

		// Add.
		// Return		None.
		// Description	ソート条件を追加する.
		public void	Add(SortOperation sort)
		{
			Sort.Add(sort.ToSortCondition());
		}

		// ToSortCondition.
		// Return		SortCondition.
		// Description	ソート条件を返す.
		internal SortCondition	ToSortCondition()
		{
			return Sort;
		}

		// Clone.
		// Return		object.
		// Description	複製を返す.
		public object	Clone()
		{
			// The clone holds its own SortCondition, so Add on either one leaves the other as is.
			SortOperation	NewSortOperation	= new SortOperation();
			NewSortOperation.Add(this);
			return			NewSortOperation;
		}

		// IsEmpty.
		// Return		bool.
		// Description	空かどうかを判定する.
		public bool	IsEmpty
		{
			get{return Sort.IsEmpty;}
		}
	}
}
